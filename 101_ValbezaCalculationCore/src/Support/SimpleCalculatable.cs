/*
 * Keeps a calculatable's latest outcome in fields: result, error, redefinition warnings,
 * calculating status and synchronization status, each stored by its setter and read back through a
 * property. Commit resets the result and error and then raises RequestEvaluation;
 * SetStatusSynchronized raises TreatAsUpToDate, and SetSynchronizationStatus raises Synchronized
 * when the new status is Synchronized. A static helper compares two warning lists item by item.
 */
using System;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Support
{
    public class SimpleCalculatable : ISimpleCalculatable
    {
        #region ISimpleCalculatable Members

        public event Action<ICalcWithSyncStatus> Synchronized;
        public event Action<ICalculatable> RequestEvaluation;
        public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
        public event Action<ICalculatable> TreatAsUpToDate;

        public virtual string Rl { get; set; }

        public virtual void Commit()
        {
            // Error and result are reset before RequestEvaluation is raised, so a handler that
            // reads them sees nothing left from the previous run.
            _error = null;
            _evaluationResult = new EmptySimpleResultNode();
            RequestEvaluation?.Invoke(this);
        }

        public void SetStatusSynchronized()
        {
            // Only raises the event; the stored synchronization status is left as it is.
            TreatAsUpToDate?.Invoke(this);
        }

        #endregion

        #region ICalcWithSyncStatus Members

        private CalculatingStatus _calculatingStatus = CalculatingStatus.NotComputing;
        /// <summary>
        /// Starts as an empty result rather than null, and Commit returns it to that state.
        /// </summary>
        private IResultNode _evaluationResult = new EmptySimpleResultNode();
        private SynchronizationStatus _syncStatus;
        private EngineError _error;
        private IList<EngineRedefInfo> _warnings;

        public virtual IResultNode Result
        {
            get { return _evaluationResult; }
        }

        public IList<EngineRedefInfo> EngineWarnings
        {
            get { return _warnings; }
        }

        public virtual SynchronizationStatus SynchronizationStatus
        {
            get { return _syncStatus; }
        }

        public virtual CalculatingStatus CalculatingStatus
        {
            get { return _calculatingStatus; }
        }

        public virtual EngineError Error
        {
            get { return _error; }
        }

        public virtual void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
            _syncStatus = syncStatus;

            // Stored first so Synchronized handlers read the new status; the event fires for
            // Synchronized only.
            if (syncStatus == SynchronizationStatus.Synchronized)
            {
                Synchronized?.Invoke(this);
            }
        }

        #endregion

        public virtual void SetCalculatingStatus(CalculatingStatus computingStatus)
        {
            _calculatingStatus = computingStatus;
        }

        public virtual void SetResult(IResultNode result)
        {
            _evaluationResult = result;
        }

        public virtual void SetError(EngineError error)
        {
            _error = error;
        }

        public virtual void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
        {
        }

        public void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
        {
            _warnings = warnings;
        }

        public virtual void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
        }

        public virtual bool IsErrorOnScalingUnits()
        {
            DebugTools.FailAssertion("IsErrorOnScalingUnits is not implemented");
            return false;
        }

        /// <summary>
        /// A real value of 0, exposed read-only through SystemOrigin; being protected, the field
        /// can be replaced by subclasses.
        /// </summary>
        protected RealSimpleResultNode _systemOrigin = new RealSimpleResultNode {Value = 0};
        public RealSimpleResultNode SystemOrigin => _systemOrigin;

        /// <summary>
        /// Compares cache's warning object with the ones new results provided.
        /// </summary>
        public static bool IsEngineWarningsEquals(
            IList<EngineRedefInfo> cacheWarningsOrOther,
            IList<EngineRedefInfo> newWarnings)
        {
            // Two null lists count as equal; exactly one null makes them unequal.
            if (cacheWarningsOrOther == null && newWarnings == null)
            {
                return true;
            }

            if (cacheWarningsOrOther == null)
            {
                return false;
            }

            //cacheWarningsOrOther != null at this point.
            if (newWarnings == null)
            {
                return false;
            }

            //Both are not null
            if (cacheWarningsOrOther.Count != newWarnings.Count)
            {
                return false;
            }

            // Items are paired by position and compared on Name, OldLocation and OldType, so [A,
            // B] against [B, A] is unequal even though both hold the same items.
            for (var i = 0; i < cacheWarningsOrOther.Count; i++)
            {
                if (cacheWarningsOrOther[i].Name != newWarnings[i].Name ||
                    cacheWarningsOrOther[i].OldLocation != newWarnings[i].OldLocation ||
                    cacheWarningsOrOther[i].OldType != newWarnings[i].OldType)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null when nothing is subscribed; with several subscribers, the last one's result
        /// is returned.
        /// </summary>
        public IResultNode FireGetValueOfIdentifierBefore(string idRl)
        {
            if (GetValueOfIdentifierBefore != null)
            {
                return GetValueOfIdentifierBefore(this, idRl);
            }

            return null;
        }
    }
}
