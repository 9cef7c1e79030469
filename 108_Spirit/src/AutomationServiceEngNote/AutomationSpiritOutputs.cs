/*
 * Adapts an alias list, built by the base class from a list of strings or an item collection, to
 * the outputs interface.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebook.Automation;
using Spirit.AutomationService;

namespace Spirit.AutomationServiceEngNote
{
    public class AutomationSpiritOutputs : AutomationSpiritAliasesList, IMathcadPrimeOutputs
    {
        public AutomationSpiritOutputs(List<string> aliasesList)
            : base(aliasesList)
        {
        }

        public AutomationSpiritOutputs(IIOItemCollection inputs)
            : base(inputs)
        {
        }

        /// <summary>
        /// Falls back to 0 if the base count throws.
        /// </summary>
        int IMathcadPrimeOutputs.Count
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
        string IMathcadPrimeOutputs.GetAliasByIndex(int indexArg)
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
