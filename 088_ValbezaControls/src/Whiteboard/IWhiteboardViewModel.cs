using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Wpf;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// Contains the state data used by the UI. This isn't a frontend.
    /// All whiteboard state view models will implement this interface.
    /// </summary>
    public interface IWhiteboardViewModel : IWhiteboardItemContainerWithActiveItem, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Points are in board coordinates, while grid positions are in grid cells.
        /// </summary>
        WhiteboardItemsCollection WhiteboardItems { get; }
        Point InsertionPoint { set; get; }
        IWhiteboardItem ActiveDescendant { get; }
        /// <summary>
        /// Unlike SelectedItems this is a list of selected descendants, which can be nested below
        /// direct items.
        /// </summary>
        IList<IWhiteboardItem> SelectedDescendants { get; }
        IAlignmentGrid Grid { get; }
        bool IsFocused { get; set; }
        bool ForbidGrowingMovementRight { get; set; }
        DragMode CurrentDragMode { set; get; }

        /// <summary>
        /// Fired through FireRequestMaximumSize so owners can supply a new limit via
        /// UpdateSizeLimits.
        /// </summary>
        event Action RequestMaximumSize;
        event Action Activated;

        Size ContentSize { get; set; }
        double ContentWidth { get; set; }
        double ContentHeight { get; set; }
        Size MinimumSize { get; set; }
        Size MaximumSize { get; set; }

        Point GridPosition { get; set; }

        CommandBindingCollection CommandBindings { get; }

        /// <summary>
        /// Gets the set of selected items.
        /// This set is always kept in sync with IsSelected.
        /// </summary>
        INotifyCollectionRangeChanged<IWhiteboardItem> SelectedItems { get; }

        /// <summary>
        /// Gets an enumerator of all selected and active items (they overlap).
        /// </summary>
        IEnumerable<IWhiteboardItem> ActiveOrSelectedItems { get; }

        void FireRequestMaximumSize();
        void FireChildCausedResize(Size oldSize, Size newSize);
        void AddItemAndActivate(IWhiteboardItem item);
        void RemoveWhiteboardItem(IWhiteboardItem item);
        void AddItemAtLocation(IWhiteboardItem item, Point location);
        void AddItems(Dictionary<IWhiteboardItem, Point> addItemsAtLocation);
        Point GetItemLocation(IWhiteboardItem item);
        void SetItemLocation(IWhiteboardItem item, Point location);
        /// <summary>
        /// Snaps the location to the nearest alignment grid intersection before storing it.
        /// </summary>
        void SetItemLocationToNearestGridIntersection(IWhiteboardItem item, Point location);
        void SetItemGridPosition(IWhiteboardItem item, Point location);
        Point GetItemGridPosition(IWhiteboardItem item);
        Size GetItemDesiredSize(IWhiteboardItem item);
        void SetItemSize(IWhiteboardItem item, Size size, DragMode dragMode = DragMode.None);

        void OnRequestMoveAndResize(
            Valbeza.Controls.Core.IWhiteboardControl whiteboardControl,
            ResizeEventMouseArgs e);

        void SelectItems(IEnumerable<IWhiteboardItem> itemsToSelect);
        void UnSelectItems(IEnumerable<IWhiteboardItem> itemsToDeselect);
        void SelectItem(IWhiteboardItem item);
        void UnSelectItem(IWhiteboardItem item);

        void SelectAllItems();

        /// <summary>
        /// When includeActiveItem is true the active item also takes part in the toggle.
        /// </summary>
        void ToggleItemSelection(IWhiteboardItem item, bool includeActiveItem);

        bool GetItemIgnoreForHorizontalMovementAndWidth(IWhiteboardItem item);
        void SelectContiguous(IWhiteboardItem item);

        void SelectRegionsInBounds(Rect rect);
        /// <summary>
        /// Uses the control to decide what is in bounds, and may select nothing.
        /// </summary>
        void TrySelectRegionsInBounds(Rect rect, WhiteboardControl wbc);

        bool CanAddItems { get; }

        bool HandleUserInput { get; }
        bool CopySelection();
        void CutSelection();
        void Paste(IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation);
        bool IsCrosshairVisible { get; set; }

        /// <summary>
        /// Uses item location data behind the scenes to serialize/deserialize
        /// undo/redo, if this object exists.
        /// </summary>
        void SaveState();
        /// <summary>
        /// Pairs with SaveState and RestoreSavedState; clear when the saved state is no longer
        /// needed.
        /// </summary>
        void ClearSavedState();
        void RestoreSavedState();

        /// <summary>
        /// Uses item location data behind the scenes to serialize/deserialize
        /// undo/redo, if this object exists.
        /// </summary>
        void ClearState();

        /// <summary>
        /// Saves data necessary for a child item causing this whiteboard to
        /// resize.
        /// </summary>
        void SaveResizeInformation();
        /// <summary>
        /// Restores what SaveResizeInformation saved; call in that order.
        /// </summary>
        void RestoreResizeInformation();
        Point InsertionPointForResize { get; }

        /// <summary>
        /// This enables takes resize info and returns a report of where the
        /// navigation cursor should go. If it returns null, break. If it
        /// only partially handles navigation then the navigation loop will
        /// continue with the status quo.
        /// </summary>
        Vector? NavigateInto(Direction direction, Point point);
        Point GetNavigationStartLocation(Direction direction);

        /// <summary>
        /// Occurs when our whiteboard needs to grow because a child item caused it to.
        /// This only gets fired if we actually resize.
        /// </summary>
        event Action<Size, Size> ChildCausedResize;

        event Action<IWhiteboardItem> RequestActivatePartContainingChild;

        void UpdateSizeLimits(Size maximumSize);

        /// <summary>
        /// Subscript positions come as integer pairs; a true result means a match was found.
        /// </summary>
        bool FindOncePrivate(string text, bool startFromCaret, System.Windows.Documents.LogicalDirection direction,
            FindOptions options, List<Pair<int, int>> subscriptPositions);

        bool CanInsertVerticalSpace { get; }

        bool CanDeleteVerticalSpaceAbove { get; }

        bool CanDeleteVerticalSpaceBelow { get; }

        bool IsSelected { set; }

        /// <summary>
        /// Number of lines is in grid lines; ignoreItemsOnCurrentLine leaves items on the insertion
        /// line in place.
        /// </summary>
        void InsertVerticalSpace(int numberOfLines, bool pushInsertionPoint, bool ignoreItemsOnCurrentLine);

        void DeleteVerticalSpaceAbove(int numberOfLines);

        void DeleteVerticalSpaceBelow(int numberOfLines);

        /// <summary>
        /// Returns the offset reduced so the moved items stay within limits; pass the wanted offset
        /// and get back the allowed one.
        /// </summary>
        double LimitOffsetBasedOnItemsToMove(IEnumerable<IWhiteboardItem> itemsToMove, double offsetY,
            Direction direction, Point insertionPointLocation);

        WhiteboardViewModel.RemoveItemsCommand GetRemoveItemsCommand(string commandName,
            IDictionary<IWhiteboardItem,Point> itemsAtLocations);

        void ClearSelectedItems();
        void ActivateActiveItem();
        void Activate(bool isActive);

        /// <summary>
        /// Used by unit testing. Resizes the grid and moves items to match.
        /// 
        /// Moves items just like the Grid does - only top and left are scaled
        /// since we don't want to move the size of items along with us.
        /// </summary>
        void HandleGridCellSizeChanged(Size oldSize, Size newSize);

        Point DefaultInsertionPoint { get; }

        /// <summary>
        /// Sorts the items in a 2D direction. Horizontal sorting sorts by ClosestEdge
        /// so overlapping items get sorted properly (horizontally only).
        /// </summary>
        IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending);

        /// <summary>
        /// Fired when the whiteboard items change size or location.
        /// </summary>
        event EventHandler Changed;

        /// <summary>
        /// Returns the new size, computed from the given items and the old size.
        /// </summary>
        Size ResizeAndNotify(IEnumerable<IWhiteboardItem> list, Size oldSize);

        /// <summary>
        /// Checks that the locations and size are valid. Why pass locations?
        /// Just because we keep track of locations inside instances doesn't mean
        /// we want to validate before assigning.
        ///
        /// Grow to the right/down if growth needs to happen to do it.
        /// </summary>
        [Obsolete("ForbidGrowingMovementRight should be replaced with this function.")]
        bool IsValidLocation(IWhiteboardItem item,
            IDictionary<IWhiteboardItem, Point> newLocations, bool allowGrowthDownOrRight);

        bool HandleMouseDown(
            Valbeza.Controls.Core.IWhiteboardControl sender,
            Point position,
            MouseButton button);

        void PreviewMouseLeftButtonDownHandler(object sender, System.Windows.Input.MouseButtonEventArgs eventArgs);

        void PreviewMouseRightButtonDownHandler(object sender, System.Windows.Input.MouseButtonEventArgs eventArgs);

        void PreviewMouseLeftButtonUpHandler(object sender, System.Windows.RoutedEventArgs eventArgs);

        void PreviewMouseRightButtonUpHandler(object sender, System.Windows.RoutedEventArgs eventArgs);

        bool HandleMouseUp(
            Valbeza.Controls.Core.IWhiteboardControl sender,
            Point position,
            MouseButton button);

        event Action<IEnumerable<IWhiteboardItem>> CopyWhiteboardItems;

        /// <summary>
        /// Walks all descendant items, passing through nested whiteboards instead of returning
        /// them.
        /// </summary>
        IEnumerable<IWhiteboardItem> RecursivelyEnumerateDescendantItemssBypassWhiteboard();

        /// <summary>
        /// Dimension chooses horizontal or vertical separation; check before calling
        /// SeparateOverlappedItems.
        /// </summary>
        bool CanSeparateOverlappedItems(Dimension dimension);
        void SeparateOverlappedItems(Dimension dimension);

        Point GetDescendantInsertionPoint();
        void HandleCaretLeavesTextArea(CommonRoutedEvents.CaretLeavesTextRegionEventArgs args);
        /// <summary>
        /// Tab navigation depends on whether the whiteboard has an active item. If there is an active item,
        /// the active item (being a whiteboard container) is the one that manages the tab navigation. Otherwise
        /// the whiteboard is enabled for tab navigation.
        /// </summary>
        bool IsTabNavigatable { get; }

        void TabInto(FocusNavigationDirection dir);

        void HandleTabOutOfText(CustomRoutedEventArgs<FocusNavigationDirection> eventArgs);

        event Action<IEnumerable<IWhiteboardItem>> RequestBringIntoView;

        /// <summary>
        /// Interface function to get dimension of given whiteboard item.
        /// </summary>
        /// <returns> item bounding rectangle </returns>
        Rect GetItemRect(IWhiteboardItem item);
    }
}
