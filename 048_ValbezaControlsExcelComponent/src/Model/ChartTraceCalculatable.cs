/*
 * Presents a chart trace to the calculation engine as a single calculatable built from an X and a
 * Y component wrapper. The Rl getter rebuilds a node-handle map on every call. It gives handles to
 * this trace's own nodes and splices in the children's right-hand expressions. Errors and
 * identifier labels come back keyed by those handles, and the map routes them to the matching
 * child or to the X min/max limit wrappers. Sync status, calculating status and the current error
 * live here and are pushed to both children whenever they change. SetError and SetIdentifierLabels
 * read handles assigned by Rl, so Rl must have run first.
 */
using System;
using System.Collections.Generic;
using Valbeza.Calculation.Core;
using System.Linq;
using Valbeza.Controls.Core;
using static Valbeza.DebugTools;

namespace Valbeza.Controls.ExcelComponent.Model
{
    /// <summary>
    /// Holds no values of its own: SetResult only accepts an empty result and passes it to both
    /// children, and errors are shown through the children listed by ErrorOwners.
    /// </summary>
    internal class ChartTraceCalculatable : IChartTraceCalculatable
    {        
        public ChartTraceCalculatable(IChartMinMaxCalculatable minMax)
        {
            _minMax = minMax;
        }

        /// <summary>
        /// Turns the 1-based engine trace id into a 0-based index, so FirstTraceId (1) gives 0 and
        /// trace 3 gives 2.
        /// </summary>
        public static int TraceIdForChartApp(uint traceId)
        {
            return (int)traceId - 1;
        }
        
        public IChartComponentCalculatableWrapper XCalculatable 
        { 
            get { return _xCalculatable; }
            set 
            {
                // Assigning the same wrapper again returns early, so the child is not unhooked and
                // re-hooked, which would remove and re-add this trace and its event handler.
                if (ReferenceEquals(_xCalculatable, value))
                    return;
                
                // The old child is detached before the new one is stored; either may be null,
                // since both hook helpers ignore null.
                UnHookupChild(_xCalculatable);
                _xCalculatable = value;
                HookupChild(_xCalculatable);
            }
        }
        
        public IChartComponentCalculatableWrapper YCalculatable
        {
            get { return _yCalculatable;}
            set
            {
                if (ReferenceEquals(_yCalculatable, value))
                    return;

                UnHookupChild(_yCalculatable);
                _yCalculatable = value;
                HookupChild(_yCalculatable);
            }
        }

        public SynchronizationStatus SyncStatus
        {
            get { return _syncStatus; }
            private set
            {
                // Children are notified only on a real change, not on every assignment.
                if (_syncStatus == value)
                    return;

                _syncStatus = value;
                UpdateChildren(ChartTraceDataToUpdate.SynchronizationStatus);
            }
        }

        public CalculatingStatus CalcStatus
        {
            get { return _calcStatus; }
            private set
            {
                if (_calcStatus == value)
                    return;

                _calcStatus = value;
                UpdateChildren(ChartTraceDataToUpdate.CalculatingStatus);
            }
        }

        public IEnumerable<IChartComponentCalculatableWrapper> ErrorOwners
        {
            get
            {
                // With no current error there are no owners, so ShowError does nothing.
                if (CurrentError == null)
                    yield break;

                IChartComponentCalculatableWrapper wrapper;

                // Error holders.
                if (ReferenceEquals(CurrentError.ErrorSource, this) && CurrentError.NodeHandle == 0)
                {
                    yield return XCalculatable;
                    yield return YCalculatable;
                }

                // An error that SetError routed to a child wrapper is owned by that child alone.
                if ((wrapper = CurrentError.ErrorSource as IChartComponentCalculatableWrapper) != null)
                    // For errors with specific children.
                    yield return wrapper;
            }
        }

        public uint TraceId
        {
            get
            {
                uint? traceId;
                // The Y wrapper's type picks the source: YCommon (2D) takes X's id, or 1 when X
                // has none, and YTrace (3D) takes Y's own id.
                switch (YCalculatable.ChartWrapperType)
                {
                    case ChartWrapperType.YCommon:
                        traceId = XCalculatable.TraceId ?? FirstTraceId; // For 2D charts.
                        break;
                        
                    case ChartWrapperType.YTrace:
                        traceId = YCalculatable.TraceId; // For 3D charts.
                        break;

                    default:
                        traceId = null;
                        break;
                }

                // Any other Y type, or a YTrace with no id, fails an assertion and falls back to
                // FirstTraceId.
                if (!traceId.HasValue)
                {
                    DebugTools.FailAssertion($"{XCalculatable.WrappedCalculatable.Rl} ({XCalculatable.ChartWrapperType}), " +
                                             $"{YCalculatable.WrappedCalculatable.Rl} ({YCalculatable.ChartWrapperType})");
                    traceId = FirstTraceId;
                }
                
                return traceId.Value; 
            }
        }       

        public const uint FirstTraceId = 1;

        #region Engine

        public string Rl
        {
            get
            {
                if (DebugTools.DevAssert(XCalculatable != null && YCalculatable != null).Failed)
                    return null;

                // Clearing the mapper drops handles from the previous RL, so errors or labels
                // keyed by stale handles no longer resolve through it.
                _nodeHandleMapper.Clear();

                uint nextHandle = 1; // One handle already in use by this ChartTraceCalculatable, when acting like an equation.
                // Map is called with handles 1 to 8 in this order, so the handles fields are set
                // in that sequence; SetError relies on the error handles of this trace's own nodes
                // being no greater than _xyplotHandle.
                _componentHandle = _nodeHandleMapper.Map(this, nextHandle++);   // Not actually in use.
                _subscriptHandle = _nodeHandleMapper.Map(this, nextHandle++);   // Not actually in use.
                _traceHandle = _nodeHandleMapper.Map(this, nextHandle++);       // Used as ui_chart.trace.
                _xyplotHandle = _nodeHandleMapper.Map(this, nextHandle++);      // Used as ui_chart.xyplot.
                _xMinScaleHandle = _nodeHandleMapper.Map(this, nextHandle++);   // Used as ui_chart.xyplot.min_x's owning reference.
                _xMaxScaleHandle = _nodeHandleMapper.Map(this, nextHandle++);   // Used as ui_chart.xyplot.max_x's owning reference.
                _xMinHandle = _nodeHandleMapper.Map(this, nextHandle++);        // Used as ui_chart.xyplot.min_x.
                _xMaxHandle = _nodeHandleMapper.Map(this, nextHandle++);        // Used as ui_chart.xyplot.max_x.
                                
                // Builds a fragment that defines the chart variable, subscripted by the TraceId
                // string, as an xyplot2 of the X and Y right-hand expressions; their handles are
                // remapped by GetReplacedRl, and the x limits are each scaled by 1.
                return String.Format(
                    "(fragment {0})",
                    String.Format(
                        "(define:0x{0:x8} {1} {2})",
                        _componentHandle,
                        String.Format("(subscript:0x{0:x8}", _subscriptHandle)
                            + " " + ChartVariableWithLabel
                            + " " + String.Format("(string \"{0}\"{1}:0x{2:x8})", TraceId, IdLabelsExtensions.EmptyLabelRl, _traceHandle) 
                            + ")",                                
                        String.Format("(eval (numeric (xyplot2:0x{0:x8} ", _xyplotHandle)
                            + _nodeHandleMapper.GetReplacedRl(XCalculatable, XCalculatable.RhsExpression)
                            + " " + _nodeHandleMapper.GetReplacedRl(YCalculatable, YCalculatable.RhsExpression)
                            + " " + "(number 1) (number 1)"
                            + " " + String.Format("(op_scale:0x{0:x8} {1}xmin{2}:0x{3:x8} {4})", _xMinScaleHandle, "ui_chart_", IdLabelsExtensions.EmptyLabelRl, _xMinHandle, "(number 1)")
                            + " " + String.Format("(op_scale:0x{0:x8} {1}xmax{2}:0x{3:x8} {4})", _xMaxScaleHandle, "ui_chart_", IdLabelsExtensions.EmptyLabelRl, _xMaxHandle, "(number 1)")
                            + " 499)))")
                    );
            }
        }                  

        public event Action<ICalculatable> RequestEvaluation;        
        public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
        public event Action<ICalculatable> TreatAsUpToDate;
        
        /// <summary>
        /// Raises RequestEvaluation with this trace; it has no effect when nothing is subscribed.
        /// </summary>
        public void Commit()
        {
            if (RequestEvaluation != null)
                RequestEvaluation(this);
        }

        public void SetStatusSynchronized()
        {
            if (TreatAsUpToDate != null)
                TreatAsUpToDate(this);
        }

        public void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
            SyncStatus = syncStatus;
        }

        public void SetCalculatingStatus(CalculatingStatus computingStatus)
        {
            CalcStatus = computingStatus;
        }

        public void SetResult(IResultNode result)
        {
            // A non-empty result fails the assertion and is dropped without reaching either child.
            if (DevAssert(result is IEmptyResultNode).Failed)
                return;

            XCalculatable.SetResult(result);
            YCalculatable.SetResult(result);
        }

        public void SetError(EngineError error)
        {
            // A null error skips routing and simply clears CurrentError.
            if (error != null)
            {
                // Checks child-owned handles first: the mapper returns the child wrapper whose
                // expression produced this handle in the last Rl.
                IChartComponentCalculatableWrapper childWrapper = _nodeHandleMapper.GetMappedEquation(error.NodeHandle) as IChartComponentCalculatableWrapper;
                if (childWrapper != null) // Error is specifically from an X or Y subscript.
                {                      
                    // Re-expresses the handle in the child's own numbering and moves the error to
                    // that child, so ErrorOwners yields only it.
                    error.NodeHandle = _nodeHandleMapper.GetMappedNodeNandle(error.NodeHandle);
                    error.ErrorSource = childWrapper;
                }
                else if (error.NodeHandle == _xMinScaleHandle || error.NodeHandle == _xMaxScaleHandle) // Either Xmin or Xmax.
                {
                    // The scale handle tells which limit failed, and _minMax supplies that limit's
                    // wrapper.
                    ChartWrapperType limitType = (error.NodeHandle == _xMinScaleHandle ? ChartWrapperType.XMin : ChartWrapperType.XMax);
                    var limitWrapper = _minMax.GetLimit(limitType);
                    // The limit's own error becomes OriginalError when none is set, or when the
                    // existing one fails the equivalence assertion.
                    if (DebugTools.AssertNotNull(limitWrapper).Passed &&
                        DebugTools.AssertNotNull(limitWrapper.Error).Passed &&
                        (error.OriginalError == null || DevAssert(error.OriginalError.IsEquivalentTo(limitWrapper.Error, true)).Failed))
                    {
                        error.OriginalError = limitWrapper.Error;
                    }
                }
                else if (ReferenceEquals(error.ErrorSource, this))
                {
                    // An error on this trace itself is expected on one of its first four handles.
                    DevAssert(error.NodeHandle <= _xyplotHandle);
                    // An illegal range is turned into a chart_limits_too_close error on the XMax
                    // limit wrapper, or the XMin one when there is no XMax.
                    if (error.ErrorCode == "illegal_range")
                    {
                        var limitWrapper = _minMax.GetLimit(ChartWrapperType.XMax)
                            ?? _minMax.GetLimit(ChartWrapperType.XMin);

                        if (DebugTools.AssertNotNull(limitWrapper).Passed)
                        {
                            DevAssert(limitWrapper.Error == null);
                            limitWrapper.SetCustomError("chart_limits_too_close", error);
                        }
                    }
                    else
                    {
                        // Any other error on this trace is reset to handle 0 and argument 0, which
                        // ErrorOwners reads as a whole-trace error owned by both children.
                        error.NodeHandle = 0;
                        error.Argument = 0;
                    }
                }
                else // This shouldn't happen - error belongs solely to this calc or one of its children.
                {
                    DebugTools.FailAssertion(error.Message);
                }
            }

            // Goes through the CurrentError setter, so the children are notified unless the same
            // non-null instance is set again.
            CurrentError = error;
        }

        public void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
            // Separate this calculatable's id labels from its children.
            var mapForThisCalc = new Dictionary<ICalculatable, IDictionary<ResolvedId, string[]>>();

            foreach (KeyValuePair<ResolvedId, string[]> kvp in idLabelMap)
            {
                ResolvedId resolvedId = kvp.Key;
                string[] labels = kvp.Value;

                // Every entry must name this trace; entries for another calculatable fail the
                // assertion and are skipped.
                if (DevAssert(resolvedId.Calculatable == this).Failed)
                    continue;

                // The tag holds a handle from the last Rl, so the mapper resolves it to this trace
                // or to one of its children.
                ICalculatable child = _nodeHandleMapper.GetMappedEquation((uint)resolvedId.Tag);
                if (ReferenceEquals(child, this))
                {
                    // The trace's own subscript variable must carry exactly one label, None; its
                    // other own handles must carry none.
                    if (resolvedId.Tag == _subscriptHandle) // Variable
                    {
                        DevAssert(labels.Length == 1 && IdLabelToStringConverter.ConvertBack(labels[0]) == IdLabels.None);
                    }
                    else
                    {
                        DevAssert(labels.Length == 0);
                    }
                }
                else
                {
                    // One of the x/y rlExpressions.
                    var childWrapper = child as IChartComponentCalculatableWrapper;
                    if (DebugTools.AssertNotNull(childWrapper).Passed)
                    {
                        // Groups entries per child, creating the child's dictionary on first use.
                        IDictionary<ResolvedId, string[]> childDictionary = (mapForThisCalc.ContainsKey(childWrapper)) 
                            ? mapForThisCalc[childWrapper]
                            : (mapForThisCalc[childWrapper] = new Dictionary<ResolvedId, string[]>());

                        // Re-keys the entry for the child, naming the child and translating the
                        // tag into the child's handle, as SetError does.
                        childDictionary.Add(new ResolvedId() 
                            {                                
                                Calculatable = childWrapper, 
                                Name = resolvedId.Name,
                                Tag = (int)_nodeHandleMapper.GetMappedNodeNandle((uint)resolvedId.Tag),
                            }, 
                            labels);
                    }
                }
            }

            // Each child with at least one entry gets one call holding only its own entries; a
            // child with none gets no call.
            mapForThisCalc.Each(calcToLabelsPair => calcToLabelsPair.Key.SetIdentifierLabels(calcToLabelsPair.Value));
        }

        public void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
        {
            // Trace calcs don't have any RHS expressions (just x and y), so they should never receive this call.
        }

        public void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
        {
            if (warnings.IsNotEmpty())
                throw new NotImplementedException();
        }
        #endregion

        #region Children

        /// <summary>
        /// First is always true; Second is true only when both children report Second as true. A
        /// missing child yields (true, false).
        /// </summary>
        public Pair<bool, bool> IsFragment
        {
            get
            {
                if (DevAssert(XCalculatable != null && YCalculatable != null).Failed)
                    return new Pair<bool, bool>() { First = true, Second = false };

                var xStatus = XCalculatable.IsFragment;
                var yStatus = YCalculatable.IsFragment;
                DevAssert(xStatus.First && yStatus.First);

                return new Pair<bool, bool>() { First = true, Second = xStatus.Second && yStatus.Second }; 
            }
        }

        /// <summary>
        /// Registers this trace on the child and listens for errors found while deserializing;
        /// UnHookupChild undoes both steps in reverse order.
        /// </summary>
        private void HookupChild(IChartComponentCalculatableWrapper child)
        {
            if (child == null)
                return;

            child.AddAssociatedTrace(this);
            child.UpdateTraceWithDeserializedError += OnUpdateTraceWithDeserializedError;
        }

        private void UnHookupChild(IChartComponentCalculatableWrapper child)
        {
            if (child == null)
                return;

            child.UpdateTraceWithDeserializedError -= OnUpdateTraceWithDeserializedError;
            child.RemoveAssociatedTrace(this);
        }

        /// <summary>
        /// Called externally as a result of the engine's parsing deserialized RL.
        /// If that RL contains a bad range, the engine will not assign a node handle
        /// (causing the SetError mechanism above to fail), so do it here manually.
        /// </summary>        
        private void OnUpdateTraceWithDeserializedError(IChartComponentCalculatableWrapper wrapper, List<uint> traceIds)
        {
            DevAssert(wrapper.ChartWrapperType.IsTraceOrCommonType());
            // The event covers a list of traces, so this trace reacts only when its own TraceId is
            // in it.
            if (!traceIds.Contains(TraceId))
                return;

            EngineError childerror = wrapper.Error;
            if (DebugTools.AssertNotNull(childerror).Failed)
                return;
            
            EngineError updatedError = null;
            // With no error yet, the child's error is taken as it is; if both errors are
            // whole-trace (handle 0) with the same code, a clone owned by this trace is used
            // instead.
            if (Error == null)
            {
                updatedError = childerror;
            }
            else if (Error.NodeHandle == 0 && childerror.NodeHandle == 0 && Error.ErrorCode == childerror.ErrorCode)
            {                
                updatedError = childerror.Clone();
                updatedError.ErrorSource = this; // Child calc isn't getting callback from SetError.
            }
            else
            {
                DebugTools.FailAssertion();
            }

            if (updatedError != null)
                _currentError = updatedError;
        }

        private void UpdateChildren(ChartTraceDataToUpdate dataToUpdate)
        {
            // Notifies X and then Y; a missing wrapper fails an assertion and is skipped.
            var wrappers = new IChartComponentCalculatableWrapper[] { XCalculatable, YCalculatable };
            foreach (var wrapper in wrappers)
            {
                if (DebugTools.AssertNotNull(wrapper).Passed)
                    wrapper.UpdateAssociatedTraceData(dataToUpdate);
            }
        }
        #endregion

        /// <summary>
        /// Supplies the XMin/XMax limit wrappers that SetError reports limit and range errors to.
        /// </summary>
        private readonly IChartMinMaxCalculatable _minMax;
        /// <summary>
        /// Links handles from the generated RL back to this trace or a child; it is rebuilt on each
        /// Rl call.
        /// </summary>
        private readonly NodeHandleMapper _nodeHandleMapper = new NodeHandleMapper();
        /// <summary>
        /// The handle fields are 0 until Rl first runs and are reassigned on every call.
        /// </summary>
        private uint _componentHandle;
        private uint _subscriptHandle;
        private uint _traceHandle;
        private uint _xyplotHandle; // Since the remaining 4 handles are owned by this handle, this is all that's needed to map errors on them back to this calculatable.
        private uint _xMinScaleHandle;
        private uint _xMaxScaleHandle;
        private uint _xMinHandle;
        private uint _xMaxHandle;
        /// <summary>
        /// Shared chart variable name with the None label, used as the subscripted variable in Rl.
        /// </summary>
        public static readonly string ChartVariableWithLabel = "mc_chart" + IdLabelsExtensions.GetRl(IdLabels.None);
        private IChartComponentCalculatableWrapper _xCalculatable;
        private IChartComponentCalculatableWrapper _yCalculatable;
        private bool _isConnectedToTheEngine;
        private SynchronizationStatus _syncStatus = SynchronizationStatus.Default;
        private CalculatingStatus _calcStatus = CalculatingStatus.Default;
        private EngineError _currentError;

        public bool IsConnectedToTheEngine
        {
            get { return _isConnectedToTheEngine; }
            set
            {
                _isConnectedToTheEngine = value;
                // Connecting to the engine expects both children to be set; disconnecting has no
                // such check.
                DevAssert(!_isConnectedToTheEngine || XCalculatable != null && YCalculatable != null);
            }
        }

        public EngineError Error
        {
            get { return CurrentError; }
        }

        public bool ContainsError(EngineError error)
        {
            // Compares by reference, so an equal but distinct error instance does not count.
            return ReferenceEquals(CurrentError, error);
        }

        public void ShowError(EngineError error)
        {
            if (DevAssert(ReferenceEquals(error, CurrentError)).Failed)
                return;

            // Shows the error through each owner yielded by ErrorOwners, but only when it is the
            // current error instance.
            ErrorOwners.Each(owner => owner.ShowError(error));
        }

        public EngineError CurrentError 
        { 
            get { return _currentError; }
            private set
            {
                // Setting the same non-null instance again returns early; setting null always
                // proceeds and notifies the children.
                if (value != null && ReferenceEquals(_currentError, value))
                    return;

                _currentError = value;
                // The error must belong to this trace or to a child wrapper, matching what
                // SetError produces.
                DevAssert(_currentError == null || ReferenceEquals(_currentError.ErrorSource, this) || _currentError.ErrorSource is IChartComponentCalculatableWrapper);

                UpdateChildren(ChartTraceDataToUpdate.Error);
            }
        }

        public void Dispose()
        {
            // Assigning null runs the setters, which unhook both children from this trace.
            XCalculatable = null;
            YCalculatable = null;
            DevAssert(!IsConnectedToTheEngine);
        }
    }
}
