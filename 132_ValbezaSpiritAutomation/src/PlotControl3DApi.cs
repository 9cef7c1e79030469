/*
 * Exposes a 3D plot control to automation scripts. Read-only properties report its layout, traces,
 * axis tick labels, axis limit editors, camera state and number formats. Methods change the plot
 * either by executing routed commands on the control, by writing view-model properties directly,
 * or by feeding synthetic mouse input to its trackball. Many getters build a new wrapper object on
 * each read, so callers get a snapshot rather than a live handle. Graph and viewport sizes are
 * rounded to one decimal place and camera matrix entries to three. Drag and click input is checked
 * against the rounded graph size before anything reaches the trackball.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.Base3D.ViewModel;
using Valbeza.Controls.Plots.Plot3D.Model;
using Valbeza.Controls.Plots.Plot3D.Tools;
using Valbeza.Controls.Plots.Plot3D.View;
using Valbeza.Controls.Plots.Plot3D.ViewModel;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.View;
using Valbeza.EquationEditor;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    public class PlotControl3DApi : PlotControlBaseApi
    {
        /// <summary>
        /// Decimal places for graph and viewport sizes; VerifyCoordinates also uses it to decide
        /// when a point lies on the right or bottom edge.
        /// </summary>
        private const int NumOfDecimalPlacesForGraphSize = 1;
        /// <summary>
        /// Decimal places applied to every camera matrix entry in MatrixToArray.
        /// </summary>
        private const int NumOfDecimalPlacesForCameraTransformationValue = 3;
        /// <summary>
        /// The same control handed to the base class, kept with its concrete 3D type for the
        /// members used below.
        /// </summary>
        private readonly PlotControl3D _plotControl;

        /// <summary>
        /// Shared by ZEquationsHeight and ZEquationsOffsetToThePlotBoundary.
        /// </summary>
        private FrameworkElement ZEquations
        {
            get { return _plotControl.ZEquationsList; }
        }

        public PlotControl3DApi(PlotControl3D control) : base(control)
        {
            _plotControl = control;
        }

        /// <summary>
        /// Gaps between the resizable graph element and each edge of the plot control, in control
        /// coordinates.
        /// </summary>
        public Thickness PlotGraphOffsetToThePlotBoundary
        {
            get
            {
                return OffsetToPlotBoundary(_plotControl.SubElementToResizeData.Element);
            }
        }

        public double ZEquationsHeight
        {
            // Returns NaN instead of reading ActualHeight when the Z equation list is absent.
            get { return (null == _plotControl.ZEquationsList) ? double.NaN : ZEquations.ActualHeight; }
        }

        [SerializableMember]
        public EquationItemApi[] ZRegions
        {
            get { return GetEquationControlApiList(_plotControl.ZEquationsList); }
        }

        public void AddTrace()
        {
            // Targets ActiveEquation from the base class rather than the plot control, unlike
            // DeleteTrace.
            RegionCommands.ExecuteCommandWithAssertion(PlotControlBase.addRowCommand, null, ActiveEquation, true);   
        }

        public void DeleteTrace()
        {
            RegionCommands.ExecuteCommandWithAssertion(PlotControlBase.DeleteTraceCommand, null, _plotControl, true);   
        }

        [SerializableMember]
        public PlotTrace3DApi[] Traces
        {
            // Wraps each trace view in a new PlotTrace3DApi, so the array reflects the traces
            // present at the moment of reading.
            get { return _plotControl.SelectTraceViews(trace => new PlotTrace3DApi(trace)).ToArray(); }
        }

        public int TraceCount
        {
            get { return _plotControl.TraceCount; }
        }

        public Thickness ZEquationsOffsetToThePlotBoundary
        {
            get
            {
                return OffsetToPlotBoundary(ZEquations);
            }
        }

        /// <summary>
        /// Maps the element's own rectangle into plot-control coordinates with TransformToAncestor,
        /// then measures the four gaps. For example, in a 400-wide control, an element spanning x
        /// 50 to 350 gives Left 50 and Right 400 - 350 = 50. The element must be a visual
        /// descendant of the plot control, otherwise WPF throws.
        /// </summary>
        private Thickness OffsetToPlotBoundary(FrameworkElement frameworkElement)
        {
            var bounds =
                frameworkElement.TransformToAncestor(_plotControl).TransformBounds(new Rect(0.0, 0.0,
                                                                                            frameworkElement.ActualWidth,
                                                                                            frameworkElement.
                                                                                                ActualHeight));
            return new Thickness(bounds.Left, bounds.Top, _plotControl.ActualWidth - bounds.Right,
                                 _plotControl.ActualHeight - bounds.Bottom);
        }

        public bool IsBoxVisible
        {
            get { return _plotControl.BoxVisibility; }
        }

        [SerializableMember]
        public int XAxisTickCount
        {
            // Counts the graph's X axis labels, so it always equals XTickmarkValues.Length.
            get { return XTickmarkValues.Length; }
        }

        [SerializableMember]
        public int YAxisTickCount
        {
            get { return YTickmarkValues.Length; }
        }

        [SerializableMember]
        public int ZAxisTickCount
        {
            get { return ZTickmarkValues.Length; }
        }

        /// <summary>
        /// Labels come from the graph's axes; PlotAxesWidgetApi reads the same names from the axes
        /// widget instead.
        /// </summary>
        public string[] XTickmarkValues
        {
            get { return Graph.XAxis.Labels; }
        }

        public string[] YTickmarkValues
        {
            get { return Graph.YAxis.Labels; }
        }

        public string[] ZTickmarkValues
        {
            get { return Graph.ZAxis.Labels; }
        }

        public bool IsAxisSelectorVisible
        {
            get { return _plotControl.IsAxisSelectorVisible; }
        }

        /// <summary>
        /// Activation goes through the control. The IsXAxisSelected family reads the result back
        /// from the view model.
        /// </summary>
        public void ActivateXAxis()
        {
            _plotControl.ActivateAxis(AxesType.X);
        }

        public void ActivateYAxis()
        {
            _plotControl.ActivateAxis(AxesType.Y);
        }

        public void ActivateZAxis()
        {
            _plotControl.ActivateAxis(AxesType.Z);
        }

        public bool IsXAxisSelected
        {
            get { return XAxisViewModel.IsActive; }
        }

        /// <summary>
        /// View-model axis, used for the selection, ShowTicks and ShowNumbers reads. The limit
        /// editors live on the axes-widget axes instead.
        /// </summary>
        private Base3DAxisViewModel XAxisViewModel
        {
            get { return ViewModel.XAxisViewModel; }
        }

        public bool IsYAxisSelected
        {
            get { return YAxisViewModel.IsActive; }
        }

        private Base3DAxisViewModel YAxisViewModel
        {
            get { return ViewModel.YAxisViewModel; }
        }

        public bool IsZAxisSelected
        {
            get { return ZAxisViewModel.IsActive; }
        }

        private Base3DAxisViewModel ZAxisViewModel
        {
            get { return ViewModel.ZAxisViewModel; }
        }

        public bool ZoomPanSpinWidgetVisible
        {
            get { return _plotControl.IsCameraControlWidgetVisible; }
        }

        public PlotAxesWidgetApi AxesWidget
        {
            get
            {
                return new PlotAxesWidgetApi(AxesWidgetInternal);
            }
        }

        private PlotAxesWidget3D AxesWidgetInternal
        {
            get { return _plotControl.AxesWidget; }
        }

        private PlotGraph3D Graph
        {
            get { return _plotControl.Graph; }
        }

        private PlotViewModel3D ViewModel
        {
            get { return _plotControl.ViewModel; }
        }

        /// <summary>
        /// The axis is activated before its editor is asked to open; the min and max helpers below
        /// follow the same order.
        /// </summary>
        private void Activate2ndTickmarkEquation(AxesType axis)
        {
            _plotControl.ActivateAxis(axis);
            _plotControl.AxesWidget.GetAxis(axis).ActivateSecondTickLimitEditor(false);
        }

        private void ActivateMaxLimitEquation(AxesType axis)
        {
            _plotControl.ActivateAxis(axis);
            _plotControl.AxesWidget.GetAxis(axis).ActivateEndLimitEditor(false);
        }

        private void ActivateMinLimitEquation(AxesType axis)
        {
            _plotControl.ActivateAxis(axis);
            _plotControl.AxesWidget.GetAxis(axis).ActivateStartLimitEditor(false);
        }

        /// <summary>
        /// Each public Activate…Equation method only picks the axis and calls one of the three
        /// helpers above.
        /// </summary>
        [UsedImplicitly]
        public void ActivateX2ndTickmarkEquation()
        {
            Activate2ndTickmarkEquation(AxesType.X);
        }

        [UsedImplicitly]
        public void ActivateXMaxLimitEquation()
        {
            ActivateMaxLimitEquation(AxesType.X);
        }

        [UsedImplicitly]
        public void ActivateXMinLimitEquation()
        {
            ActivateMinLimitEquation(AxesType.X);
        }

        [UsedImplicitly]
        public void ActivateYMaxLimitEquation()
        {
            ActivateMaxLimitEquation(AxesType.Y);
        }

        [UsedImplicitly]
        public void ActivateYMinLimitEquation()
        {
            ActivateMinLimitEquation(AxesType.Y);
        }

        [UsedImplicitly]
        public void ActivateY2ndTickmarkEquation()
        {
            Activate2ndTickmarkEquation(AxesType.Y);
        }

        [UsedImplicitly]
        public void ActivateZMinLimitEquation()
        {
            ActivateMinLimitEquation(AxesType.Z);
        }

        [UsedImplicitly]
        public void ActivateZ2ndTickmarkEquation()
        {
            Activate2ndTickmarkEquation(AxesType.Z);
        }

        [UsedImplicitly]
        public void ActivateZMaxLimitEquation()
        {
            ActivateMaxLimitEquation(AxesType.Z);
        }

        /// <summary>
        /// Axis taken from the axes widget. All limit editor, focus and formatted min/max members
        /// go through here.
        /// </summary>
        private Plot3DLinearAxis GetAxisWidgetAxis(AxesType axisType)
        {
            return AxesWidgetInternal.GetAxis(axisType);
        }

        /// <summary>
        /// Wraps the start-limit editor in a new EquationControlApi on every call, with null as the
        /// second argument.
        /// </summary>
        private EquationControlApi MinLimitEquation(AxesType axis)
        {
            return new EquationControlApi(GetAxisWidgetAxis(axis).StartExpressionEqn, null);
        }

        private EquationControlApi SecondTickmarkEquation(AxesType axis)
        {
            return new EquationControlApi(GetAxisWidgetAxis(axis).SecondTickExpressionEqn, null);
        }

        private EquationControlApi MaxLimitEquation(AxesType axis)
        {
            return new EquationControlApi(GetAxisWidgetAxis(axis).EndExpressionEqn, null);
        }

        [SerializableMember]
        public EquationControlApi XMinLimitEquation
        {
            get { return MinLimitEquation(AxesType.X); }
        }

        [SerializableMember]
        public EquationControlApi X2ndTickmarkEquation
        {
            get { return SecondTickmarkEquation(AxesType.X); }
        }

        [SerializableMember]
        public EquationControlApi XMaxLimitEquation
        {
            get { return MaxLimitEquation(AxesType.X); }
        }

        [SerializableMember]
        public EquationControlApi YMinLimitEquation
        {
            get { return MinLimitEquation(AxesType.Y); }
        }

        [SerializableMember]
        public EquationControlApi Y2ndTickmarkEquation
        {
            get { return SecondTickmarkEquation(AxesType.Y); }
        }

        [SerializableMember]
        public EquationControlApi YMaxLimitEquation
        {
            get { return MaxLimitEquation(AxesType.Y); }
        }

        [SerializableMember]
        public EquationControlApi ZMinLimitEquation
        {
            get { return MinLimitEquation(AxesType.Z); }
        }

        [SerializableMember]
        public EquationControlApi Z2ndTickmarkEquation
        {
            get { return SecondTickmarkEquation(AxesType.Z); }
        }

        [SerializableMember]
        public EquationControlApi ZMaxLimitEquation
        {
            get { return MaxLimitEquation(AxesType.Z); }
        }

        /// <summary>
        /// "Active" here means keyboard focus is inside the editor. It is not the axis selection
        /// reported by IsXAxisSelected and its siblings.
        /// </summary>
        private bool MaxLimitEquationActive(AxesType axis)
        {
            return GetAxisWidgetAxis(axis).EndExpressionEqn.IsKeyboardFocusWithin;
        }

        private bool MinLimitEquationActive(AxesType axis)
        {
            return GetAxisWidgetAxis(axis).StartExpressionEqn.IsKeyboardFocusWithin;
        }

        private bool SecondTickmarkEquationActive(AxesType axis)
        {
            return GetAxisWidgetAxis(axis).SecondTickExpressionEqn.IsKeyboardFocusWithin;
        }

        public bool XMaxLimitEquationActive
        {
            get { return MaxLimitEquationActive(AxesType.X); }
        }

        public bool XMinLimitEquationActive
        {
            get { return MinLimitEquationActive(AxesType.X); }
        }

        public bool X2ndTickmarkEquationActive
        {
            get { return SecondTickmarkEquationActive(AxesType.X); }
        }

        public bool YMaxLimitEquationActive
        {
            get { return MaxLimitEquationActive(AxesType.Y); }
        }

        public bool YMinLimitEquationActive
        {
            get { return MinLimitEquationActive(AxesType.Y); }
        }

        public bool Y2ndTickmarkEquationActive
        {
            get { return SecondTickmarkEquationActive(AxesType.Y); }
        }

        public bool ZMaxLimitEquationActive
        {
            get { return MaxLimitEquationActive(AxesType.Z); }
        }

        public bool ZMinLimitEquationActive
        {
            get { return MinLimitEquationActive(AxesType.Z); }
        }

        public bool Z2ndTickmarkEquationActive
        {
            get { return SecondTickmarkEquationActive(AxesType.Z); }
        }

        /// <summary>
        /// Text already formatted by the axis widget, so the result follows that axis's own number
        /// formatting.
        /// </summary>
        private string AxisFormattedMin(AxesType axis)
        {
            return GetAxisWidgetAxis(axis).GetFormattedMin();
        }

        private string AxisFormattedMax(AxesType axis)
        {
            return GetAxisWidgetAxis(axis).GetFormattedMax();
        }

        public string XAxisMin
        {
            get { return AxisFormattedMin(AxesType.X); }
        }

        public string XAxisMax
        {
            get { return AxisFormattedMax(AxesType.X); }
        }

        public string YAxisMin
        {
            get { return AxisFormattedMin(AxesType.Y); }
        }

        public string YAxisMax
        {
            get { return AxisFormattedMax(AxesType.Y); }
        }

        public string ZAxisMin
        {
            get { return AxisFormattedMin(AxesType.Z); }
        }

        public string ZAxisMax
        {
            get { return AxisFormattedMax(AxesType.Z); }
        }

        public CameraControlState CameraControlState
        {
            get { return _plotControl.ViewModel.CameraControlState; }
        }

        /// <summary>
        /// Writes the view-model property directly rather than executing a command.
        /// </summary>
        public void SetCameraControlState(CameraControlState state)
        {
            _plotControl.ViewModel.CameraControlState = state;
        }

        /// <summary>
        /// Turns a colour name into a colour. If it equals NoSurfaceFill the brush stays null, and
        /// that null is what the command receives. PlotTrace3DApi.SurfaceFill reports NoSurfaceFill
        /// for a trace with no fill, so a value read there can be passed back here.
        /// </summary>
        public void SetTraceSurfaceFill(string surfaceFill)
        {
            var surfaceFillColor = WpfUtils.WpfColorFromName(surfaceFill);
            SolidColorBrush brush = null;
            if (surfaceFillColor != PlotTrace3DApi.NoSurfaceFill)
                brush = new SolidColorBrush(surfaceFillColor);
            PlotViewModel3D.SurfaceColorCommand.Execute(brush, _plotControl);
        }

        /// <summary>
        /// Rounded to one decimal place. VerifyCoordinates uses this rounded value as the upper
        /// bound for x.
        /// </summary>
        public double GraphWidth
        {
            get { return Math.Round(PlotGraphSize.Width, NumOfDecimalPlacesForGraphSize); }
        }

        public double GraphHeight
        {
            get { return Math.Round(PlotGraphSize.Height, NumOfDecimalPlacesForGraphSize); }
        }

        /// <summary>
        /// Taken from the control's viewport size, which is separate from PlotGraphSize used by
        /// GraphWidth and GraphHeight.
        /// </summary>
        public double GraphViewportWidth
        {
            get { return Math.Round(_plotControl.PlotGraphViewportSize.Width, NumOfDecimalPlacesForGraphSize); }
        }

        public double GraphViewportHeight
        {
            get { return Math.Round(_plotControl.PlotGraphViewportSize.Height, NumOfDecimalPlacesForGraphSize); }
        }

        public void Refit()
        {
            PlotViewModel3D.RefitCameraCommand.Execute(null, _plotControl);
        }

        /// <summary>
        /// Both points are checked before any input is sent, so a bad end point throws before the
        /// trackball sees a mouse down. The drag is then a left press, one move straight to the
        /// end, and a release there.
        /// </summary>
        public void Drag(double startX, double startY, double endX, double endY)
        {
            var trackball = _plotControl.Trackball;
            var startPos = new Point(startX, startY);
            var endPos = new Point(endX, endY);
            VerifyCoordinates(ref startPos);
            VerifyCoordinates(ref endPos);

            trackball.HandleMouseDown(startPos, MouseButton.Left, false);
            trackball.HandleMouseMove(endPos);
            trackball.HandleMouseUp(endPos, MouseButton.Left);
        }

        /// <summary>
        /// Rejects points outside 0 to the rounded graph size, then snaps points within rounding of
        /// the far edge onto the exact edge. With width 300.06, GraphWidth is 300.1, so x = 300.1
        /// passes the check. Because 300.06 - 300.1 rounds to zero, x becomes 300.06. The thrown
        /// ArgumentException carries no message.
        /// </summary>
        private void VerifyCoordinates(ref Point pt)
        {
            if (pt.X < 0 || pt.X > GraphWidth || pt.Y < 0 || pt.Y > GraphHeight)
                throw new ArgumentException();

            // If the point is on the right edge or the bottom edge then move it to that edge
            // so it doesn't get rounded off the plot.
            if (Math.Round(PlotGraphSize.Width - pt.X, NumOfDecimalPlacesForGraphSize) == 0)
                pt.X = PlotGraphSize.Width;
            // Same snapping for the bottom edge, using the unrounded height.
            if (Math.Round(PlotGraphSize.Height - pt.Y, NumOfDecimalPlacesForGraphSize) == 0)
                pt.Y = PlotGraphSize.Height;
        }

        /// <summary>
        /// Rows follow the Matrix3D layout; the fourth row's first three entries are OffsetX,
        /// OffsetY and OffsetZ.
        /// </summary>
        private static double[][] MatrixToArray(Matrix3D source)
        {
            var array = new double[][]
                {
                    new double[] {source.M11, source.M12, source.M13, source.M14},
                    new double[] {source.M21, source.M22, source.M23, source.M24},
                    new double[] {source.M31, source.M32, source.M33, source.M34},
                    new double[] {source.OffsetX, source.OffsetY, source.OffsetZ, source.M44},
                };
            // Rounds in place to three places, so 0.70710678 becomes 0.707.
            foreach (var xs in array)
            {
                for (var i = 0; i < xs.Length; ++i)
                    xs[i] = Math.Round(xs[i], NumOfDecimalPlacesForCameraTransformationValue);
            }
            return array;
        }

        public double[][] CameraTransformation
        {
            get { return MatrixToArray(_plotControl.ViewModel.CameraTransform.Value); }
        }

        /// <summary>
        /// The identity in the same rounded jagged form, so it can be compared entry by entry with
        /// CameraTransformation.
        /// </summary>
        public double[][] IdentityMatrix
        {
            get
            {
                return MatrixToArray(Matrix3D.Identity);
            }
        }

        /// <summary>
        /// The tick count goes straight to the trackball without coordinate checks.
        /// </summary>
        public void MouseWheel(int ticks)
        {
            _plotControl.Trackball.HandleMouseWheel(ticks);
        }

        /// <summary>
        /// The point is checked once. Each click is then a press and release at that point, and a
        /// count of zero or less sends nothing.
        /// </summary>
        private void EmulateClicks(int numberClicks, double x, double y, MouseButton button)
        {
            var trackball = _plotControl.Trackball;
            var clickPoint = new Point(x, y);
            VerifyCoordinates(ref clickPoint);
            for (var i = 0; i < numberClicks; ++i)
            {
                trackball.HandleMouseDown(clickPoint, button, false);
                trackball.HandleMouseUp(clickPoint, button);
            }
        }

        public void LeftClick(int numberClicks, double x, double y)
        {
            EmulateClicks(numberClicks, x, y, MouseButton.Left);
        }

        public void RightClick(int numberClicks, double x, double y)
        {
            EmulateClicks(numberClicks, x, y, MouseButton.Right);
        }

        /// <summary>
        /// True only when the camera type is Perspective.
        /// </summary>
        public bool IsPerspectiveEnabled
        {
            get
            {
                return _plotControl.ViewModel.PlotCameraType == CameraType3D.Perspective;
            }
        }

        /// <summary>
        /// Executes the command with a null parameter against the plot control.
        /// </summary>
        public void TogglePerspective()
        {
            RegionCommands.ToggleOrSetPerspectiveCameraCommand.Execute(null, _plotControl);
        }

        [SerializableMember]
        public bool XAxisShowTickmarks
        {
            get { return XAxisViewModel.ShowTicks; }
        }

        [SerializableMember]
        public bool YAxisShowTickmarks
        {
            get { return YAxisViewModel.ShowTicks; }
        }

        [SerializableMember]
        public bool ZAxisShowTickmarks
        {
            get { return ZAxisViewModel.ShowTicks; }
        }

        [SerializableMember]
        public bool XAxisShowTickmarkValues
        {
            get { return XAxisViewModel.ShowNumbers; }
        }

        [SerializableMember]
        public bool YAxisShowTickmarkValues
        {
            get { return YAxisViewModel.ShowNumbers; }
        }

        [SerializableMember]
        public bool ZAxisShowTickmarkValues
        {
            get { return ZAxisViewModel.ShowNumbers; }
        }

        [SerializableMember]
        public NumberFormatProperties XAxisResultNumberFormat
        {
            get { return CreateNumberFormatWrapper(AxesWidgetInternal.XAxis); }
        }

        [SerializableMember]
        public NumberFormatProperties YAxisResultNumberFormat
        {
            get { return CreateNumberFormatWrapper(AxesWidgetInternal.YAxis); }
        }

        [SerializableMember]
        public NumberFormatProperties ZAxisResultNumberFormat
        {
            get { return CreateNumberFormatWrapper(AxesWidgetInternal.ZAxis); }
        }

        /// <summary>
        /// Wraps the axis's DisplayNumberFormat in a new NumberFormatProperties on each read.
        /// </summary>
        private static NumberFormatProperties CreateNumberFormatWrapper(PlotGraphAxis plotGraphAxis)
        {
            return new NumberFormatProperties(plotGraphAxis.DisplayNumberFormat);
        }

        /// <summary>
        /// Reports the control's IsNumberOfPointsAvailableBase flag unchanged.
        /// </summary>
        [UsedImplicitly]
        public bool IsNumberOfPointsMutable
        { get { return _plotControl.IsNumberOfPointsAvailableBase; } }

        /// <summary>
        /// Set number of points on the plot
        /// </summary>
        /// <param name="numOfPoints">The new number of points</param>
        public void SetNumberOfPoints(int numOfPoints)
        {
            // The value is passed through without checks here.
            _plotControl.UpdateTraceNumOfPoints(numOfPoints);
        }
    }

    /// <summary>
    /// Reads tick labels from the axes widget's axes. PlotControl3DApi's own XTickmarkValues and
    /// its siblings read the graph's axes instead.
    /// </summary>
    public class PlotAxesWidgetApi
    {
        private readonly PlotAxesWidget3D _plotAxesWidget3D;

        public PlotAxesWidgetApi(PlotAxesWidget3D plotAxesWidget3D)
        {
            _plotAxesWidget3D = plotAxesWidget3D;
        }

        public string[] XTickmarkValues
        {
            get { return _plotAxesWidget3D.XAxis.Labels; }
        }

        public string[] YTickmarkValues
        {
            get { return _plotAxesWidget3D.YAxis.Labels; }
        }

        public string[] ZTickmarkValues
        {
            get { return _plotAxesWidget3D.ZAxis.Labels; }
        }
    }
}
