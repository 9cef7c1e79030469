/*
 * Presents an alias list as IMathcadPrimeOutputs, the same way AutomationSpiritInputs does for
 * inputs. Both constructors pass straight through to AutomationSpiritAliasesList, and the
 * interface members forward to its Count and GetAliasByIndex.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;
using Spirit.AutomationService;
using System.Collections.Generic;

namespace Spirit
{
    public class AutomationSpiritOutputs : AutomationSpiritAliasesList, IMathcadPrimeOutputs
    {
        public AutomationSpiritOutputs(List<string> aliasesList) : base(aliasesList)
        {
        }

        public AutomationSpiritOutputs(IIOItemCollection inputs) : base(inputs)
        {
        }

        #region IMathcadPrimeOutputs
        /// <summary>
        /// Any exception reads as zero outputs.
        /// </summary>
        int IMathcadPrimeOutputs.Count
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

        /// <summary>
        /// Returns null when the base lookup throws.
        /// </summary>
        string IMathcadPrimeOutputs.GetAliasByIndex(int indexArg)
        {
            try
            {
                return GetAliasByIndex(indexArg);
            }
            catch
            {
            }

            return null;
        }
        #endregion //IMathcadPrimeOutputs
    }
}
