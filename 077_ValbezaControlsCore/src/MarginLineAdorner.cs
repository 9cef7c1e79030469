using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Registers an Adorner for a cell comment.
    /// </summary>
    public class MarginLineAdorner : VisualAdornerBase
    {
        private static readonly Type _typeOfThis;

        static MarginLineAdorner()
        {
            _typeOfThis = typeof(MarginLineAdorner);
            // Overriding the metadata for this type only keeps IsDisplayed in step with
            // Visibility, without affecting other elements.
            UIElement.VisibilityProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(OnVisibilityChanged));
        }

        private static void OnVisibilityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((MarginLineAdorner)obj).IsDisplayed = args.NewValue is not Visibility.Hidden;
        }

        public static VisualAdornerBase Create(FrameworkElement element)
        {
            var adorner = new MarginLineAdorner(element);
            adorner.Add();
            return adorner;
        }

        private MarginLineAdorner(FrameworkElement element)
            : base(element, true)
        {
            ToolTip = element.FindResource("AnnotatedTooltip");
        }

        /// <summary>
        /// Overridden to raise the added event without calling the base placement logic.
        /// </summary>
        protected override void AddToAdornerLayer()
        {
            FireAdornerAdded();
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            //if the container that is holding the comment is hidden, returns transform in order to avoid comments from being displayed.
            if (Visibility == Visibility.Hidden)
            {
                return transform;
            }

            // Keeps only the vertical offset from the incoming transform, so the line follows the
            // row while its horizontal position is fixed.
            var offsetY = transform.Transform(new Point(0, 0)).Y;
            // Anchors X at the left page margin, so MarginLine's negative coordinates draw inside
            // the margin, e.g. a margin of 50 puts the line between X 5 and 40.
            var offsetX = WorksheetPropertiesManager.GetWorksheetProperties(AdornedElement).PageMargin.Left;
            return new TranslateTransform(offsetX, offsetY);
        }

        /// <summary>
        /// Draw a line from the left side of the Adorned Element to the Page Margin (if present).
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Recomputed on every render, so switching out of page mode hides the line at the next
            // redraw even if Visibility did not change.
            IsDisplayed = WorksheetPropertiesManager.GetWorksheetProperties(AdornedElement).WorksheetPageLayoutMode == PageLayoutMode.PageMode;

            if (!IsDisplayed)
            {
                return;
            }

            try
            {
                drawingContext.DrawGeometry(AnnotatedAdornerDefinitions.AdornerBrush, AnnotatedAdornerDefinitions.AdornerPen, AnnotatedAdornerDefinitions.MarginLine);
            }
            catch (Exception e)
            {
                // A drawing failure is reported in debug builds rather than escaping OnRender.
                DebugTools.FailAssertion(e.Message);
            }
        }

        public bool IsDisplayed { get; private set; }

    }
}
