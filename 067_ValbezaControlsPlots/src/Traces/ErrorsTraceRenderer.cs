/*
 * Draws an error bar per point collection: a horizontal cap at the Y of point 0 and of point 1,
 * each ActualSize wide, joined by a vertical line through the middle of the slot. Lines are
 * skipped when the trace's line style is None, but symbols are drawn either way.
 */
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Plots.Presenter;
using TraceLineStyle = Valbeza.Controls.Plots.Presenter.LineStyle;

namespace Valbeza.Controls.Plots.Traces
{
    internal class ErrorsTraceRenderer : ClustersTraceRenderer
    {
        public ErrorsTraceRenderer(IPlotTrace ownerTrace, HorizontalTraceOrderInfoProvider orderProvider) : 
            base(ownerTrace, orderProvider)
        {
        }
        
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (_ownerTrace.LineStyle != TraceLineStyle.None)
                DrawGeometry(drawingContext, CreateErrors);                                
            
            DrawSymbolGeometry(drawingContext, _ownerTrace.Symbol);
        }

        protected override double MaxSize
        {
            // Caps are at most 10 units wide however much slot space is free.
            get { return 10.0; }
        }

        private void CreateErrors(DrawingContext drawingContext, PointCollection pointCollection)
        {
            // A collection needs both ends; any points past index 1 are ignored.
            if (pointCollection.Count < 2)            
                return;           

            var start = GetStart(pointCollection[0].X);
            var mid = start + ActualSize / 2.0;         

            DrawHorizontalLine(drawingContext, new Point(start, pointCollection[0].Y));
            // Drawn at the slot's middle, between the two caps, which share the X range start to
            // start + ActualSize.
            drawingContext.DrawLine(LinePen, new Point(mid, pointCollection[0].Y), new Point(mid, pointCollection[1].Y));
            DrawHorizontalLine(drawingContext, new Point(start, pointCollection[1].Y));
        }
        
        private void DrawHorizontalLine(DrawingContext drawingContext, Point startPoint)
        {
            var endPoint = new Point(startPoint.X + ActualSize, startPoint.Y);         
            drawingContext.DrawLine(LinePen, startPoint, endPoint);
        }
    }
}
