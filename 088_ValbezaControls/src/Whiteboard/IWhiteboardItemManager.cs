/*
 * Declares what a whiteboard's item manager must provide beyond the general container item
 * manager: reading and setting an item's position and bounds, per-item flags, scrolling items into
 * view, overlap testing and ordering items by location. It holds no implementation.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using System.Collections.Generic;
using System.Windows;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// Exposes methods that provide control over the management of a specific
    /// Whiteboard item.
    /// </summary>
    public interface IWhiteboardItemManager : IContainerItemManager
    {
        // Methods
        Point GetItemLocation(IWhiteboardItem item);
        void SetItemLocation(IWhiteboardItem item, Point point);
        /// <summary>
        /// Each flag below has a getter and setter, and most also have a separate Clear member.
        /// </summary>
        bool ShouldItemBeDeletedIfEmpty(IWhiteboardItem item);
        void SetShouldItemBeDeletedIfEmpty(IWhiteboardItem item, bool value);
        void ClearShouldItemBeDeletedIfEmpty(IWhiteboardItem item);
        bool IsResizingItem(IWhiteboardItem item);
        void SetIgnoreForHorizontalMovementAndWidth(IWhiteboardItem item, bool value);
        bool GetIgnoreForHorizontalMovementAndWidth(IWhiteboardItem item);
        void BringIntoView(IEnumerable<IWhiteboardItem> items);
        bool ItemsOverlapped(IEnumerable<IWhiteboardItem> items);
        /// <summary>
        /// Top and bottom below are single edges of an item's bounds.
        /// </summary>
        Rect GetItemRect(IWhiteboardItem item);
        double GetItemTop(IWhiteboardItem item);
        double GetItemBottom(IWhiteboardItem item);
        /// <summary>
        /// The descending argument picks the sort direction.
        /// </summary>
        IEnumerable<IWhiteboardItem>SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending);
        /// <summary>
        /// Pasting and printing states are tracked per item.
        /// </summary>
        bool GetItemIsInPasting(IWhiteboardItem item);
        void SetItemIsInPasting(IWhiteboardItem item, bool value);
        void ClearItemIsInPasting(IWhiteboardItem item);
        bool GetItemIsInPrinting(IWhiteboardItem item);
        void SetItemIsInPrinting(IWhiteboardItem item, bool value);
        void ClearItemIsInPrinting(IWhiteboardItem item);
    }
}
