/*
 * Maps a trace's plotting points to screen coordinates and draws them in the style of its trace
 * type. SetScreenPoints must run before Render, because the drawing helpers only read the
 * ScreenPoints it stores. It splits the points into unbroken runs wherever a mapped coordinate is
 * NaN or infinite. Subclasses implement OnRender with DrawGeometry for whole runs and
 * DrawSymbolGeometry for per-point symbols. Pens and brushes are rebuilt from the owner trace's
 * colour, weight and line style on each access, and TraceRendererFactory picks the subclass for a
 * trace type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Plots.Presenter;
using Trace2DResults = Valbeza.Calculation.Core.Trace2DResults;

namespace Valbeza.Controls.Plots.Traces
{
    /// <summary>
    /// Draws the points of a trace in the style of one trace type. SetScreenPoints maps the
    /// trace's plotting points through its axes into screen points, one collection per unbroken
    /// run (a NaN point breaks the line); Render draws them with the trace's pen and symbols.
    /// </summary>
    internal abstract class TraceRenderer
    {
        /// <summary>
        /// Every member reads points, axes and style from this trace when it runs, so the renderer
        /// keeps no copy of the style.
        /// </summary>
        protected readonly IPlotTrace _ownerTrace;

        /// <summary>
        /// The symbol shapes, by the trace's symbol; "none" draws nothing.
        /// </summary>
        protected static readonly Dictionary<TraceSymbol, Symbol> _GeometryTransformationDictionary = new Dictionary<TraceSymbol, Symbol>
        {
            [TraceSymbol.point] = new PointSymbol(),
            [TraceSymbol.x] = new XSymbol(),
            [TraceSymbol.plus] = new PlusSymbol(),
            [TraceSymbol.star] = new StarSymbol(),
            [TraceSymbol.fstar] = new FilledStarSymbol(),
            [TraceSymbol.circle] = new CircleSymbol(),
            [TraceSymbol.box] = new RectangleSymbol(),
            [TraceSymbol.fbox] = new FilledRectangleSymbol(),
            [TraceSymbol.rhombus] = new RhombusSymbol(),
            [TraceSymbol.frhombus] = new FilledRhombusSymbol(),
            [TraceSymbol.triangle] = new TriangleSymbol(),
            [TraceSymbol.ftriangle] = new FilledTriangleSymbol(),
        };

        protected TraceRenderer(IPlotTrace ownerTrace)
        {
            _ownerTrace = ownerTrace;
        }

        /// <summary>
        /// Starts empty, so TotalPointCount is 0 and HasPoints is false until SetScreenPoints first
        /// runs; that method replaces the list whole instead of editing it.
        /// </summary>
        public IList<PointCollection> ScreenPoints { get; private set; } = new List<PointCollection>();

        /// <summary>
        /// Counts over all runs; runs of 3 and 2 points give 5, and the breaks between runs add
        /// nothing.
        /// </summary>
        public int TotalPointCount => ScreenPoints.Sum(points => points.Count);

        public bool HasPoints => TotalPointCount > 0;

        protected Brush FillBrush => new SolidColorBrush(_ownerTrace.RenderColor);

        /// <summary>
        /// The symbol outline is three quarters of the line weight, at least 0.5: weight 2 gives
        /// 1.5, weight 0.4 gives 0.5.
        /// </summary>
        protected Pen SymbolPen => new Pen(FillBrush, Math.Max(0.5, _ownerTrace.LineWeight * 0.75));

        protected Pen LinePen
        {
            get
            {
                // Round joins keep sharp turns of a thick line from spiking. None and Solid hit no
                // case and keep the pen's default solid dashes.
                var pen = new Pen(FillBrush, _ownerTrace.LineWeight) { LineJoin = PenLineJoin.Round };
                switch (_ownerTrace.LineStyle)
                {
                    case LineStyle.Dotted:
                        pen.DashStyle = DashStyles.Dot;
                        break;
                    case LineStyle.Dashed:
                        pen.DashStyle = DashStyles.Dash;
                        break;
                    case LineStyle.DashDotted:
                        pen.DashStyle = DashStyles.DashDot;
                        break;
                }
                return pen;
            }
        }

        /// <summary>
        /// Maps the trace's points to the screen. A polar trace's (angle, radius) points become
        /// (x, y) around the centre before the axes map them.
        /// </summary>
        public void SetScreenPoints()
        {
            var result = new List<PointCollection>();
            var points = _ownerTrace.PlottingPoints;
            if (points != null)
            {
                // Whether a trace is polar is decided by its X axis being angular, not by the plot
                // type.
                var polar = _ownerTrace.XAxis is PlotGraphAngularAxis;
                // A PlotTrace's own helper is used when it has one, else the axis helper; if
                // either helper is missing, the values pass through unmapped as screen
                // coordinates.
                var xHelper = (_ownerTrace as PlotTrace)?.XPoint2ScreenHelper ?? _ownerTrace.XAxis?.Helper;
                var yHelper = (_ownerTrace as PlotTrace)?.YPoint2ScreenHelper ?? _ownerTrace.YAxis?.Helper;
                var current = new PointCollection();
                foreach (var point in points)
                {
                    var value = polar ? ToCartesian(point) : point;
                    var screen = xHelper == null || yHelper == null
                        ? value
                        : new Point(xHelper.Point2Screen(value.X), yHelper.Point2Screen(value.Y));
                    // A bad point closes the current run only if it has points, so repeated bad
                    // points make no empty runs: A, B, NaN, NaN, C gives the runs [A, B] and [C].
                    if (double.IsNaN(screen.X) || double.IsNaN(screen.Y) || double.IsInfinity(screen.X) || double.IsInfinity(screen.Y))
                    {
                        if (current.Count > 0)
                            result.Add(current);
                        current = new PointCollection();
                        continue;
                    }
                    current.Add(screen);
                }
                // The last run has no break after it to close it, so it is added here.
                if (current.Count > 0)
                    result.Add(current);
            }
            // With null plotting points this stores an empty list, and Render draws nothing.
            ScreenPoints = result;
        }

        /// <summary>
        /// Angles are in degrees, as the angular axis shows them.
        /// </summary>
        private static Point ToCartesian(Point polar)
        {
            // Degrees become radians; the point (90, 2) gives an angle of π/2 and the Cartesian
            // point of about (0, 2).
            var angle = polar.X / 180 * Math.PI;
            return new Point(polar.Y * Math.Cos(angle), polar.Y * Math.Sin(angle));
        }

        public void Render(DrawingContext drawingContext)
        {
            OnRender(drawingContext);
        }

        protected abstract void OnRender(DrawingContext drawingContext);

        /// <summary>
        /// Runs a drawing action over each unbroken run of screen points.
        /// </summary>
        protected void DrawGeometry(DrawingContext drawingContext, Action<DrawingContext, PointCollection> draw)
        {
            foreach (var points in ScreenPoints)
            {
                // Skips empty runs, so a drawing action never receives an empty collection.
                if (points.Count > 0)
                    draw(drawingContext, points);
            }
        }

        protected void DrawSymbolGeometry(DrawingContext drawingContext, TraceSymbol symbolType)
        {
            // A symbol not in the dictionary, none included, draws nothing.
            if (!_GeometryTransformationDictionary.TryGetValue(symbolType, out var symbol))
                return;
            // Filled shapes take the trace colour as their fill; outline shapes are only stroked.
            // A new pen and geometry are made for each point.
            var fill = symbol.IsFilled ? FillBrush : null;
            foreach (var points in ScreenPoints)
            {
                foreach (var point in points)
                    drawingContext.DrawGeometry(fill, SymbolPen, symbol.Create(point, _ownerTrace));
            }
        }
    }

    /// <summary>
    /// Picks the renderer of a trace type. Effects (several columns) and waterfall are drawn as
    /// lines.
    /// </summary>
    internal class TraceRendererFactory
    {
        private readonly PlotTrace _trace;

        public TraceRendererFactory(PlotTrace trace)
        {
            _trace = trace;
        }

        public TraceRenderer GetRenderer(Trace2DResults.TraceType type)
        {
            switch (type)
            {
                case Trace2DResults.TraceType.Columns:
                    // Columns, boxes and errors get a horizontal order provider and bars a
                    // vertical one. Stems need no provider, and any other type is drawn by the
                    // lines renderer.
                    return new ColumnsTraceRenderer(_trace, new HorizontalTraceOrderInfoProvider(_trace));
                case Trace2DResults.TraceType.Bars:
                    return new BarsTraceRenderer(_trace, new VerticalTraceOrderInfoProvider(_trace));
                case Trace2DResults.TraceType.Boxes:
                    return new BoxesTraceRenderer(_trace, new HorizontalTraceOrderInfoProvider(_trace));
                case Trace2DResults.TraceType.Errors:
                    return new ErrorsTraceRenderer(_trace, new HorizontalTraceOrderInfoProvider(_trace));
                case Trace2DResults.TraceType.Stems:
                    return new StemsTraceRenderer(_trace);
                default:
                    return new LinesTraceRenderer(_trace);
            }
        }
    }
}
