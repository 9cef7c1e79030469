namespace Valbeza.Controls.Core
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using Valbeza.Controls.Core.Serialization;
	using Valbeza.Wpf;

	/// <summary>
	/// Defines the API for interacting with a WSD Whiteboard escpecially from XAML.
	/// </summary>
	/// <remarks>
	/// While the IWhiteboardControl and IWhiteboardItemContainter interface are similar, we need
	/// the below API for UI navigation: Tabbing or navigating via the arrow keys.
	/// Navigation functions operate on the currently active item in the whileboard
	/// and attempt to move the active status to a new spot.
	/// </remarks>
	public interface IWhiteboardControl :
		IWhiteboardItemContainer,
		IHasRegionsWithConverterAnnotations,
		IMathFormatDeserializationProvider,
		IMaybeHasPointThatSnapsToPixel,
		IDisposable
	{
		/// <summary>
		/// GridPosition and InsertionPoint are separate settable points, and the insertion point
		/// also sets the centre of GetInsertionPointRect.
		/// </summary>
		Point GridPosition { get; set; }
		Point InsertionPoint { get; set; }
		Point DefaultInsertionPoint { get; }
		bool IsCrosshairVisible { get; set; }
		IEnumerable<IWhiteboardItem> ActiveOrSelectedItems { get; }
		IWhiteboardItem ActiveDescendant { get; }
		IList<IWhiteboardItem> SelectedDescendants { get; }
		/// <summary>
		/// The size of one grid cell; it sets the half-width and half-height of the insertion-point
		/// rect.
		/// </summary>
		Size GridCellSize { get; set; }
		INotifyCollectionRangeChanged<IWhiteboardItem> SelectedItems { get; }
		/// <summary>
		/// The manager through which the board reads and writes its items' state (from the
		/// Valbeza.Controls.Core.Whiteboard copy of this interface).
		/// </summary>
		Valbeza.Controls.Core.Whiteboard.IWhiteboardItemManager WhiteboardItemManager { get; }
		Rect GetItemRect(IWhiteboardItem item);

		Point GetItemLocation(IWhiteboardItem item);
		void SetItemLocation(IWhiteboardItem item, Point location);
		Point GetItemGridPosition(IWhiteboardItem item);
		void ActivateWhiteboard(bool isActive = true);
		void SetInsertionPointWhenLoaded(Point insertionPoint);
		void SetItemGridPosition(IWhiteboardItem item, Point location);
		void AddItems(Dictionary<IWhiteboardItem, Point> addItemsAtLocation);
		/// <summary>
		/// forceAlignment defaults to false, so alignment is only forced when a caller asks for it.
		/// </summary>
		void AddItemAtLocation(IWhiteboardItem item, Point location, bool forceAlignment = false);
		void PasteItems(IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation);
		void ToggleItemSelection(IWhiteboardItem item, bool includeActiveItem);
		void SelectContiguous(IWhiteboardItem item);
		void SelectAllItems();
		void ClearSelection();
		void SelectItems(IEnumerable<IWhiteboardItem> itemsToSelect);
		void UnSelectItems(IEnumerable<IWhiteboardItem> itemsToRemove);
		void SelectItem(IWhiteboardItem item);
		void UnSelectItem(IWhiteboardItem item);
		bool CopySelection();
		void CutSelection();
		void SaveVisualState();
		void RestoreVisualState();
		void ClearVisualState();
		void SaveResizeInformation();
		void RestoreResizeInformation();
		Point InsertionPointForResize { get; }
		/// <summary>
		/// Write-only setting, so callers cannot read back its current value.
		/// </summary>
		bool ForbidGrowingMovementRight { set; }

		/// <summary>
		/// Given the incoming direction and point, navigate into the whiteboard until a descendant is available.
		/// </summary>
		/// <param name="direction">The current direction.</param>
		/// <param name="point">The incoming point.</param>
		/// <returns>A nullable indicating a new gridPosition if set.</returns>
		Vector? NavigateInto(Direction direction, Point point);

		/// <summary>
		/// Returns a point in which to start navigating in a given direction.
		/// </summary>
		/// <param name="direction">The current direction.</param>
		/// <returns>A point in which to start navigation.</returns>
		Point GetNavigationStartLocation(Direction direction);

		/// <summary>
		/// The whiteboard raises this with the rect it wants scrolled into view.
		/// </summary>
		event Action<IWhiteboardControl, Rect> RequestScrollTo;
		/// <summary>
		/// Carries two sizes for a resize triggered by a child.
		/// </summary>
		event Action<IWhiteboardControl, Size, Size> ChildTriggeredResize;
		event Action<IWhiteboardControl> RequestMaximumSize;
		event Action Activated;
		/// <summary>
		/// Asks the owner to activate whichever part of the container holds the given child item.
		/// </summary>
		event Action<IWhiteboardItemContainer, IWhiteboardItem> RequestActivatePartContainingChild;

		void UpdateSizeLimits(Size maximumSize);
		void InsertVerticalSpace(object sender, ExecutedRoutedEventArgs e);
		void DeleteVerticalSpaceAbove(object sender, ExecutedRoutedEventArgs e);
		void DeleteVerticalSpaceBelow(object sender, ExecutedRoutedEventArgs e);
		void GridCellSizeChangedHandler(Size oldSize, Size newSize);
		IEnumerable<IWhiteboardItem> RecursivelyEnumerateDescendantItemssBypassWhiteboard();
		bool CanSeparateOverlappedItems(Dimension dimension);
		void SeparateOverlappedItems(Dimension dimension);
		Point GetDescendantInsertionPoint();
	}
}
