/*
 * Exposes a 2D plot control to automation scripts as a flat set of properties and commands over
 * its two axes, its traces and its markers. The constructor captures the control's range axis and
 * primary result axis once, and most axis members read or write one of these two objects.
 * Polar-style names are aliases: Angular maps to the range axis and Radial maps to the primary
 * result axis. Trace, marker and limit-equation members build new wrapper objects on each read,
 * while the setters and commands act directly on the wrapped control.
 */
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Trace2DResults;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.FunctionalitiesLimitation;
using System.Linq;
using System.Windows.Media;
using static Valbeza.Controls.Plots.PlotControl;

namespace Valbeza.SpiritAutomation
{
    public class PlotControlApi : PlotControlBaseApi
    {
        /// <summary>
        /// The wrapped control. Trace, marker, legend and command members go through it directly,
        /// while axis members use the two cached axes below.
        /// </summary>
        private readonly PlotControl _plotControl;
        private PlotGraphAxis RangeAxis { get; set; }
        private PlotGraphAxis PrimaryResultAxis { get; set; }

        public PlotControlApi(PlotControl plot) : base(plot)
        {
            _plotControl = plot;
            // Both axes are read and cast only here, so later members work on these instances. If
            // either axis is not a PlotGraphAxis, construction throws InvalidCastException.
            RangeAxis = (PlotGraphAxis)_plotControl.RangeAxis;
            PrimaryResultAxis = (PlotGraphAxis)_plotControl.PrimaryResultAxis;
        }

        /// <summary>
        /// True only when every trace reports committed. A plot with no traces counts as committed,
        /// because All returns true on an empty sequence.
        /// </summary>
        public bool IsCommitted()
        {
            return _plotControl.Traces.All(trace => trace.IsCommitted);
        }

        public SynchronizationStatus SynchronizationStatus
        {
            get
            {
                // A single unsynchronized trace makes the whole plot unsynchronized. With no
                // traces the result is Synchronized.
                return _plotControl.Traces.Any(trace => trace.SynchronizationStatus == SynchronizationStatus.Unsynchronized)
                    ? SynchronizationStatus.Unsynchronized
                    : SynchronizationStatus.Synchronized;
            }
        }

        [SerializableMember]
        public EquationItemApi[] XRegions
        {
            get
            {
                // Builds the wrappers from the range axis's equation list through the base-class
                // helper, anew on each read.
                return GetEquationControlApiList(RangeAxis.EquationList);
            }
        }

        /// <summary>
        /// Polar naming: throughout this class, Angular members alias the range (X) axis and Radial
        /// members alias the primary result (Y) axis.
        /// </summary>
        public EquationItemApi[] AngularRegions => XRegions;

        [SerializableMember]
        public EquationItemApi[] YRegions
        {
            get
            {
                return GetEquationControlApiList(PrimaryResultAxis.EquationList);
            }
        }

        public EquationItemApi[] RadialRegions => YRegions;
        /// <summary>
        /// Start and End are the axis's numeric bounds. The string Min and Max members below return
        /// the axis's own formatted text for these bounds.
        /// </summary>
        public double YAxisMinValue => PrimaryResultAxis.Start;

        public double YAxisMaxValue => PrimaryResultAxis.End;

        public double XAxisMinValue => RangeAxis.Start;

        public double XAxisMaxValue => RangeAxis.End;
        public string XAxisMin => RangeAxis.GetFormattedMin();
        public string AngularAxisMin => XAxisMin;

        public string XAxisMax => RangeAxis.GetFormattedMax();
        public string AngularAxisMax => XAxisMax;

        [SerializableMember]
        public int XAxisTickCount => RangeAxis.TickMarks;

        /// <summary>
        /// Unlike the other aliases, this one differs from its X counterpart: it is one less than
        /// the range axis tick mark count, so 9 tick marks give 8.
        /// </summary>
        public int AngularAxisTickCount => XAxisTickCount - 1;

        public string YAxisMin => PrimaryResultAxis.GetFormattedMin();
        public string RadialAxisMin => YAxisMin;

        public string YAxisMax => PrimaryResultAxis.GetFormattedMax();
        public string RadialAxisMax => YAxisMax;

        [SerializableMember]
        public int YAxisTickCount => PrimaryResultAxis.TickMarks;
        public int RadialAxisTickCount => YAxisTickCount;

        public string[] XTickmarkValues => RangeAxis.Labels;
        public string[] AngularTickmarkValues => XTickmarkValues;

        public string[] YTickmarkValues => PrimaryResultAxis.Labels;
        public string[] RadialTickmarkValues => YTickmarkValues;

        public int XAxisPositionValue => RangeAxis.PositionValue;
        public int YAxisPositionValue => PrimaryResultAxis.PositionValue;

        [SerializableMember]
        public Positions XAxisPosition => RangeAxis.Position;

        [SerializableMember]
        public Positions YAxisPosition => PrimaryResultAxis.Position;

        /// <summary>
        /// The tick number is computed by the opposite axis, so the X axis's position value is
        /// expressed in terms of the Y axis's ticks. SetYAxisPosition mirrors this the other way
        /// round.
        /// </summary>
        public void SetXAxisPosition(Positions position)
        {
            RangeAxis.PositionValue = PrimaryResultAxis.PositionToTickNumber(position);
        }

        public void SetYAxisPosition(Positions position)
        {
            PrimaryResultAxis.PositionValue = RangeAxis.PositionToTickNumber(position);
        }

        public void SetXAxisPositionValue(int position)
        {
            // Only negative values are rejected here. No upper bound on the tick number is checked
            // before the value is stored; the Y setter behaves the same way.
            if (position < 0)
            {
                throw new System.ArgumentException("Axis position cannot be less than zero", nameof(position));
            }
            RangeAxis.PositionValue = position;
        }

        public void SetYAxisPositionValue(int position)
        {
            if (position < 0)
            {
                throw new System.ArgumentException("Axis position cannot be less than zero", nameof(position));
            }
            PrimaryResultAxis.PositionValue = position;
        }

        /// <summary>
        /// MoveBy passes a relative offset to the axis, and MoveTo passes an absolute value; the
        /// axis does the actual repositioning.
        /// </summary>
        public void MoveXAxisBy(double offset)
        {
            RangeAxis.MoveByValue(offset);
        }

        public void MoveYAxisBy(double offset)
        {
            PrimaryResultAxis.MoveByValue(offset);
        }

        public void MoveXAxisTo(double position)
        {
            RangeAxis.MoveToValue(position);
        }

        public void MoveYAxisTo(double position)
        {
            PrimaryResultAxis.MoveToValue(position);
        }

        [SerializableMember]
        public PlotTraceApi[] Traces
        {
            get
            {
                // A new array of new trace wrappers is built on every read, so the result is a
                // snapshot. Traces added later only appear after another read.
                var result = new System.Collections.Generic.List<PlotTraceApi>();
                foreach (var trace in _plotControl.Traces)
                {
                    result.Add(new PlotTraceApi(trace));
                }
                return result.ToArray();
            }
        }

        public int TraceCount => _plotControl.TraceCount;

        public string TraceLine => _plotControl.SelectedTracesLineStyle;

        /// <summary>
        /// Returns NaN when the control reports no line weight (null).
        /// </summary>
        public double TraceWeight => _plotControl.TraceLineWeight ?? double.NaN;

        public Color TraceColor => _plotControl.TraceColor.Color;

        public void SetTraceType(TraceType type)
        {
            // Runs the control's routed command with the control as target instead of setting a
            // property, so the command's own handling applies.
            Valbeza.Controls.Plots.PlotControl.ChangeTraceTypeCommand.Execute(type, _plotControl);
        }
        
        [UsedImplicitly]
        public bool IsNumberOfPointsMutable => _plotControl.IsNumberOfPointsAvailableBase;

        public void SetNumberOfPoints(int numOfPoints)
        {
            _plotControl.UpdateTraceNumOfPoints(NumberOfPointsAction.Set, numOfPoints);
        }

        public void IncreaseNumberOfPoints()
        {
            // Increase and Decrease each pass a fixed step of 100 points, while SetNumberOfPoints
            // passes an absolute count.
            var generatedNumOfPoints = 100;
            _plotControl.UpdateTraceNumOfPoints(NumberOfPointsAction.Increase, generatedNumOfPoints);
        }

        public void DecreaseNumberOfPoints()
        {
            var generatedNumOfPoints = 100;
            _plotControl.UpdateTraceNumOfPoints(NumberOfPointsAction.Decrease, generatedNumOfPoints);
        }

        public int RegionErrorCount => _plotControl.ErrorCount();

        [SerializableMember]
        public string PlotErrorCode => _plotControl.Error();

        /// <summary>
        /// The same count as RegionErrorCount, exposed under a serialized name.
        /// </summary>
        [SerializableMember]
        public int PlotErrorCount => RegionErrorCount;

        [SerializableMember]
        public bool XAxisDiscrete => RangeAxis.IsDiscrete;

        [SerializableMember]
        public bool YAxisDiscrete => PrimaryResultAxis.IsDiscrete;

        public string XMinLimit => RangeAxis.StartExpressionEqn.EquationSExpression;

        public void SetXMinLimit(string expression)
        {
            // The text is handed to the axis as its start limit expression. XMinLimit reads back
            // the S-expression of the resulting equation.
            RangeAxis.SetStartExpression(expression);
        }
        public void SetXMinLimitDefault()
        {
            // Writes the literal "@PLACEHOLDER" expression through the same axis setter that
            // SetXMinLimit uses. The max and Y default methods below do the same for their own
            // limits.
            RangeAxis.SetStartExpression("@PLACEHOLDER");
        }

        public string XMaxLimit => RangeAxis.EndExpressionEqn.EquationSExpression;

        public void SetXMaxLimit(string expression)
        {
            RangeAxis.SetEndExpression(expression);
        }
        public void SetXMaxLimitDefault()
        {
            RangeAxis.SetEndExpression("@PLACEHOLDER");
        }

        public string YMinLimit => PrimaryResultAxis.StartExpressionEqn.EquationSExpression;

        public void SetYMinLimit(string expression)
        {
            PrimaryResultAxis.SetStartExpression(expression);
        }
        public void SetYMinLimitDefault()
        {
            PrimaryResultAxis.SetStartExpression("@PLACEHOLDER");
        }

        public string YMaxLimit => PrimaryResultAxis.EndExpressionEqn.EquationSExpression;

        public void SetYMaxLimit(string expression)
        {
            PrimaryResultAxis.SetEndExpression(expression);
        }
        public void SetYMaxLimitDefault()
        {
            PrimaryResultAxis.SetEndExpression("@PLACEHOLDER");
        }

        [SerializableMember]
        public EquationControlApi XMinLimitEquation => new EquationControlApi(RangeAxis.StartExpressionEqn, null);

        [SerializableMember]
        public EquationControlApi X2ndTickmarkEquation => new EquationControlApi(RangeAxis.SecondTickExpressionEqn, null);

        [SerializableMember]
        public EquationControlApi XMaxLimitEquation => new EquationControlApi(RangeAxis.EndExpressionEqn, null);

        public EquationControlApi AngularMinLimitEquation => new EquationControlApi(RangeAxis.StartExpressionEqn, null);

        public EquationControlApi Angular2ndTickmarkEquation => new EquationControlApi(RangeAxis.SecondTickExpressionEqn, null);

        [SerializableMember]
        public EquationControlApi YMinLimitEquation => new EquationControlApi(PrimaryResultAxis.StartExpressionEqn, null);

        [SerializableMember]
        public EquationControlApi Y2ndTickmarkEquation => new EquationControlApi(PrimaryResultAxis.SecondTickExpressionEqn, null);

        [SerializableMember]
        public EquationControlApi YMaxLimitEquation => new EquationControlApi(PrimaryResultAxis.EndExpressionEqn, null);

        public EquationControlApi RadialMinLimitEquation => new EquationControlApi(PrimaryResultAxis.StartExpressionEqn, null);

        public EquationControlApi Radial2ndTickmarkEquation => new EquationControlApi(PrimaryResultAxis.SecondTickExpressionEqn, null);

        public EquationControlApi RadialMaxLimitEquation => new EquationControlApi(PrimaryResultAxis.EndExpressionEqn, null);

        [SerializableMember]
        public BackgroundTypeE Background => _plotControl.PlotBackgroundType;

        [SerializableMember]
        public PlotVerticalMarkerApi[] VerticalMarkers
        {
            get
            {
                var markers = _plotControl.ViewModel.Markers;

                // Returns null when the view model has no markers object. Otherwise each marker is
                // paired with the equation the control returns for it.
                return markers?.VerticalMarkers.Select(marker => new PlotVerticalMarkerApi(marker, _plotControl.GetMarkerEquation(marker))).ToArray();
            }
        }

        [SerializableMember]
        public PlotHorizontalMarkerApi[] HorizontalMarkers
        {
            get
            {
                var markers = _plotControl.ViewModel.Markers;

                return markers?.HorizontalMarkers.Select(marker => new PlotHorizontalMarkerApi(marker, _plotControl.GetMarkerEquation(marker))).ToArray();
            }
        }

        /// <summary>
        /// These counts come straight from the view model's marker lists, without building any
        /// wrappers.
        /// </summary>
        public int VerticalMarkersCount => _plotControl.ViewModel.Markers.VerticalMarkers.Count;

        public int HorizontalMarkersCount => _plotControl.ViewModel.Markers.HorizontalMarkers.Count;

        [SerializableMember]
        public bool XAxisShowTickmarks => RangeAxis.ShowTicks;

        [SerializableMember]
        public bool XAxisShowTickmarkValues => RangeAxis.ShowNumbers;

        [SerializableMember]
        public bool YAxisShowTickmarks => PrimaryResultAxis.ShowTicks;

        [SerializableMember]
        public bool YAxisShowTickmarkValues => PrimaryResultAxis.ShowNumbers;

        public void ActivateXMinLimitEquation()
        {
            // Each Activate method calls the axis's editor activation for one limit or second-tick
            // equation, always passing false. The Angular and Radial variants call the same
            // editors as X and Y.
            RangeAxis.ActivateStartLimitEditor(false);
        }

        public void ActivateX2ndTickmarkEquation()
        {
            RangeAxis.ActivateSecondTickLimitEditor(false);
        }

        public void ActivateAngular2ndTickmarkEquation()
        {
            RangeAxis.ActivateSecondTickLimitEditor(false);
        }

        public void ActivateXMaxLimitEquation()
        {
            RangeAxis.ActivateEndLimitEditor(false);
        }

        public void ActivateYMinLimitEquation()
        {
            PrimaryResultAxis.ActivateStartLimitEditor(false);
        }

        public void ActivateY2ndTickmarkEquation()
        {
            PrimaryResultAxis.ActivateSecondTickLimitEditor(false);
        }

        public void ActivateYMaxLimitEquation()
        {
            PrimaryResultAxis.ActivateEndLimitEditor(false);
        }

        public void ActivateRadialMinLimitEquation()
        {
            PrimaryResultAxis.ActivateStartLimitEditor(false);
        }

        public void ActivateRadial2ndTickmarkEquation()
        {
            PrimaryResultAxis.ActivateSecondTickLimitEditor(false);
        }

        public void ActivateRadialMaxLimitEquation()
        {
            PrimaryResultAxis.ActivateEndLimitEditor(false);
        }

        public void SetXLegendPosition(int moveToIndex)
        {
            // The index is stored on the control as given, with no range check here. The Angular
            // and Radial setters write the same X and Y indexes.
            _plotControl.XLegendPositionIndex = moveToIndex;
        }

        public void SetYLegendPosition(int moveToIndex)
        {
            _plotControl.YLegendPositionIndex = moveToIndex;
        }

        public int YLegendPositionIndex => _plotControl.YLegendPositionIndex;
        public int XLegendPositionIndex => _plotControl.XLegendPositionIndex;

        public void SetAngularLegendPosition(int moveToIndex)
        {
            _plotControl.XLegendPositionIndex = moveToIndex;
        }

        public void SetRadialLegendPosition(int moveToIndex)
        {
            _plotControl.YLegendPositionIndex = moveToIndex;
        }

        public int RadialLegendPositionIndex => _plotControl.YLegendPositionIndex;
        public int AngularLegendPositionIndex => _plotControl.XLegendPositionIndex;

        [SerializableMember]
        public NumberFormatApi XAxisResultNumberFormat
            => new NumberFormatApi(RangeAxis.DisplayNumberFormat, RangeAxis);
        [SerializableMember]
        public NumberFormatApi YAxisResultNumberFormat
            => new NumberFormatApi(PrimaryResultAxis.DisplayNumberFormat, PrimaryResultAxis);

        [SerializableMember]
        public AxisScaling XAxisScaling => RangeAxis.Scaling;
        [SerializableMember]
        public AxisScaling YAxisScaling => PrimaryResultAxis.Scaling;
        public AxisScaling RadialAxisScaling => PrimaryResultAxis.Scaling;

        public void ToggleActiveAxisScaling()
        {
            // Executes the control's toggle command with a null parameter, so the command's
            // handler decides which axis changes. The Set methods below assign a scaling to a
            // named axis directly.
            ToggleAxisScalingCommand.Execute(null, _plotControl);
        }

        public void SetXAxisScaling(AxisScaling axisScaling)
        {
            RangeAxis.Scaling = axisScaling;
        }

        public void SetYAxisScaling(AxisScaling axisScaling)
        {
            PrimaryResultAxis.Scaling = axisScaling;
        }

        public void SetRadialAxisScaling(AxisScaling axisScaling)
        {
            // Radial scaling is the primary result axis's scaling, the same property that
            // SetYAxisScaling sets.
            PrimaryResultAxis.Scaling = axisScaling;
        }

        public double[] XMinorTickmarkValues => RangeAxis.MinorTickmarks.Values;

        public double[] YMinorTickmarkValues => PrimaryResultAxis.MinorTickmarks.Values;

        public void AddVerticalMarker()
        {
            // The marker add and delete commands run through
            // InputBindingFunctionalityCommandWrapper with a null parameter and the control as
            // target.
            new InputBindingFunctionalityCommandWrapper(AddVerticalMarkerCommand).Execute(null, _plotControl);
        }

        public void AddHorizontalMarker()
        {
            new InputBindingFunctionalityCommandWrapper(AddHorizontalMarkerCommand).Execute(null, _plotControl);
        }

        public void DeleteActiveMarker()
        {
            new InputBindingFunctionalityCommandWrapper(DeleteMarkerCommand).Execute(null, _plotControl);
        }

    }
}
