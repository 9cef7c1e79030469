/*
 * Exposes a scalar state as IMathcadPrimeInputResult. AutomationSpiritResult captures the error
 * code, value and units when it is constructed, and these explicit interface getters return them.
 * If a read throws, the getter returns a fallback of -1, NaN or null instead.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritInputResult : AutomationSpiritResult, IMathcadPrimeInputResult
    {
        public AutomationSpiritInputResult(IUnitedScalarState scalarState)
            : base(scalarState)
        {
        }
        #region IMathcadPrimeInputResult
        int IMathcadPrimeInputResult.ErrorCode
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
        /// NaN here means the read threw or the state itself held NaN. With a null state the base
        /// keeps the default 0 instead.
        /// </summary>
        double IMathcadPrimeInputResult.RealResult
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
        /// Null when the state carried no units or was missing.
        /// </summary>
        string IMathcadPrimeInputResult.Units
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
        #endregion //IMathcadPrimeInputResult
    }
}
