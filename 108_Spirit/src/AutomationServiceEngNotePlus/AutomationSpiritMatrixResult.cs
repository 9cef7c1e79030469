/*
 * Captures the error code, matrix and units of an IUnitedMatrixState once, at construction, and
 * serves them through plain getters; the derived result classes expose these through their
 * explicit interfaces. ErrorCode gives the enum as an int, and ErrorCodeInternal gives the enum
 * itself.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritMatrixResult
    {
        private readonly IOManagerErrorCode _errorCode;
        private readonly AutomationSpiritMatrix _matrixResult;
        private readonly string _units;

        public AutomationSpiritMatrixResult(IUnitedMatrixState matrixState)
        {
            if (matrixState != null)
            {
                _errorCode = matrixState.ErrorCode;
                // The state's Value is wrapped once here, so MatrixResult returns the same wrapper
                // on every read.
                _matrixResult = new AutomationSpiritMatrix(matrixState.Value);
                _units = matrixState.Units;
            }
            else
            {
                // A null state gives UnknownError with a null matrix and null units.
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
                return (int)_errorCode;
            }
        }

        public IMathcadPrimeMatrix MatrixResult
        {
            get
            {
                return _matrixResult;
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
