/*
 * Collects values by alias and then runs one SetValues call on them. The Add methods pass scalar,
 * matrix, string and s-expression values straight to the wrapped IValuesSetter and drop any
 * exception. SetValues runs the wrapped SetValues through
 * MathcadPrimeComServerManager.Instance.InvokeDelegate and wraps the outcome, so values are added
 * first and SetValues comes last.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;
using Valbeza;
using Valbeza.Controls;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritValuesSetter : IMathcadPrimeValuesSetter
    {
        private readonly IValuesSetter _collection;

        public AutomationSpiritValuesSetter(IValuesSetter collection)
        {
            _collection = collection;
        }

        /// <summary>
        /// Catches its own exceptions and returns null, so a failed set reaches SetValues as a null
        /// result rather than as an exception passing through InvokeDelegate.
        /// </summary>
        private ISetValueResults DoSetValues(int seconds)
        {
            try
            {
                return _collection.SetValues(seconds);
            }
            catch
            {
            }
            return null;
        }

        #region IMathcadPrimeValuesSetter Members

        public void AddScalarValue(string aliasArg, double valueArg, string unitsArg)
        {
            try
            {
                _collection.AddScalarValue(aliasArg, valueArg, unitsArg);
            }
            catch
            {
            }
        }

        public void AddMatrixValue(string aliasArg, object[,] valueArg, string unitsArg)
        {
            try
            {
                _collection.AddMatrixValue(aliasArg, valueArg, unitsArg);
            }
            catch
            {
            }
        }

        public void AddStringValue(string aliasArg, string valueArg)
        {
            try
            {
                _collection.AddStringValue(aliasArg, valueArg);
            }
            catch
            {
            }
        }

        public void AddSExprValue(string aliasArg, string sexpressionArg)
        {
            try
            {
                _collection.AddSExprValue(aliasArg, sexpressionArg);
            }
            catch
            {
            }
        }

        public IMathcadPrimeSetValueResults SetValues(int secondsArg)
        {
            try
            {
                // The lambda captures secondsArg and passes it through unchanged; the manager runs
                // the delegate at DispatcherPriority.Normal instead of it being called directly.
                DelegateFunction0<ISetValueResults> method = () => DoSetValues(secondsArg);
                var internalResult = MathcadPrimeComServerManager.Instance.InvokeDelegate(method, System.Windows.Threading.DispatcherPriority.Normal) as ISetValueResults;
                // A null result and a returned object that is not ISetValueResults both give null
                // to the caller through the as cast.
                return internalResult != null ? new AutomationSpiritSetValueResults(internalResult) : null;
            }
            catch
            {
            }
            return null;
        }

        #endregion
    }
}
