/*
 * Exposes a contour plot control to automation scripts. Reads go straight to the control or to its
 * X, Y and Z linear axes. Some writes run routed commands against the control, and others set axis
 * properties or expressions directly. The Z expression wrapper is built once in the constructor,
 * while the axis equation and number-format wrappers are new objects on every read. The two error
 * properties summarize the control's collection of calculatables that report errors.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using JetBrains.Annotations;
using Valbeza.Controls;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.Contour;
using Valbeza.Controls.Plots.Contour.View;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.PersistentDataObjects;

namespace Valbeza.SpiritAutomation
{
    public class ContourPlotControlApi : PlotControlBaseApi
    {
        /// <summary>
        /// Holds the same control passed to the base class, typed as the contour control so its
        /// contour-specific members and axes can be reached.
        /// </summary>
        private readonly ContourPlotControl _plotControl;

        public ContourPlotControlApi(ContourPlotControl control)
            : base(control)
        {
            _plotControl = control;
            // Created once here, unlike the axis equation wrappers below, which are rebuilt on
            // each property read.
            ZExpression = new EquationItemApi(_plotControl.ZExpression);
        }

        [SerializableMember]
        public EquationItemApi ZExpression { get; private set; }

        [UsedImplicitly]
        public bool ShowContourValues
        {
            get => _plotControl.ShowContourValues;
            // Assigning this does not set the property directly; it executes the toggle command
            // with the value as parameter and the control as target, so the command's handling
            // decides the result. The getter then reads the control's property back.
            set => ContourPlotControl.ToggleShowContourValuesCommand.Execute(value, _plotControl);
        }

        [UsedImplicitly]
        public colorSchemeType ColorScheme => _plotControl.ColorScheme;

        [UsedImplicitly]
        public double TraceWeight => _plotControl.TraceLineWeight;

        [UsedImplicitly]
        public Color TraceColor => _plotControl.TraceColor.Color;

        [UsedImplicitly]
        public string TraceLine => _plotControl.TraceLineStyle.ToString();

        [UsedImplicitly]
        public void SetColorScheme(colorSchemeType value)
        {
            // Goes through the command in the same way as ShowContourValues, so there is no direct
            // setter for ColorScheme.
            ContourPlotControl.SetColorSchemeCommand.Execute(value, _plotControl);
        }

        [UsedImplicitly]
        public int XAxisPositionValue => _plotControl.XAxis.PositionValue;

        [UsedImplicitly]
        public int YAxisPositionValue => _plotControl.YAxis.PositionValue;

        [SerializableMember]
        public Positions XAxisPosition => _plotControl.XAxis.Position;

        [SerializableMember]
        public Positions YAxisPosition => _plotControl.YAxis.Position;

        [UsedImplicitly]
        public void SetXAxisPosition(Positions position)
        {
            // The named position is converted to a tick number by the Y axis, and that number is
            // stored as the X axis position value. So the X axis position is expressed as a tick
            // index on the other axis.
            _plotControl.XAxis.PositionValue = _plotControl.YAxis.PositionToTickNumber(position);
        }

        [UsedImplicitly]
        public void SetYAxisPosition(Positions position)
        {
            // Mirrors SetXAxisPosition: the X axis converts the position and the result is stored
            // on the Y axis.
            _plotControl.YAxis.PositionValue = _plotControl.XAxis.PositionToTickNumber(position);
        }

        [UsedImplicitly]
        public void SetXAxisPositionValue(int position)
        {
            // Only negative values are rejected, and the check runs before anything is written. No
            // upper bound against the tick count is checked here.
            if (position < 0)
            {
                throw new ArgumentException("Axis position cannot be less than zero", nameof(position));
            }

            _plotControl.XAxis.PositionValue = position;
        }

        [UsedImplicitly]
        public void SetYAxisPositionValue(int position)
        {
            if (position < 0)
            {
                throw new ArgumentException("Axis position cannot be less than zero", nameof(position));
            }

            _plotControl.YAxis.PositionValue = position;
        }

        /// <summary>
        /// Shorthand that re-reads the axis from the control on every access, so later members
        /// always use the control's current X axis.
        /// </summary>
        private PlotGraphLinearAxis XAxis => _plotControl.XAxis;

        [UsedImplicitly]
        public string[] XTickmarkValues => XAxis.Labels;

        /// <summary>
        /// A new wrapper is created on every read, pairing the axis's display format with the axis
        /// itself.
        /// </summary>
        [SerializableMember]
        public NumberFormatApi XAxisResultNumberFormat => new NumberFormatApi(XAxis.DisplayNumberFormat, XAxis);

        [SerializableMember]
        public bool XAxisShowTickmarks => XAxis.ShowTicks;

        [SerializableMember]
        public bool XAxisShowTickmarkValues => XAxis.ShowNumbers;

        /// <summary>
        /// The three Activate methods open the start, second-tick and end limit editors of the
        /// axis. Each passes false.
        /// </summary>
        [UsedImplicitly]
        public void ActivateXMinLimitEquation() => XAxis.ActivateStartLimitEditor(false);

        [UsedImplicitly]
        public void ActivateX2ndTickmarkEquation() => XAxis.ActivateSecondTickLimitEditor(false);

        [UsedImplicitly]
        public void ActivateXMaxLimitEquation() => XAxis.ActivateEndLimitEditor(false);

        [SerializableMember]
        public EquationControlApi XMinLimitEquation => new EquationControlApi(XAxis.StartExpressionEqn);

        [SerializableMember]
        public EquationControlApi X2ndTickmarkEquation => new EquationControlApi(XAxis.SecondTickExpressionEqn);

        [SerializableMember]
        public EquationControlApi XMaxLimitEquation => new EquationControlApi(XAxis.EndExpressionEqn);

        /// <summary>
        /// Returns the stored expression text of the start limit, whereas XAxisMin returns the
        /// axis's formatted minimum.
        /// </summary>
        [UsedImplicitly]
        public string XMinLimit => XAxis.StartExpressionEqn.EquationSExpression;

        [UsedImplicitly]
        public void SetXMinLimit(string expression) => XAxis.SetStartExpression(expression);

        /// <summary>
        /// The Default setters pass a fixed marker string through the same setter that SetXMinLimit
        /// uses, so any handling of that marker happens inside the axis.
        /// </summary>
        public void SetXMinLimitDefault() => XAxis.SetStartExpression("@PLACEHOLDER");

        public string XMaxLimit => XAxis.EndExpressionEqn.EquationSExpression;

        [UsedImplicitly]
        public void SetXMaxLimit(string expression) => XAxis.SetEndExpression(expression);

        [UsedImplicitly]
        public void SetXMaxLimitDefault() => XAxis.SetEndExpression("@PLACEHOLDER");

        [UsedImplicitly]
        public string XAxisMin => XAxis.GetFormattedMin();

        [UsedImplicitly]
        public string XAxisMax => XAxis.GetFormattedMax();

        /// <summary>
        /// Reports the axis's TickMarks value. This is the count that SetXAxisPositionValue does
        /// not check against.
        /// </summary>
        [SerializableMember]
        public int XAxisTickCount => XAxis.TickMarks;

        /// <summary>
        /// Same pattern as XAxis, for the Y axis.
        /// </summary>
        private PlotGraphLinearAxis YAxis => _plotControl.YAxis;

        [UsedImplicitly]
        public string[] YTickmarkValues => YAxis.Labels;

        [SerializableMember]
        public NumberFormatApi YAxisResultNumberFormat => new NumberFormatApi(YAxis.DisplayNumberFormat, YAxis);

        [SerializableMember]
        public bool YAxisShowTickmarks => YAxis.ShowTicks;

        [SerializableMember]
        public bool YAxisShowTickmarkValues => YAxis.ShowNumbers;

        [UsedImplicitly]
        public void ActivateYMinLimitEquation() => YAxis.ActivateStartLimitEditor(false);

        [UsedImplicitly]
        public void ActivateY2ndTickmarkEquation() => YAxis.ActivateSecondTickLimitEditor(false);

        [UsedImplicitly]
        public void ActivateYMaxLimitEquation() => YAxis.ActivateEndLimitEditor(false);

        [SerializableMember]
        public EquationControlApi YMinLimitEquation => new EquationControlApi(YAxis.StartExpressionEqn);

        [SerializableMember]
        public EquationControlApi Y2ndTickmarkEquation => new EquationControlApi(YAxis.SecondTickExpressionEqn);

        [SerializableMember]
        public EquationControlApi YMaxLimitEquation => new EquationControlApi(YAxis.EndExpressionEqn);

        public string YMinLimit => YAxis.StartExpressionEqn.EquationSExpression;

        public void SetYMinLimit(string expression) => YAxis.SetStartExpression(expression);

        public void SetYMinLimitDefault() => YAxis.SetStartExpression("@PLACEHOLDER");

        public string YMaxLimit => YAxis.EndExpressionEqn.EquationSExpression;

        [UsedImplicitly]
        public void SetYMaxLimit(string expression) => YAxis.SetEndExpression(expression);

        [UsedImplicitly]
        public void SetYMaxLimitDefault() => YAxis.SetEndExpression("@PLACEHOLDER");

        [UsedImplicitly]
        public string YAxisMin => YAxis.GetFormattedMin();

        [UsedImplicitly]
        public string YAxisMax => YAxis.GetFormattedMax();

        [SerializableMember]
        public int YAxisTickCount => YAxis.TickMarks;

        /// <summary>
        /// Same pattern as XAxis, for the Z axis. Unlike X and Y, the Z axis has no position
        /// members here.
        /// </summary>
        private PlotGraphLinearAxis ZAxis => _plotControl.ZAxis;

        [UsedImplicitly]
        public string[] ZTickmarkValues => ZAxis.Labels;

        [UsedImplicitly]
        public void ActivateZMinLimitEquation() => ZAxis.ActivateStartLimitEditor(false);

        [UsedImplicitly]
        public void ActivateZ2ndTickmarkEquation() => ZAxis.ActivateSecondTickLimitEditor(false);

        [UsedImplicitly]
        public void ActivateZMaxLimitEquation() => ZAxis.ActivateEndLimitEditor(false);

        [SerializableMember]
        public NumberFormatApi ZAxisResultNumberFormat => new NumberFormatApi(ZAxis.DisplayNumberFormat, ZAxis);

        [SerializableMember]
        public bool ZAxisShowTickmarks => ZAxis.ShowTicks;

        [SerializableMember]
        public bool ZAxisShowTickmarkValues => ZAxis.ShowNumbers;

        [SerializableMember]
        public EquationControlApi ZMinLimitEquation => new EquationControlApi(ZAxis.StartExpressionEqn);

        [SerializableMember]
        public EquationControlApi Z2ndTickmarkEquation => new EquationControlApi(ZAxis.SecondTickExpressionEqn);

        [SerializableMember]
        public EquationControlApi ZMaxLimitEquation => new EquationControlApi(ZAxis.EndExpressionEqn);

        [UsedImplicitly]
        public string ZMinLimit => ZAxis.StartExpressionEqn.EquationSExpression;

        [UsedImplicitly]
        public void SetZMinLimit(string expression) => ZAxis.SetStartExpression(expression);

        /// <summary>
        /// Like the other default setters, this passes the fixed marker to SetStartExpression.
        /// </summary>
        public void SetZMinLimitDefault() => ZAxis.SetStartExpression("@PLACEHOLDER");

        public string ZMaxLimit => ZAxis.EndExpressionEqn.EquationSExpression;

        [UsedImplicitly]
        public void SetZMaxLimit(string expression) => ZAxis.SetEndExpression(expression);

        [UsedImplicitly]
        public void SetZMaxLimitDefault() => ZAxis.SetEndExpression("@PLACEHOLDER");

        [UsedImplicitly]
        public string ZAxisMin => ZAxis.GetFormattedMin();

        [UsedImplicitly]
        public string ZAxisMax => ZAxis.GetFormattedMax();

        [SerializableMember]
        public int ZAxisTickCount => ZAxis.TickMarks;

        [UsedImplicitly]
        public string PlotErrorCode 
        { 
            get
            {
                // Only the first entry with errors is reported. If the collection is empty,
                // FirstOrDefault yields null and the property returns an empty string instead of
                // throwing.
                var errorCalc = _plotControl.CalculatableInfosWithErrors.FirstOrDefault();
                return errorCalc == null ? string.Empty : errorCalc.ErrorCode;
            }
        }

        [UsedImplicitly]
        public int PlotErrorCount => _plotControl.CalculatableInfosWithErrors.Sum(calc => calc.ErrorCount);
    }
}
