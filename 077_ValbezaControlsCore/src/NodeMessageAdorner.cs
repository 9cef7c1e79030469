using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// A small marker at the top right of a region, colored by severity, whose tool tip is the
    /// message (an error, a warning or a notification about the region).
    /// </summary>
    public class NodeMessageAdorner : VisualAdornerBase
    {
        private const double MarkerSize = 8;

        public NodeMessageAdorner(UIElement adornedElement, string message, NodeMessageAdornerType messageType)
            : base(adornedElement, true)
        {
            Message = message;
            MessageType = messageType;
            ToolTip = message;
            Add();
        }

        public string Message { get; }

        public NodeMessageAdornerType MessageType { get; }

        /// <summary>
        /// The size of the marker.
        /// </summary>
        public Size Size => new Size(MarkerSize, MarkerSize);

        /// <summary>
        /// Where the marker is drawn, relative to the adorned element: beside its top right corner,
        /// below the markers of the messages added to the element before this one.
        /// </summary>
        public Point RelativeLocation
        {
            get
            {
                var earlier = ParentAdornerLayer?.GetAdorners(AdornedElement)?.OfType<NodeMessageAdorner>()
                    .TakeWhile(adorner => adorner != this).Count() ?? 0;
                return new Point(AdornedElement.RenderSize.Width, (earlier - 1) * MarkerSize);
            }
        }

        /// <summary>
        /// The element the messages of a region are drawn on: the border drawn around the region
        /// when it has one, else the region itself.
        /// </summary>
        public static FrameworkElement GetAdornedElement(FrameworkElement element)
        {
            return (element as IRegionWithOuterParts)?.RegionBorder ?? element;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Brush brush;
            switch (MessageType)
            {
                case NodeMessageAdornerType.Error:
                    brush = Brushes.Red;
                    break;
                case NodeMessageAdornerType.Warning:
                    brush = Brushes.Orange;
                    break;
                default:
                    brush = Brushes.RoyalBlue;
                    break;
            }
            drawingContext.DrawRectangle(brush, null, new Rect(RelativeLocation, Size));
        }
    }
}
