/*
 * Draws a dashed one-pixel outline over an element as an adorner. It adds itself to the element's
 * adorner layer when constructed and takes itself out on Remove. Setting Bounds stores the
 * rectangle and triggers a redraw.
 */
namespace Valbeza.Controls.Core
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    public class SelectionDraggerRubberBand : Adorner
    {
        private Rect _bounds;
        private readonly Pen _pen;

        public SelectionDraggerRubberBand(UIElement adornedElement)
            : this(adornedElement, Brushes.LightGray)
        {
        }

        public SelectionDraggerRubberBand(UIElement adornedElement, Brush brush)
            : base(adornedElement)
        {
            // Lets mouse input pass through the band to the elements underneath.
            this.IsHitTestVisible = false;
            var layer = AdornerLayer.GetAdornerLayer(this.AdornedElement);
            // With no adorner layer, the band is built but never shown, and Remove finds nothing
            // to remove.
            if (layer != null)
            {
                layer.Add(this);
            }

            this._pen = new Pen(brush, 1) { DashStyle = DashStyles.Dash };
        }

        public void Remove()
        {
            var layer = AdornerLayer.GetAdornerLayer(this.AdornedElement);
            if (layer != null)
            {
                layer.Remove(this);
            }
        }

        /// <summary>
        /// Write-only. InvalidateVisual makes OnRender run again with the new rectangle.
        /// </summary>
        public Rect Bounds
        {
            set
            {
                this._bounds = value;
                this.InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            // A null brush draws only the outline, with no fill.
            dc.DrawRectangle(null, this._pen, this._bounds);
        }
    }
}
