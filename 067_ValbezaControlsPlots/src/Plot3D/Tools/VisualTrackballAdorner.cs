using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Plots.Plot3D.Tools
{
    /// <summary>
    ///   Provides an Adorner for a SpinTrackball.
    /// </summary>
    public class VisualTrackballAdorner : VisualAdorner
    {
        public VisualTrackballAdorner(UIElement adornedElement)
            : base(adornedElement, false)
        {
        }

        /// <summary>
        ///   Called when the rendering of the adorner is required.
        /// </summary>
        /// <param name="drawingContext">
        ///   The DrawingContext to use for the OnRender() method.
        /// </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // The ellipse radii are SpinTrackball.Radius times half the element's size, so the
            // guide scales with it. For example, a Radius of 0.8 on a 400 x 300 element gives
            // radii 160 and 120.
            var       pen      = new Pen(new SolidColorBrush(Colors.Orange), 1.0);
            Size      size     = AdornedElement.RenderSize;
            var       center   = new Point(size.Width * 0.5, size.Height * 0.5);
            double    width    = SpinTrackball.Radius * size.Width * 0.5;
            double    height   = SpinTrackball.Radius * size.Height * 0.5;
            drawingContext.DrawEllipse(Brushes.Transparent, pen, center, width, height);

            // The cross lines span the full horizontal and vertical diameters of the ellipse.
            var       vWidth   = new Vector(width, 0.0);
            var       vHeight  = new Vector(0.0, height);
            drawingContext.DrawLine(pen, center - vWidth, center + vWidth);
            drawingContext.DrawLine(pen, center - vHeight, center + vHeight);
        }
    }
}
