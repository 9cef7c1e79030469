/*
 * Keeps a plot view and its plot model in step for two axes, a range axis and a primary result
 * axis. View events such as legend, title and origin-positioning changes are written into the
 * model, and model deserialization pushes those values back into the view while the matching view
 * handlers are unhooked. Adding or removing an axis equation runs through undoable commands on
 * CommandBuffer, which call HandleEquationAdded and HandleEquationRemoved to create, attach, move
 * or detach traces on both the model and view side. RearrangeTraces then rebalances traces across
 * an axis's equations, and axis limits are recomputed from the traces as a common range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Undo;
using Direction = Valbeza.Direction;
using Valbeza.Calculation.Core;
using Trace2DResults = Valbeza.Calculation.Core.Trace2DResults;
using Valbeza.Controls.Plots.Model;
using Scaling = Valbeza.Controls.Plots.Presenter.AxisScaling;

namespace Valbeza.Controls.Plots.Presenter
{
    internal class PlotPresenter
    {
        #region fields

        private readonly IPlotView _view;
        private readonly IPlotModel _model;
        /// <summary>
        /// Model axis to view axis. The constructor fills it with exactly two entries, and
        /// GetViewAxis indexes it directly, so an axis model not listed here makes the lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<IAxisModel, IPlotAxisView> _axesMap = new Dictionary<IAxisModel, IPlotAxisView>();
        /// <summary>
        /// Model trace to view trace. It is filled in HandleEquationAdded, and an entry is
        /// overwritten when a model trace is re-added with a fresh view trace.
        /// </summary>
        private readonly Dictionary<ITraceModel, IPlotTrace> _tracesMap = new Dictionary<ITraceModel, IPlotTrace>();
        /// <summary>
        /// Gives every trace created in AddTrace the next style in its sequence.
        /// </summary>
        private readonly TraceStyleSelector _traceStyleSelector = new TraceStyleSelector();

        #endregion

        #region constructors

        public PlotPresenter(IPlotView view, IPlotModel model)
        {
            _view = view;
            _model = model;
            // Subscriptions come first. The map entries below are only read later, when view or
            // model events fire and reach GetViewAxis.
            BoundToEvents();
            _axesMap[_model.rangeAxis] = _view.RangeAxis;
            _axesMap[_model.PrimaryResultAxis] = _view.PrimaryResultAxis;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Wires both axes the same way: view equation events go to per-axis handlers, an
        /// AxisPresenter is built for the view/model pair, and model limit changes are hooked.
        /// Plot-level view events and the model's deserialization events are hooked after that.
        /// </summary>
        private void BoundToEvents()
        {
            BoundToAxisViewEvents(_view.RangeAxis, xAxis_EquationAdded, xAxis_EquationRemoved, xAxis_EquationContolChange);
            // The AxisPresenter is not kept in a field; only its construction is used here.
            new AxisPresenter(_view.RangeAxis, _model.rangeAxis);
            BoundToAxisModelEvents(_model.rangeAxis);
            BoundToAxisViewEvents(_view.PrimaryResultAxis, PrimaryYAxis_EquationAdded, PrimaryYAxis_EquationRemoved, PrimaryYAxis_EquationContolChange);
            new AxisPresenter(_view.PrimaryResultAxis, _model.PrimaryResultAxis);
            BoundToAxisModelEvents(_model.PrimaryResultAxis);

            _view.HasOriginPositioningChanged += View_HasOriginPositioningChanged;
            _view.XLegendPositionsIndexChanged += View_XLegendPositionsIndexChanged;
            _view.YLegendPositionsIndexChanged += View_YLegendPositionsIndexChanged;
            _view.PlotTitlePositionsIndexChanged += View_TitlePositionsIndexChanged;
            _view.PlotLegendPositionsIndexChanged += View_PlotLegendPositionsIndexChanged;
            _view.BackgroundTypePropertyChanged += View_BackgroundTypePropertyChanged;
            // Legend width is tracked only when the view already has a legend at construction
            // time.
            if (_view.PlotLegend != null) _view.PlotLegend.LegendWidthChanged += View_PlotLegendWidthChanged;

            // Bind to deserialization events on the model
            _model.DeserializationFinished += Model_DeserializationFinished;
            _model.DeserializationStarted += Model_DeserializationStarted;
        }

        /// <summary>
        /// Attaches the three equation handlers to one axis view. An add request carries (index,
        /// previousIndex), a removal carries the equation, its index, the previous index and a
        /// direction, and an active-equation change carries the equation.
        /// </summary>
        private static void BoundToAxisViewEvents(IPlotAxisView axisView,
                                                  Action<int, int> addedEventHandler,
                                                  Action<IPlotEquation, int, int, Direction> removedEventHandler,
                                                  Action<IPlotEquation> changedEventHandler)
        {
            axisView.RequestAddEquation += addedEventHandler;
            axisView.EquationRemoved += removedEventHandler;
            axisView.ActiveEquationChanged += changedEventHandler;
        }

        /// <summary>
        /// The flags passed to AxisModelLimitsValueChanged mark which limit changed. Start passes
        /// isStart, end passes isEnd, and the second tick passes neither, so only start and end
        /// changes notify the traces.
        /// </summary>
        private void BoundToAxisModelEvents(IAxisModel axisModel)
        {
            axisModel.StartExpression.ValueChanged += () => AxisModelLimitsValueChanged(axisModel, true, false);
            axisModel.SecondTickExpression.ValueChanged += () => AxisModelLimitsValueChanged(axisModel, false, false);
            axisModel.EndExpression.ValueChanged += () => AxisModelLimitsValueChanged(axisModel, false, true);
            // A new scaling takes the common range again: a logarithmic one from the traces' smallest positive values.
            axisModel.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(IAxisModel.Scaling)) AxisModelLimitsValueChanged(axisModel, false, false); };
        }

        private void View_YLegendPositionsIndexChanged(int newPositionIndex)
        {
            _model.PrimaryResultAxis.LegendPositionIndex = newPositionIndex;
        }

        private void View_XLegendPositionsIndexChanged(int newPositionIndex)
        {
            _model.rangeAxis.LegendPositionIndex = newPositionIndex;
        }

        private void View_TitlePositionsIndexChanged(LegendPositions.PlotTitlePosition newPosition)
        {
            _model.PlotTitleModel.Position = newPosition;
        }

        private void View_PlotLegendPositionsIndexChanged(int newPositionIndex)
        {
            // The view index is cast straight to PlotLegendPosition, so the view's index order
            // must match the enum's numbering.
            _model.PlotLegendModel.Position = (LegendPositions.PlotLegendPosition) newPositionIndex;
        }

        private void View_PlotLegendWidthChanged(double width)
        {
            _model.PlotLegendModel.LegendWidth = width;
        }

        private void View_BackgroundTypePropertyChanged(Core.BackgroundTypeE backgroundType)
        {
            _model.BackgroundType = backgroundType;
        }

        /// <summary>
        /// The origin-positioning handler is unhooked while the model value is pushed into the
        /// view, so the view's resulting change event does not write the same value back into the
        /// model.
        /// </summary>
        private void Model_DeserializationStarted()
        {
            _view.HasOriginPositioningChanged -= View_HasOriginPositioningChanged;
            _view.UpdateAxisOriginPositions(_model.HasOriginPositioning);
            _view.HasOriginPositioningChanged += View_HasOriginPositioningChanged;
            _view.PlotBackgroundType = _model.BackgroundType;
        }

        /// <summary>
        /// Same unhook, push, rehook pattern for the four position handlers, so loaded values flow
        /// model to view without echoing back.
        /// </summary>
        private void Model_DeserializationFinished()
        {
            _view.XLegendPositionsIndexChanged -= View_XLegendPositionsIndexChanged;
            _view.YLegendPositionsIndexChanged -= View_YLegendPositionsIndexChanged;
            _view.PlotTitlePositionsIndexChanged -= View_TitlePositionsIndexChanged;
            _view.PlotLegendPositionsIndexChanged -= View_PlotLegendPositionsIndexChanged;

            _view.XLegendPositionIndex = _model.rangeAxis.LegendPositionIndex;
            _view.YLegendPositionIndex = _model.PrimaryResultAxis.LegendPositionIndex;
            _view.PlotTitlePositionIndex = (int) _model.PlotTitleModel.Position;
            _view.PlotLegendPositionIndex = (int) _model.PlotLegendModel.Position;
            // NaN is treated as "no stored width", and the view keeps its current legend width.
            if (!double.IsNaN(_model.PlotLegendModel.LegendWidth))
            {
                _view.PlotLegend.LegendWidth = _model.PlotLegendModel.LegendWidth;
            }
            
            _view.XLegendPositionsIndexChanged += View_XLegendPositionsIndexChanged;
            _view.YLegendPositionsIndexChanged += View_YLegendPositionsIndexChanged;
            _view.PlotTitlePositionsIndexChanged += View_TitlePositionsIndexChanged;
            _view.PlotLegendPositionsIndexChanged += View_PlotLegendPositionsIndexChanged;
        }

        private void View_HasOriginPositioningChanged(bool hasOriginPositioningValue)
        {
            _model.HasOriginPositioning = hasOriginPositioningValue;
        }

        /// <summary>
        /// Executes the add as a command with the result axis as the edited axis and the range axis
        /// as the other one.
        /// </summary>
        private void PrimaryYAxis_EquationAdded(int index, int previousIndex)
        {
            CommandBuffer.Execute(new AddItemCommand(this, _model.PrimaryResultAxis, _model.rangeAxis, _model.PlotLegendModel, index, previousIndex));
            // If nothing is active yet, the first entry of the result axis view becomes the active
            // equation. The range-axis add handler does not do this.
            if (_view.ActivePlotEquation == null)
            {
                _view.ActivePlotEquation = GetViewAxis(_model.PrimaryResultAxis)[0];
            }
        }

        private void xAxis_EquationAdded(int index, int previousIndex)
        {
            CommandBuffer.Execute(new AddItemCommand(this, _model.rangeAxis, _model.PrimaryResultAxis, _model.PlotLegendModel, index, previousIndex));
        }

        private void xAxis_EquationRemoved(IPlotEquation equation, int deletedItemIndex, int priviousItemIndex,
                                           Direction direction)
        {
            CommandBuffer.Execute(new RemoveItemCommand(this, _model.rangeAxis, _model.PrimaryResultAxis, _model.PlotLegendModel, deletedItemIndex, equation, priviousItemIndex, direction));
        }

        /// <summary>
        /// Finds the model item holding this very view equation instance and selects its traces in
        /// the view. With no match, the selection is left unchanged.
        /// </summary>
        private void xAxis_EquationContolChange(IPlotEquation equation)
        {
            var item = _model.rangeAxis.Equations.FirstOrDefault(item => ReferenceEquals(item.Equation, equation));
            if (item != null) HandleSelectTraces(item.Traces);
        }

        private void PrimaryYAxis_EquationContolChange(IPlotEquation equation)
        {
            var item = _model.PrimaryResultAxis.Equations.FirstOrDefault(item => ReferenceEquals(item.Equation, equation));
            if (item != null) HandleSelectTraces(item.Traces); 
        }

        private void PrimaryYAxis_EquationRemoved(IPlotEquation equation, int deletedItemIndex, int previousItemIndex,
                                                  Direction direction)
        {
            CommandBuffer.Execute(new RemoveItemCommand(this, _model.PrimaryResultAxis, _model.rangeAxis, _model.PlotLegendModel, deletedItemIndex, equation, previousItemIndex, direction));
        }

        /// <summary>
        /// Pairs the new equation at index on axis1 with an equation on axis2. It creates, or
        /// re-adds, a trace only when axis1 now has one more equation than it has traces. It
        /// returns that trace, or null when no trace was added. Redo and Undo pass an existing
        /// trace, and the first Do passes null.
        /// </summary>
        private ITraceModel HandleEquationAdded(IAxisModel axis1, IAxisModel axis2, IPlotLegendModel plotLegendModel, ITraceModel trace, int index)
        {
            // With no equations on the other axis there is nothing to pair with, so no trace is
            // made.
            if (axis2.Equations.Count() == 0)
            {
                return null;
            }
            // The equations can have different lengths.  In this case, the traces
            // should be added to the shorter equations first.
            int upIndexShift;
            int tracesIndexR;
            // Past the end of axis2, the trace pairs with axis2's last equation and is inserted
            // further into its list. Example: axis2 has 2 equations and index is 4, giving
            // tracesIndexR 1 and upIndexShift 3.
            if (index >= axis2.Equations.Count())
            {
                tracesIndexR = axis2.Equations.Count() - 1;
                upIndexShift = index - tracesIndexR;
            }
            else
            {
                tracesIndexR = index;
                upIndexShift = 0;
            }

            IEquationItem equation1 = axis1.Equations.ElementAt(index);
            IEquationItem equation2 = axis2.Equations.ElementAt(tracesIndexR);

            // Counts the traces whose axis at axis1's slot is axis1 itself.
            var currAxisTraces = _model.Traces.Count(t => ReferenceEquals(t.GetAxis(AxesTypeToIndex.Index(axis1.Type)), axis1));
            // Example: axis1 had 2 equations and 2 traces, and after the add it has 3. Then 3 - 1
            // == 2, so a trace is created for the new equation.
            if ((axis1.Equations.Count() - 1) == currAxisTraces)
            {   // We are at the last equation in the table.

                if (trace == null)
                {
                    // The model's AddTrace takes the range axis first, so the arguments are
                    // swapped when axis1 is the result axis.
                    trace = (AxesTypeToIndex.Index(axis1.Type) == AxesIndex.Range) ?
                        AddTrace(axis1, equation1, axis2, equation2) : AddTrace(axis2, equation2, axis1, equation1);
                }
                else
                {
                    _model.AddTrace(trace);
                }
                // A new view trace is built even for a re-added model trace, and the map entry
                // below points the model trace at it.
                var viewTrace = _view.AddTrace();
                viewTrace.SetEquation(axis1.Type, equation1.Equation);
                viewTrace.SetEquation(axis2.Type, equation2.Equation);
                if (AxesTypeToIndex.Index(axis1.Type) == AxesIndex.Range)
                {
                    viewTrace.SetAxis(GetViewAxis(axis1), GetViewAxis(axis2));
                }
                else
                {
                    viewTrace.SetAxis(GetViewAxis(axis2), GetViewAxis(axis1));
                }

                _tracesMap[trace] = viewTrace;
                new TracePresenter(viewTrace, trace);
                _view.FireCalculatableAdded(trace);
                // A change in analyzed data recomputes the shared axis ranges, and validation runs
                // CheckTraceVsPlotType, which may throw.
                trace.AnalyzedDataChanged += SetCommonRange;
                trace.ValidateTraceVsPlotType += delegate { CheckTraceVsPlotType(trace); };
                equation1.AddTrace(trace);
                // The model and view sides are updated in the same order with the same shift, so
                // the positions in both stay aligned.
                equation2.AddTrace(trace, upIndexShift);
                GetViewAxis(axis1).AddTraceToEquation(GetViewTrace(trace), equation1.Equation);
                GetViewAxis(axis2).AddTraceToEquation(GetViewTrace(trace), equation2.Equation, upIndexShift);
                // The legend item goes in at the equation's index in both the view and the legend
                // model.
                var plotLegendItem = _view.PlotLegend.AddNewItemToPlotLegend(index, GetViewTrace(trace));
                plotLegendModel.AddLegendItem(plotLegendItem, index);

                // Equation2 may now hold extra traces, so the other axis is rebalanced.
                RearrangeTraces(axis2);
                return trace;
            }

            // No trace was created, so the new, still empty equation on axis1 is filled by moving
            // a trace from a neighbour.
            RearrangeTraces(axis1);
            return null;
        }

        private ITraceModel AddTrace(IAxisModel axis1, IEquationItem equation1, IAxisModel axis2,
                                     IEquationItem equation2)
        {
            // The default type is read before the model adds the trace. The style is applied
            // first, and then the type is set.
            Trace2DResults.TraceType defaultType = _model.GetDefaultTraceType();
            var trace = _model.AddTrace(axis1, equation1, axis2, equation2);

            _traceStyleSelector.ApplyNextStyle(trace);
            trace.Type = defaultType;
            return trace;
        }

        /// <summary>
        /// Replaces the view's selection with the view traces mapped from the given models. A model
        /// trace missing from the map makes the lookup throw.
        /// </summary>
        private void HandleSelectTraces(IEnumerable<ITraceModel> Traces)
        {
            var viewTraces = new List<IPlotTrace>();
            foreach (var trace in Traces) viewTraces.Add(GetViewTrace(trace));
            _view.SelectedTraces = viewTraces;
        }

        /// <summary>
        /// Removes eq_item from its axis. The axis is taken from eq_item's first trace, so eq_item
        /// needs at least one trace. When the plot has more traces than the other axis has
        /// equations, one trace leaves the plot and is returned. Otherwise eq_item's traces move to
        /// a neighbouring equation and null is returned.
        /// </summary>
        private ITraceModel HandleEquationRemoved(IPlotLegendModel plotLegendModel, IEquationItem eq_item, AxesType eqAxis, AxesType otherAxis)
        {
            var axis = eq_item.Traces.First().GetAxis(AxesTypeToIndex.Index(eqAxis));
            // The index and the first trace in appearance order are captured before the removal so
            // they can be compared afterwards.
            var eqIndex = axis.Equations.ToList().IndexOf(eq_item);

            var firstTrace = _model.FirstTraceInAppearanceOrder();
            axis.RemoveEquation(eq_item);

            var otherAxisModel = eq_item.Traces.First().GetAxis(AxesTypeToIndex.Index(otherAxis));
            // Example: with 3 traces and 2 equations on the other axis, a trace is removed. With 3
            // traces and 3 equations there, the traces only move.
            if (_model.Traces.Count() > otherAxisModel.Equations.Count())
            {   // Move the trace out of the graph
                var trace = eq_item.Traces.First();
                
                // Unlink the model
                trace.AnalyzedDataChanged -= SetCommonRange;
                // Unlinking in the model first, then finding the trace's equation on the other
                // axis and its position there, lets the model and view drop the same slot.
                eq_item.RemoveTrace(0);
                var otherAxsiEquation = otherAxisModel.Equations.First(eq => eq.Equation == trace.GetEquation(AxesTypeToIndex.Index(otherAxis)));
                var otherAxisEqIndex = otherAxsiEquation.Traces.ToList().IndexOf(trace);
                RemoveTraceFromEquation(otherAxisEqIndex, otherAxsiEquation, otherAxisModel);
                RemovePlotLegendItemFromPlotLegend(plotLegendModel, trace);
                // The trace leaves _model.Traces before SetCommonRange, so the new range comes
                // from the remaining traces only.
                _model.RemoveTrace(trace);
                SetCommonRange(trace);

                _view.RemoveTrace(GetViewTrace(trace));
                _view.FireCalculatableRemoved(trace);
                var zeroOrderTrace = _model.FirstTraceInAppearanceOrder();
                // When a range-axis equation was removed and the first trace in appearance order
                // has changed, the new first trace recalculates its result.
                if (!ReferenceEquals(firstTrace, zeroOrderTrace) && AxesTypeToIndex.Index(eqAxis) == AxesIndex.Range)
                {
                    zeroOrderTrace.RecalculateResultOnPlotTypeChange();
			    }
                RearrangeTraces(otherAxisModel);
                return trace;
            }
            else
            {
                 var axisEqs = axis.Equations.ToList();
                 // If the removed equation was last, its traces go to the new last equation.
                 // Example: removing index 2 of 3 leaves 2 equations, so index 1 is used.
                 var newEqToAttachToExistingTraces = axisEqs[eqIndex >= axisEqs.Count ? axisEqs.Count - 1 : eqIndex];
                // The other axis has more traces.  Just move the trace
                foreach (var eqTrace in eq_item.Traces)
                {
                    eqTrace.SetEquation(AxesTypeToIndex.Index(eqAxis), newEqToAttachToExistingTraces);
                    GetViewTrace(eqTrace).SetEquation(eqAxis, newEqToAttachToExistingTraces.Equation);
                    // Moving onto the previous equation appends the trace. Otherwise the trace is
                    // inserted at position 0 of the equation that slid into the removed one's
                    // place.
                    if (eqIndex >= axisEqs.Count)
                    {
                        newEqToAttachToExistingTraces.AddTrace(eqTrace);
                        GetViewAxis(eqTrace.GetAxis(AxesTypeToIndex.Index(eqAxis))).AddTraceToEquation(GetViewTrace(eqTrace), newEqToAttachToExistingTraces.Equation);
                    }
                    else
                    {
                        newEqToAttachToExistingTraces.AddTrace(eqTrace, 0);
                        GetViewAxis(eqTrace.GetAxis(AxesTypeToIndex.Index(eqAxis))).AddTraceToEquation(GetViewTrace(eqTrace), newEqToAttachToExistingTraces.Equation, 0);
                    }
                }
                RearrangeTraces(axis);
            }

            return null;
        }

        /// <summary>
        /// The view removes its legend item for the trace and returns it, and that same item is
        /// then removed from the legend model.
        /// </summary>
        private void RemovePlotLegendItemFromPlotLegend(IPlotLegendModel plotLegendModel, ITraceModel trace)
        {   // find the item that was removed from the plot legend and  remove it from the model
            var removedPlotLegendItem = _view.PlotLegend.RemoveTraceFromPlotLegend(GetViewTrace(trace));
            plotLegendModel.RemoveLegendItem(removedPlotLegendItem);
        }

        /// <summary>
        /// Keeps the model equation item and the view axis in step by appending the trace to both.
        /// </summary>
        private void AddTraceToEquation(ITraceModel trace, IEquationItem equationItem, IAxisModel axis)
        {
            equationItem.AddTrace(trace);
            GetViewAxis(axis).AddTraceToEquation(GetViewTrace(trace), equationItem.Equation);
        }

        /// <summary>
        /// Same as the overload above, but inserts at a position.
        /// </summary>
        private void AddTraceToEquation(ITraceModel trace, IEquationItem equationItem, IAxisModel axis, int index)
        {
            equationItem.AddTrace(trace, index);
            GetViewAxis(axis).AddTraceToEquation(GetViewTrace(trace), equationItem.Equation, index);
        }

        /// <summary>
        /// Removes by position from both model and view, so the trace must sit at traceIndex in
        /// both.
        /// </summary>
        private void RemoveTraceFromEquation(int traceIndex, IEquationItem equationItem, IAxisModel axis)
        {
            equationItem.RemoveTrace(traceIndex);
            GetViewAxis(axis).RemoveTraceFromEquation(traceIndex, equationItem.Equation);
        }

        /// <summary>
        /// Walks each equation paired with its successor. An empty equation pulls the first trace
        /// of the next one, and an equation with several traces pushes its extras to the front of
        /// the next one. Example: counts [2,0,1] become [1,1,1].
        /// </summary>
        private void RearrangeTraces(IAxisModel axis)
        {
            var eqIndex = 0;
            var axisEquations = axis.Equations;
            foreach (IEquationItem equationItem in axisEquations)
            {
                eqIndex ++;
                // The last equation has no successor, so it is left as is and may keep several
                // traces.
                if (axisEquations.Count() <= eqIndex) return;
                IEquationItem nextEquation = axisEquations.ElementAt(eqIndex);
                switch (equationItem.Traces.Count())
                {
                    case 0:
                    if (nextEquation != null && nextEquation.Traces.Count() > 0)
                        {
                            MoveFirstTrace(nextEquation, equationItem, axis);
                        }
                            break;
                    case 1:
                    break;
                    default:
                    if (nextEquation != null)
                        {
                            MoveAllButFirstTrace(equationItem, nextEquation, axis);
                        }
                    break;
                }
            }
        }

        /// <summary>
        /// Re-points the trace's equation in the model and view, then moves it from the front of
        /// source to the end of target. Callers pass a source that has at least one trace.
        /// </summary>
        private void MoveFirstTrace(IEquationItem source, IEquationItem target, IAxisModel axis)
        {
            ITraceModel traceToMove = source.Traces.First();
            if (traceToMove != null)
            {
                traceToMove.SetEquation(AxesTypeToIndex.Index(axis.Type), target);
                GetViewTrace(traceToMove).SetEquation(axis.Type, target.Equation);

                RemoveTraceFromEquation(0, source, axis);
                AddTraceToEquation(traceToMove, target, axis);
            }
        }

        /// <summary>
        /// The list is copied first because each removal changes source.Traces. Removing at index 1
        /// always takes the next extra, and insertAt keeps their order. Example: source [a,b,c] and
        /// target [d] give target [b,c,d].
        /// </summary>
        private void MoveAllButFirstTrace(IEquationItem source, IEquationItem target, IAxisModel axis)
        {
            var tracesToMove = source.Traces.Skip(1).ToList();
            var insertAt = 0;
            foreach (var trace in tracesToMove)
            {
                trace.SetEquation(AxesTypeToIndex.Index(axis.Type), target);
                GetViewTrace(trace).SetEquation(axis.Type, target.Equation);
                RemoveTraceFromEquation(1, source, axis);

                AddTraceToEquation(trace, target, axis, insertAt++);
            }
        }

        private IPlotAxisView GetViewAxis(IAxisModel axisModel)
        {
            return _axesMap[axisModel];
        }

        private IPlotTrace GetViewTrace(ITraceModel traceModel)
        {
            return _tracesMap[traceModel];
        }

        /// <summary>
        /// Gathers the traces sharing this trace's range axis or its result axis, and recomputes
        /// both axes' ranges from them.
        /// </summary>
        private void SetCommonRange(ITraceModel traceModel)
        {
            IAxisModel xAxis = traceModel.GetAxis(AxesIndex.Range);
            IAxisModel yAxis = traceModel.GetAxis(AxesIndex.Result);

            IEnumerable<ITraceModel> traces =
                _model.Traces.Where(trace => ReferenceEquals(xAxis, trace.GetAxis(AxesIndex.Range)) || ReferenceEquals(yAxis, trace.GetAxis(AxesIndex.Result)));
            SetRangeAxisCommonRange(traces, xAxis);
            SetResultAxisCommonRange(traces, yAxis);
        }

        /// <summary>
        /// Reacts to a change in one axis limit. Start and end may not both be set. Traces are
        /// notified only on start or end changes, and then the axis range is recomputed from the
        /// traces on it.
        /// </summary>
        private void AxisModelLimitsValueChanged(IAxisModel axisModel, bool isStart, bool isEnd)
        {
            DebugTools.DevAssert(!isStart || !isEnd);

            if (isStart) axisModel.StartValueChanged();

            AxesType axisType = axisModel.Type;
            var index = AxesTypeToIndex.Index(axisType);
            // This is a lazy query, so it is evaluated separately for the notification and for the
            // range computation.
            IEnumerable<ITraceModel> traces = _model.Traces.Where(trace => ReferenceEquals(trace.GetAxis(index), axisModel));

            switch (index)
            {
                case AxesIndex.Range:
                    if (isStart|| isEnd)
                    { 
                        traces.Each(trace => trace.RangeAxisLimitValueChanged());
                    }
                    SetRangeAxisCommonRange(traces, axisModel);
                    break;
                case AxesIndex.Result:
                    if (isStart || isEnd)
                    {
                        traces.Each(trace => trace.ResultAxisLimitValueChanged());
                    }
                    SetResultAxisCommonRange(traces, axisModel);
                    break;
            }
        }

        /// <summary>
        /// Linear scaling takes the minimum from TopLeft.X. Any other scaling takes the smallest
        /// positive X. The maximum always comes from BottomRight.X. NaN maps to null, so that trace
        /// is skipped.
        /// </summary>
        private static void SetRangeAxisCommonRange(IEnumerable<ITraceModel> traces, IAxisModel xAxis)
        {
            var minimumSelector = xAxis.Scaling == Scaling.Linear ? 
            (Func<ITraceModel, double?>) (trace => double.IsNaN(trace.TopLeft.X) ? null : trace.TopLeft.X ) : (trace => trace.MinPositiveX);
            SetCommonRange(traces, xAxis, minimumSelector, trace => double.IsNaN(trace.BottomRight.X) ? null : trace.BottomRight.X);
        }

        /// <summary>
        /// Same rule as the range axis, using the Y components: TopLeft.Y gives the minimum and
        /// BottomRight.Y gives the maximum.
        /// </summary>
        private static void SetResultAxisCommonRange(IEnumerable<ITraceModel> traces, IAxisModel yAxis)
        {
            var minimumSelector = yAxis.Scaling == Scaling.Linear ? 
            (Func<ITraceModel, double?>) (trace => double.IsNaN(trace.TopLeft.Y) ? null : trace.TopLeft.Y ) : (trace => trace.MinPositiveY);
            SetCommonRange(traces, yAxis, minimumSelector, trace => double.IsNaN(trace.BottomRight.Y) ? null : trace.BottomRight.Y);
        }

        /// <summary>
        /// LINQ Min and Max over double? skip nulls and return null when there are no values.
        /// Example: minimums 2, null, -1 and maximums 5, 8 give SetRange(-1, 8). With no traces the
        /// call is SetRange(null, null).
        /// </summary>
        private static void SetCommonRange(IEnumerable<ITraceModel> traces, IAxisModel axis, Func<ITraceModel, double?> minSelector, Func<ITraceModel, double?> maxSelector)
        {
            var commonStart = traces.Min(minSelector);
            var commonEnd = traces.Max(maxSelector);
            axis.SetRange(commonStart, commonEnd);
        }

        /// <summary>
        /// For a trace other than the first, it throws if the first trace is discrete on an axis
        /// that has more than one equation. For the first trace, a mismatch between its
        /// discreteness and the axis's makes every other trace recalculate.
        /// </summary>
        private void CheckTraceVsPlotType(ITraceModel traceModel)
        {
            var firstTrace = _model.FirstTraceInAppearanceOrder();
            if (firstTrace == null)
            {
                return; // no traces means no error
            }
            if (!ReferenceEquals(firstTrace, traceModel))
            {
                // validate that all traces have the same type for their range as for the first trace
                if ((firstTrace.XIsDiscrete && _model.rangeAxis.Equations.Count() > 1) ||
                    (firstTrace.YIsDiscrete && _model.PrimaryResultAxis.Equations.Count() > 1))
                {
                    throw new PlotInvalidResultException("PlotControl.Error.ShouldHaveOnlyOneLabelVector");
                }
            }
            else
            {
                if ((firstTrace.XIsDiscrete ^ _model.rangeAxis.IsDiscrete) ||
                    (firstTrace.YIsDiscrete ^ _model.PrimaryResultAxis.IsDiscrete))
                {
                    foreach (var otherTrace in _model.Traces)
                    {
                        if (!ReferenceEquals(firstTrace, otherTrace))
                        {
                            otherTrace.RecalculateResultOnPlotTypeChange();
                        }
                    }
                }
            }
        }
        #endregion

    #region add/remove item commands

    /// <summary>
    /// Adds an equation at _index on _axis. It keeps the view item and any created trace, so Undo
    /// and Redo can reuse them instead of building new ones.
    /// </summary>
    private class AddItemCommand : IUndoableCommand
    {
        private readonly PlotPresenter _presenter;
        private readonly IAxisModel _axis;
        private readonly IAxisModel _otherAxis;
        private readonly IPlotLegendModel _plotLegend;
        private readonly int _index;
        private ITraceModel _trace;
        private IEquationListItem _item;
        private readonly int _previousIndex;

        public AddItemCommand(PlotPresenter presenter, IAxisModel axis, IAxisModel otherAxis, IPlotLegendModel plotLegend, int index, int previousIndex)
        {
            _presenter = presenter;
            _axis = axis;
            _otherAxis = otherAxis;
            _plotLegend = plotLegend;
            _index = index;
            _previousIndex = previousIndex;
        }

        public bool Do()
        {
            // The view creates the equation item first, and the model equation is added from it at
            // the same index.
            _item = _presenter.GetViewAxis(_axis).AddEquation(_index);
            _axis.AddEquation(_item.Equation, _index);
            _trace = _presenter.HandleEquationAdded(_axis, _otherAxis, _plotLegend, null, _index);
            return true;
        }

        public void Undo()
        {
            // The model item is looked up before the view removal, and then it is passed on to
            // HandleEquationRemoved.
            var item = _axis.Equations.FirstOrDefault(it => ReferenceEquals(it.Equation, _item.Equation));
            _presenter.GetViewAxis(_axis).RemoveEquation(_index, _previousIndex, Direction.Remove);
            _presenter.HandleEquationRemoved(_plotLegend, item, _axis.Type, _otherAxis.Type);
        }

        public void Redo()
        {
            // Old trace links are cleared before the same item is reinserted, and
            // HandleEquationAdded then attaches traces anew, reusing _trace if one was created.
            _item.ClearTraces();
            _presenter.GetViewAxis(_axis).AddEquation(_index, _item);
            _axis.AddEquation(_item.Equation, _index);
            _presenter.HandleEquationAdded(_axis, _otherAxis, _plotLegend, _trace, _index);
        }

        public string Name => "AddItemCommand";
    }

    /// <summary>
    /// Removes an equation and keeps the view item and any trace that left the plot. Undo reinserts
    /// them, and Redo reruns Do, which refreshes both.
    /// </summary>
    private class RemoveItemCommand : IUndoableCommand
    {
        private readonly PlotPresenter _presenter;
        private readonly IAxisModel _axis;
        private readonly IAxisModel _otherAxis;
        private readonly IPlotLegendModel _plotLegend;
        private readonly int _index;
        private ITraceModel _trace;
        private readonly IPlotEquation _equation;
        private IEquationListItem _item;
        private readonly int _previousItemIndex;
        private readonly Direction _direction;

        public RemoveItemCommand(PlotPresenter presenter, IAxisModel axis, IAxisModel otherAxis, IPlotLegendModel plotLegend, int index, IPlotEquation equation, int priviousItemIndex, Direction direction)
        {
            _presenter = presenter;
            _axis = axis;
            _otherAxis = otherAxis;
            _plotLegend = plotLegend;
            _index = index;
            _equation = equation;
            _previousItemIndex = priviousItemIndex;
            _direction = direction;
        }

        public bool Do()
        {
            var item = _axis.Equations.FirstOrDefault(it => ReferenceEquals(it.Equation, _equation));
            // The view returns the removed item, and it is kept for Undo.
            _item = _presenter.GetViewAxis(_axis).RemoveEquation(_index, _previousItemIndex, _direction);
            _trace = _presenter.HandleEquationRemoved(_plotLegend, item, _axis.Type, _otherAxis.Type);
            return true;
        }

        public void Undo()
        {
            _item.ClearTraces();
            _presenter.GetViewAxis(_axis).AddEquation(_index, _item);
            _axis.AddEquation(_item.Equation, _index);
            _presenter.HandleEquationAdded(_axis, _otherAxis, _plotLegend, _trace, _index);
            // Only when a trace was taken out of the plot and has now been restored is its result
            // dispatched again.
            if (_trace != null) ResultManager.DispatchResult(_trace);
        }

        public void Redo()
        {
            Do();
        }

        public string Name => "RemoveItemCommand";
    }
        #endregion
    }
}
