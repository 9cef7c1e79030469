/*
 * Exposes a matrix state as an input matrix result. The base class takes the error code, matrix
 * wrapper and units at construction, and each explicit interface member returns the base value,
 * falling back to -1 or null if reading it throws.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
{
    public class AutomationSpiritInputMatrixResult : AutomationSpiritMatrixResult, IMathcadPrimeInputMatrixResult
    {
        /// <summary>
        /// A null state leaves the base error code at -1 and the matrix and units null.
        /// </summary>
        public AutomationSpiritInputMatrixResult(IUnitedMatrixState matrixState)
            : base(matrixState)
        {
        }

        int IMathcadPrimeInputMatrixResult.ErrorCode
        {
            get
            {
                try
                {
                    return this.ErrorCode;
                }
                catch
                {
                }
                return -1;
            }
        }

        IMathcadPrimeMatrix IMathcadPrimeInputMatrixResult.MatrixResult
        {
            get
            {
                try
                {
                    return base.MatrixResult;
                }
                catch
                {
                }
                return null;
            }
        }

        string IMathcadPrimeInputMatrixResult.Units
        {
            get
            {
                try
                {
                    return this.Units;
                }
                catch
                {
                }
                return null;
            }
        }
    }
}
