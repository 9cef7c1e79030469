using System.Collections.Generic;
using System.Windows;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core.Whiteboard
{
    /// <summary>
    /// An interface that abstract whiteboard logic that pertains to allowing items contained in whiteboards to be
    /// selected, located, and acted upon. We don't want to expose any of the activities this class provides
    /// to the whiteboard items themselves
    /// </summary>
    public interface IWhiteboardItemManager : IContainerItemManager
    {
        /// <summary>
        /// Gets the location, relative to the top left corner of the WB in pixel units, of an item
        /// </summary>
        Point GetItemLocation(IWhiteboardItem item);

        /// <summary>
        /// Sets the location, relative to the top left corner of the WB and in pixel units, of an item
        /// </summary>
        void SetItemLocation(IWhiteboardItem item, Point point);

        /// <summary>
        /// Returns whether or not an item should be deleted when the last char is eliminated
        /// </summary>
        /// <param name="item">the item we are queryint</param>
        /// <returns>True/false as to whether or not the item should be deleted when it has no characters left</returns>
        bool ShouldItemBeDeletedIfEmpty(
            IWhiteboardItem item
        );

        /// <summary>
        /// Sets whether or not an item should be deleted when it has no characters left
        /// </summary>
        /// <param name="item">the item we are setting deleted status for</param>
        /// <param name="value">True/false as to whether or not the item should be deleted when empty</param>
        void SetShouldItemBeDeletedIfEmpty(
            IWhiteboardItem item,
            bool value
        );

        /// <summary>
        /// Clears whether or not an item be checked for whether or not it should be deleted when empty (whether or not there are zero characters left)
        /// </summary>
        /// <param name="item">the item we are removing deleted status for</param>
        void ClearShouldItemBeDeletedIfEmpty(IWhiteboardItem item);

        /// <summary>
        /// Queries whether or not an item is in the process of being resized
        /// </summary>
        /// <param name="item">the item to query</param>
        /// <returns>True/false as to whether or not this item is currently being resized</returns>
        bool IsResizingItem(
            IWhiteboardItem item
        );

        /// <summary>
        /// Gets a value indicating whether the left and width properties of you RowItem should be ignored.
        /// This was created to allow mrow attribute display to work following the spacing regions change, and may be
        /// removed at a later time.
        /// </summary>
        /// <returns>True/false as to whether or not to ignore the left property</returns>
        bool GetIgnoreForHorizontalMovementAndWidth(IWhiteboardItem item);


        /// <summary>
        /// Gets the whiteboard rect of the item.
        /// </summary>
        /// <returns>The item's rect.</returns>
        Rect GetItemRect(IWhiteboardItem item);


        /// <summary>
        /// Determines whether items overlap in pairs.
        /// If items[i-1] and items[i] overlap for any i, than the returned rects do, too.
        /// </summary>
        /// <param name="items">The items</param>
        /// <returns>true if any of the items overlap in pairs</returns>
        bool ItemsOverlapped(IEnumerable<IWhiteboardItem> items);

        /// <summary>
        /// Gets the top of the item.
        /// </summary>
        /// <returns>The Top of the item.</returns>
        double GetItemTop(IWhiteboardItem item);


        /// <summary>
        /// Gets the bottom of the item.
        /// </summary>
        /// <returns>The Bottom of the item.</returns>
        double GetItemBottom(IWhiteboardItem item);

        /// <summary>
        /// Sorts the items based on order position
        /// </summary>
        /// <param name="items">items to be sorted</param>
        /// <param name="descending">sets if it is ascending or descending</param>
        /// <returns>An IEnumerable of the sorted items</returns>
        IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending);

        /// <summary>
        /// Returns whether or not an item is undergoing "inPasting"
        /// </summary>
        /// <param name="item">the item to query</param>
        /// <returns>True if this itmem is undergoing the in-pasting process, false if it is not</returns>
        bool GetItemIsInPasting(IWhiteboardItem item);

        /// <summary>
        /// Sets whether or not an item should be considered to undergo "inPasting"
        /// </summary>
        /// <param name="item">the item we are setting the pasting status for</param>
        /// <param name="value">True/false as to whether or not this itme should be undergoing "inPasting"</param>
        void SetItemIsInPasting(
            IWhiteboardItem item,
            bool value
        );

        /// <summary>
        /// Sets whether or not an item shouldn't be undergoing "inPasting"
        /// </summary>
        /// <param name="item">the item we wnat pasting status removed from</param>
        void ClearItemIsInPasting(IWhiteboardItem item);

        /// <summary>
        /// Returns whether or not an item is undergoing "inPrinting"
        /// </summary>
        /// <param name="item">the item to query</param>
        /// <returns>True if this itmem is undergoing the in-printing process, false if it is not</returns>
        bool GetItemIsInPrinting(IWhiteboardItem item);

        /// <summary>
        /// Sets whether or not an item should be considered to undergo "inPrinting"
        /// </summary>
        /// <param name="item">the item we are setting the printing status for</param>
        /// <param name="value">True/false as to whether or not this itme should be undergoing "inPrinting"</param>
        void SetItemIsInPrinting(
            IWhiteboardItem item,
            bool value
        );

        /// <summary>
        /// Sets whether or not an item shouldn't be undergoing "inPrinting"
        /// </summary>
        /// <param name="item">the item we wnat printing status removed from</param>
        void ClearItemIsInPrinting(IWhiteboardItem item);
    }

    /// <summary>
    /// Handler for item size changes. It receives the whole list of size change arguments at once
    /// rather than one event per change, so a handler must cope with a list of several entries.
    /// </summary>
    public delegate void WhiteboardItemSizeChangedEventHandler(
        IWhiteboardItem sender,
        IList<WhiteboardItemSizeChangedEventArgs> argsList
    );
}
