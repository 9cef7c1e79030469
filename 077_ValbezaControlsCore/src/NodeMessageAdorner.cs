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
            var size = AdornedElement.RenderSize;
            drawingContext.DrawRectangle(brush, null, new Rect(size.Width, -MarkerSize, MarkerSize, MarkerSize));
        }
    }
}
