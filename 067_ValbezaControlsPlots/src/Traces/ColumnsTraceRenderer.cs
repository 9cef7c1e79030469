/*
 * Draws one filled, outlined vertical column per screen point, from the X axis offset to the
 * point's Y, with columns of same-type traces placed side by side by the shared cluster layout.
 * The base OnRender must size the slots before CreateColumns builds the rectangles.
 */
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Traces
{
    internal class ColumnsTraceRenderer : ClustersTraceRenderer
    {        
        public ColumnsTraceRenderer(IPlotTrace ownerTrace, HorizontalTraceOrderInfoProvider orderInfoProvider) 
            : base(ownerTrace, orderInfoProvider)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Sets ActualSize and Margin before the columns are built.
            base.OnRender(drawingContext);

            DrawGeometry(drawingContext, CreateColumns);
        }

        protected override double MaxSize
        {
            // Column width is limited only by the computed slot.
            get { return double.PositiveInfinity; }
        }

        private void CreateColumns(DrawingContext drawingContext, PointCollection pointCollection)
        {
            foreach (var point in pointCollection)            
                drawingContext.DrawGeometry(FillBrush, LinePen, GetColumnGeometry(point));            
        }

        private Geometry GetColumnGeometry(Point point)
        {            
            // The left edge comes from the cluster layout and the base from the X axis offset;
            // point (50, 30), start 40, size 20 and offset 200 give corners (40,200), (40,30),
            // (60,30), (60,200).
            var startOfTheColumnPoint = new Point(GetStart(point.X), _ownerTrace.XAxis.Offset);

            var polyLineSegment = new PolyLineSegment();
            polyLineSegment.Points.Add(startOfTheColumnPoint);
            polyLineSegment.Points.Add(new Point(startOfTheColumnPoint.X, point.Y));
            polyLineSegment.Points.Add(new Point(startOfTheColumnPoint.X + ActualSize, point.Y));
            polyLineSegment.Points.Add(new Point(startOfTheColumnPoint.X + ActualSize, startOfTheColumnPoint.Y));

            var pathFigure = new PathFigure(
                startOfTheColumnPoint,
                new PathSegmentCollection { polyLineSegment },
                true);

            return new PathGeometry(
                new PathFigureCollection
                    {
                        pathFigure
                    });
        }        
    }
}
