/*
 * Adapts an alias list, built by the base class from either a list of strings or an input item
 * collection, to the inputs interface.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebook.Automation;
using Spirit.AutomationService;

namespace Spirit.AutomationServiceEngNote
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

        /// <summary>
        /// Falls back to 0 if the base count throws.
        /// </summary>
        int IMathcadPrimeInputs.Count
        {
            get
            {
                try
                {
                    return this.Count;
                }
                catch
                {
                }

                return 0;
            }
        }

        /// <summary>
        /// Any exception from the base lookup is swallowed and reported as a null alias.
        /// </summary>
        string IMathcadPrimeInputs.GetAliasByIndex(int indexArg)
        {
            try
            {
                return this.GetAliasByIndex(indexArg);
            }
            catch
            {
            }

            return null;
        }
    }
}
