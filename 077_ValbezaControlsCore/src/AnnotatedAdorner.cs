/*
 * Draws a red annotation marker over an adorned element: a small arrow just past the element's
 * right edge at half its height, and a short horizontal line at its top edge, left of the
 * worksheet's left page margin. OnRender picks the rectangle to measure: the bounding rect of the
 * element's RegionBorder if it has one, else the element's render size. It passes that width and
 * height to one lambda that draws both shapes. The margin line needs the worksheet found through
 * WorksheetPropertiesManager; without one, only the arrow is drawn.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    public class AnnotatedAdorner : Adorner
    {
        /// <summary>
        /// The pen belongs to each instance, while the four geometries are shared by all instances
        /// and are always drawn relative to a pushed translation.
        /// </summary>
        private readonly Pen _pen= new Pen(Brushes.Red, 1.5);
        private static readonly Geometry _arrowBase = Geometry.Parse("M2,0 L25,0");
        /// <summary>
        /// Both head lines start at the tip x=2 and run right to x=10, so the arrow points left,
        /// back toward the element.
        /// </summary>
        private static readonly Geometry _arrowHeadTop = Geometry.Parse("M2,0 L10,-5");
        private static readonly Geometry _arrowHeadBottom = Geometry.Parse("M2,0 L10,5");
        private static readonly Geometry _marginLine = Geometry.Parse("M-10,0 L-45,0");

        public AnnotatedAdorner(FrameworkElement element) : base(element)
        {
            // FindResource throws if no resource with this key is reachable from the element.
            ToolTip = element.FindResource("AnnotatedTooltip");
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            Action<double, double> drawProvider = (boundingRectHeight, boundingRectWidth) =>
            {
                DrawAnnotationArrow(drawingContext, boundingRectHeight, boundingRectWidth);
                DrawMarginLine(drawingContext);
            };

            var regionBorder = RegionBorder.GetRegionBorder(AdornedElement);
            if (regionBorder == null)
            {
                drawProvider(AdornedElement.RenderSize.Height, AdornedElement.RenderSize.Width);
            }
            else
            {
                var boundingRect = regionBorder.GetBoundingRect();
                drawProvider(boundingRect.Height, boundingRect.Width);
            }
        }

        private void DrawAnnotationArrow(DrawingContext drawingContext, double boundingRectHeight, double boundingRectWidth)
        {
            // The origin moves to the right edge at mid-height; for a 100×40 rectangle the arrow
            // tip lands at (102, 20).
            drawingContext.PushTransform(new TranslateTransform(boundingRectWidth, boundingRectHeight / 2));
            drawingContext.DrawGeometry(Brushes.Red, _pen, _arrowBase);
            drawingContext.DrawGeometry(Brushes.Red, _pen, _arrowHeadTop);
            drawingContext.DrawGeometry(Brushes.Red, _pen, _arrowHeadBottom);
            // Popping here keeps the arrow's translation from shifting the margin line drawn next.
            drawingContext.Pop();
        }

        private void DrawMarginLine(DrawingContext drawingContext)
        {
            try
            {
                var worksheet = WorksheetPropertiesManager.GetWorksheetFrameworkElement<UIElement>(AdornedElement);
                if (worksheet == null) return;

                var margin = WorksheetPropertiesManager.GetWorksheetProperties<UIElement>(AdornedElement).PageMargin;

                // TransformToDescendant maps worksheet coordinates into the adorned element's,
                // which is the adorner's own drawing space; it throws when the element is not
                // inside the worksheet, and the catch below then skips the line.
                var adornerTransform = worksheet.TransformToDescendant(AdornedElement);
                var marginTransform = adornerTransform.Transform(new Point(margin.Left, margin.Top));

                // Only X is used, so the line sits at y=0, the element's top edge.
                drawingContext.PushTransform(new TranslateTransform(marginTransform.X, 0));
                drawingContext.DrawGeometry(Brushes.Red, _pen, _marginLine);
                drawingContext.Pop();
            }
            catch (Exception exception)
            {
                // Failures are reported and swallowed, so the arrow drawn before still shows.
                DebugTools.DevAssert(false, exception.Message);
            }
        }
    }
}
