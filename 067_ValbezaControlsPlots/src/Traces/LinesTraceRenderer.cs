/*
 * Draws a trace as an open polyline through its screen points, then its symbols on top, clipped to
 * the trace's clipping geometry when both axes are set.
 */
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Plots.Presenter;
using TraceLineStyle = Valbeza.Controls.Plots.Presenter.LineStyle;

namespace Valbeza.Controls.Plots.Traces
{
    internal class LinesTraceRenderer : TraceRenderer
    {
        public LinesTraceRenderer(IPlotTrace ownerTrace) : base(ownerTrace)
        {
        }
            
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Nothing to draw without points.
            if ((ScreenPoints == null) || (TotalPointCount < 1))
                return;
            
            var needsClip = _ownerTrace.XAxis != null && _ownerTrace.YAxis != null;

            // PushClip is paired with the Pop at the end; both test the same needsClip flag, so
            // the clip stack stays balanced.
            if (needsClip)
                drawingContext.PushClip(_ownerTrace.ClippingGeometry);
            
            if (_ownerTrace.LineStyle != TraceLineStyle.None)            
                DrawGeometry(drawingContext, CreateLines);
            
            var isSinglePoint = TotalPointCount == 1;
            var symbolToDraw = _ownerTrace.Symbol;
            
            // A single point forms no line, so with no symbol set it falls back to an x to stay
            // visible.
            if (isSinglePoint && symbolToDraw == TraceSymbol.none)            
                symbolToDraw = TraceSymbol.x;

            DrawSymbolGeometry(drawingContext, symbolToDraw);

            if (needsClip)
                drawingContext.Pop();
        }
        
        private void CreateLines(DrawingContext drawingContext, PointCollection pointCollection)
        {
            // The figure starts at the first point and is left open and unfilled, so only the pen
            // stroke shows.
            var polyLineSegment = new PolyLineSegment {Points = pointCollection};

            var pathFigure = new PathFigure(
                polyLineSegment.Points[0],
                new PathSegmentCollection {polyLineSegment},
                false);
          
            drawingContext.DrawGeometry(null, LinePen, new PathGeometry(new PathFigureCollection {pathFigure}));
        }
    }
}
