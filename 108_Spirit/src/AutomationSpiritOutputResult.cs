/*
 * Exposes a captured scalar state through IMathcadPrimeOutputResult, reusing the fields of
 * AutomationSpiritResult. Each explicit getter returns the base value and substitutes -1, NaN or
 * null if reading it throws.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritOutputResult : AutomationSpiritResult, IMathcadPrimeOutputResult
    {
        public AutomationSpiritOutputResult(IUnitedScalarState scalarState)
            : base(scalarState)
        {
        }
        #region IMathcadPrimeOutputResult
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

        /// <summary>
        /// With a null state the base holds 0 rather than NaN, so NaN here comes from the catch or
        /// from the state's own value.
        /// </summary>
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

        /// <summary>
        /// Null when the state had no units or was missing.
        /// </summary>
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
        #endregion //IMathcadPrimeOutputResult
    }
}
