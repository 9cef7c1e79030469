/*
 * Stands in for another ICalculatable: each ICalculatable member is forwarded to the wrapped
 * object, and that object's three events are caught and raised again with the wrapper as sender.
 * Subscriptions follow the wrapped object: they are attached in the constructor, moved when a
 * subclass swaps it, and detached on Dispose. SetIdentifierLabels is the one call altered on the
 * way through.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace Valbeza.Calculation.Core.Support
{
    public class CalculatableWrapper : ICalcWithPriority, IDisposable, ICalculatableWrapper, ICanContainSymbolicCalculation
    {
        #region Wrapped calculatable

        private ICalculatable _wrappedCalculatable;

        /// <summary>
        /// Subscribes at once, so events the wrapped object raises after construction reach this
        /// wrapper's listeners.
        /// </summary>
        public CalculatableWrapper(ICalculatable wrappedCalculatable)
        {
            _wrappedCalculatable = wrappedCalculatable;
            HookupCalculatableEvents(_wrappedCalculatable);
        }

        public virtual ICalculatable WrappedCalculatable
        {
            get { return _wrappedCalculatable; }
            protected set
            {
                // Assigning the same object again does nothing, leaving its subscriptions as they
                // are.
                if (_wrappedCalculatable == value)
                {
                    return;
                }

                // Detaching from the old object before the swap stops its later events from being
                // re-raised here.
                UnhookCalculatableEvents(_wrappedCalculatable);
                _wrappedCalculatable = value;
                HookupCalculatableEvents(_wrappedCalculatable);
            }
        }

        /// <summary>
        /// Subclasses may override this to intercept requests from the wrapped object before they
        /// are re-raised.
        /// </summary>
        protected virtual void HandleRequestEvaluation(ICalculatable calc)
        {
            FireRequestEvaluation(this);
        }

        /// <summary>
        /// Asks this wrapper's own listeners, with the wrapper as sender; returns null when nobody
        /// listens, and the last handler's result when several do.
        /// </summary>
        protected virtual IResultNode HandleGetValueOfIdentifier(ICalculatable calc, string idRl)
        {
            return GetValueOfIdentifierBefore?.Invoke(this, idRl);
        }

        protected virtual void HandleTreatAsUpToDate(ICalculatable calc)
        {
            TreatAsUpToDate?.Invoke(this);
        }

        protected void FireRequestEvaluation(ICalculatable calc)
        {
            RequestEvaluation?.Invoke(this);
        }

        #endregion

        #region ICalculatable Members

        public event Action<ICalculatable> RequestEvaluation;
        public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
        public event Action<ICalculatable> TreatAsUpToDate;

        public virtual string Rl
        {
            get { return WrappedCalculatable.Rl; }
        }

        public virtual void Commit()
        {
            WrappedCalculatable.Commit();
        }

        public virtual void SetStatusSynchronized()
        {
            WrappedCalculatable.SetStatusSynchronized();
        }

        public virtual void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
            WrappedCalculatable.SetSynchronizationStatus(syncStatus);
        }

        public virtual void SetCalculatingStatus(CalculatingStatus computingStatus)
        {
            WrappedCalculatable.SetCalculatingStatus(computingStatus);
        }

        public virtual void SetResult(IResultNode result)
        {
            WrappedCalculatable.SetResult(result);
        }

        public virtual void SetError(EngineError error)
        {
            WrappedCalculatable.SetError(error);
        }

        /// <summary>
        /// Builds a copy rather than changing the caller's map. Keys naming this wrapper are
        /// rebuilt with the wrapped object as Calculatable, keeping Name and Tag; others are copied
        /// as they are. If a rebuilt key equals one already copied, Dictionary.Add throws.
        /// </summary>
        public virtual void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
            var convertedMap = new Dictionary<ResolvedId, string[]>();
            foreach (var entry in idLabelMap)
            {
                var origKey = entry.Key;
                var origValue = entry.Value;
                //Tricky!
                //This is a wrapper. It means this object takes the parent net's settings transparently.
                //So it has to assume responsibility for them, and is the only thing that knows originals.
                if (origKey.Calculatable == this)
                {
                    var newKey = new ResolvedId
                    {
                        Calculatable = WrappedCalculatable,
                        Name = origKey.Name,
                        Tag = origKey.Tag,
                    };
                    convertedMap.Add(newKey, origValue);
                }
                else
                {
                    convertedMap.Add(origKey, origValue);
                }
            }

            WrappedCalculatable.SetIdentifierLabels(convertedMap);
        }

        public void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
        {
            WrappedCalculatable.SetAutoSelectAlgorithm(autoAlgorithmMap);
        }

        public void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
        {
            WrappedCalculatable.SetRedefinitionWarnings(warnings);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only detaches from the wrapped object's events; the wrapped object is not disposed and
        /// this wrapper's own listeners are not cleared.
        /// </summary>
        public virtual void Dispose()
        {
            UnhookCalculatableEvents(WrappedCalculatable);
        }

        #endregion

        #region Private methods

        private void HookupCalculatableEvents(ICalculatable calc)
        {
            if (calc == null)
            {
                return;
            }

            calc.RequestEvaluation += HandleRequestEvaluation;
            calc.GetValueOfIdentifierBefore += HandleGetValueOfIdentifier;
            calc.TreatAsUpToDate += HandleTreatAsUpToDate;
        }

        /// <summary>
        /// Mirrors HookupCalculatableEvents handler for handler; the two must stay in step or a
        /// swapped-out object keeps calling into this wrapper.
        /// </summary>
        private void UnhookCalculatableEvents(ICalculatable calc)
        {
            if (calc == null)
            {
                return;
            }

            calc.RequestEvaluation -= HandleRequestEvaluation;
            calc.GetValueOfIdentifierBefore -= HandleGetValueOfIdentifier;
            calc.TreatAsUpToDate -= HandleTreatAsUpToDate;
        }

        #endregion

        #region ICalcWithPriority implementation

        /// <summary>
        /// Null when the wrapped object does not implement ICalcWithPriority, otherwise its own
        /// value.
        /// </summary>
        public DispatcherPriority? ResultsProcessingPriority =>
            (WrappedCalculatable as ICalcWithPriority)?.ResultsProcessingPriority;

        #endregion

        #region ICanContainSymbolicCalculation implementation

        /// <summary>
        /// False both when the wrapped object lacks ICanContainSymbolicCalculation and when it
        /// reports false; comparing with true turns the nullable result into a plain bool.
        /// </summary>
        public virtual bool ContainsSymbolicEvaluation =>
            (WrappedCalculatable as ICanContainSymbolicCalculation)?.ContainsSymbolicEvaluation == true;

        #endregion
    }
}
