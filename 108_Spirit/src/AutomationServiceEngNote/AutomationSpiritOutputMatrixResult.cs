/*
 * Exposes a matrix state as an output matrix result; each explicit interface member returns the
 * error code, matrix or units that the base class stored at construction, falling back to -1 or
 * null if the read throws.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
{
    public class AutomationSpiritOutputMatrixResult : AutomationSpiritMatrixResult, IMathcadPrimeOutputMatrixResult
    {
        /// <summary>
        /// A null state is accepted: the base then reports -1 with no matrix or units.
        /// </summary>
        public AutomationSpiritOutputMatrixResult(IUnitedMatrixState matrixState)
            : base(matrixState)
        {
        }

        int IMathcadPrimeOutputMatrixResult.ErrorCode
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

        IMathcadPrimeMatrix IMathcadPrimeOutputMatrixResult.MatrixResult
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

        string IMathcadPrimeOutputMatrixResult.Units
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
