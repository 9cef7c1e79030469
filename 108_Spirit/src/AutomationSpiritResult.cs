/*
 * Captures a scalar state's error code, value and units once. The input and output scalar result
 * classes serve these values through their interface getters.
 */
using Valbeza.Controls.Core.IORegions;

namespace Spirit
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
                // Without a state, the value stays 0, the units stay null, and UnknownError
                // records the failure.
                _errorCode = IOManagerErrorCode.UnknownError;
            }
        }

        public IOManagerErrorCode ErrorCodeInternal
        {
            get { return _errorCode; }
        }

        /// <summary>
        /// Same value as ErrorCodeInternal, cast to int.
        /// </summary>
        public int ErrorCode
        {
            get { return (int)_errorCode; }
        }

        public double RealResult
        {
            get { return _realResult; }
        }

        public string Units
        {
            get { return _units; }
        }
    }
}
