using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The border drawn around a region's content, outside its own size (selection frame, grips).
    /// </summary>
    public class RegionBorder : ContentControl
    {
        /// <summary>
        /// The border of the region, when it is a region with outer parts; null otherwise.
        /// </summary>
        public static RegionBorder GetRegionBorder(DependencyObject element)
        {
            return (element as IRegionWithOuterParts)?.RegionBorder;
        }

        /// <summary>
        /// Raised (bubbling) when the user starts to move or resize the region by its border.
        /// </summary>
        public static readonly RoutedEvent RequestMoveAndResizeEvent = EventManager.RegisterRoutedEvent(
            nameof(RequestMoveAndResize), RoutingStrategy.Bubble, typeof(RequestMoveAndResizeHandler), typeof(RegionBorder));

        public delegate void RequestMoveAndResizeHandler(object sender, ResizeEventMouseArgs e);

        public event RequestMoveAndResizeHandler RequestMoveAndResize
        {
            add => AddHandler(RequestMoveAndResizeEvent, value);
            remove => RemoveHandler(RequestMoveAndResizeEvent, value);
        }

        /// <summary>
        /// Whether the border shows the dragger that moves the region.
        /// </summary>
        public static readonly DependencyProperty MoveDraggerVisibilityProperty = DependencyProperty.Register(
            "MoveDraggerVisibility", typeof(Visibility), typeof(RegionBorder), new FrameworkPropertyMetadata(Visibility.Collapsed));

        public Visibility MoveDraggerVisibility
        {
            get => (Visibility)GetValue(MoveDraggerVisibilityProperty);
            set => SetValue(MoveDraggerVisibilityProperty, value);
        }

        /// <summary>
        /// The area the border covers, in its own coordinates.
        /// </summary>
        public Rect GetBoundingRect()
        {
            return new Rect(RenderSize);
        }
    }
}
