/*
 * Wraps a matrix state as IMathcadPrimeInputMatrixResult. The base class copies the error code,
 * matrix and units once, at construction. The three explicit interface getters hand those values
 * out, and each turns any exception into a fallback value so that it never reaches the interface
 * caller.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritInputMatrixResult : AutomationSpiritMatrixResult, IMathcadPrimeInputMatrixResult
    {
        public AutomationSpiritInputMatrixResult(IUnitedMatrixState matrixState)
            : base(matrixState)
        {
        }

        /// <summary>
        /// Falls back to -1 if reading the base error code throws.
        /// </summary>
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

        /// <summary>
        /// Null also comes back when the base was built from a null state.
        /// </summary>
        IMathcadPrimeMatrix IMathcadPrimeInputMatrixResult.MatrixResult
        {
            get
            {
                try
                {
                    return this.MatrixResult;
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
