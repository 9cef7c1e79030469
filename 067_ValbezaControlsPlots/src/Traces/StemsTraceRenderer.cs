/*
 * Draws each point's symbol, then a vertical line from the point to the X axis offset, so stems
 * paint over the symbols.
 */
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Traces
{
    internal class StemsTraceRenderer : TraceRenderer
    {
        public StemsTraceRenderer(IPlotTrace ownerTrace) : base(ownerTrace)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawSymbolGeometry(drawingContext, _ownerTrace.Symbol);

            DrawGeometry(drawingContext, DrawStems);
        }

        private void DrawStems(DrawingContext drawingcontext, PointCollection pointcollection)
        {
            foreach(var point in pointcollection)
            {
                // Each stem ends at XAxis.Offset, the same base the column renderer uses.
                drawingcontext.DrawLine(LinePen, point, new Point(point.X, _ownerTrace.XAxis.Offset));
            }
        }
    }
}
