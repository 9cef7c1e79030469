using Valbeza.Controls.Core;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// Manages the UI elements of whiteboard items.
    /// </summary>
    public interface IUIElementManager
    {
        /// <summary>
        /// Tries to set focus on a given item.
        /// </summary>
        bool SetFocusOnItem(IWhiteboardItem item);

        /// <summary>
        /// Location and size calls go through the UI element of the item, not the model data.
        /// </summary>
        Point GetItemLocation(IWhiteboardItem item);

        void SetItemLocation(IWhiteboardItem item, Point point);

        void ArrangeItem(IWhiteboardItem item, Rect rect);

        Size GetItemRenderSize(IWhiteboardItem item);

        Size GetItemDesiredSize(IWhiteboardItem item);

        void SetItemSize(IWhiteboardItem item, Size size);

        void SetRenderTransform(IWhiteboardItem item, Transform transform);

        /// <summary>
        /// Blocks the caller until item elements are loaded, so later size and location reads see
        /// measured values.
        /// </summary>
        void BlockUntilLoaded();
    }
}
