/*
 * Presents an alias list as IMathcadPrimeInputs, built either from a list of alias strings or from
 * an IIOItemCollection; both are handed to AutomationSpiritAliasesList. The interface members
 * forward to the base Count and GetAliasByIndex. Any exception is converted into 0 or null, so the
 * caller sees an empty list or a missing entry instead.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;
using Spirit.AutomationService;
using System.Collections.Generic;

namespace Spirit
{
    public class AutomationSpiritInputs : AutomationSpiritAliasesList, IMathcadPrimeInputs
    {
        #region Constructors
        public AutomationSpiritInputs(List<string> aliasesList)
            : base(aliasesList)
        {
        }
        public AutomationSpiritInputs(IIOItemCollection inputs)
            : base(inputs)
        {
        }
        #endregion //Constructors
        #region IMathcadPrimeInputs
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
        /// If the base lookup throws, the caller gets null rather than an exception.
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
        #endregion //IMathcadPrimeInputs
    }
}
