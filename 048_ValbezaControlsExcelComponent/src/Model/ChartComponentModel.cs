/*
 * Models a chart component hosted in an OLE container by sorting its child calculatables, by chart
 * wrapper type, into axis-limit expressions and X/Y trace expressions. Wrapper type changes,
 * removals and moves all lead back to UpdateChartMinMaxCalculatable and UpdateAllTraces. These
 * rebuild the six limit slots of the min/max calculatable and the per-id trace calculatables from
 * the current whiteboard order. Default XMin and XMax limits stay connected to the engine only
 * while no user expression fills that slot. The container's CurrentTraceIds are kept equal to the
 * keys of _traceCalculatables. Commit follows CalculatablesConnectedToTheEngine: default limits,
 * connected children, the pre-calculatable, traces by ascending id, then the min/max calculatable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls.ExcelComponent.Model
{
    public class ChartComponentModel : OleBaseComponentModel, IChartComponentModel
    {
        /// <summary>
        /// Filled by the constructor with XMin and XMax entries only. UpdateChartMinMaxCalculatable
        /// connects or disconnects each entry depending on whether a user limit of the same type
        /// exists.
        /// </summary>
        private readonly Dictionary<ChartWrapperType, SimpleChartCalculatable>
            _defaultLimits = new Dictionary<ChartWrapperType, SimpleChartCalculatable>();

        private readonly ChartMinMaxCalculatable _chartMinMaxCalc = new ChartMinMaxCalculatable();
        private readonly ChartMinMaxPreCalculatable _chartMinMaxPreCalc = new ChartMinMaxPreCalculatable();
        /// <summary>
        /// Sorted by trace id so that enumeration, commits and the id list given to the container
        /// run in ascending id order. After UpdateAllTraces it holds only traces whose X and Y
        /// calculatables are both set.
        /// </summary>
        private readonly SortedDictionary<uint, ChartTraceCalculatable> _traceCalculatables = new SortedDictionary<uint, ChartTraceCalculatable>();

        public ChartComponentModel()
        {
            // Default range is -10 to 10 on the X axis. The other limit types have no default
            // entry, so an unset Y limit gets no fallback calculatable here.
            var defaultLimitRlStrings = new[] {
                new {limitType = ChartWrapperType.XMin, rhsRl = "(op_negate (number 10))"},
                new {limitType = ChartWrapperType.XMax, rhsRl = "(number 10)"}
            };
            foreach (var v in defaultLimitRlStrings)
            {
                string defaultLimitRl = ChartMinMaxCalculatable.ConstructDefaultLimitRl(v.limitType, v.rhsRl);
                // Created already connected, so ConnectedDefaultLimits yields both defaults even
                // before the first limit update runs.
                var calc = new SimpleChartCalculatable(false) { Rl = defaultLimitRl, IsConnectedToTheEngine = true };
                _defaultLimits.Add(v.limitType, calc);
            }

            // The pre-calculatable is linked to the same min/max instance that traces and limits
            // use.
            _chartMinMaxPreCalc.SetChartMinMaxCalculatable(_chartMinMaxCalc);
        }

        /// <summary>
        /// Commits only the default limits still connected, which are the first entries
        /// CalculatablesConnectedToTheEngine yields; CommitPost commits its last entry.
        /// </summary>
        internal void CommitPre()
        {
            ConnectedDefaultLimits.Each(limit => limit.Commit());
        }

        internal void CommitPost()
        {
            _chartMinMaxCalc.Commit();
        }

        #region ComponentModel/OleBaseComponentModel Overrides

        public override void Commit()
        {
            // Every engine-connected calculatable is committed, in the order listed by
            // CalculatablesConnectedToTheEngine, before the base commit runs.
            CalculatablesConnectedToTheEngine.Each(calc => calc.Commit());
            base.Commit();
        }

        public override string Rl
        {
            get
            {
                // The handle is reset to 1 on every read and formatted as eight hex digits, giving
                // for example "(eval (named-component:0x00000001 <label> <id> %@ 0))".
                ComponentNodeHandle = 1;
                return String.Format("(eval (named-component:0x{0:x8} {1} {2} %@ 0))",
                    ComponentNodeHandle, ChartTraceCalculatable.ChartVariableWithLabel, ComponentId);
            }
        }

        /// <summary>
        /// Does not forward to the base. Children reach the engine through
        /// InternalAddCalculatableAndEvaluate, and traces through UpdateAllTraces, which call the
        /// base method directly.
        /// </summary>
        protected override void FireCalculatableAdded(ICalculatable calculatable)
        {
            var wrapper = calculatable as IChartComponentCalculatableWrapper;
            if (wrapper.AssertNotNull().Failed)
                return;

            if (wrapper.ChartWrapperType.IsUnknownType().DevAssert().Failed)
                // reset chart wrapper type as a safety to define behavior for anything that bypasses all other
                // logic and makes this wrapper direcly connected to the engine.
                wrapper.ResetChartWrapperType();
        }

        /// <summary>
        /// Runs only while the model is not disposed. The wrapper's type is cleared first, so the
        /// rebuild below no longer counts it, and its old type is passed on so the affected limit
        /// or trace sets are still recomputed.
        /// </summary>
        protected override void FireCalculatableRemoved(ICalculatable calculatable)
        {
            var wrapper = calculatable as IChartComponentCalculatableWrapper;
            if (wrapper.AssertNotNull().Failed)
                return;

            if (!IsDisposed)
            {
                ChartWrapperType prevTypeWhenRemoving = wrapper.ResetChartWrapperType();
                HandleChildWrapperRemovedOrChartTypeChanged(wrapper, prevTypeWhenRemoving);
            }
        }

        /// <summary>
        /// A move can change which wrapper comes first for a given type, because selection uses
        /// FirstOrDefault in whiteboard order. Limits and traces are therefore rebuilt before the
        /// base handling.
        /// </summary>
        protected override void FireCalculatableMoved(ICalculatable calculatable)
        {
            var wrapper = calculatable as IChartComponentCalculatableWrapper;
            if (wrapper.AssertNotNull().Failed)
                return;

            if (wrapper.IsLimitExpression())
                UpdateChartMinMaxCalculatable();
            if (wrapper.IsTraceOrCommonExpression())
                UpdateAllTraces();

            base.FireCalculatableMoved(calculatable);
        }

        /// <summary>
        /// The component reports just one error key of its own.
        /// </summary>
        protected override IEnumerable<string> ComponentErrors { get { yield return ChartComponentErrors.ComExceptionError; } }

        /// <summary>
        /// Errors routed by node handle are not expected here. The handle text goes into a failed
        /// assertion and the error is then handled by the fallback.
        /// </summary>
        protected override void SetErrorByNodeHandle(EngineError error)
        {
            DebugTools.FailAssertion(error.NodeHandle.ToString());
            SetErrorFallback(error);
        }

        protected override void SetChildError(EngineError error)
        {
            // Errors from min/max sources are handled by the min/max calculatable, and the base
            // then receives null in their place.
            if (error != null && error.ErrorSource is IChartMinMaxCommon)
            {
                _chartMinMaxCalc.ProcessComponentError(error);
                error = null;
            }
            base.SetChildError(error);
        }

        /// <summary>
        /// Only checks, in debug, that the item is not an output equation and sits before the OLE
        /// container; no custom error is set here.
        /// </summary>
        protected override void UpdateCustomErrorBasedOnPlacement(IWhiteboardItem item, bool placedAfterOleContainer)
        {
            var calc = item as ICalculatable;
            if (calc.AssertNotNull().Failed)
                return;
            (!GetWrapper(calc).IsOutputEquation && !placedAfterOleContainer).DevAssert();
        }

        /// <summary>
        /// Commit depends on this order. Limits and connected children come first, then the
        /// pre-calculatable, traces and finally the min/max calculatable.
        /// </summary>
        protected override IEnumerable<ICalculatable> CalculatablesConnectedToTheEngine
        {
            get
            {
                foreach (SimpleChartCalculatable limit in ConnectedDefaultLimits)
                    yield return limit;
                // Includes only children whose wrapper is flagged as connected, in whiteboard
                // order.
                foreach (ICalculatable calc in WhiteboardItems.OfType<ICalculatable>().Where(item => GetWrapper(item).IsConnectedToTheEngine))
                    yield return calc;
                yield return _chartMinMaxPreCalc;
                foreach (ChartTraceCalculatable traceCalc in _traceCalculatables.Values)
                    yield return traceCalc;
                yield return _chartMinMaxCalc;
            }
        }

        /// <summary>
        /// Chart-internal calculatables are returned unwrapped, and an existing wrapper is reused;
        /// both cases fail an assertion. A new wrapper is stored in the map and its events are
        /// subscribed here, then unsubscribed in RemoveCalculatableWrapper.
        /// </summary>
        protected override ICalculatable CreateCalculatableWrapper(ICalculatable calc, bool forceDefaultStyle)
        {
            if (calc is IChartCalculatable)
            {
                DebugTools.FailAssertion();
                return calc;
            }
            if (CalculatableWrapperMap.ContainsKey(calc))
            {
                DebugTools.FailAssertion();
                return CalculatableWrapperMap[calc];
            }
            var wrapper = new ChartComponentCalculatableWrapper(calc);
            CalculatableWrapperMap[calc] = wrapper;
            wrapper.ChartTypeChanged += HandleChildWrapperChartTypeChanged;
            wrapper.ErrorChanged += HandleChildWrapperErrorChanged;
            return wrapper;
        }

        /// <summary>
        /// Chart-internal calculatables act as their own wrapper, matching
        /// CreateCalculatableWrapper.
        /// </summary>
        protected override ICalculatable LookupCalculatableWrapper(ICalculatable calc)
        {
            if (calc is IChartCalculatable)
                return calc;
            return base.LookupCalculatableWrapper(calc);
        }

        /// <summary>
        /// Unsubscribes and disposes the wrapper, drops its map entry, then recomputes the
        /// component error from the remaining children.
        /// </summary>
        protected override void RemoveCalculatableWrapper(ICalculatable calc)
        {
            if (calc is IChartCalculatable)
            {
                DebugTools.FailAssertion();
                return;
            }
            var wrapper = GetWrapper(calc) as IChartComponentCalculatableWrapper;
            if (wrapper.AssertNotNull().Passed)
            {
                wrapper.ChartTypeChanged -= HandleChildWrapperChartTypeChanged;
                wrapper.ErrorChanged -= HandleChildWrapperErrorChanged;
                wrapper.Dispose();
            }
            CalculatableWrapperMap.Remove(calc);
            UpdateErrorAccordingToChildren();
        }

        internal override IOleContainerItem OleContainerItem
        {
            get
            {
                return base.OleContainerItem;
            }
            set
            {
                // Expected to be set once, from null to a value.
                DebugTools.DevAssert(base.OleContainerItem == null && value != null);
                base.OleContainerItem = value;
                // The hard cast in ChartContainerItem throws if the container is not a
                // ChartContainer. The container receives the current trace ids and routes its
                // min/max results to _chartMinMaxCalc.
                if (ChartContainerItem != null)
                {
                    ChartContainerItem.PublicModel.CurrentTraceIds = _traceCalculatables.Keys;
                    ChartContainerItem.PublicModel.OnProcessMinMax += (result, dataLimits, errorBuilder) =>
                        _chartMinMaxCalc.ProcessResult(result, dataLimits, errorBuilder);
                }
            }
        }

        /// <summary>
        /// A fresh model brings its own default limits and calculatables; only the state copied by
        /// CopyStateTo is carried over.
        /// </summary>
        public override object Clone()
        {
            var clonedModel = new ChartComponentModel();
            CopyStateTo(clonedModel);
            return clonedModel;
        }
        #endregion // ComponentModel/OleBaseComponentModel Overrides

        /// <summary>
        /// Raised at the end of every type change or removal that passes the early return in
        /// HandleChildWrapperRemovedOrChartTypeChanged.
        /// </summary>
        internal event System.Action RequestUpdateIdentifierLabels;

        private IEnumerable<SimpleChartCalculatable> ConnectedDefaultLimits { get { return _defaultLimits.Values.Where(calc => calc.IsConnectedToTheEngine); } }
        private ChartContainer ChartContainerItem { get { return (ChartContainer)OleContainerItem; } }

        private void HandleChildWrapperChartTypeChanged(IChartComponentCalculatableWrapper wrapper)
        {
            HandleChildWrapperRemovedOrChartTypeChanged(wrapper);
        }

        /// <summary>
        /// prevTypeWhenRemoving is set only on removal. On a plain type change, a new type of
        /// unknown returns early with no rebuild.
        /// </summary>
        private void HandleChildWrapperRemovedOrChartTypeChanged(IChartComponentCalculatableWrapper wrapper, ChartWrapperType? prevTypeWhenRemoving = null)
        {
            ChartWrapperType prevType = prevTypeWhenRemoving ?? wrapper.PreviousChartType;
            ChartWrapperType currType = wrapper.ChartWrapperType;
            if (!prevTypeWhenRemoving.HasValue && currType.IsUnknownType())
                return;

            (!prevTypeWhenRemoving.HasValue || (wrapper.ChartWrapperType == ChartWrapperType.Unknown && wrapper.PreviousChartType == ChartWrapperType.Unknown)).DevAssert();
            // Example: a connected wrapper going from XMin to XTrace is removed from the engine
            // and the limits are rebuilt. Its new trace type then rebuilds the traces with the
            // wrapper passed as the one to commit.
            if (prevType.IsLimitType() || currType.IsLimitType())
            {
                if (wrapper.IsConnectedToTheEngine && !currType.IsLimitType())
                    base.FireCalculatableRemoved(wrapper);
                UpdateChartMinMaxCalculatable();
            }
            if (prevType.IsTraceOrCommonType() || currType.IsTraceOrCommonType())
                UpdateAllTraces(wrapper);

            if (RequestUpdateIdentifierLabels != null) RequestUpdateIdentifierLabels();
        }

        /// <summary>
        /// Builds a fresh id-to-trace map from the whiteboard and reconciles it with
        /// _traceCalculatables. Existing trace objects are kept where possible, dropped traces are
        /// removed from the engine and the container, and wrappers that fill no slot are flagged as
        /// duplicates.
        /// </summary>
        private void UpdateAllTraces(IChartComponentCalculatableWrapper wrapperToCommit = null)
        {
            var newTraceCalculatables = new SortedDictionary<uint, ChartTraceCalculatable>();
            // A deferred LINQ query, so it is evaluated again at each use below and in the debug
            // check.
            IEnumerable<IChartComponentCalculatableWrapper> traceableWrappers = WhiteboardItems.OfType<ICalculatable>().Select(GetWrapper).Cast<IChartComponentCalculatableWrapper>().Where(wrapper => !wrapper.HideFromCalculationContext && wrapper.IsTraceOrCommonExpression());
            // Marks wrappers that fill an X or Y slot in some trace. Wrappers still false at the
            // end get the duplicate error.
            IDictionary<IChartComponentCalculatableWrapper, bool> primaryDict = traceableWrappers.ToDictionary(wrapper => wrapper, wrapper => false);
            // Placement errors are cleared first so that the marking below starts fresh.
            primaryDict.Keys.Each(wrapper => { if (wrapper.CustomErrorType == OleWrapperCustomErrorType.Placement) wrapper.SetCustomError(null); });
            // XTrace and XCommon wrappers fill the X slot and all others the Y slot, but only an
            // empty slot. The first wrapper therefore wins: with two YTrace wrappers of TraceId 2,
            // the second stays unmarked.
            Action<ChartTraceCalculatable, IChartComponentCalculatableWrapper> processWrapper = (traceCalc, wrapper) =>
            {
                if (wrapper == null) return;
                if (wrapper.ChartWrapperType == ChartWrapperType.XTrace || wrapper.ChartWrapperType == ChartWrapperType.XCommon)
                {
                    if (traceCalc.XCalculatable == null)
                    {
                        traceCalc.XCalculatable = wrapper;
                        primaryDict[wrapper] = true;
                    }
                }
                else
                {
                    if (traceCalc.YCalculatable == null)
                    {
                        traceCalc.YCalculatable = wrapper;
                        primaryDict[wrapper] = true;
                    }
                }
            };
            // Indexed wrappers are placed first, so they take a slot ahead of the common ones.
            foreach (IChartComponentCalculatableWrapper wrapper in traceableWrappers.Where(wrapper => wrapper.ChartWrapperType.IsIndexedTraceType()))
            {
                if (wrapper.TraceId.AssertNotNull().Failed) { continue; }
                uint id = (uint)wrapper.TraceId;
                ChartTraceCalculatable traceCalc;
                if (!newTraceCalculatables.TryGetValue(id, out traceCalc))
                    newTraceCalculatables[id] = traceCalc = new ChartTraceCalculatable(_chartMinMaxCalc);
                processWrapper(traceCalc, wrapper);
            }
            IChartComponentCalculatableWrapper xCommon = traceableWrappers.FirstOrDefault(wrapper => wrapper.ChartWrapperType == ChartWrapperType.XCommon);
            IChartComponentCalculatableWrapper yCommon = traceableWrappers.FirstOrDefault(wrapper => wrapper.ChartWrapperType == ChartWrapperType.YCommon);
            // Trace 1 always exists in the new map, so an XCommon and YCommon pair alone yields a
            // full trace with id 1.
            if (!newTraceCalculatables.ContainsKey(1))
                newTraceCalculatables.Add(1, new ChartTraceCalculatable(_chartMinMaxCalc));
            foreach (ChartTraceCalculatable traceCalc in newTraceCalculatables.Values)
            {
                // Common wrappers fill any slot still empty in every trace, so one common X can
                // serve several Y traces.
                processWrapper(traceCalc, xCommon);
                processWrapper(traceCalc, yCommon);
            }

            // Ids are collected first because a SortedDictionary cannot be changed while it is
            // being enumerated. An old trace goes if its id is gone or its new pairing is
            // incomplete.
            var traceCalcsToBeRemoved = new List<uint>();
            foreach (var kvp in _traceCalculatables)
            {
                var id = kvp.Key;
                if (!newTraceCalculatables.ContainsKey(id) || newTraceCalculatables[id].XCalculatable == null || newTraceCalculatables[id].YCalculatable == null)
                    traceCalcsToBeRemoved.Add(id);
            }
            foreach (uint id in traceCalcsToBeRemoved)
            {
                ChartTraceCalculatable oldTraceCalc = _traceCalculatables[id];
                _traceCalculatables.Remove(id);
                if (ChartContainerItem.AssertNotNull().Passed)
                {
                    // The container reports failure as a returned exception rather than a throw.
                    Exception removeException = ChartContainerItem.PublicModel.RemoveTrace(id);
                    if (removeException != null) DebugTools.FailAssertion(removeException);
                }
                base.FireCalculatableRemoved(oldTraceCalc);
                oldTraceCalc.Dispose();
            }

            var tracesConnectedToTheEngine = new List<ChartTraceCalculatable>();
            foreach (var kvp in newTraceCalculatables)
            {
                var id = kvp.Key;
                var traceCalc = kvp.Value;
                // Incomplete new traces are disposed and never registered.
                if (traceCalc.XCalculatable != null && traceCalc.YCalculatable != null)
                {
                    if (!_traceCalculatables.ContainsKey(id))
                    {
                        _traceCalculatables.Add(id, traceCalc);
                        base.FireCalculatableAdded(traceCalc);
                        tracesConnectedToTheEngine.Add(traceCalc);
                    }
                    else
                    {
                        var oldCalc = _traceCalculatables[id];
                        var xCalcNew = traceCalc.XCalculatable;
                        var yCalcNew = traceCalc.YCalculatable;
                        // The existing object is kept for an id already present, and only its X
                        // and Y calculatables are updated. It is committed when the pair changed
                        // or when it contains wrapperToCommit.
                        traceCalc.Dispose();
                        if (oldCalc.XCalculatable != xCalcNew || oldCalc.YCalculatable != yCalcNew)
                        {
                            oldCalc.XCalculatable = xCalcNew;
                            oldCalc.YCalculatable = yCalcNew;
                            tracesConnectedToTheEngine.Add(oldCalc);
                        }
                        else if (oldCalc.XCalculatable == wrapperToCommit || oldCalc.YCalculatable == wrapperToCommit)
                        {
                            tracesConnectedToTheEngine.Add(oldCalc);
                        }
                    }
                }
                else
                {
                    traceCalc.Dispose();
                }
            }
            newTraceCalculatables.Clear();

            bool forceCommit = false;
            if (ChartContainerItem != null)
            {
                // Example: the first complete trace appears while the container still lists no
                // ids. The whole component is then committed instead of only the changed traces.
                forceCommit = _traceCalculatables.IsNotEmpty() && ChartContainerItem.PublicModel.CurrentTraceIds.IsNullOrEmpty();
                ChartContainerItem.PublicModel.CurrentTraceIds = _traceCalculatables.Keys;
            }
            primaryDict.Each(pair =>
                {
                    IChartComponentCalculatableWrapper wrapper = pair.Key;
                    if (pair.Value)
                    {
                        (wrapper.CustomErrorType != OleWrapperCustomErrorType.Placement).DevAssert();
                        // nothing needs to be done. this trace is kept.
                    }
                    else
                    {
                        // A trace wrapper that fills no slot, such as a second X for the same id,
                        // is flagged here.
                        wrapper.SetCustomError(ChartComponentErrors.DuplicateTraceExpression);
                    }
                }
            );

            if (forceCommit)
                Commit();
            else
                tracesConnectedToTheEngine.Each(calc => calc.Commit());

            if (DebugTools.IsDebug)
            {
                // Debug-only check that a wrapper appears in some trace exactly when it reports
                // associated traces.
                traceableWrappers.Where(wrapper => wrapper.IsTraceOrCommonExpression()).Each(currWrapper =>
                    (_traceCalculatables.Values.Any(traceCalc => traceCalc.XCalculatable == currWrapper || traceCalc.YCalculatable == currWrapper) == currWrapper.HasAssociatedTraces()).DevAssert());
            }
        }

        /// <summary>
        /// For each of the six limit types, the first matching wrapper in whiteboard order becomes
        /// the limit. The min/max calculatable is committed only if a SetLimit call reports a
        /// change.
        /// </summary>
        private void UpdateChartMinMaxCalculatable()
        {
            IEnumerable<IChartComponentCalculatableWrapper> limitWrappers = WhiteboardItems.OfType<ICalculatable>().Select(GetWrapper).Cast<IChartComponentCalculatableWrapper>().Where(wrapper => !wrapper.HideFromCalculationContext && wrapper.IsLimitExpression());
            IDictionary<IChartComponentCalculatableWrapper, bool> primaryDict = limitWrappers.ToDictionary(wrapper => wrapper, wrapper => false);
            primaryDict.Keys.Each(wrapper => { if (wrapper.CustomErrorType == OleWrapperCustomErrorType.Placement) wrapper.SetCustomError(null); });
            bool maxMinCommitNeeded = false;
            foreach (ChartWrapperType currType in new[] { ChartWrapperType.XMin, ChartWrapperType.XMax, ChartWrapperType.YMin, ChartWrapperType.YMax, ChartWrapperType.Y2Min, ChartWrapperType.Y2Max })
            {
                IChartComponentCalculatableWrapper matchedWrapper = limitWrappers.FirstOrDefault(wrapper => wrapper.ChartWrapperType == currType);
                if (matchedWrapper != null)
                {
                    primaryDict[matchedWrapper] = true;
                }
                if (_chartMinMaxCalc.SetLimit(currType, matchedWrapper))
                    maxMinCommitNeeded = true;
            }

            // Chosen limits are connected and evaluated if they are not already. Extra wrappers of
            // a taken type are disconnected and flagged as duplicates.
            foreach (var pair in primaryDict)
            {
                IChartComponentCalculatableWrapper wrapper = pair.Key;
                if (pair.Value)
                {
                    (wrapper.CustomErrorType != OleWrapperCustomErrorType.Placement).DevAssert();
                    if (!wrapper.IsConnectedToTheEngine)
                        InternalAddCalculatableAndEvaluate(wrapper);
                }
                else
                {
                    if (wrapper.IsConnectedToTheEngine)
                        base.FireCalculatableRemoved(wrapper);
                    wrapper.SetCustomError(ChartComponentErrors.DuplicateLimitExpression);
                }
            }

            // A default limit is connected only while its slot has no user limit. Example: adding
            // an XMax expression removes the default XMax, and removing it again re-adds and
            // commits the default.
            foreach (KeyValuePair<ChartWrapperType, SimpleChartCalculatable> kvp in _defaultLimits)
            {
                ChartWrapperType currType = kvp.Key;
                SimpleChartCalculatable calc = kvp.Value;
                if (_chartMinMaxCalc.GetLimit(currType) != null)
                {
                    if (calc.IsConnectedToTheEngine)
                        base.FireCalculatableRemoved(calc);
                }
                else
                {
                    if (!calc.IsConnectedToTheEngine)
                        InternalAddCalculatableAndEvaluate(calc);
                }
            }

            if (maxMinCommitNeeded)
                _chartMinMaxCalc.Commit();
        }

        /// <summary>
        /// Connects through the base method, then evaluates: wrappers through
        /// HandleRequestEvaluationAux, and other calculatables, such as default limits, through
        /// Commit.
        /// </summary>
        private void InternalAddCalculatableAndEvaluate(IOleBaseComponentCalculatableChild calc)
        {
            base.FireCalculatableAdded(calc);
            var wrapper = calc as IChartComponentCalculatableWrapper;
            if (wrapper != null)
                wrapper.HandleRequestEvaluationAux();
            else
                calc.Commit();
        }
    }

    /// <summary>
    /// Error keys shared by the chart component, each one beginning with "chart_".
    /// </summary>
    public static class ChartComponentErrors
    {
        public static string AddChartPrefix(string err) { return "chart_" + err; }

        // general
        public const string ComExceptionError = "chart_com_exception";

        // limits
        public const string LimitsTooClose = "chart_limits_too_close";
        public const string MinLimitToBeSmallerThanMax = "chart_min_limit_to_be_smaller_than_max";
        public const string MaxLimitToBeGreaterThanMin = "chart_max_limit_to_be_larger_than_min";
        public const string LimitResultNotRealNumber = "chart_limit_result_not_real_number";
        public const string LimitHasUnits = "chart_limit_has_units";
        public const string DuplicateTraceExpression = "chart_duplicate_trace_expression";
        public const string DuplicateLimitExpression = "chart_duplicate_limit_expression";
        public const string InvalidIdentifier = "chart_invalid_identifier";
        public const string InvalidIndex = "chart_invalid_index";
        public const string OnlyNaNsAndComplex = "chart_only_nans_and_complex";

        /// <summary>
        /// Built once at type initialization through AddChartPrefix, for example
        /// "chart_PlotControl.Error.TooManyPoints".
        /// </summary>
        public static string ResultShouldBeRealVector = AddChartPrefix("PlotControl.Error.ResultShouldBeRealVector");
        public static string PlotElementsOutOfRange = AddChartPrefix("PlotControl.Error.QuickPlotElementsOutOfRange");
        public static string TooManyPointsInResult = AddChartPrefix("PlotControl.Error.TooManyPoints");
    }
}
