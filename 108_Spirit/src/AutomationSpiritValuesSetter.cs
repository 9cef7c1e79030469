/*
 * Collects scalar, matrix, string and S-expression values by alias into a wrapped IValuesSetter,
 * then applies them all in SetValues. Each Add call forwards to that same collection and discards
 * any exception, so the caller gets no error from an Add call. SetValues runs the apply step
 * through MathcadPrimeComServerManager.InvokeDelegate at Normal dispatcher priority and wraps what
 * comes back.
 */
using System.Windows.Threading;
using Valbeza;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;
using Spirit.AutomationService;

namespace Spirit
{
    public class AutomationSpiritValuesSetter : IMathcadPrimeValuesSetter
    {
        private readonly IValuesSetter _collection;

        public AutomationSpiritValuesSetter(IValuesSetter collection)
        {
            _collection = collection;
        }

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
                // The lambda captures secondsArg and passes it unchanged to
                // IValuesSetter.SetValues.
                var setValuesDelegate = new DelegateFunction0<ISetValueResults>(() => this.DoSetValues(secondsArg));
                // The type pattern also handles a null result. If DoSetValues swallowed an
                // exception and returned null, or InvokeDelegate returned any other kind of
                // object, the method returns null instead of a wrapper.
                if (MathcadPrimeComServerManager.Instance.InvokeDelegate(
                    setValuesDelegate, DispatcherPriority.Normal) is ISetValueResults isvr)
                    return new AutomationSpiritSetValueResults(isvr);
            }
            catch
            {
            }

            return null;
        }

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
    }
}
