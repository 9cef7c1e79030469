/*
 * Draws one filled horizontal bar per screen point, running from the Y axis offset to the point's
 * X, with bars of same-type traces stacked along the vertical axis by the shared cluster layout.
 * The base OnRender sizes the slots first, then DrawGeometry hands each point collection to
 * CreateBars, which outlines each bar with the fill brush at width 0.75 rather than LinePen.
 */
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Traces
{
    internal class BarsTraceRenderer : ClustersTraceRenderer
    {
        /// <summary>
        /// Takes a vertical order provider because bars share out height, not width, among traces
        /// of the same type.
        /// </summary>
        public BarsTraceRenderer(IPlotTrace ownerTrace, VerticalTraceOrderInfoProvider orderInfoProvider) : 
            base(ownerTrace, orderInfoProvider)
        {
        }
        
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Must run first: it sets ActualSize and Margin, which GetStart and the bar thickness
            // read.
            base.OnRender(drawingContext);

            DrawGeometry(drawingContext, CreateBars);
        }

        /// <summary>
        /// No cap, so bar thickness is exactly the slot size from the base class.
        /// </summary>
        protected override double MaxSize
        {
            get { return double.PositiveInfinity; }
        }

        private void CreateBars(DrawingContext drawingContext, PointCollection pointCollection)
        {
            foreach (var point in pointCollection)            
                drawingContext.DrawGeometry(FillBrush, new Pen(FillBrush, 0.75), GetBarGeometry(point));            
        }

        /// <summary>
        /// The rectangle spans X from the axis offset to point.X and Y from GetStart(point.Y) to
        /// that plus ActualSize; offset 0, point (120, 50), start 40 and size 20 give corners
        /// (0,40), (120,40), (120,60), (0,60).
        /// </summary>
        private Geometry GetBarGeometry(Point point)
        {            
            var startOfTheBarPoint = new Point(_ownerTrace.YAxis.Offset, GetStart(point.Y));

            var polyLineSegment = new PolyLineSegment();
            polyLineSegment.Points.Add(startOfTheBarPoint);
            polyLineSegment.Points.Add(new Point(point.X, startOfTheBarPoint.Y));
            polyLineSegment.Points.Add(new Point(point.X, startOfTheBarPoint.Y + ActualSize));
            polyLineSegment.Points.Add(new Point(startOfTheBarPoint.X, startOfTheBarPoint.Y + ActualSize));

            var pathFigure = new PathFigure(
                startOfTheBarPoint,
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
