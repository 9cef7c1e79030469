/*
 * Adapts a matrix state to IMathcadPrimeOutputMatrixResultAs, which carries only an error code and
 * a matrix. The units captured by the base class are not exposed through this interface. Each
 * getter catches exceptions and returns -1 or null.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritOutputMatrixResultAs : AutomationSpiritMatrixResult, IMathcadPrimeOutputMatrixResultAs
    {
        public AutomationSpiritOutputMatrixResultAs(IUnitedMatrixState matrixState)
            : base(matrixState)
        {
        }

        int IMathcadPrimeOutputMatrixResultAs.ErrorCode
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
        /// Null when the base was built without a state.
        /// </summary>
        IMathcadPrimeMatrix IMathcadPrimeOutputMatrixResultAs.MatrixResult
        {
            get
            {
                try
                {
                    return MatrixResult;
                }
                catch
                {
                }

                return null;
            }
        }
    }
}
