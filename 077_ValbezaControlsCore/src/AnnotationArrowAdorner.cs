/*
 * Draws a small red arrow at the vertical middle of the right edge of the adorned element. If a
 * region border is attached, the arrow is placed on the border's bounding rectangle instead of the
 * element. OnRender picks the size, then DrawAnnotationArrow moves the origin there and draws the
 * three shared geometries with the frozen pen. The tooltip comes from the "AnnotatedTooltip"
 * resource.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Registers an Adorner for a cell comment.
    /// </summary>
    public class AnnotationArrowAdorner : VisibilityAwareAdorner
    {
        public AnnotationArrowAdorner(FrameworkElement element)
            : base(element, true)
        {
            // FindResource throws if no resource with this key can be found from the element.
            ToolTip = element.FindResource("AnnotatedTooltip");
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            double boundingRectWidth;
            double boundingRectHeight;

            var regionBorder = RegionBorder.GetRegionBorder(AdornedElement);
            // Without a region border, the element's own render size sets the arrow's position.
            if (regionBorder == null)
            {
                boundingRectWidth = AdornedElement.RenderSize.Width;
                boundingRectHeight = AdornedElement.RenderSize.Height;
            }
            else
            {
                var boundingRect = regionBorder.GetBoundingRect();
                boundingRectWidth = boundingRect.Width;
                boundingRectHeight = boundingRect.Height;
            }

            DrawAnnotationArrow(drawingContext, boundingRectWidth, boundingRectHeight);
        }

        private void DrawAnnotationArrow(DrawingContext drawingContext, double boundingRectWidth, double boundingRectHeight)
        {
            // For a 100x20 size the origin moves to (100,10), so ArrowBase runs from (102,10) to
            // (125,10) and the head strokes end at (110,5) and (110,15).
            drawingContext.PushTransform(new TranslateTransform(boundingRectWidth, boundingRectHeight / 2));
            drawingContext.DrawGeometry(AnnotatedAdornerDefinitions.AdornerBrush, AnnotatedAdornerDefinitions.AdornerPen, AnnotatedAdornerDefinitions.ArrowBase);
            drawingContext.DrawGeometry(AnnotatedAdornerDefinitions.AdornerBrush, AnnotatedAdornerDefinitions.AdornerPen, AnnotatedAdornerDefinitions.ArrowHeadTop);
            drawingContext.DrawGeometry(AnnotatedAdornerDefinitions.AdornerBrush, AnnotatedAdornerDefinitions.AdornerPen, AnnotatedAdornerDefinitions.ArrowHeadBottom);
            // Pop removes the translation so that later drawing in this context is not shifted.
            drawingContext.Pop();
        }
    }
}
