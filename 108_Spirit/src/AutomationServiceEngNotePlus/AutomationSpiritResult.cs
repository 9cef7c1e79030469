/*
 * Captures the error code, value and units of an IUnitedScalarState once, at construction. The
 * input and output result classes derive from this class and expose these values through their
 * interfaces.
 */
using System.Windows.Forms;
using Valbeza.Controls.Core.IORegions;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritResult
    {
        private readonly IOManagerErrorCode _errorCode;
        private readonly double _realResult;
        private readonly string _units;

        public AutomationSpiritResult(IUnitedScalarState scalarState)
        {
            if (scalarState != null)
            {
                _errorCode = scalarState.ErrorCode;
                _realResult = scalarState.Value;
                _units = scalarState.Units;
            }
            else
            {
                // With a null state the code is UnknownError, RealResult keeps the default 0
                // rather than NaN, and Units is null.
                _errorCode = IOManagerErrorCode.UnknownError;
            }
        }

        public IOManagerErrorCode ErrorCodeInternal
        {
            get
            {
                return _errorCode;
            }
        }

        public int ErrorCode
        {
            get
            {
                // The enum is cast straight to int, so the numeric code is whatever value
                // IOManagerErrorCode assigns.
                return (int)_errorCode;
            }
        }

        public double RealResult
        {
            get
            {
                return _realResult;
            }
        }

        public string Units
        {
            get
            {
                return _units;
            }
        }
    }
}
