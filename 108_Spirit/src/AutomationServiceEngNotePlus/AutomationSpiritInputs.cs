/*
 * Exposes a list of input aliases through explicit IMathcadPrimeInputs members. The
 * AutomationSpiritAliasesList base builds the list either from a list of strings or from an
 * IIOItemCollection. The explicit members forward to the base Count and GetAliasByIndex and turn
 * any exception into 0 or null.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;
using Spirit.AutomationService;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritInputs : AutomationSpiritAliasesList, IMathcadPrimeInputs
    {
        public AutomationSpiritInputs(List<string> aliasesList)
            : base(aliasesList)
        {
        }

        public AutomationSpiritInputs(IIOItemCollection inputs)
            : base(inputs)
        {
        }

        #region IMathcadPrimeInputs Members

        int IMathcadPrimeInputs.Count
        {
            get
            {
                try
                {
                    return Count;
                }
                catch
                {
                }
                return 0;
            }
        }

        string IMathcadPrimeInputs.GetAliasByIndex(int indexArg)
        {
            try
            {
                // Any exception from the base lookup, whatever the index, is reported as null.
                return GetAliasByIndex(indexArg);
            }
            catch
            {
            }
            return null;
        }

        #endregion
    }
}
