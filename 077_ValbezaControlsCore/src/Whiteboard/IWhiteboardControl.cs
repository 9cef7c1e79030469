using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core.Whiteboard
{
    /// <summary>
    /// Contract for a whiteboard control. It holds positioned items and handles grid placement,
    /// insertion point, selection, clipboard, visual and resize state, keyboard navigation,
    /// vertical spacing and overlap separation. It extends IWhiteboardItemContainer, so it also
    /// owns the WhiteboardItems collection and the active item. It is IDisposable, so whoever
    /// creates a whiteboard must dispose it.
    /// </summary>
    public interface IWhiteboardControl
        :
            IWhiteboardItemContainer,
            IMathFormatDeserializationProvider,
            IDisposable
    {
        /// <summary>
        /// Gets or sets the grid position of the item.
        /// </summary>
        /// <value>
        /// The grid position.
        /// </value>
        /// <remarks>The grid position is a coordinate system where a point's value is scaled by the length of
        /// a cell's edge (as returned by <see cref="GridCellSize"/>). For instance, the location (5, 5) in 
        /// grid coordinates is the <see cref="Point"/> (100, 50) if the <see cref="GridCellSize"/> is (20, 10)</remarks>
        Point GridPosition { get; set; }

        /// <summary>
        /// Gets or sets where the next item will be inserted, if one were to be added via <see cref="AddItem"/>. 
        /// </summary>
        /// <value>
        /// The insertion point.
        /// </value>
        /// <remarks>
        /// By default, this returns <see cref="DefaultInsertionPoint"/>
        /// </remarks>
        Point InsertionPoint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [display snap hairs].
        /// </summary>
        bool IsCrosshairVisible { get; set; }

        /// <summary>
        /// Where items will be inserted when <see cref="AddItem"/> is called, unless <see cref="InsertionPoint"/> 
        /// is set to some other value.
        /// </summary>
        /// <returns></returns>
        /// <seealso cref="InsertionPoint"/>
        Point DefaultInsertionPoint { get; }


        /// <summary>
        /// Gets the active or selected items.
        /// </summary>
        /// <value>
        /// The active or selected items.
        /// </value>
        IEnumerable<IWhiteboardItem> ActiveOrSelectedItems { get; }

        /// <summary>
        /// Gets the active descendant.
        /// </summary>
        /// <value>
        /// The active descendant.
        /// </value>
        IWhiteboardItem ActiveDescendant { get; }

        /// <summary>
        /// Gets the selected descendants.
        /// </summary>
        /// <value>
        /// The selected descendants.
        /// </value>
        IList<IWhiteboardItem> SelectedDescendants { get; }

        /// <summary>
        /// Gets or sets the size of the grid cell.
        /// </summary>
        /// <value>
        /// The size of the grid cell.
        /// </value>
        Size GridCellSize { get; set; }

        /// <summary>
        /// Gets the selected items. This is a collection that 
        /// supports notification of collection membership changes
        /// as well as notification of changes in ranges of inserted or removed items.
        /// </summary>
        /// <value>
        /// The selected items.
        /// </value>
        INotifyCollectionRangeChanged<IWhiteboardItem> SelectedItems { get; }

        /// <summary>
        /// Returns the location of the item, relative to the whiteboard, in pixel coordinates
        /// </summary>
        /// <param name="item">The item whose location will be determined</param>
        /// <returns> The location of the item, relative to top left corner of the whiteboard, in pixel coordinates </returns>
        Point GetItemLocation(IWhiteboardItem item);

        /// <summary>
        /// Returns the rect of the item, relative to the whiteboard, in pixel coordinates
        /// </summary>
        /// <param name="item">The item whose location will be determined</param>
        /// <returns> The location of the item, relative to top left corner of the whiteboard, in pixel coordinates </returns>
        Rect GetItemRect(IWhiteboardItem item);


        /// <summary>
        /// Sets the location of an item, relative to the whiteboard, in pixel coordinates
        /// </summary>
        /// <param name="item">An item in the whiteboard</param>
        /// <param name="location">the new location of the item</param>
        /// <returns> The location of the item </returns>
        void SetItemLocation(
            IWhiteboardItem item,
            Point location
        );


        /// <summary>
        /// Gets the location of the item, relative to the whiteboard, in grid coordinates
        /// </summary>
        /// <param name="item">The item whose location will be determined</param>
        /// <returns> The location of the item, relative to top left corner of the whiteboard, in grid coordinates </returns>
        Point GetItemGridPosition(IWhiteboardItem item);


        /// <summary>
        /// This should be called whenever the whiteboard is activated (id est, the worksheet is the top window).
        /// If the whiteboard doesn't contain an active item, or the whiteboard is active, then nothing will occur.
        /// Otherwise, a previously-active item within the whiteboard will be set to the current active item of the whiteboard. 
        /// </summary>
        /// <param name="isActive">if set to <c>true</c>, the whiteboard is activated, otherwise it is deactivated</param>
        void ActivateWhiteboard(bool isActive);


        /// <summary>
        /// This is the delayed version of <see cref="InsertionPoint"/>, which allows us to set the value of the insertion
        /// point after the object is loaded. Primarily used in MathML deserialization.
        /// </summary>
        /// <param name="insertionPoint">The pending insertion point.</param>
        void SetInsertionPointWhenLoaded(
            Point insertionPoint
        );


        /// <summary>
        /// Moves the item, relative to grid cell sizes in the whiteboard.
        /// </summary>
        /// <param name="item">The item being moved.</param>
        /// <param name="location">The new location of the item, in grid cells sizes for the whiteboard</param>
        void SetItemGridPosition(
            IWhiteboardItem item,
            Point location
        );


        /// <summary>
        /// Adds the items to the whiteboard at the specific locations in the whiteboard.
        /// </summary>
        /// <param name="addItemsAtLocation">The add items at location.</param>
        void AddItems(
            Dictionary<IWhiteboardItem, Point> addItemsAtLocation
        );


        /// <summary>
        /// Adds an item to the whiteboard. The item will be inserted where the last item was activated or added. 
        /// If no object is activated, <see cref="DefaultInsertionPoint"/> will be used.
        /// </summary>
        /// <param name="item">The item to add.</param>
        /// <param name="location">The <see cref="Point"/> to insert item at</param>
        /// <param name="forceAlignment">Set to true, to always force the item into the grid alignment</param>
        /// <remarks>
        /// You can change the insertion point by setting <see cref="InsertionPoint"/>; the points in your document
        /// may be automatically aligned to the whiteboard grid (see <see cref="GridPosition"/>), even if we're not currently
        /// displaying the grid on the screen
        /// </remarks>
        void AddItemAtLocation(IWhiteboardItem item, Point location, bool forceAlignment = false);


        /// <summary>
        /// Pastes the items at location.
        /// </summary>
        /// <param name="pasteItemsAtLocation">The set of items to be pasted.</param>
        void PasteItems(
            IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation // note: this can be used to update its position
        );


        /// <summary>
        /// Toggles whether or not an item is included in the selection
        /// </summary>
        /// <param name="item">The item to toggle</param>
        void ToggleItemSelection(
            IWhiteboardItem item,
            bool includeActiveItem
        );


        /// <summary>
        /// Opens a range, starting at the first selected item, and ending at <paramref name="item"/>, so that 
        /// also includes all the items between these two points (inclusive). This behaves basically like the familiar
        /// selecting with the shift key in many other programs (such as Windows Explorer).
        /// </summary>
        /// <param name="item">The item to start the selection at.</param>
        void SelectContiguous(IWhiteboardItem item);


        /// <summary>
        /// Selects every member of the whiteboard.
        /// </summary>
        void SelectAllItems();


        /// <summary>
        /// Empties the collection of selected items.
        /// </summary>
        void ClearSelection();

        /// <summary>
        /// Adds a group of items to the selection list
        /// </summary>
        /// <param name="itemsToSelect">The set of items to add to the selection list</param>
        void SelectItems(IEnumerable<IWhiteboardItem> itemsToSelect);


        /// <summary>
        /// Removes the specified items from the selection list.
        /// </summary>
        /// <param name="itemsToRemove">The collection of items to remove from the selection.</param>
        void UnSelectItems(IEnumerable<IWhiteboardItem> itemsToRemove);


        /// <summary>
        /// Selects a specified item.
        /// </summary>
        /// <param name="item">The item to be selected.</param>
        void SelectItem(IWhiteboardItem item);


        /// <summary>
        /// Removes the specified item from the selection list.
        /// </summary>
        /// <param name="item">The item to remove from the selection list.</param>
        void UnSelectItem(IWhiteboardItem item);


        /// <summary>
        /// Copies the current selection.
        /// </summary>
        /// <returns>True if the operation completed successfully, false otherwise.</returns>
        bool CopySelection();

        /// <summary>
        /// Cuts the current selection.
        /// </summary>
        void CutSelection();

        /// <summary>
        /// Saves the current visual state of the whiteboard.
        /// </summary>
        void SaveVisualState();


        /// <summary>
        /// Restores the directly-previous visual state of the whiteboard.
        /// </summary>
        void RestoreVisualState();

        /// <summary>
        /// Clears the visual state of the whiteboard.
        /// </summary>
        void ClearVisualState();

        /// <summary>
        /// Saves the resize information, both in the event we cancel or we're undoing a resize event.
        /// </summary>
        void SaveResizeInformation();


        /// <summary>
        /// Restores the resize.
        /// </summary>
        void RestoreResizeInformation();

        /// <summary>
        /// Gets the location where should be placed in the whiteboard, in the event a region 
        /// is being resized to be larger.
        /// </summary>
        /// <value>
        /// The insertion point, in pixel coordinates, of the resized item.
        /// </value>
        Point InsertionPointForResize { get; }

        /// <summary>
        /// Prevents a region in the whiteboard, as defined by <see cref="Valbeza.Calculation.MathML.MathMLTag.mrow"/>
        /// </summary>
        /// <value>
        /// True if the option should be enabled, false otherwise.
        /// </value>
        bool ForbidGrowingMovementRight { set; }

        /// <summary>
        /// Handles the ArrowThis event.
        /// </summary>
        Vector? NavigateInto(
            Direction direction,
            Point point
        );

        /// <summary>
        /// Gets the start location of this when being navigated into from the specified direction
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns></returns>
        Point GetNavigationStartLocation(Direction direction);

        /// <summary>
        /// This event is fired when the whiteboard needs to change its viewport, typically to allow more space
        /// </summary>
        event Action<IWhiteboardControl, Rect> RequestScrollTo;

        /// <summary>
        /// This event is fired when the size of a whiteboard changes. No change is implied by the size
        /// </summary>
        event Action<IWhiteboardControl, Size, Size> ChildTriggeredResize;


        /// <summary>
        /// Allows the ribbon to determine an upper bound for the dimensions of the worksheet.
        /// </summary>
        event Action<IWhiteboardControl> RequestMaximumSize;


        /// <summary>
        /// Fires when the whiteboard has been activated
        /// </summary>
        event Action Activated;


        /// <summary>
        /// Fires when this container triggers <see cref="RequestActivateItem"/>
        /// </summary>
        event Action<IWhiteboardItemContainer,
            // This is a parent container. It's part is activated.
            IWhiteboardItem /* The part */> RequestActivatePartContainingChild;


        /// <summary>
        /// Updates the limits, including the grid layout, to allow for an iterative ribbon display 
        /// 
        /// </summary>
        /// <param name="maximumSize">The maximum size allowed for the new layout.</param>
        void UpdateSizeLimits(
            Size maximumSize
        );


        /// <summary>
        /// Inserts a vertical grid space (via the keyboard) starting at the location 
        /// of the active item.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        void InsertVerticalSpace(
            object sender,
            ExecutedRoutedEventArgs e
        );


        /// <summary>
        /// Deletes the vertical space above.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        void DeleteVerticalSpaceAbove(
            object sender,
            ExecutedRoutedEventArgs e
        );


        /// <summary>
        /// Deletes the vertical space below.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        void DeleteVerticalSpaceBelow(
            object sender,
            ExecutedRoutedEventArgs e
        );


        /// <summary>
        /// Method for ensuring that notifications are done on new <see cref="GridCellSize"/> when it is changed.
        /// </summary>
        /// <param name="oldSize">The old size.</param>
        /// <param name="newSize">The new size.</param>
        void GridCellSizeChangedHandler(
            Size oldSize,
            Size newSize
        );

        /// <summary>
        /// Recursively searches drilling down into children of this whiteboard.
        /// By "bypassing" this means that we don't stop drilling when we come to a child whiteboard
        /// but instead keep going (which means children of the chilld whiteboard can be collected).
        /// </summary>
        /// <returns>the enumeration of the items contained in this item and all child whiteboards</returns>
        IEnumerable<IWhiteboardItem> RecursivelyEnumerateDescendantItemssBypassWhiteboard();

        /// <summary>
        /// Determines whether items can be separated in the specified dimension.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        bool CanSeparateOverlappedItems(Dimension dimension);

        /// <summary>
        /// This looks for overlaps in the specified dimension, and shifts items in the opposite dimension to avoid the overlap.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        void SeparateOverlappedItems(Dimension dimension);

        /// <summary>
        /// Gets (in pixel coordinates) the point that is one cell down and at the insertion point's column.
        /// </summary>
        /// <returns></returns>
        Point GetDescendantInsertionPoint();

        /// <summary>
        /// Gets the top level whiteboard's whiteboard item manager.
        /// </summary>
        /// <returns>The top level whiteboard's whiteboard item manager.</returns>
        IWhiteboardItemManager WhiteboardItemManager { get; }
    }
}
