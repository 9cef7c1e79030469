/*
 * Draws a contour plot. A PlotModel3D holds the Z equations and their traces. Whenever the model
 * changes, UpdateLines turns each trace's grid into line segments at every Z-axis tick value and
 * hands them to a VisualDataCollection, which a ContoursView shows. The three axis views share
 * their axis models with the plot model, so the Z ticks on screen are the contour levels.
 * Equations pass both ways between the equation list and the model through paired events. Style
 * changes run as undoable commands. The plot's settings and its first equation are saved to and
 * restored from plotType data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Plot3D.Model;
using Valbeza.Controls.Plots.Plot3D.ViewModel;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.Contour.View
{
    /// <summary>
    /// The contour lines a contour plot shows, sized to the view that shows them: when the view's
    /// size changes, each line is laid out again.
    /// </summary>
    public class VisualDataCollection : DependencyObject, IEnumerable<VisualData>, INotifyCollectionChanged
    {
        /// <summary>
        /// Changing either size runs SizeChanged, so every line rebuilds its geometry for the new
        /// size.
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(VisualDataCollection), new PropertyMetadata(0.0, SizeChanged));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(VisualDataCollection), new PropertyMetadata(0.0, SizeChanged));

        /// <summary>
        /// Only ever replaced as a whole by Reset, so a Reset notification is the only collection
        /// change listeners receive.
        /// </summary>
        private readonly List<VisualData> _items = new List<VisualData>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// No CLR setters: both sizes arrive through the dependency properties (SetValue or a
        /// binding) and are 0 until then.
        /// </summary>
        public double Height => (double)GetValue(HeightProperty);
        public double Width => (double)GetValue(WidthProperty);

        /// <summary>
        /// Clearing first makes the passed items the entire new content; Reset tells the consumer
        /// to enumerate everything again.
        /// </summary>
        public void Reset(IEnumerable<VisualData> items)
        {
            _items.Clear();
            _items.AddRange(items);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Each VisualData rebuilds its geometry; the GridToScreen mappers UpdateLines gave it read
        /// this collection's current Width and Height.
        /// </summary>
        private static void SizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (var item in ((VisualDataCollection)d)._items)
                item.CreateGeometry();
        }

        public IEnumerator<VisualData> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A contour plot: its Z equations are sampled over x and y by the engine's plot3d, as for a
    /// 3-D plot, and drawn as the lines where Z crosses the values of the Z axis' ticks (marching
    /// squares over the grid of the data).
    /// </summary>
    public class ContourPlotControl : PlotControlBase, IPlotControl<XyzEquation>, IPersistentDataProvider
    {
        /// <summary>
        /// Both commands are handled in BindCommands and go through the undo buffer.
        /// </summary>
        public static readonly RoutedCommand ToggleShowContourValuesCommand = new RoutedCommand(nameof(ToggleShowContourValuesCommand), typeof(ContourPlotControl));
        public static readonly RoutedCommand SetColorSchemeCommand = new RoutedCommand(nameof(SetColorSchemeCommand), typeof(ContourPlotControl));

        private readonly PlotModel3D _model = new PlotModel3D();
        private readonly EquationList _zEquationsList = new EquationList();
        private readonly ContoursView _contours = new ContoursView();
        private readonly VisualDataCollection _lines = new VisualDataCollection();
        private readonly Canvas _graph = new Canvas { ClipToBounds = true };
        private bool _showContourValues;
        private colorSchemeType _colorScheme = colorSchemeType.None;
        /// <summary>
        /// These style fields have no notifying properties, so every writer must call UpdateLines
        /// itself for the change to show.
        /// </summary>
        private SolidColorBrush _traceColor = Brushes.Blue;
        private double _traceLineWeight = 1;
        private LineStyle _traceLineStyle = LineStyle.Solid;

        /// <summary>
        /// All event wiring comes before the final AddNewEquation so that the first equation
        /// reaches the legend; ZExpression, AddEquations, LastChildItem and persistence all index
        /// _zEquationsList[0] and need it to exist.
        /// </summary>
        public ContourPlotControl()
        {
            PlotType = Presenter.PlotType.Contour;
            XAxis = CreateAxis(AxesType.X, Orientation.Horizontal);
            YAxis = CreateAxis(AxesType.Y, Orientation.Vertical);
            ZAxis = CreateAxis(AxesType.Z, Orientation.Vertical);
            XAxis.VerticalAlignment = VerticalAlignment.Bottom;
            YAxis.HorizontalAlignment = HorizontalAlignment.Left;
            XAxis.OtherAxis = YAxis;
            YAxis.OtherAxis = XAxis;
            Axes = new PlotGraphAxis[] { XAxis, YAxis, ZAxis };
            // The plot model takes the axis models out of the axis view models, so the ticks the Z
            // axis shows are the ones UpdateLines reads from _model.ZAxis.
            _model.XAxis = ((Plot3DAxisViewModel)XAxis.ViewModel).PlotAxisModel;
            _model.YAxis = ((Plot3DAxisViewModel)YAxis.ViewModel).PlotAxisModel;
            _model.ZAxis = ((Plot3DAxisViewModel)ZAxis.ViewModel).PlotAxisModel;
            // An equation without a proxy first gets a PlotEquation whose view model wraps it, and
            // that proxy is then placed in the legend at the same index.
            _model.EquationAdded += (index, previous, equation) =>
            {
                if (equation.EquationProxy == null)
                    equation.EquationProxy = new PlotEquation { ViewModel = new PlotEquationViewModelBase<IPlotEquationModel3D>(equation) };
                _zEquationsList.AddItemToLegend(index, new EquationListItem { Equation = equation.EquationProxy }, false);
            };
            _model.TraceInserted += (trace, index) => FireCalculatableContainerCalculatableAdded(trace);
            _model.TraceRemoved += trace => FireCalculatableContainerCalculatableRemoved(trace);
            _model.ModelChanged += UpdateLines;
            // Add and remove requests go from the list to the model, and the model's
            // EquationRemoved goes back to the list, so both keep equations at the same indexes.
            _zEquationsList.RequestAddEquation += (index, previous) => _model.AddNewEquation(index, previous);
            _zEquationsList.EquationRemoved += (equation, index, previous, direction) => _model.RemoveEquation(equation, index, previous, direction);
            _model.EquationRemoved += (index, previous, direction) => _zEquationsList.RemoveItemAt(index, previous, direction);

            // Lines live in a canvas that clips to its bounds. The X and Y axes overlay the graph
            // in the same grid cell, the equation list docks below and the Z axis to the right.
            _contours.ItemsSource = _lines;
            _graph.Children.Add(_contours);
            var graphArea = new Grid();
            graphArea.Children.Add(_graph);
            graphArea.Children.Add(XAxis);
            graphArea.Children.Add(YAxis);
            var panel = new DockPanel();
            DockPanel.SetDock(_zEquationsList, Dock.Bottom);
            BindToShowAxisExpressions(_zEquationsList);
            DockPanel.SetDock(ZAxis, Dock.Right);
            panel.Children.Add(_zEquationsList);
            panel.Children.Add(ZAxis);
            panel.Children.Add(graphArea);
            Content = panel;
            // Creates the starting equation at index 0.
            _model.AddNewEquation(0, -1);
        }

        /// <summary>
        /// An axis drawn from the view model of the model's axis of that type: its range and the
        /// ticks, those of the Z axis being the values the contour lines are drawn at.
        /// </summary>
        private static PlotGraphLinearAxis CreateAxis(AxesType type, Orientation orientation)
        {
            return new PlotGraphLinearAxis { Orientation = orientation, ViewModel = new Plot3DAxisViewModel(type) };
        }

        internal PlotGraphLinearAxis XAxis { get; }

        internal PlotGraphLinearAxis YAxis { get; }

        internal PlotGraphLinearAxis ZAxis { get; }

        /// <summary>
        /// The Z expression, the one the plot draws.
        /// </summary>
        public IPlotEquation ZExpression => _zEquationsList[0];

        /// <summary>
        /// Whether each contour line shows the Z value it is drawn at.
        /// </summary>
        public bool ShowContourValues
        {
            get => _showContourValues;
            set
            {
                _showContourValues = value;
                // Redraws at once because label visibility is fixed into each VisualData when
                // UpdateLines builds it.
                UpdateLines();
                OnPropertyChanged(nameof(ShowContourValues));
            }
        }

        /// <summary>
        /// How the areas between the contour lines are coloured, as the file keeps it.
        /// </summary>
        public colorSchemeType ColorScheme
        {
            get => _colorScheme;
            set
            {
                // Only stored and announced; UpdateLines does not read it.
                _colorScheme = value;
                OnPropertyChanged(nameof(ColorScheme));
            }
        }

        /// <summary>
        /// The colour, weight and line style of the contour lines.
        /// </summary>
        public SolidColorBrush TraceColor => _traceColor;

        public double TraceLineWeight => _traceLineWeight;

        public LineStyle TraceLineStyle => _traceLineStyle;

        /// <summary>
        /// The traces whose calculation ended in an error.
        /// </summary>
        public IEnumerable<ICalculatableInfo> CalculatableInfosWithErrors => _model.Traces.Where(trace => trace.ErrorCount > 0);

        /// <summary>
        /// Every command runs through Change and so can be undone; the trace style commands write
        /// their backing field and call UpdateLines themselves.
        /// </summary>
        protected override void BindCommands()
        {
            base.BindCommands();
            CommandBindings.Add(new CommandBinding(ToggleShowContourValuesCommand,
                (s, e) => Change("Show contour values", () => ShowContourValues, v => ShowContourValues = v, e.Parameter is bool show ? show : !ShowContourValues)));
            CommandBindings.Add(new CommandBinding(SetColorSchemeCommand,
                (s, e) => Change("Set color scheme", () => ColorScheme, v => ColorScheme = v, (colorSchemeType)e.Parameter)));
            CommandBindings.Add(new CommandBinding(ChangeTraceColorCommand,
                (s, e) => Change("Change trace color", () => _traceColor, v => { _traceColor = v; UpdateLines(); }, (SolidColorBrush)e.Parameter)));
            CommandBindings.Add(new CommandBinding(ChangeTraceWeightCommand,
                (s, e) => Change("Change trace weight", () => _traceLineWeight, v => { _traceLineWeight = v; UpdateLines(); }, Convert.ToDouble(e.Parameter))));
            CommandBindings.Add(new CommandBinding(ChangeTraceLineCommand,
                (s, e) => Change("Change trace line", () => _traceLineStyle, v => { _traceLineStyle = v; UpdateLines(); },
                    e.Parameter is LineStyle style ? style : (LineStyle)Enum.Parse(typeof(LineStyle), e.Parameter.ToString()))));
            // Row commands act on the equation list only while it holds logical focus; otherwise
            // the getter yields null.
            BindTraceRowCommands(() => _zEquationsList.IsLogicalFocusWithin() ? _zEquationsList : null);
        }

        /// <summary>
        /// The old value is read when the command is built, and CommandBuffer then runs it: do sets
        /// value and returns true, undo sets old back. Example: with ShowContourValues false, a
        /// toggle gives value true and old false, so undo restores false.
        /// </summary>
        private static void Change<T>(string name, Func<T> get, Action<T> set, T value)
        {
            var old = get();
            CommandBuffer.Execute(new UndoableCommand(name, () => { set(value); return true; }, () => set(old)));
        }

        public void AddEquations(XyzEquation equations)
        {
            // Only ZsExpression is used, and it goes into the first equation.
            _zEquationsList[0].EquationSExpression = equations.ZsExpression;
        }

        /// <summary>
        /// A plot hidden from calculation reports no calculatable children.
        /// </summary>
        public override IEnumerable<ICalculatable> CalculatableChildren => HideFromCalculationContext ? Enumerable.Empty<ICalculatable>() : _model.Calculatables;

        protected override IEnumerable<IPlotEquation> GetPlotEquations() => _zEquationsList.Equations;

        protected override IWhiteboardItem FirstChildItem => _zEquationsList[0].ExpressionItem;

        /// <summary>
        /// Relies on the list holding at least one equation, which the constructor ensures.
        /// </summary>
        protected override IWhiteboardItem LastChildItem => _zEquationsList[_zEquationsList.EquationCount - 1].ExpressionItem;

        /// <summary>
        /// A contour plot is kept as its Z equation, the style of its contour lines, whether it
        /// shows its axis expressions and whether it is left out of the calculation.
        /// </summary>
        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            // Anything other than a plotType holding a contourPlotType is ignored. The matching
            // case also returns null.
            if (!(data is plotType plot) || !(plot.Item is contourPlotType contour))
                return null;
            HideFromCalculationContext = plot.disablecalc;
            ShowAxisExpressions = plot.showaxisexpressions;
            if (contour.plotEquation != null)
                _zEquationsList[0].SetDataObject(contour.plotEquation);
            if (contour.contour != null)
            {
                // The style fields are written before ShowContourValues, whose setter calls
                // UpdateLines, so that redraw already uses the restored style. An empty or null
                // colour keeps the current brush.
                _traceLineStyle = (LineStyle)contour.contour.linestyle;
                _traceLineWeight = contour.contour.lineweight;
                if (!string.IsNullOrEmpty(contour.contour.color))
                    _traceColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(contour.contour.color));
                ColorScheme = contour.contour.colorscheme;
                ShowContourValues = contour.contour.showlables;
            }
            return null;
        }

        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            // The colour is written with the invariant culture so that ColorConverter can read it
            // back regardless of the current culture. The line style is cast between two enums by
            // value, so their members must match for a round trip.
            return new plotType
            {
                disablecalc = HideFromCalculationContext,
                showaxisexpressions = ShowAxisExpressions,
                Item = new contourPlotType
                {
                    plotEquation = _zEquationsList[0].GetDataObject(),
                    contour = new contourPlotTypeContour
                    {
                        linestyle = (traceLineStyle)_traceLineStyle,
                        colorscheme = ColorScheme,
                        color = _traceColor.Color.ToString(CultureInfo.InvariantCulture),
                        lineweight = _traceLineWeight,
                        showlables = ShowContourValues
                    }
                }
            };
        }

        /// <summary>
        /// The lines of every trace, one per Z tick value.
        /// </summary>
        private void UpdateLines()
        {
            // Builds every line from scratch on each call and swaps the whole set in with one
            // Reset.
            var lines = new List<VisualData>();
            // The contour levels are exactly the Z tick values; with no ticks, no lines are drawn.
            var levels = _model.ZAxis.TickValues;
            foreach (var data in _model.Traces.Select(t => t.Data).Where(d => d != null))
            {
                // Limits[0] and [1] bound the horizontal range and [2] and [3] the vertical one.
                // The vertical mapper is flipped, and both read the size lazily through the
                // delegate.
                var horizontal = new GridToScreen(data.Limits[0], data.Limits[1], () => _lines.Width, false);
                var vertical = new GridToScreen(data.Limits[2], data.Limits[3], () => _lines.Height, true);
                foreach (var level in levels)
                {
                    // Each segment carries its level as label text, takes label visibility from
                    // ShowContourValues, and gets no stroke when the line style is None.
                    foreach (var segment in Segments(data, level))
                        lines.Add(new VisualData(segment, horizontal, vertical)
                        {
                            LabelValue = level,
                            LabelVisibility = ShowContourValues ? Visibility.Visible : Visibility.Collapsed,
                            Stroke = TraceLineStyle == LineStyle.None ? null : TraceColor,
                            StrokeThickness = TraceLineWeight,
                            DashStyle = TraceLineStyle.ToDashStyle()
                        });
                }
            }
            _lines.Reset(lines);
        }

        /// <summary>
        /// The pieces of the level line in each grid cell: where Z crosses the level on the cell's
        /// edges, joined in pairs.
        /// </summary>
        internal static IEnumerable<Point[]> Segments(SurfaceData3D data, double level)
        {
            // The loops stop one short because each cell spans a point and its next neighbour, so
            // a grid with fewer than two rows or columns yields nothing.
            for (var r = 0; r + 1 < data.Rows; r++)
            {
                for (var c = 0; c + 1 < data.Columns; c++)
                {
                    // The corners go round the cell in order, so edge k runs from corner k to
                    // corner (k+1) mod 4, and crossings are collected in that walking order.
                    var corners = new[] { (r, c), (r, c + 1), (r + 1, c + 1), (r + 1, c) };
                    var crossings = new List<Point>();
                    for (var k = 0; k < 4; k++)
                    {
                        var (r0, c0) = corners[k];
                        var (r1, c1) = corners[(k + 1) % 4];
                        double z0 = data.Z[r0, c0], z1 = data.Z[r1, c1];
                        // An edge is skipped when either end is NaN or both ends lie on the same
                        // side; a value equal to the level counts as not below it.
                        if (double.IsNaN(z0) || double.IsNaN(z1) || (z0 < level) == (z1 < level) || z0 == z1)
                            continue;
                        // Linear interpolation along the edge: with z0 = 1, z1 = 3 and level 2, t
                        // = 0.5 gives the edge's midpoint in both x and y.
                        var t = (level - z0) / (z1 - z0);
                        crossings.Add(new Point(data.X[r0, c0] + t * (data.X[r1, c1] - data.X[r0, c0]),
                            data.Y[r0, c0] + t * (data.Y[r1, c1] - data.Y[r0, c0])));
                    }
                    // Crossings are paired in walking order. Two give one segment, and four (a
                    // saddle cell) give two. A leftover odd crossing, which can occur when NaN
                    // edges are skipped, is dropped.
                    for (var k = 0; k + 1 < crossings.Count; k += 2)
                        yield return new[] { crossings[k], crossings[k + 1] };
                }
            }
        }

        /// <summary>
        /// Maps grid coordinates onto the collection's current width or height, calling the length
        /// delegate on every conversion.
        /// </summary>
        private sealed class GridToScreen : IValueToScreen
        {
            private readonly double _start, _end;
            private readonly Func<double> _length;
            private readonly bool _upward;

            public GridToScreen(double start, double end, Func<double> length, bool upward)
            {
                _start = start;
                _end = end;
                _length = length;
                _upward = upward;
            }

            public double ValueToScreen(double value)
            {
                // An empty or reversed range maps every value to the middle. Example: range 0..10,
                // value 2.5, length 200 gives 50 horizontally and (1 - 0.25) * 200 = 150
                // vertically, since screen y grows downward.
                var share = _end > _start ? (value - _start) / (_end - _start) : 0.5;
                return (_upward ? 1 - share : share) * _length();
            }

            public EdgeBelongingStatus GetEdgeBelongingStatusForCoordinate(double value)
            {
                // Uses the default DoubleComparer rather than exact equality. Start is tested
                // first, so when start equals end a value there reports Start.
                if (DoubleComparer.DefaultDoubleComparer.Compare(value, _start) == 0)
                    return EdgeBelongingStatus.Start;
                if (DoubleComparer.DefaultDoubleComparer.Compare(value, _end) == 0)
                    return EdgeBelongingStatus.End;
                return EdgeBelongingStatus.None;
            }
        }
    }
}
