/*
 * Presents a scalar state as an input result through explicit IMathcadPrimeInputResult members
 * that forward to the ErrorCode, RealResult and Units inherited from AutomationSpiritResult. Any
 * exception is swallowed and replaced by -1, NaN or null, so callers going through the interface
 * never see a throw.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    // Только с явным интерфейсом
    public class AutomationSpiritInputResult : AutomationSpiritResult, IMathcadPrimeInputResult
    {
        public AutomationSpiritInputResult(IUnitedScalarState scalarState) : base(scalarState)
        {
        }

        #region IMathcadPrimeInputResult Members

        int IMathcadPrimeInputResult.ErrorCode
        {
            get
            {
                try
                {
                    // Resolves to the inherited public ErrorCode; the explicit member can only be
                    // reached through the interface, so this does not recurse.
                    return ErrorCode;
                }
                catch
                {
                }
                return -1;
            }
        }

        double IMathcadPrimeInputResult.RealResult
        {
            get
            {
                try
                {
                    return RealResult;
                }
                catch
                {
                }
                return double.NaN;
            }
        }

        string IMathcadPrimeInputResult.Units
        {
            get
            {
                try
                {
                    return Units;
                }
                catch
                {
                }
                return null;
            }
        }

        #endregion
    }
}
