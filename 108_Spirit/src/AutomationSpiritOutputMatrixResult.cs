/*
 * Gives a matrix state the IMathcadPrimeOutputMatrixResult shape. The base class fixes the error
 * code, matrix and units at construction, and each explicit getter here returns one of them. If a
 * read throws, the getter catches it and answers -1 or null in its place.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritOutputMatrixResult : AutomationSpiritMatrixResult, IMathcadPrimeOutputMatrixResult
    {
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

        /// <summary>
        /// Null either from the catch or because the base had no state to wrap.
        /// </summary>
        IMathcadPrimeMatrix IMathcadPrimeOutputMatrixResult.MatrixResult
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
