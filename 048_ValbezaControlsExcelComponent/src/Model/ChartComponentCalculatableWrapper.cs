/*
 * Keeps a chart equation's wrapper in step with its wrapped calculatable and with the chart traces
 * attached to it. On each evaluation request, ChartComponentRlParser splits the wrapped RL into
 * LHS and RHS. The LHS identifier and optional index are then mapped to a chart type and an
 * equation kind, and parse errors are recorded as custom errors. Setting ChartWrapperType raises
 * ChartTypeChanged while PreviousChartType still holds the replaced known type. Attached traces
 * feed their error, synchronization and calculating status back through UpdateAssociatedTraceData,
 * and the ids of traces with errors travel through serialization in the engine result's
 * SerializationTag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.ExcelComponent.Model
{
    #region Class ChartComponentCalculatableWrapper

    /// <summary>
    /// Implements a calculatable wrapper for a chart component equation calculatable.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "WIP")]
    internal class ChartComponentCalculatableWrapper : OleBaseComponentCalculatableWrapper, IChartComponentCalculatableWrapper
    {
        #region Constants

        /// <summary>
        /// Tag written into the LHS of every RL built by ConstructRl; with the x8 format it appears
        /// as 0x0000ffff. SetIdentifierLabels asserts that outside callers never label an id
        /// carrying this tag.
        /// </summary>
        private const uint LhsTag = 65535u;

        #endregion          

        #region Fields

        /// <summary>
        /// Identifier text of the LHS from the last parse; null after a failed parse.
        /// </summary>
        private string _identifier;

        /// <summary>
        /// First node handle of the LHS identifier from the last parse;
        /// UpdateIdentifierLabelsIfNeeded uses it as the label tag and does nothing while it is
        /// null.
        /// </summary>
        private uint? _identifierHandle;

        /// <summary>
        /// Backing field for ChartWrapperType; HandleRequestEvaluation reads it directly to compare
        /// types before and after a reparse.
        /// </summary>
        private ChartWrapperType _chartType;

        /// <summary>
        /// Input, Output or Invalid after a parse, and Unknown after ClearEquationType; the
        /// Is*Equation overrides read it.
        /// </summary>
        private BaseComponentEquationType ComponentEquationType { get; set; }

        /// <summary>
        /// Traces attached through AddAssociatedTrace, without duplicates; list order decides which
        /// trace's error wins in UpdateAssociatedTraceData.
        /// </summary>
        private readonly List<IChartTraceCalculatable> _traceCalcs = new List<IChartTraceCalculatable>();

        #endregion

        #region Construction

        public ChartComponentCalculatableWrapper(ICalculatable wrappedCalculatable) : base(wrappedCalculatable)
        {            
            // The wrapped equation's ID label is overridden by its resolved definition LHS from
            // the start; UpdateIdentifierLabelsIfNeeded sets the flag again if it was turned off.
            if (wrappedCalculatable is IEquationControl control)
            {
                control.OverrideIdLabelByResolvedForDefinitionLhs = true;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by the ChartWrapperType setter on each real change, while PreviousChartType still
        /// holds the replaced known type.
        /// </summary>
        public event Action<IChartComponentCalculatableWrapper> ChartTypeChanged;

        /// <summary>
        /// Raised by the EngineResult setter with the trace ids recovered from a deserialized error
        /// tag.
        /// </summary>
        public event Action<IChartComponentCalculatableWrapper, List<uint>> UpdateTraceWithDeserializedError;

        #endregion

        #region Properties

        /// <summary>
        /// Index parsed from the LHS subscript; null when the identifier is unindexed or the parse
        /// failed.
        /// </summary>
        public uint? TraceId { get; private set; }

        public ChartWrapperType ChartWrapperType
        {
            get => _chartType;

            private set
            {
                if (_chartType == value)
                {
                    return;
                }

                // A known old type is saved so ChartTypeChanged handlers can see it. If a
                // Placement error is set, Invalid is recorded instead of the old type.
                if (!_chartType.IsUnknownType())
                {
                    PreviousChartType = CustomErrorType == OleWrapperCustomErrorType.Placement ? ChartWrapperType.Invalid : _chartType;
                }

                _chartType = value;

                // A move to a valid type or to Unknown clears all errors. A move to Invalid keeps
                // them, and so does an unchanged type, which returns early above.
                if (_chartType.IsValidOrUnknownType())
                {
                    ClearAllErrors();                    
                }

                ChartTypeChanged?.Invoke(this);

                // After a move to a known type, the saved previous type is dropped once the event
                // has run. It stays only while the type is Unknown, until ResetChartWrapperType
                // reads it. Example: A→Unknown keeps A as previous; Unknown→B then sets previous
                // back to Unknown.
                if (!_chartType.IsUnknownType())
                {
                    PreviousChartType = ChartWrapperType.Unknown;
                }

                DebugTools.DevAssert(_chartType == value);
            }
        }

        /// <summary>
        /// Works only for an input equation with a valid type. It labels the LHS identifier as a
        /// variable and keys the label by the stored handle, so the label lands on that exact node.
        /// </summary>
        public void UpdateIdentifierLabelsIfNeeded()
        {
            if (WrappedCalculatable is IEquationControl lhsExpression
                && _chartType.IsValidType() && IsInputEquation)
            {
                if (DebugTools.DevAssert(lhsExpression.OverrideIdLabelByResolvedForDefinitionLhs).Failed)
                {
                    lhsExpression.OverrideIdLabelByResolvedForDefinitionLhs = true;
                }

                if (_identifierHandle.HasValue)
                {
                    Dictionary<ResolvedId, string[]> idLabelMap = new Dictionary<ResolvedId, string[]>();
                    idLabelMap.Add(
                        new ResolvedId { Calculatable = WrappedCalculatable, Tag = (int)_identifierHandle.Value, Name = _identifier },
                        new[] { IdLabelToStringConverter.Convert(IdLabels.Variable, null) });
                    SetIdentifierLabelsAux(idLabelMap);
                }
            }
        }

        public ChartWrapperType PreviousChartType { get; private set; }

        /// <summary>
        /// Setting Unknown through the property saves the current known type as PreviousChartType;
        /// that value is returned and cleared, so each call hands out the previous type once.
        /// </summary>
        public ChartWrapperType ResetChartWrapperType()
        {
            ChartWrapperType = ChartWrapperType.Unknown;
            var previousType = PreviousChartType;
            PreviousChartType = ChartWrapperType.Unknown;
            return previousType;
        }

        /// <summary>
        /// Null when the current type has no entry in ChartComponentConstants.TypeToIdentifier.
        /// </summary>
        public string RlIdWithLabel => GetRlIdWithLabel(ChartWrapperType);

        public void AddAssociatedTrace(IChartTraceCalculatable trace)
        {
            // Adding the same trace twice is rejected and leaves the list unchanged.
            if (DebugTools.DevAssert(!_traceCalcs.Contains(trace)).Failed)
            {
                return;
            }
            // Traces are expected to be attached only while the wrapper is not connected to the
            // engine.
            DebugTools.DevAssert(!IsConnectedToTheEngine);

            _traceCalcs.Add(trace);
            // A trace that is synchronized, calculated and owns no error of this wrapper changes
            // none of the aggregated data, so the refresh is skipped.
            if (TraceAffectsCalcData(trace))
            {
                UpdateAssociatedTraceData(ChartTraceDataToUpdate.All);
            }
        }

        public bool HasAssociatedTraces()
        {
            return _traceCalcs.Count > 0;
        }

        public void RemoveAssociatedTrace(IChartTraceCalculatable trace)
        {
            if (DebugTools.DevAssert(_traceCalcs.Contains(trace)).Failed)
            {
                return;
            }

            _traceCalcs.Remove(trace);
            // The check runs on the removed trace: if it contributed an error or a pending status,
            // the aggregate is recomputed from the remaining traces.
            if (TraceAffectsCalcData(trace))
            {
                UpdateAssociatedTraceData(ChartTraceDataToUpdate.All);
            }            
        }

        //trace notification
        public void UpdateAssociatedTraceData(ChartTraceDataToUpdate dataToUpdate)
        {
            DebugTools.DevAssert(dataToUpdate != ChartTraceDataToUpdate.None);
            // Trace errors are adopted only while no custom error is set, so parse, placement and
            // limit errors are never overwritten by a trace error.
            if (dataToUpdate.HasFlag(ChartTraceDataToUpdate.Error) && CustomErrorType == OleWrapperCustomErrorType.None)
            {
                var firstTraceWithError = _traceCalcs.FirstOrDefault(trace => trace.ErrorOwners.Contains(this));
                if (firstTraceWithError == null)
                {
                    SetError(null);
                }
                else
                {
                    var error = firstTraceWithError.CurrentError;
                    if (DebugTools.AssertNotNull(error).Passed)
                    {
                        // An error raised by the trace itself is cloned before being retargeted to
                        // this wrapper, so the trace's own error object is left untouched. An
                        // error already sourced here is used as is.
                        if (ReferenceEquals(error!.ErrorSource, firstTraceWithError))
                        {
                            error = error.Clone();
                            error.ErrorSource = this;
                            error.NodeHandle = 0;
                            error.Argument = 0;
                        }
                        else
                        {
                            DebugTools.DevAssert(ReferenceEquals(error.ErrorSource, this));
                        }
                    }

                    SetError(error);
                }
            }

            if (dataToUpdate.HasFlag(ChartTraceDataToUpdate.SynchronizationStatus))
            {
                // Starts at Synchronized and becomes None as soon as any trace reports None, then
                // stays None; other statuses are ignored. Example: [Synchronized, None,
                // Synchronized] gives None, and no traces gives Synchronized.
                var syncStatus = _traceCalcs
                    .Select(trace => trace.SyncStatus)
                    .Aggregate(
                        SynchronizationStatus.Synchronized,
                        (common, current) => current == SynchronizationStatus.None ? current : common);
                SetSynchronizationStatus(syncStatus);
            }

            if (dataToUpdate.HasFlag(ChartTraceDataToUpdate.CalculatingStatus))
            {
                // Any trace still Calculating makes the wrapper Calculating; otherwise, including
                // with no traces, it is Calculated.
                var calcStatus = _traceCalcs
                    .Select(trace => trace.CalcStatus)
                    .Aggregate(
                        CalculatingStatus.Calculated,
                        (common, current) => current == CalculatingStatus.Calculating ? current : common);
                SetCalculatingStatus(calcStatus);
            }

            // The rest only asserts trace counts: an indexed trace type allows at most one trace,
            // and Invalid allows none.
            if (PreviousChartType.IsCommonTraceType())
            {
                return;
            }

            if (ChartWrapperType.IsIndexedTraceType())
            {
                DebugTools.DevAssert(_traceCalcs.Count <= 1);
                return;
            }

            if (ChartWrapperType == ChartWrapperType.Invalid)
            {
                DebugTools.DevAssert(_traceCalcs.Count == 0);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calls the base handler directly, skipping this class's reparse in the
        /// HandleRequestEvaluation override.
        /// </summary>
        public void HandleRequestEvaluationAux()
        {
            base.HandleRequestEvaluation(WrappedCalculatable);
        }

        public static string ConstructRl(ChartWrapperType type, string rhsExpression)
        {
            string rlIdWithLabel = GetRlIdWithLabel(type);
            if (rlIdWithLabel == null)
            {
                return null;
            }

            // Example: for a type whose identifier is Foo, the result is (define ui_chart_foo
            // followed by the empty label RL, then :0x0000ffff, the RHS and a closing
            // parenthesis). The result is null when the type has no identifier.
            return $"(define {rlIdWithLabel}:0x{LhsTag:x8} {rhsExpression})";
        }

        public static string ConstructAxisExpression(ChartWrapperType chartType, uint? index)
        {
            bool indexValue = index.HasValue;
            // The type must have an identifier, and its index requirement (the pair's Second) must
            // match whether index is given; otherwise null is returned.
            if (DebugTools.DevAssert(ChartComponentConstants.TypeToIdentifier.TryGetValue(chartType, out var value) && indexValue == value.Second)
                .Failed)
            {
                return null;
            }

            var ident = ChartTypeToIdentifier(chartType);
            if (DebugTools.AssertNotNull(ident).Failed)
            {
                return null;
            }

            // With identifier Foo and index 3 this gives (:= (@INDEX (@LABEL VARIABLE Foo) 3)
            // @PLACEHOLDER).
            return indexValue
                ? $"(:= (@INDEX (@LABEL VARIABLE {ident}) {index}) @PLACEHOLDER)"
                : $@"(:= (@LABEL VARIABLE {ident}) @PLACEHOLDER)";
        }

        public override bool IsInputEquation => ComponentEquationType == BaseComponentEquationType.Input;

        public override bool IsUnknownEquation => ComponentEquationType == BaseComponentEquationType.Unknown;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override EngineResult EngineResult
        {
            get => base.EngineResult;
            set
            {
                // An error result may carry, in SerializationTag, the comma-separated ids of
                // traces that owned the error, as written by EngineResultForSerialization. The tag
                // is removed before the base stores the result.
                string indexingTraceIds = null;
                if (value.Errors.IsNotEmpty())
                {
                    DebugTools.DevAssert(value.Errors.Count == 1);
                    if (value.SerializationTag != null)
                    {
                        DebugTools.DevAssert(ChartWrapperType.IsTraceOrCommonType());
                        indexingTraceIds = value.SerializationTag;
                        value.SerializationTag = null;
                    }
                }

                base.EngineResult = value;

                if (indexingTraceIds != null)
                {
                    List<uint> traceIds = new List<uint>();
                    // Each part is parsed as a uint, and parts that fail are skipped after the
                    // assert, so "3,x,7" yields [3, 7].
                    foreach (var ids in indexingTraceIds.Split(new[] { ',' }, StringSplitOptions.None))
                    {
                        if (DebugTools.DevAssert(uint.TryParse(ids, out uint id)).Passed)
                        {
                            traceIds.Add(id);
                        }
                    }

                    UpdateTraceWithDeserializedError?.Invoke(this, traceIds);
                }
            }
        }

        public override EngineResult EngineResultForSerialization
        {
            get
            {
                var engineResult = base.EngineResultForSerialization;
                // Applies only to trace or common types whose first error maps to no custom error
                // type. The ids of all traces owning an error of this wrapper are joined, so
                // traces 3 and 7 give "3,7"; no tag is written when none do.
                if (ChartWrapperType.IsTraceOrCommonType() &&
                    engineResult.Errors.IsNotEmpty() &&
                    GetCustomErrorType(engineResult.Errors.First().ErrorCode) == OleWrapperCustomErrorType.None)
                {
                    DebugTools.DevAssert(engineResult.SerializationTag == null);
                    var traceIds = string.Join(",", AllTracesWithError.Select(trace => trace.TraceId));
                    if (traceIds.IsNotEmpty())
                    {
                        engineResult.SerializationTag = traceIds;
                    }
                }

                return engineResult;
            }
        }

        private IEnumerable<IChartTraceCalculatable> AllTracesWithError => _traceCalcs.Where(trace => trace.ErrorOwners.Contains(this));

        /// <summary>
        /// The calc will be formatted as an expression even though it's represented by a definition.
        /// </summary>
        public override Pair<bool, bool> IsFragment => new Pair<bool, bool>
        {
            First = ChartWrapperType.IsUnknownType() ? PreviousChartType.IsTraceOrCommonType() : this.IsTraceOrCommonExpression(),
            Second = !ChartWrapperType.IsUnknownType()
        };

        protected override OleWrapperCustomErrorType GetCustomErrorType(string errorCode)
        {
            // Base error codes take precedence. Chart codes then map as follows: a malformed
            // identifier or index gives Formatting, a duplicate trace or limit expression gives
            // Placement, and limits-calculation errors give Calculation.
            var custom = base.GetCustomErrorType(errorCode);
            if (custom != OleWrapperCustomErrorType.None)
            {
                return custom;
            }

            switch (errorCode)
            {
                case "chart_invalid_identifier":
                case "chart_invalid_index":
                    return OleWrapperCustomErrorType.Formatting;
                case "chart_duplicate_trace_expression":
                case "chart_duplicate_limit_expression":
                    return OleWrapperCustomErrorType.Placement;
                default:
                    if (ChartMinMaxCalculatable.IsLimitsCalculationRelatedCustomError(errorCode))
                    {
                        return OleWrapperCustomErrorType.Calculation;
                    }

                    return OleWrapperCustomErrorType.None;
            }
        }

        public override bool IsOutputEquation => ComponentEquationType == BaseComponentEquationType.Output;

        public override bool IsInvalidEquation => ComponentEquationType == BaseComponentEquationType.Invalid;

        protected override void ClearEquationType()
        {
            // Resetting through the property saves the old known type as PreviousChartType and
            // raises ChartTypeChanged.
            ComponentEquationType = BaseComponentEquationType.Unknown;
            ChartWrapperType = ChartWrapperType.Unknown;
        }

        public override void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
            // These should only be used by the LHS expression.
            DebugTools.DevAssert(idLabelMap.IsNullOrEmpty() || !idLabelMap.Keys.Any(id => id.Tag == LhsTag));
            // Routed through the private helper, which UpdateIdentifierLabelsIfNeeded calls
            // directly to label the LHS tag without this assert.
            SetIdentifierLabelsAux(idLabelMap);
        }

        protected override void HandleRequestEvaluation(ICalculatable calc)
        {
            // Connection state before the reparse; the base request is forwarded only if the
            // reparse left it unchanged.
            bool wasConnected = IsConnectedToTheEngine;

            if (!HideFromCalculationContext)
            {
                var prevChartType = _chartType;

                UpdateEquationAndChartWrapperType();

                // Traces are committed only when the reparse kept the same valid type.
                if (prevChartType == _chartType && _chartType.IsValidType())
                {
                    _traceCalcs.Each(traceCalc => traceCalc.Commit());
                }
            }
            else
            {
                // A calculatable hidden from the calculation context is not reparsed and is
                // expected to keep an Unknown type.
                DebugTools.DevAssert(_chartType.IsUnknownType());
            }

            if (wasConnected == IsConnectedToTheEngine)
            {
                HandleRequestEvaluationAux();
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The RL constructed on the fly so that it's not serialized twice. The serializer will serialize
        /// <see cref="OleBaseComponentCalculatableWrapper.Rl"/>.
        /// </summary>
        public override string Rl
        {
            get
            {
                var rl = ConstructRl(ChartWrapperType, RhsExpression);
                // Falls back to -PLACEHOLDER when ConstructRl finds no identifier for the current
                // type.
                return rl.IsNotEmpty() ? rl : "-PLACEHOLDER";
            }
        }

        private void SetIdentifierLabelsAux(IDictionary<ResolvedId, string[]> idLabelMap)
        {
            base.SetIdentifierLabels(idLabelMap);
        }

        internal static string ChartTypeToIdentifier(ChartWrapperType chartType)
        {
            if (!ChartComponentConstants.TypeToIdentifier.TryGetValue(chartType, out var value))
            {
                return null;
            }
            return value.First;
        }

        internal static ChartWrapperType IdentifierToChartType(string identifier, uint? index)
        {
            var chartType = ChartWrapperType.Invalid;
            bool indexValue = index.HasValue;
            // Scans every entry; a match needs the same identifier and the same indexed-ness, and
            // the last matching entry wins. Only whether index has a value matters, not the number
            // itself.
            foreach (var type in ChartComponentConstants.TypeToIdentifier.Keys)
            {
                Pair<string, bool> value = ChartComponentConstants.TypeToIdentifier[type];
                if (value.First == identifier && value.Second == indexValue)
                {
                    chartType = type;
                }
            }

            return chartType;
        }

        /// <summary>
        /// The chart type an identifier names whether or not it is indexed (the unindexed type when
        /// it names both); Invalid when it names none.
        /// </summary>
        internal static ChartWrapperType IdentifierToChartType(string identifier)
        {
            var chartType = IdentifierToChartType(identifier, null);
            // The index 1 only marks the second lookup as indexed; its value is not compared.
            return chartType.IsValidType() ? chartType : IdentifierToChartType(identifier, 1);
        }

        internal bool TraceAffectsCalcData(IChartTraceCalculatable trace)
        {
            // True when the trace owns an error of this wrapper or is not yet synchronized or
            // calculated, that is, when it can change the aggregated data.
            return trace.ErrorOwners.Contains(this) ||
                   trace.SyncStatus != SynchronizationStatus.Synchronized ||
                   trace.CalcStatus != CalculatingStatus.Calculated;
        }
        
        private static string GetRlIdWithLabel(ChartWrapperType type)
        {
            var identifier = ChartTypeToIdentifier(type);
            if (identifier == null)
            {
                return null;
            }

            // The identifier is lowercased, so Foo becomes ui_chart_foo, and the empty label RL is
            // appended.
            return $"ui_chart_{identifier.ToLower()}{IdLabelsExtensions.EmptyLabelRl}";
        }

        private void UpdateEquationAndChartWrapperType()
        {
            // Defaults describe a failed parse: Invalid equation and chart type, every part null,
            // and the generic formatting error key.
            BaseComponentEquationType equationType = BaseComponentEquationType.Invalid;
            ChartWrapperType chartType = ChartWrapperType.Invalid;
            string lhsExpression = null;
            string rhsExpression = null;

            uint? wrongTraceId = null;
            uint? identifierHandle = null;
            string identifier = null;

            const string noError = null;
            var firstError = "WronglyFormattedInput.Error.Key";
            // Parsing needs a supported wrapped calculatable and an RL that the parser accepts as
            // a chart equation.
            if (IsSupportedWrappedCalculatable &&
                ChartComponentRlParser.ParseChartComponentEquationRl(
                    WrappedCalculatable.Rl,
                    out var isInput,
                    out lhsExpression,
                    out rhsExpression))
            {
                firstError = ChartComponentRlParser.SeparateIdentifierVsIndex(lhsExpression, out string identifierWithHandle, out identifier, out wrongTraceId);
                if (firstError == noError)
                {
                    // wrongTraceId holds the parsed index. Null (unindexed) passes this test,
                    // while index 0, which the parser accepts, is rejected here as
                    // chart_invalid_index.
                    if (wrongTraceId != 0u)
                    {
                        equationType = isInput ? BaseComponentEquationType.Input : BaseComponentEquationType.Output;

                        var handles = NodeHandleMapper.GetNodesAndHandles(identifierWithHandle).Second;
                        // The identifier's first node handle becomes its label tag in
                        // UpdateIdentifierLabelsIfNeeded.
                        identifierHandle = DebugTools.DevAssert(handles.IsNotEmpty()).Passed ? handles[0] : null;

                        // The chart type comes from the identifier together with whether an index
                        // was given; an unknown pair yields a type that fails IsValidType.
                        chartType = IdentifierToChartType(identifier, wrongTraceId);
                        if (!chartType.IsValidType())
                        {
                            firstError = "chart_invalid_identifier";
                        }
                    }
                    else
                    {
                        firstError = "chart_invalid_index";
                    }
                }
            }

            // Parsed parts are stored even on failure, so a failed parse leaves null or partial
            // values rather than values from the previous parse.
            LhsExpression = lhsExpression;
            RhsExpression = rhsExpression;
            TraceId = wrongTraceId;
            _identifier = identifier;
            _identifierHandle = identifierHandle;

            // Also entered when a Formatting error remains from an earlier parse and this parse
            // succeeded; noError (null) is then passed.
            if (firstError != noError || CustomErrorType == OleWrapperCustomErrorType.Formatting)
            {
                if (DebugTools.IsDebug && firstError != noError)
                {
                    DebugTools.DevAssert(GetCustomErrorType(firstError) == OleWrapperCustomErrorType.Formatting);
                }
                SetCustomError(firstError);
            }

            // Equation type and parsed parts are set before the chart type because the
            // ChartWrapperType setter raises ChartTypeChanged, whose handlers then see the new
            // state.
            ComponentEquationType = equationType;
            ChartWrapperType = chartType;
            // Invariant after each parse: the equation is valid with a valid type exactly when no
            // Formatting error is set.
            DebugTools.DevAssert((IsValidEquation && ChartWrapperType.IsValidType()) == (CustomErrorType != OleWrapperCustomErrorType.Formatting));
        }

        #endregion
    }

    #endregion
}
