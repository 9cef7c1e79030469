/*
 * Snapshots a matrix state at construction: the error code, the values wrapped in an
 * AutomationSpiritMatrix, and the units. Read-only properties serve these, and the input and
 * output matrix result classes expose them through their interfaces.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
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
                _matrixResult = new AutomationSpiritMatrix(matrixState.Value);
                _units = matrixState.Units;
            }
            else
            {
                // With no state, the matrix and units stay null and the error is UnknownError.
                _errorCode = IOManagerErrorCode.UnknownError;
            }
        }

        /// <summary>
        /// Keeps the enum value; ErrorCode gives the same value cast to int.
        /// </summary>
        public IOManagerErrorCode ErrorCodeInternal
        {
            get { return _errorCode; }
        }

        public int ErrorCode
        {
            get { return (int)_errorCode; }
        }

        public IMathcadPrimeMatrix MatrixResult
        {
            get { return _matrixResult; }
        }

        public string Units
        {
            get { return _units; }
        }
    }
}
