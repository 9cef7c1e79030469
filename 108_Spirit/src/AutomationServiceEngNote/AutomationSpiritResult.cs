/*
 * Copies a scalar state's error code, value and units at construction for the input and output
 * result classes built on it.
 */
using Valbeza.Controls.Core.IORegions;

namespace Spirit.AutomationServiceEngNote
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
                // Without a state, the code becomes -1 while the value keeps its default 0 and
                // units stay null.
                _errorCode = (IOManagerErrorCode) (-1);
            }
        }

        public IOManagerErrorCode ErrorCodeInternal => _errorCode;

        public int ErrorCode => (int) _errorCode;

        public double RealResult => _realResult;

        public string Units => _units;
    }
}
