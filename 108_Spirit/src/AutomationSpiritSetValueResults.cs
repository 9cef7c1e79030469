/*
 * Wraps an ISetValueResults for automation clients and casts each result to int. If the wrapped
 * call throws, including when the wrapped object is null, Count falls back to 0 and both lookups
 * fall back to -1.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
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
                // The index is passed on unchecked. Whether a bad index throws (giving -1) or
                // returns a code depends on ISetValueResults.GetResult.
                return (int) _setValuesResults.GetResult(indexArg);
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
                return (int) _setValuesResults.GetResult(aliasArg);
            }
            catch
            {
            }

            return -1;
        }
    }
}
