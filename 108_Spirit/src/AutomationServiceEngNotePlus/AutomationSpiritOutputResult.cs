/*
 * Presents a scalar state as an output result through explicit IMathcadPrimeOutputResult members
 * that forward to the error code, value and units from AutomationSpiritResult. Exceptions are
 * swallowed and replaced with -1, NaN or null.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    // Только с явным интерфейсом
    public class AutomationSpiritOutputResult : AutomationSpiritResult, IMathcadPrimeOutputResult
    {
        public AutomationSpiritOutputResult(IUnitedScalarState scalarState)
            : base(scalarState)
        {
        }

        #region IMathcadPrimeOutputResult Members

        int IMathcadPrimeOutputResult.ErrorCode
        {
            get
            {
                try
                {
                    return ErrorCode;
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
                    // For a result built from a null state this returns the base's default of 0,
                    // not NaN, because the NaN fallback applies only when an exception is thrown.
                    return RealResult;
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
