using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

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
        /// Whether the border of the region it belongs to is shown (the region's
        /// <see cref="Whiteboard.WhiteboardDependencyProperties.IsRegionBorderVisibleProperty"/>).
        /// </summary>
        public bool BorderVisibility
        {
            get
            {
                DependencyObject region = Content as IRegionWithOuterParts as DependencyObject;
                for (var current = (DependencyObject)this; region == null && current != null; current = System.Windows.Media.VisualTreeHelper.GetParent(current))
                {
                    if (current is IRegionWithOuterParts owner && owner.RegionBorder == this)
                    {
                        region = current;
                    }
                }
                return region != null && Whiteboard.WhiteboardDependencyProperties.GetIsRegionBorderVisible(region);
            }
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
        /// Width of the band along the border's edges where a press starts a drag.
        /// </summary>
        public const double DragBandWidth = 4;

        /// <summary>
        /// The drag a mouse event on the border would start: a resize on the right edge, the bottom
        /// edge or the bottom right corner, a move on the left or top band; null inside the band, off
        /// the border, or for an event that is not a mouse event.
        /// </summary>
        public DragMode? GetDragMode(RoutedEventArgs e)
        {
            if (!(e is MouseEventArgs mouseEvent))
                return null;
            var position = mouseEvent.GetPosition(this);
            var size = RenderSize;
            if (position.X < 0 || position.Y < 0 || position.X > size.Width || position.Y > size.Height)
                return null;
            var onRight = position.X >= size.Width - DragBandWidth;
            var onBottom = position.Y >= size.Height - DragBandWidth;
            if (onRight && onBottom)
                return DragMode.ResizeBottomRight;
            if (onRight)
                return DragMode.ResizeRight;
            if (onBottom)
                return DragMode.ResizeBottom;
            if (position.X < DragBandWidth || position.Y < DragBandWidth)
                return DragMode.Move;
            return null;
        }

        /// <summary>
        /// The title the border shows above the region (a collapsible area's name).
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header), typeof(string), typeof(RegionBorder), new FrameworkPropertyMetadata(null));

        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// The color the border's shape is drawn in.
        /// </summary>
        public static readonly DependencyProperty BorderShapeColorProperty = DependencyProperty.Register(
            nameof(BorderShapeColor), typeof(SolidColorBrush), typeof(RegionBorder), new FrameworkPropertyMetadata(Brushes.Black));

        public SolidColorBrush BorderShapeColor
        {
            get => (SolidColorBrush)GetValue(BorderShapeColorProperty);
            set => SetValue(BorderShapeColorProperty, value);
        }

        /// <summary>
        /// Whether the border's shape is drawn: the region's border is shown.
        /// </summary>
        public bool IsBorderShapeVisible => BorderVisibility;

        /// <summary>
        /// Whether the header is drawn: the border is shown and has a title.
        /// </summary>
        public bool IsBorderHeaderVisible => IsBorderShapeVisible && !string.IsNullOrEmpty(Header);

        /// <summary>
        /// Gives the element the size a drag of its border in <paramref name="mode"/> would: the
        /// width for a drag of a left or right edge or corner, the height for a top or bottom one.
        /// A NaN dimension stays as it is; with <paramref name="clampToLimits"/> the size is kept
        /// within the element's minimum and maximum.
        /// </summary>
        public static void ResizeElement(FrameworkElement element, Size size, DragMode mode, bool clampToLimits)
        {
            bool changeWidth = mode == DragMode.ResizeLeft || mode == DragMode.ResizeRight || mode == DragMode.ResizeTopLeft ||
                               mode == DragMode.ResizeTopRight || mode == DragMode.ResizeBottomLeft || mode == DragMode.ResizeBottomRight;
            bool changeHeight = mode == DragMode.ResizeTop || mode == DragMode.ResizeBottom || mode == DragMode.ResizeTopLeft ||
                                mode == DragMode.ResizeTopRight || mode == DragMode.ResizeBottomLeft || mode == DragMode.ResizeBottomRight;
            if (changeWidth && !double.IsNaN(size.Width))
            {
                element.Width = clampToLimits ? System.Math.Max(element.MinWidth, System.Math.Min(element.MaxWidth, size.Width)) : size.Width;
            }
            if (changeHeight && !double.IsNaN(size.Height))
            {
                element.Height = clampToLimits ? System.Math.Max(element.MinHeight, System.Math.Min(element.MaxHeight, size.Height)) : size.Height;
            }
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
