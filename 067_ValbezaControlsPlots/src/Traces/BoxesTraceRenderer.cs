/*
 * Draws a box plot for each point collection, read as a fixed layout: indexes 0 and 2 are the box
 * edges, 1 the median, 3 and 4 the whisker ends, and any points from index 5 on are outliers. The
 * base class sizes the slot, then CreateBoxes places the box at GetStart of the first point's X
 * and draws box, median, whiskers and outliers in that order, so later parts paint over earlier
 * ones.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Traces
{
    internal class BoxesTraceRenderer : ClustersTraceRenderer
    {
        public BoxesTraceRenderer(IPlotTrace ownerTrace, HorizontalTraceOrderInfoProvider orderInfoProvider) : 
            base(ownerTrace, orderInfoProvider)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            DrawGeometry(drawingContext, CreateBoxes);
        }

        /// <summary>
        /// Caps the box width at 40 units however much cluster space is free.
        /// </summary>
        protected override double MaxSize
        {
            get { return 40.0; }
        }

        private void CreateBoxes(DrawingContext drawingContext, PointCollection pointCollection)
        {         
            // Fewer than five points cannot fill the fixed layout, so nothing is drawn for that
            // collection.
            if (pointCollection.Count < 5)          
                return;
         
            var start = GetStart(pointCollection[0].X);
            // Horizontal centre of the box, where the whisker stems run.
            var mid = start + ActualSize / 2.0;

            DrawBox(drawingContext, 
                    new Point(start, pointCollection[0].Y),
                    new Point(start + ActualSize, pointCollection[2].Y));
            
            DrawMedianLine(drawingContext, 
                    new Point(start, pointCollection[1].Y),
                    new Point(start + ActualSize, pointCollection[1].Y));

            DrawWhisker(drawingContext, pointCollection, mid, ActualSize);

            DrawOutliers(drawingContext, pointCollection, start, ActualSize);
        }

        private void DrawBox(DrawingContext drawingContext, Point point1, Point point2)
        {
            // Black outline at three quarters of the trace line weight, with no fill.
            var pen = new Pen(Brushes.Black, _ownerTrace.LineWeight * 0.75);
            drawingContext.DrawRectangle(null, pen, new Rect(point1, point2));
        }

        private void DrawMedianLine(DrawingContext drawingContext, Point point1, Point point2)
        {
            // Only the median uses the trace colour and full line weight, which sets it apart from
            // the black box.
            var pen = new Pen(new SolidColorBrush(_ownerTrace.RenderColor), _ownerTrace.LineWeight);
            drawingContext.DrawLine(pen, point1, point2);
        }

        private void DrawWhisker(DrawingContext drawingContext, PointCollection pointCollection,
                                 double xMid, double width)
        {
            // Stems take the dash style of LinePen with round dash caps; the hat pen below is
            // solid.
            var solidPen = new Pen(Brushes.Black, _ownerTrace.LineWeight * 0.75)
                               {DashStyle = LinePen.DashStyle, DashCap = PenLineCap.Round};

            var hatPen = new Pen(Brushes.Black, _ownerTrace.LineWeight * 0.75);

            var upWhiskerTop = pointCollection[3].Y;
            var upWhiskerBottom = pointCollection[0].Y;

            // The upper whisker is drawn only when point 3's Y exceeds point 0's Y; an equal or
            // smaller value draws neither stem nor hat.
            if (upWhiskerTop > upWhiskerBottom)
            {
                drawingContext.DrawLine(solidPen, new Point(xMid, upWhiskerTop),
                                                  new Point(xMid, upWhiskerBottom));
                
                // The hat is 75% of the box width, centred on the stem: width 40 gives a hat from
                // mid - 15 to mid + 15.
                drawingContext.DrawLine(hatPen, new Point(xMid - width * 0.75 / 2.0, upWhiskerTop),
                                                  new Point(xMid + width * 0.75 / 2.0, upWhiskerTop));
            }

            var downWhiskerTop = pointCollection[4].Y;
            var downWhiskerBottom = pointCollection[2].Y;

            // Mirror test for the lower whisker: drawn only when point 4's Y is less than point
            // 2's Y.
            if (downWhiskerTop < downWhiskerBottom)
            {
                drawingContext.DrawLine(solidPen, new Point(xMid, downWhiskerBottom),
                                                  new Point(xMid, downWhiskerTop));
                
                drawingContext.DrawLine(hatPen, new Point(xMid - width * 0.75 / 2.0, downWhiskerTop),
                                                  new Point(xMid + width * 0.75 / 2.0, downWhiskerTop));
            }
        }

        private void DrawOutliers(DrawingContext drawingContext, PointCollection pointCollection,
                                  double xStart, double width)
        {
            // A trace with no symbol still gets circles for its outliers.
            var tmp = _ownerTrace.Symbol;
            
            if (_ownerTrace.Symbol == TraceSymbol.none)
                tmp = TraceSymbol.circle;

            var symbol = _GeometryTransformationDictionary[tmp];

            // Counts outliers by exact Y value so equal values are spread out instead of drawn on
            // top of each other.
            var map = new Dictionary<double, int>();
            
            for (var i = 5; i < pointCollection.Count; i++)
            {
                if (map.ContainsKey(pointCollection[i].Y))                
                    map[pointCollection[i].Y]++;                
                else                
                    map[pointCollection[i].Y] = 1;                
            }

            foreach (var kvp in map)            
                for (var i = 0; i < kvp.Value; i++)
                {
                    // n outliers with the same Y are spaced evenly inside the box: width 40 and n
                    // = 3 put them at xStart + 10, 20 and 30.
                    var x = xStart + width / (kvp.Value + 1) * (i + 1);
                    drawingContext.DrawGeometry(
                            null,
                            SymbolPen,
                            symbol.Create(new Point(x, kvp.Key), _ownerTrace));
                }            
        }
    }
}
