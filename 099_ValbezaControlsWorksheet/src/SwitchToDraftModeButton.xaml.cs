/*
 * Provides a button that, on Loaded, attaches an adorner and removes it on Unloaded. The adorner
 * holds a Rectangle filled with a VisualBrush of the button, so the adorner paints a live copy of
 * the button. It measures and arranges that rectangle to the adorner's full size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    public partial class SwitchToDraftModeButton : Button
    {
        /// <summary>
        /// Created on Loaded and removed on Unloaded; null before the first load.
        /// </summary>
        private SwitchToDraftModeButtonAdorner _adorner;

        public SwitchToDraftModeButton()
        {
            InitializeComponent();

            Loaded += SwitchToDraftModeButtonLoaded;
            Unloaded += SwitchToDraftModeButtonUnloaded;
        }

        private void SwitchToDraftModeButtonLoaded(object sender, RoutedEventArgs e)
        {
            // Skips adorner creation if the sender is not a FrameworkElement.
            if(!(sender is FrameworkElement element))
                return;

            _adorner = new SwitchToDraftModeButtonAdorner(element);
        }

        private void SwitchToDraftModeButtonUnloaded(object sender, RoutedEventArgs e)
        {
            _adorner?.Remove();
        }
    }

    public class SwitchToDraftModeButtonAdorner : VisualAdorner
    {
        private readonly Rectangle _rect;

        public SwitchToDraftModeButtonAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // A VisualBrush of the adorned element follows its current rendering rather than a
            // snapshot.
            _rect = new Rectangle {Fill = new VisualBrush(adornedElement)};

            // Registering the rectangle as a visual child lets it take part in layout and
            // rendering under the adorner.
            AddVisualChild(_rect);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _rect.Measure(constraint);

            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arranged at the origin across the full final size so the copy covers the adorned
            // area exactly.
            _rect.Arrange(new Rect(finalSize));

            return base.ArrangeOverride(finalSize);
        }
    }
}
