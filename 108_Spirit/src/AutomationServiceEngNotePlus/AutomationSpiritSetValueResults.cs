/*
 * Wraps ISetValueResults so callers can read the outcome of each value set, by position or by
 * alias, as an int. When the wrapped object throws, Count gives 0 and each lookup gives -1.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritSetValueResults : IMathcadPrimeSetValueResults
    {
        private readonly ISetValueResults _setValuesResults;

        public AutomationSpiritSetValueResults(ISetValueResults setValuesResults)
        {
            _setValuesResults = setValuesResults;
        }

        public int Count
        {
            get
            {
                try
                {
                    return _setValuesResults.Count;
                }
                catch
                {
                }
                return 0;
            }
        }

        public int GetResultByIndex(int indexArg)
        {
            try
            {
                // The wrapped result is cast to int; -1 below is the fallback for any exception,
                // including one caused by a null wrapped object.
                return (int)_setValuesResults.GetResult(indexArg);
            }
            catch
            {
            }
            return -1;
        }

        public int GetResultByAlias(string aliasArg)
        {
            try
            {
                return (int)_setValuesResults.GetResult(aliasArg);
            }
            catch
            {
            }
            return -1;
        }
    }
}
