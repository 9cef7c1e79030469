/*
 * Exposes a scalar state as an output result, where each explicit interface member returns the
 * error code, value or units the base class stored at construction and substitutes -1, NaN or null
 * if the read throws.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
{
    public class AutomationSpiritOutputResult : AutomationSpiritResult, IMathcadPrimeOutputResult
    {
        /// <summary>
        /// With a null state the base reports error -1, a value of 0 rather than NaN, and null
        /// units.
        /// </summary>
        public AutomationSpiritOutputResult(IUnitedScalarState scalarState)
            : base(scalarState)
        {
        }

        int IMathcadPrimeOutputResult.ErrorCode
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

        double IMathcadPrimeOutputResult.RealResult
        {
            get
            {
                try
                {
                    return this.RealResult;
                }
                catch
                {
                }

                return double.NaN;
            }
        }

        string IMathcadPrimeOutputResult.Units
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
