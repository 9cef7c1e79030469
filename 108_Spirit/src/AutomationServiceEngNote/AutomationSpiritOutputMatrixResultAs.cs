/*
 * Exposes a matrix state as an output matrix result without units, returning the base class's
 * stored error code and matrix, with -1 or null if either read throws.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
{
    public class AutomationSpiritOutputMatrixResultAs :
        AutomationSpiritMatrixResult,
        IMathcadPrimeOutputMatrixResultAs
    {
        /// <summary>
        /// Units are still read by the base class but are not part of this interface.
        /// </summary>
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

        IMathcadPrimeMatrix IMathcadPrimeOutputMatrixResultAs.MatrixResult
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
    }
}
