/*
 * Captures a matrix state's error code, matrix and units once at construction, for the matrix
 * result classes that derive from it.
 */
using Valbeza.Controls.Core.IORegions;

namespace Spirit.AutomationServiceEngNote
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
                // The wrapper shares the state's array rather than copying it.
                _matrixResult = new AutomationSpiritMatrix(matrixState.Value);
                _units = matrixState.Units;
            }
            else
            {
                // Without a state, the code is -1 and matrix and units stay null.
                _errorCode = (IOManagerErrorCode) (-1);
            }
        }

        public IOManagerErrorCode ErrorCodeInternal => _errorCode;

        public int ErrorCode => (int) _errorCode;

        public Valbeza.MathcadPrime.EngNotebook.Automation.IMathcadPrimeMatrix MatrixResult => _matrixResult;

        public string Units => _units;
    }
}
