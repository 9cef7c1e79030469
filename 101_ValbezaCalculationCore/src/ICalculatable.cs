/*
 * Declares the contracts between calculatables and the code that evaluates them. ICalculatable
 * raises events to ask for evaluation, to look up an identifier's value or to be treated as up to
 * date, and takes results, errors, statuses and labels through its setters. ICalcWithCache is a
 * read-only view of a stored outcome, and ICalcWithPriority adds an optional dispatcher priority
 * for processing results. Containers report calculatables added, removed and moved, and
 * ICalculatableContext adds events for evaluation, options, units and auto-calculation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Valbeza.Calculation.Core
{
    public interface ICalcWithCache
    {
        EngineError Error { get; }
        IResultNode Result { get; }
        IList<EngineRedefInfo> EngineWarnings { get; }
    }

    public interface ICalcWithPriority : ICalculatable
    {
        /// <summary>
        /// Nullable, so an implementation can leave the priority unset.
        /// </summary>
        DispatcherPriority? ResultsProcessingPriority { get; }
    }

    public interface ICalculatable
    {
        event Action<ICalculatable> RequestEvaluation;
        /// <summary>
        /// Being a Func event, with several subscribers only the last one's return value reaches
        /// the caller.
        /// </summary>
        event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
        event Action<ICalculatable> TreatAsUpToDate;

        string Rl { get; }

        void Commit();
        void SetStatusSynchronized();
        void SetSynchronizationStatus(SynchronizationStatus syncStatus);
        void SetCalculatingStatus(CalculatingStatus computingStatus);
        void SetResult(IResultNode result);
        void SetError(EngineError error);
        void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap);
        void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap);
        void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings);
    }

    public interface ICalculatableContainer
    {
        event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;
        event Action<ICalculatable> CalculatableRemoved;
        event Action<ICalculatable> CalculatableMoved;

        IEnumerable<ICalculatable> CalculatableChildren { get; }
    }

    public interface ICalculatableContext : ICalculatableContainer
    {
        #region Calculatable context updates

        event Func<string> GetEngineVersion;

        event Action StartEvaluating;
        event Action StopEvaluating;

        event Action<UnitSystems, List<UnitDescriptor>, List<UnitDescriptor>> UnitSystemUpdated;
        event Action<bool> SimplifyUnitsFlagUpdated;

        event Action<string, object> CalculationOptionUpdated;
        event Action<string, object> SystemVariableUpdated;
        /// <summary>
        /// Also a Func event: raising it with no subscriber would throw, so a raiser has to check
        /// it for null first.
        /// </summary>
        event Func<string, object> GetEngineOption;
        event Action RecalculateAllRequested;
        event Action<ICalculatable> CalculateNowRequested;

        event Action StartAutoCalc;
        event Action StopAutoCalc;

        event Action<IEnumerable<ICalculatable>> CommitAndNotifyDependentCalculatables;
        event Action ContextUnloaded;

        #endregion

        #region Utility functions that can be used for testing purposes

        bool IsCalculating { get; set; }
        bool EvaluatingEnabled { get; set; }

        event Action<int, DispatcherPriority> WaitForCalculationIdle;

        #endregion
    }
}
