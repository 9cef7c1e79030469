/*
 * Adapts a worksheet model and a restricted-area alignment grid into a whiteboard surface that
 * tracks one active item, a separate selection set and a grid-snapped insertion point. Placement
 * requests go through the static worksheet item manager for render sizes and per-item flags. The
 * grid snaps them, widens into nonprintable space when an item overruns the grid's right edge, and
 * the model stores them. Activating an item clears the selection. An add that fills an empty
 * selection clears the active item, so the two stay exclusive. Nested command classes capture
 * locations or sizes when built, so undo and redo can replay deletes, moves, adds, pastes and
 * resizes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;
using Valbeza.Undo;
using Valbeza.Wpf;
using Direction = Valbeza.Direction;

namespace Valbeza.Controls.Worksheet
{
    public class WorksheetControlContent :
        IWorksheetContent
    {
        #region member variables
        /// <summary>
        /// Holds the point after SetInsertionPoint has snapped it to the grid, so a value assigned
        /// to InsertionPoint is usually read back changed.
        /// </summary>
        private Point _insertionPoint;
        /// <summary>
        /// Only the ActiveItem setter and Dispose write this field, so the event hookup, activation
        /// and commit steps stay paired with each change.
        /// </summary>
        private IWhiteboardItem _activeItem;
        private readonly IWorksheetModel _model;
        private readonly IRestrictedAreaAlignmentGrid _worksheetGrid;
        /// <summary>
        /// Optional. When it is supplied, GetItemRenderSize uses it for ICustomSplitItem items
        /// instead of asking the item manager.
        /// </summary>
        private readonly CustomSplitItemRenderSizeDelegate _customSplitItemRenderSizeDelegate;
        /// <summary>
        /// SaveVisualState sets this only when nothing was active or selected. Null tells
        /// RestoreVisualState to re-activate or re-select instead of moving the caret.
        /// </summary>
        private Point? _savedInsertionPoint;
        private List<IWhiteboardItem> _savedSelectionList;
        private IWhiteboardItem _savedActiveItem;
        /// <summary>
        /// Read only through the private ContentAreaWidth getter, which bounds directional moves
        /// and insertion points when BoundDirectionalMoveByContentWidth is true.
        /// </summary>
        private double _contentAreaWidth;
        private IObservableRangeCollection<IWhiteboardItem> _selectedItems;
        /// <summary>
        /// Set through SetCopyWhiteboardItemsDelegate. While it is null, CopySelection returns
        /// false and CutSelection therefore deletes nothing.
        /// </summary>
        private Func<IEnumerable<IWhiteboardItem>, bool> _copyWhiteboardItems;

        #endregion

        /// <summary>
        /// These events start with an empty handler, so they can be raised without a null check.
        /// Activated below has no default and is null-checked in FireActivated.
        /// </summary>
        public event Action<IWhiteboardItem, IWhiteboardItem> ActiveItemChanged = delegate { };
        public event Action ActiveDescendantChanged = delegate { }; 
        public event Action SelectedDescendantsChanged = delegate { };
        public event Action<double> NonprintableSpaceWidthIncrease = delegate { };
        public event Action<IWhiteboardItemContainer, IWhiteboardItem> RequestActivatePartContainingChild = delegate { };
        public event Action InsertionPointSet = delegate { };

        #region Constructor
        public WorksheetControlContent(IWorksheetModel model, IRestrictedAreaAlignmentGrid alignmentGrid,
            CustomSplitItemRenderSizeDelegate splitItemRenderSizeDelegate = null)
        {
            _model = model;
            _worksheetGrid = alignmentGrid;
            _customSplitItemRenderSizeDelegate = splitItemRenderSizeDelegate;
            _selectedItems = new ObservableRangeCollection<IWhiteboardItem>();
            // WhiteboardItems is the model's own collection, so removals made directly on the
            // model also reach ItemsRemoved and drop the removed items from the selection.
            WhiteboardItems.RangeChanged += HandleItemsCollectionChanged;
            // This subscription keeps activation and selection exclusive: the first items added to
            // an empty selection clear ActiveItem.
            SelectedItems.RangeChanged += HandleSelectedItemsChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The manager is static, so every content instance and every command class here shares the
        /// same item manager. The three interface properties below all return it.
        /// </summary>
        private static IWorksheetItemManager WorksheetItemManager
        {
            get { return WorksheetViewModel.ItemManager; }
        }

        IContainerItemManager IWhiteboardItemContainer.ContainerItemManager
        {
            get { return WorksheetItemManager; }
        }

        IWhiteboardItemManager IWhiteboardControl.WhiteboardItemManager
        {
            get { return WorksheetItemManager; }
        }

        IUIElementArrangeInfoProvider IHasChildArrangeInfoProvider.ChildArrangeInfoProvider
        {
            get { return WorksheetItemManager; }
        }

        public IEnumerable<IWhiteboardItem> ActiveOrSelectedItems
        {
            get
            {
                // The active item wins over the selection. The selection is copied with ToList, so
                // callers can enumerate it while the selection changes.
                return ActiveItem == null ? SelectedItems.ToList() : new List<IWhiteboardItem>{ ActiveItem };
            }
        }

        public Point GridPosition
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The point that the Carat / AttachmentArea should be placed at
        /// </summary>
        public Point InsertionPoint
        {
            get { return _insertionPoint; }
            // Snaps without forcing. If the snapped point equals the current one and nothing is
            // active or selected, InsertionPointSet is not raised.
            set { SetInsertionPoint(value, false, GridRestriction.Unbounded); }
        }

        public Point DefaultInsertionPoint
        {
            // The default insertion point is the worksheet origin (0,0).
            get { return default(Point); }
        }

        public bool IsCrosshairVisible
        {
            // True only when there is no active item and the selection is empty, because
            // ActiveOrSelectedItems then yields no items.
            get { return ActiveOrSelectedItems.Count() == 0; }
            set { throw new NotImplementedException(); }
        }

        public IWhiteboardItem ActiveItem
        {
            get
            {
                return _activeItem;
            }
            // The old item is unhooked, deactivated on itself and in the manager, and committed to
            // the model before the swap. ActiveItemChanged fires even when the new value is null.
            // For example, moving from A to B does this: A is unhooked, deactivated and committed;
            // the event gets (A, B); B is hooked and activated; the selection is cleared.
            set
            {
                // Assigning the current item again does nothing: no event fires, no re-commit
                // happens and the selection is not cleared.
                if (_activeItem == value) return;
                if (_activeItem != null)
                {
                    UnhookActiveItem(_activeItem);
                    ActiveItem.Activate(false);
                    WorksheetItemManager.DeactivateItem(ActiveItem);
                    _model.CommitItemIfNeeded(_activeItem);
                }
                var oldActiveItem = _activeItem;
                _activeItem = value;
                ActiveItemChanged(oldActiveItem, _activeItem);

                if (_activeItem == null) return;
                HookupActiveItem(_activeItem);
                ActiveItem.Activate(true);
                WorksheetItemManager.ActivateItem(ActiveItem);
                // Clearing is not an Add action, so HandleSelectedItemsChanged does not react and
                // the newly set active item survives.
                ClearSelection();
            }
        }

        /// <summary>
        /// Only containers are subscribed, and UnhookActiveItem applies the same type test, so
        /// every += has a matching -= when the item stops being active.
        /// </summary>
        private void HookupActiveItem(IWhiteboardItem item)
        {
			if (item is IWhiteboardItemContainer)
			{
			    item.PropertyChanged += ChildWhiteboardPropertyChangedHandler;
			}
		}

        private void UnhookActiveItem(IWhiteboardItem item)
        {
			if (item is IWhiteboardItemContainer)
			{
                item.PropertyChanged -= ChildWhiteboardPropertyChangedHandler;
			}
		}

        /// <summary>
        /// Nested whiteboard controls forward their ActiveDescendant and SelectedDescendants
        /// changes as this content's events. Any other container forwards only ActiveItem changes,
        /// as ActiveDescendantChanged. Property names are matched as literal strings, so renamed
        /// properties would stop being forwarded.
        /// </summary>
        private void ChildWhiteboardPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            var childWhiteboard = sender as IWhiteboardControl;
            if (childWhiteboard != null)
            {
                if (e.PropertyName == "ActiveDescendant")
                    ActiveDescendantChanged();
                if (e.PropertyName == "SelectedDescendants")
                    SelectedDescendantsChanged();
            }
            else if (e.PropertyName == "ActiveItem")
            {
                ActiveDescendantChanged();
            }
        }

        /// <summary>
        /// Walks into the active item. A plain item is returned itself. A container that is not a
        /// whiteboard control returns its own ActiveItem, or itself if that is null. A nested
        /// whiteboard recurses through its ActiveDescendant. Example: when nested whiteboard W is
        /// active and its active child is text T, W.ActiveDescendant is returned, which is T or
        /// something deeper, and W is returned only when that is null.
        /// </summary>
        public IWhiteboardItem ActiveDescendant
        {
            get
            {
                if (ActiveItem == null) return null;

                var container = ActiveItem as IWhiteboardItemContainer;
                if(container == null) return ActiveItem;

                var whiteboardContainer = ActiveItem as IWhiteboardControl;
                if (whiteboardContainer == null)
                {
                    return container.ActiveItem ?? ActiveItem;
                }
                return whiteboardContainer.ActiveDescendant ?? ActiveItem;
            }
        }

        /// <summary>
        /// Only a nested whiteboard control supplies deeper selections. For any other active item
        /// this returns this level's selection, which activation has just cleared.
        /// </summary>
        public IList<IWhiteboardItem> SelectedDescendants
        {
            get
            {
                if (ActiveItem == null) return SelectedItems.ToList();

                var whiteboardContainer = ActiveItem as IWhiteboardControl;
                if (whiteboardContainer == null) return SelectedItems.ToList();
                return whiteboardContainer.SelectedDescendants;
            }
        }


        /// <summary>
        /// Collection of whiteboard items on this content
        /// </summary>
        public WhiteboardItemsCollection WhiteboardItems
        {
            get { return _model.WhiteboardItems; }
        }

        public ObservableRangeCollection<IWorksheetPageBreak> PageBreaks
        {
            get { return _model.PageBreaks; }
        }

        public Size GridCellSize
        {
            get { return _worksheetGrid.GridCellSize; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// This is a convenience routine to allow client code to decide whether the intended "add" operation is valid or not
        /// If possible, prefer to simply attempt the "Add" operation and let the control take responsibility for the result.
        /// Direct use of this function to guard an "Add" operation circumvents the usual behavior for an invalid insertion point. 
        /// </summary>
        public bool CanAddItems
        {
            get { return true; }
        }

        public INotifyCollectionRangeChanged<IWhiteboardItem> SelectedItems
        {
            get { return _selectedItems; }
        }

        public Point GetItemLocation(IWhiteboardItem item)
        {
            // The location comes from the model in worksheet coordinates. GetItemRect below
            // instead asks the item manager for the item's rectangle.
            return _model.GetItemWorksheetLocation(item);
        }

        public Rect GetItemRect(IWhiteboardItem item)
        {
            return WorksheetItemManager.GetItemRect(item);
        }

        public Point GetItemLocation(IWorksheetPageBreak pageBreak)
        {
            return _model.GetItemWorksheetLocation(pageBreak);
        }

        public void SetItemLocation(IWorksheetPageBreak pageBreak, Point location)
        {
            _model.SetItemWorksheetLocation(pageBreak, location);
        }

        /// <summary>
        /// If the item's right edge would pass the grid width, the grid is widened first, so the
        /// snap sees the new area. Items ignored for horizontal movement skip that step and are
        /// pinned to x = 0 after snapping downward. Example: grid width 600, target x 550, render
        /// width 100 gives a new grid width of 650 and NonprintableSpaceWidthIncrease(650), then
        /// the snap.
        /// </summary>
        public Point CalculateItemWorksheetLocation(IWhiteboardItem item, Point worksheetLocation, GridRestriction restriction)
        {
            var contentSize = WorksheetItemManager.GetRenderSize(item);

            if (worksheetLocation.X + contentSize.Width > _worksheetGrid.GridArea.Width &&
                !WorksheetItemManager.GetIgnoreForHorizontalMovementAndWidth(item))
                UpdateWorksheetGridForNonprintableSpace(worksheetLocation.X + contentSize.Width);

            worksheetLocation = _worksheetGrid.GetNearestIntersectionPointDisregardingBounds(worksheetLocation, restriction,
                Direction.Down);
            if (WorksheetItemManager.GetIgnoreForHorizontalMovementAndWidth(item))
                worksheetLocation = new Point(0, worksheetLocation.Y);
            return worksheetLocation;
        }

        public void SetItemLocation(IWhiteboardItem item, Point worksheetLocation)
        {
            // Items the manager flags to assert on location snap with Bounded, and all others with
            // Adjust. MoveItemsCommand sets and clears this flag around each call.
            var restriction = WorksheetItemManager.GetShouldAssertOnLocation(item) ? GridRestriction.Bounded : GridRestriction.Adjust;
            _model.SetItemWorksheetLocation(item, CalculateItemWorksheetLocation(item, worksheetLocation, restriction));
        }

        public Point GetItemGridPosition(IWhiteboardItem item)
        {
            throw new NotImplementedException();
        }

        public void ActivateWhiteboard(bool isActive)
        {
        }

        public void SetInsertionPointWhenLoaded(Point insertionPoint)
        {
            throw new NotImplementedException();
        }


        public void SetItemGridPosition(IWhiteboardItem item, Point location)
        {
            throw new NotImplementedException();
        }

        public void AddItem(IWhiteboardItem item)
        {
            throw new NotImplementedException();
        }

        public void AddItems(Dictionary<IWhiteboardItem, Point> addItemsAtLocation)
        {
            // Goes through AddItemsCommand and the command buffer instead of adding directly. A
            // null or empty dictionary makes the command's Do return false without adding
            // anything.
            var command = new AddItemsCommand(this, addItemsAtLocation);
            command.Execute();
        }

        public void RemoveItem(IWhiteboardItem item)
        {
            // Removes directly through the model with no undo command. The collection handler
            // still unselects the item and closes its OLE and spell-check regions.
            _model.RemoveItem(item);
        }

        public bool IsTabNavigatable
        {
            get { throw new NotImplementedException(); }
        }

        public void TabInto(FocusNavigationDirection dir)
        {
            throw new NotImplementedException();
        }

        public void AddItemAtLocation(IWhiteboardItem item, Point location, bool forceAlignment = false)
        {
            // Unlike CalculateItemWorksheetLocation, this snaps only when forceAlignment is set
            // and then uses both Right and Down. The width check that follows applies to every
            // item, and only afterwards are ignored-width items pinned to x = 0. Example: (37,12)
            // without forceAlignment is stored unchanged unless 37 plus the item's width passes
            // the grid width.
            var restriction = 
                WorksheetItemManager.GetShouldAssertOnLocation(item) ? GridRestriction.Bounded : GridRestriction.Adjust;

            if (forceAlignment)
                // some code paths realign to grid, some don't
                location = _worksheetGrid.GetNearestIntersectionPointDisregardingBounds(location, restriction, Direction.Right, Direction.Down);

            var contentSize = WorksheetItemManager.GetRenderSize(item);
            if (location.X + contentSize.Width > _worksheetGrid.GridArea.Width)
                UpdateWorksheetGridForNonprintableSpace(location.X + contentSize.Width);
            
            if (WorksheetItemManager.GetIgnoreForHorizontalMovementAndWidth(item))
                location = new Point(0, location.Y);

            _model.AddItemAtLocation(item, location);
        }

        public void AddPageBreakAtLocation(IWorksheetPageBreak pageBreak, Point location, bool forceAlignment = false)
        {
            // The page break is stored at the given location without snapping or widening the
            // grid.
            _model.AddItemAtLocation(pageBreak, location);
        }

        public void CommitItem(IWhiteboardItem item)
        {
            _model.CommitItem(item);
        }

        public void CommitActiveItem()
        {
            // Does nothing when no item is active. Otherwise the model decides whether a commit is
            // needed.
            if (ActiveItem == null) return;

            _model.CommitItemIfNeeded(ActiveItem);
        }

        /// <summary>
        /// Four cases. Clicking the active item selects it; that fills the empty selection, so the
        /// handler clears ActiveItem and activation turns into selection. Clicking a selected item
        /// unselects it and re-activates it if the selection is now empty. With includeActiveItem
        /// set, the active item and the clicked item are selected together. Otherwise the clicked
        /// item is added.
        /// </summary>
        public void ToggleItemSelection(IWhiteboardItem item, bool includeActiveItem)
        {
            if (ActiveItem == item)
            {
                SelectItem(item);
                return;
            }

            if (SelectedItems.Contains(item))
            {
                UnSelectItem(item);
                if (SelectedItems.Count() == 0)
                    item.Activate(true);
            }
            else if (includeActiveItem && ActiveItem != null)
            {
                SelectItems(new[] { ActiveItem, item });
            }
            else
            {
                SelectItem(item);
            }
        }

        /// <summary>
        /// Selects a run of items in collection order. The anchor is the active item, or else the
        /// first item in selection order. Example with items [a,b,c,d,e]: b active and e clicked
        /// selects b,c,d,e; d active and a clicked selects d,c,b,a; nothing active or selected and
        /// c clicked selects a,b,c.
        /// </summary>
        public void SelectContiguous(IWhiteboardItem item)
        {
            if (item == ActiveItem)
            {
                SelectItem(ActiveItem);
                return;
            }

            var desiredIdx = WhiteboardItems.IndexOf(item);
            var itemsToSelect = new List<IWhiteboardItem>();

            // no active item, nothing selected. Select everything up to and including desired item
            if (ActiveItem == null && SelectedItems.IsEmpty())
            {
                Valbeza.EnumerableExtensions.UpTo(0, desiredIdx, i => itemsToSelect.Add(WhiteboardItems[i]));
            }
            else
            {
                var actIdx = WhiteboardItems.IndexOf(ActiveItem ?? SelectedItems.First());
                if (actIdx < desiredIdx)
                {
                    Valbeza.EnumerableExtensions.UpTo(actIdx, desiredIdx, i => itemsToSelect.Add(WhiteboardItems[i]));
                }
                else
                {
                    Valbeza.EnumerableExtensions.DownTo(actIdx, desiredIdx, i => itemsToSelect.Add(WhiteboardItems[i]));
                }
            }

            // The selection is cleared before the range is added, so the add fills an empty
            // selection and the handler also clears any active item.
            ClearSelection();
            SelectItems(itemsToSelect);
        }

        public void SelectAllItems()
        {
            // Already-selected and unselectable items are filtered out by SelectItems, so this
            // adds only the rest.
            SelectItems(WhiteboardItems);
        }

        public void ClearSelection()
        {
            // The guard avoids raising a change notification when the selection is already empty.
            if (_selectedItems.Count() > 0)
                _selectedItems.Clear();
        }

        /// <summary>
        /// Removing items that are already selected keeps AddRange from duplicating them. It also
        /// lets HandleSelectedItemsChanged compare counts: equal counts mean the selection was
        /// empty before the add. If no item is selectable, nothing is added and no notification
        /// fires.
        /// </summary>
        public void SelectItems(IEnumerable<IWhiteboardItem> itemsToSelect)
        {
            if (_selectedItems.Any())
                itemsToSelect = itemsToSelect.Where(item => !SelectedItems.Contains(item)).ToList();
            var selectable = itemsToSelect.Where(item => item.GetCanSelect());
            if (selectable.Any())
                _selectedItems.AddRange(selectable);
        }

        public void UnSelectItems(IEnumerable<IWhiteboardItem> itemsToRemove)
        {
            // When nothing is selected, the call returns without touching the collection.
            if (_selectedItems.Any())
                _selectedItems.RemoveRange(itemsToRemove);
        }

        public void SelectItem(IWhiteboardItem item)
        {
            SelectItems(new[] { item });
        }

        public void UnSelectItem(IWhiteboardItem item)
        {
            UnSelectItems(new[] { item });
        }

        public bool CopySelection()
        {
            // Returns the delegate's result. CutSelection deletes only when this is true.
            return _copyWhiteboardItems != null && _copyWhiteboardItems(SelectedItems);
        }

        public void CutSelection()
        {
            if (CopySelection())
                DeleteSelection();
        }

        public void PasteItems(IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation)
        {
            var command = new PasteItemsCommand(this, pasteItemsAtLocation);
            command.Execute();
        }

        /// <summary>
        /// The insertion point is saved only while nothing is active or selected. The selection is
        /// always copied. The deepest active descendant is saved rather than the top-level active
        /// item, so restoring can reach back into a nested whiteboard.
        /// </summary>
        public void SaveVisualState()
        {
            if (ActiveItem == null && SelectedItems.Count() == 0)
                _savedInsertionPoint = InsertionPoint;
            else
                _savedInsertionPoint = null;
            _savedSelectionList = SelectedItems.ToList();
            _savedActiveItem = ActiveDescendant;
        }

        /// <summary>
        /// Restores in priority order: saved insertion point, then saved active item, then saved
        /// selection. The setter suppresses InsertionPointSet when the snapped point is unchanged
        /// and nothing is active, so the event is raised explicitly afterward to make sure
        /// listeners hear it.
        /// </summary>
        public void RestoreVisualState()
        {
            if (_savedInsertionPoint.HasValue)
            {
                InsertionPoint = _savedInsertionPoint.Value;
                InsertionPointSet();
            }
            else
            {
                if (_savedActiveItem != null)
                    _savedActiveItem.Activate(true);
                else
                {
                    if(_savedSelectionList != null)
                        SelectItems(_savedSelectionList);
                }                
            }
        }

        public void ClearVisualState()
        {
            // The active item is cleared first, so it is deactivated and committed before the
            // selection is emptied.
            ActiveItem = null;
            ClearSelection();
        }

        public void SaveResizeInformation()
        {
            throw new NotImplementedException();
        }

        public void RestoreResizeInformation()
        {
            throw new NotImplementedException();
        }

        public Point InsertionPointForResize
        {
            get { throw new NotImplementedException(); }
        }

        public bool ForbidGrowingMovementRight
        {
            set { throw new NotImplementedException(); }
        }

        public Vector? NavigateInto(Direction direction, Point point)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Called only from the leaf-item branch of GetNavigationStartLocation. The custom delegate
        /// is used only when it exists and the item is an ICustomSplitItem.
        /// </summary>
        private Size GetItemRenderSize(IWhiteboardItem item)
        {
            Size size;

            if (item is ICustomSplitItem && _customSplitItemRenderSizeDelegate != null)
            {
                size = _customSplitItemRenderSizeDelegate(item as ICustomSplitItem);
            }
            else
            {
                size = WorksheetItemManager.GetRenderSize(item);
            }
            return size;
        }

        /// <summary>
        /// With nothing active, navigation starts at the insertion point. A nested whiteboard
        /// supplies its own start point, which is pushed to the child's edge on the axis of travel
        /// and then shifted by the child's worksheet location. Example: child at (100,200), size
        /// 300x150, child start (40,60), Down gives (40,150), then (140,350). A leaf item starts at
        /// its location, plus its vertical alignment offset for Up, its width for Right, or its
        /// offset plus height for Down. Left keeps the bare location.
        /// </summary>
        public Point GetNavigationStartLocation(Direction direction)
        {
            var navLocation = InsertionPoint;
            var activeItem = ActiveItem;
            if (activeItem != null)
            {
                var childContentContainer = activeItem as IWhiteboardControl;
                if (childContentContainer != null)
                {
                    var itemLocation = GetItemLocation(activeItem);
                    navLocation = childContentContainer.GetNavigationStartLocation(direction);
                    var itemSize = WorksheetItemManager.GetRenderSize(childContentContainer);
                    switch (direction)
                    {
                        case Direction.Up:
                            navLocation = new Point(navLocation.X, 0);
                            break;
                        case Direction.Left:
                            navLocation = new Point(0, navLocation.Y);
                            break;
                        case Direction.Down:
                            navLocation = new Point(navLocation.X, itemSize.Height);
                            break;
                        case Direction.Right:
                            navLocation = new Point(itemSize.Width, navLocation.Y);
                            break;
                    }
                    navLocation = new TranslateTransform(itemLocation.X, itemLocation.Y).Transform(navLocation);
                }
                else
                {
                    var itemLocation = GetItemLocation(activeItem);
                    var size = GetItemRenderSize(activeItem);
                    navLocation = itemLocation;
                    switch (direction)
                    {
                        case Direction.Up:
                            navLocation.Offset(0, activeItem.VerticalAlignmentOffset);
                            break;
                        case Direction.Right:
                            navLocation.Offset(size.Width, 0);
                            break;
                        case Direction.Down:
                            navLocation.Offset(0, activeItem.VerticalAlignmentOffset + size.Height);
                            break;
                    }
                }
            }
            return navLocation;
        }
        #endregion

        #region Events
        public event Action<IWhiteboardControl, Rect> RequestScrollTo;
        public event Action<IWhiteboardControl, Size, Size> ChildTriggeredResize;
        public event Action<IWhiteboardControl> RequestMaximumSize;
        #endregion

        public void SetCopyWhiteboardItemsDelegate(Func<IEnumerable<IWhiteboardItem>, bool> copyWhiteboardItems)
        {
            // Copying depends on this delegate. Without it, copy and cut report failure.
            _copyWhiteboardItems = copyWhiteboardItems;
        }

        public event Action Activated;

        public void UpdateSizeLimits(Size maximumSize)
        {
            throw new NotImplementedException();
        }

        public void InsertVerticalSpace(object sender, ExecutedRoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        public void DeleteVerticalSpaceAbove(object sender, ExecutedRoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        public void DeleteVerticalSpaceBelow(object sender, ExecutedRoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        public void GridCellSizeChangedHandler(Size oldSize, Size newSize)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IWhiteboardItem> RecursivelyEnumerateDescendantItemssBypassWhiteboard()
        {
            var recursable = new Type[] { };
            return WhiteboardViewModel.RecursivelyEnumerateDescendantsIgnoringTypes(WhiteboardItems, recursable);
        }

        public bool CanSeparateOverlappedItems(Dimension dimension)
        {
            throw new NotImplementedException();
        }

        public void SeparateOverlappedItems(Dimension dimension)
        {
            throw new NotImplementedException();
        }

        public Point GetDescendantInsertionPoint()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The setter replaces the grid area with one at the origin that has this width and keeps
        /// the current height. This also drops any earlier widening into nonprintable space.
        /// </summary>
        public double ContentAreaWidth
        {
            private get { return _contentAreaWidth; }
            set
            {
                _contentAreaWidth = value;
                _worksheetGrid.GridArea = new Rect(new Size(ContentAreaWidth, _worksheetGrid.GridArea.Height));
            }
        }


        /// <summary>
        /// Each item's location is turned into grid units with the old cell size, and the grid
        /// converts those back to device-independent units. SetItemLocation then snaps the result.
        /// Example: old cells 20x20 and an item at (60,40) give grid coordinates (3,2). The loop
        /// runs over a copied list of the model's items.
        /// </summary>
        public void UpdateItemLocationsAfterGridSizeChanged(Size oldGridCellSize)
        {
            var allItems = _model.WhiteboardItems.ToList();
            foreach (var item in allItems)
            {
                var itemLocation = GetItemLocation(item);
                var itemGridLocation = new Point(itemLocation.X/oldGridCellSize.Width, itemLocation.Y/oldGridCellSize.Height);
                SetItemLocation(item, _worksheetGrid.ConvertGridCoordinatesToDips(itemGridLocation));
            }
        }

        public bool HandleDelete()
        {
            // Returns true only when a selection existed and was deleted, which tells the caller
            // the key press was handled.
            if (SelectedItems.Count() > 0)
            {
                DeleteSelection();
                return true;
            }
            return false;
        }

        private void DeleteSelection()
        {
            // Deletion always goes through the undoable command, which records locations before
            // removing anything.
            var command = new DeleteSelectedItemsCommand(this, "Delete selected items");
            command.Execute();
        }

        public void MoveItemsBy(IEnumerable<IWhiteboardItem> items, Vector offset)
        {
            throw new NotImplementedException("The move command from the worksheet view model should be reviewed and placed here. For now this method cannot be used.");
        }

        /// <summary>
        /// Finds the start point, steps to the next grid intersection in that direction and stops
        /// if the point is out of range. Any selection also stops the move, through the assertion.
        /// A collapsed area under the point is stepped past by one more intersection. A nested
        /// whiteboard is entered with the point translated into its local space. A leaf item
        /// supplies its own offset. Open space moves the caret there. Example: caret (40,60) moving
        /// Right on 20-wide cells to an empty spot goes to (60,60).
        /// </summary>
        public void HandleDirectionalMove(Direction direction)
        {
            var navigationSeedPoint = GetNavigationStartLocation(direction);
            var navigationPoint = _worksheetGrid.GetNearestIntersectionInDirection(navigationSeedPoint, direction);

            if (!CanMoveToInsertionPoint(navigationPoint))
                return;

            if (Valbeza.DebugTools.DevAssert(SelectedItems.Count() == 0).Failed)
                return;

            var item = GetItemAtLocation(navigationPoint);
            var cont = item as ICollapsibleAreaControl;
            if (cont != null && cont.IsCollapsed)
            {
                Valbeza.DebugTools.FailAssertion();
                navigationPoint = _worksheetGrid.GetNearestIntersectionInDirection(navigationPoint, direction);
                InsertionPoint = navigationPoint;
            }
            else if (item != null)
            {
                var container = item as IWhiteboardControl;
                if (container != null)
                {
                    var loc = GetItemLocation(item);
                    // The point is made relative to the child's top-left corner, because
                    // NavigateInto expects child coordinates. Its offset is added back to the
                    // worksheet point.
                    var offset = new TranslateTransform(-loc.X, -loc.Y).Transform(navigationPoint);

                    var off = container.NavigateInto(direction, offset);
                    if (off != null)
                    {
                        // When width bounding is on, an offset that would put the caret past
                        // ContentAreaWidth is dropped, and the caret stays where it was.
                        if (!BoundDirectionalMoveByContentWidth || (navigationPoint + off.Value).X <= ContentAreaWidth)
                        {
                            InsertionPoint = navigationPoint + off.Value;
                        }
                    }
                }
                else
                {
                    var off = item.NavigateIntoItem(direction);
                    if(off.HasValue)
                        InsertionPoint = navigationPoint + off.Value;
                }
            }
            else
            {
                InsertionPoint = navigationPoint;
            }
        }

        /// <summary>
        /// When true, directional moves past ContentAreaWidth are refused and SetInsertionPoint no
        /// longer widens the grid.
        /// </summary>
        public bool BoundDirectionalMoveByContentWidth { private get; set; }
        
        public StaticMathFormat MathFormat { get; set; }
        public IDictionary<IdLabels, ExtendedFont> LabeledIdFormat { get; set; }
        /// <summary>
        /// Only grows the grid. A width at or below the current grid width changes nothing and
        /// raises no event.
        /// </summary>
        public void SetWidthWithNonprintableSpace(double newWidth)
        {
            if (newWidth > _worksheetGrid.GridArea.Width)
                UpdateWorksheetGridForNonprintableSpace(newWidth);
        }

        public IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending)
        {
            return WorksheetItemManager.SortItemsByLocation(items, descending);
        }

        /// <summary>
        /// Targets are snapped with Adjust first, and that snap can widen the grid even if the move
        /// is refused. The move is accepted only if three checks pass. First, there is at least one
        /// item, and every item that is not a collapsible area actually changes location. Second,
        /// the top edge of the highest moved item does not fall inside the span of any collapsible
        /// area that is not moving. Third, when requested, every target is a valid insertion point.
        /// Example: an area spanning 100 to 300 that is not moving rejects a new top edge of 150.
        /// </summary>
        public bool CheckPotentialMove(Dictionary<IWhiteboardItem, Point> itemsAtNewLocationsRaw, bool preventRestrictedItemLocations)
        {
            var itemsAtNewLocations =
                itemsAtNewLocationsRaw.ToDictionary(pair => pair.Key, pair => CalculateItemWorksheetLocation(pair.Key, pair.Value, GridRestriction.Adjust));

            Func<IWhiteboardItem, Point, bool> movesToALocation = (item, loc) => loc != GetItemLocation(item);


            var moves = itemsAtNewLocations.Count > 0 && itemsAtNewLocations.All(item => item.Key is ICollapsibleAreaControl || movesToALocation(item.Key, item.Value));
            if (moves)
            {
                Func<IWhiteboardItem, double> getItemTop =
                    item => itemsAtNewLocations[item].Y + item.VerticalAlignmentOffset;
                var itemsTopEdge = itemsAtNewLocations.Min(item => getItemTop(item.Key));

                moves =
                    !WhiteboardItems.Except(itemsAtNewLocations.Keys)
                        .Where(item => item is ICollapsibleAreaControl)
                        .Where(
                            item =>
                                itemsTopEdge.IsBetween(WorksheetItemManager.GetItemRect(item).Top,
                                    WorksheetItemManager.GetItemRect(item).Bottom, true)).Any();
            }

            if (moves && preventRestrictedItemLocations)
            {
                moves = itemsAtNewLocations.Values.All(IsValidInsertionPoint);
            }

            return moves;
        }

        public bool HasRegionsWithConverterAnnotations
        {
            get { return this.HasRegionsWithConverterAnnotations(); }
        }

        public IEnumerable<UIElement> RegionsWithConverterAnnotations
        {
            get { return this.RegionsWithConverterAnnotations(); }
        }


        /// <summary>
        /// Only Add and Remove are acted on. Move is ignored, and any other action, such as Replace
        /// or Reset, raises a debug assertion and is otherwise skipped.
        /// </summary>
        private void HandleItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    ItemsAdded(args.NewItems.OfType<IWhiteboardItem>().ToList());
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    ItemsRemoved(args.OldItems.OfType<IWhiteboardItem>().ToList());
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;

                default:
                    Valbeza.DebugTools.FailAssertion("Unsupported action: {0}", args.Action);
                    break;
            }
        }

        /// <summary>
        /// Removed items leave the selection so it never holds items that are no longer in the
        /// worksheet. OLE regions among them are closed, and spell checking is turned off for text
        /// regions.
        /// </summary>
        private void ItemsRemoved(IList<IWhiteboardItem> items)
        {
            UnSelectItems(items);

            items.GetRegionsOfType<IOleBaseObjectControl>().Each(ole => ole.CloseOle());
            items.GetRegionsOfType<ISpellCheckRegion>().Each(text => text.DisableSpellCheck());
        }

        private void ItemsAdded(IEnumerable<IWhiteboardItem> items)
        {
        }

        private void HandleSelectedItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // The counts are equal only when the selection was empty before this add. Later
            // additions to an existing selection leave ActiveItem untouched.
            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add &&
                SelectedItems.Count() == args.NewItems.Count)
            {
                // when Items become selected that means that the ActiveItem is unselected and needs to be set to null.
                ActiveItem = null;
            }
        }

        public void HandleItemGotFocus(IWhiteboardItem item)
        {
            // Focus makes the item active. The setter then commits the previous item and clears
            // the selection.
            ActiveItem = item;
        }

        private bool CanMoveToInsertionPoint(Point insertionPoint)
        {
            // With a selection present, any point passes this test, although HandleDirectionalMove
            // then stops on its own assertion. Otherwise both coordinates must be non-negative,
            // and when width bounding is on, x must also be at most ContentAreaWidth.
            var retVal = SelectedItems.Count() > 0 ||
                (insertionPoint.X.IsGreaterThanOrEqual(0.0) && insertionPoint.Y.IsGreaterThanOrEqual(0.0));
            if (!BoundDirectionalMoveByContentWidth)
                return retVal;
            return retVal && insertionPoint.X.IsLessThanOrEqual(ContentAreaWidth);
        }

        public IWhiteboardItem GetItemAtLocation(Point location)
        {
            // Hit-tests each item's rectangle, which starts at its location shifted down by its
            // vertical alignment offset and has the manager's render size. If rectangles overlap,
            // the first match in collection order wins.
            return
                WhiteboardItems.FirstOrDefault(
                    item =>
                    {
                        var pt = GetItemLocation(item);
                        pt.Offset(0, item.VerticalAlignmentOffset);
                        var size = WorksheetItemManager.GetRenderSize(item);
                        return new Rect(pt, size).ContainsAccountingForMeasurementError(location);
                    });
        }

        public bool IsValidInsertionPoint(Point point)
        {
            // Valid means non-negative on both axes and outside every restricted area of the grid.
            return point.X.IsGreaterThanOrEqual(0.0) && point.Y.IsGreaterThanOrEqual(0.0) && !_worksheetGrid.IsWithinRestrictedArea(point);
        }

        private void UpdateWorksheetGridForNonprintableSpace(double newWidth)
        {
            // Keeps the origin at (0,0) and the current height. The event receives the new total
            // width, not the amount added.
            _worksheetGrid.GridArea = new Rect(0, 0, newWidth, _worksheetGrid.GridArea.Height);
            NonprintableSpaceWidthIncrease(newWidth);
        }

        /// <summary>
        /// Clears the selection and the active item, disposes the items that are IDisposable
        /// and removes all items from the collection.
        /// </summary>
        public void Dispose()
        {
            // Each disposal's failure is collected instead of thrown, so every disposable item is
            // attempted. A single assertion at the end reports all the messages.
            StringBuilder sb = new StringBuilder();
            ClearSelection();
            // The field is cleared directly, bypassing the setter, so teardown does no
            // deactivation or commit and raises no ActiveItemChanged.
            if (_activeItem != null)
            {
                UnhookActiveItem(_activeItem);
                _activeItem = null;
            }
            // The disposable items are copied first, so disposing one does not disturb the
            // enumeration before RemoveAll empties the collection.
            foreach (var item in WhiteboardItems.OfType<IDisposable>().ToList())
            {
                try
                {
                    item.Dispose();
                }
                catch (Exception e)
                {
                    sb.AppendFormat("Exception when disposing item {0}) : {1}\n", item.GetType().Name, e.Message);
                }
            }
            WhiteboardItems.RemoveAll();

            Valbeza.DebugTools.DevAssert(sb.Length == 0, sb.ToString());
        }

        private void SetInsertionPoint(Point insertionPoint, bool forceSet, GridRestriction restriction)
        {
            // A point at or past the grid's width widens the grid by one extra cell beyond the
            // point, unless width bounding is on. Example: grid 600 wide, cells 20 wide, x = 610
            // gives a new width of 630.
            if (insertionPoint.X >= _worksheetGrid.GridArea.Width && !BoundDirectionalMoveByContentWidth)
            {
                // Increasing number of horizontal grid lines to make room for nonprintable grid space.
                UpdateWorksheetGridForNonprintableSpace(insertionPoint.X + _worksheetGrid.GridCellSize.Width);
            }

            var point = _worksheetGrid.GetNearestIntersectionPointDisregardingBounds(insertionPoint, restriction, Direction.Down);

            // Without forceSet, an unchanged point is ignored only while nothing is active or
            // selected. If something is active or selected, the same point still raises
            // InsertionPointSet.
            if (!forceSet)
            {
                if (_insertionPoint == point && ActiveOrSelectedItems.FirstOrDefault() == null)
                {
                    return;
                }
            }

            _insertionPoint = point;
			InsertionPointSet();
        }

        public StaticMathFormat TargetMathFormat
        {
            get { return MathFormat; }
        }

        public IDictionary<IdLabels, ExtendedFont> TargetLabeledIdFormat
        {
            get { return LabeledIdFormat; }
        }

        private void FireActivated()
        {
            // Activated has no default handler, unlike the other events. The commands call this at
            // the start of Undo and Redo.
            if (Activated != null)
                Activated();
        }

        public ISnapToPixelHelper SnappingHelper
        {
	        get { return null; }
        }

        /// <summary>
        /// Base class for the undoable commands. It holds the content as the interface and casts to
        /// this class only for internal members such as FireActivated and SetInsertionPoint.
        /// Execute hands the command to the shared command buffer.
        /// </summary>
        internal abstract class WorksheetContentCommand : IUndoableCommand
        {
            protected readonly IWorksheetContent _worksheetContent;

            protected WorksheetControlContent WorksheetContent
            {
                get { return _worksheetContent as WorksheetControlContent; }
            }

            public abstract bool Do();
            public abstract void Undo();
            public abstract void Redo();

            protected WorksheetContentCommand(IWorksheetContent worksheetContent, string name)
            {
                Name = name;
                _worksheetContent = worksheetContent;
            }

            public string Name { get; private set; }

            public bool Execute()
            {
                return CommandBuffer.Execute(this);
            }
        }

        internal class DeleteSelectedItemsCommand : WorksheetContentCommand
        {
            private readonly IDictionary<IWhiteboardItem, Point> _selectedItemsWithLocations = new Dictionary<IWhiteboardItem, Point>();
            private Point _topMostItemLocation;

            public DeleteSelectedItemsCommand(IWorksheetContent worksheetContent, string name)
                : base(worksheetContent, name)
            {
                // Starts at Count so any real index is smaller. The topmost item is the one with
                // the lowest collection index, not the smallest Y. Example: selected items at
                // indices 5 and 2 make index 2's location the new caret position. With an empty
                // selection, the location stays (0,0).
                var topMostItemIndex = _worksheetContent.WhiteboardItems.Count;
                _worksheetContent.SelectedItems.Each(item =>
                {
                    var location = _worksheetContent.GetItemLocation(item);
                    _selectedItemsWithLocations.Add(item, location);
                    var itemIndex = _worksheetContent.WhiteboardItems.IndexOf(item);
                    if (topMostItemIndex > itemIndex)
                    {
                        topMostItemIndex = itemIndex;
                        _topMostItemLocation = location;
                    }
                });
            }

            public override bool Do()
            {
                // All selected items are removed, and then the caret moves to the former location
                // of the topmost item.
                WpfUtils.DoWork(() =>
                {
                    _worksheetContent.WhiteboardItems.RemoveRange(_selectedItemsWithLocations.Keys);
                    _worksheetContent.InsertionPoint = _topMostItemLocation;
                });
                return true;
            }

            /// <summary>
            /// Each item is re-added at its recorded location, without forced alignment, and
            /// committed. The whole set is then reselected. The code waits until items have loaded
            /// before measuring the last one, so its full render size is known when it is brought
            /// into view.
            /// </summary>
            public override void Undo()
            {
                Valbeza.DebugTools.LogData("DeleteSelectedItemsCommand.Undo: Enter");
                WorksheetContent.FireActivated();

                WpfUtils.DoWork(() =>
                {
                    Valbeza.DebugTools.LogData("DeleteSelectedItemsCommand.Undo: Start adding (and committing) items");
                    _selectedItemsWithLocations.Each(item =>
                    {
                        _worksheetContent.AddItemAtLocation(item.Key, item.Value);
                        _worksheetContent.CommitItem(item.Key);
                    });
                    Valbeza.DebugTools.LogData("DeleteSelectedItemsCommand.Undo: Finish adding, start selecting items");
                    WorksheetContent.SelectItems(_selectedItemsWithLocations.Keys);
                    WorksheetViewModel.ItemManager.BlockUntilLoaded();
                    var item = _selectedItemsWithLocations.Keys.LastOrDefault();
                    if (item != null)
                    {
                        var size = WorksheetViewModel.ItemManager.GetRenderSize(item);
                        WorksheetViewModel.ItemManager.BringIntoView(item, new Rect(new Point(), size));
                    }
                }
                );
                Valbeza.DebugTools.LogData("DeleteSelectedItemsCommand.Undo: Finish selecting items and exit");
            }

            public override void Redo()
            {
                WorksheetContent.FireActivated();
                this.Do();
            }
        }

        internal class MoveItemsCommand : WorksheetContentCommand
        {
            private IWhiteboardItem _activeItem;
            private readonly Dictionary<IWhiteboardItem, Point> _itemsAtOldLocations = new Dictionary<IWhiteboardItem, Point>();
            private readonly Dictionary<IWhiteboardItem, Point> _itemsAtNewLocations = new Dictionary<IWhiteboardItem, Point>();
            private readonly List<IWhiteboardItem> _savedSelectedItems = new List<IWhiteboardItem>();
            private bool _assertOnRestrictedItemLocations = true;

            public MoveItemsCommand(IWorksheetContent content, Vector offset, IEnumerable<IWhiteboardItem> itemsToMove)
                : base(content, "Move worksheet items")
            {
                // Items are ordered by the direction of travel: descending when moving down, or
                // moving purely right. The offset-limiting loop and the recorded locations below
                // both follow this order.
                itemsToMove = _worksheetContent.SortItemsByLocation(itemsToMove, (offset.Y > 0 || (offset.Y == 0 && offset.X > 0)));

                _savedSelectedItems.AddRange(_worksheetContent.SelectedItems);

                // Page-wide items are skipped here but still moved below. For each other item, the
                // code works out how far it can actually move after snapping. If the requested
                // offset is more than one cell beyond that on either axis, the shorter offset
                // replaces it for all later items. Example: requested (0,200), cells 20 high, and
                // an item that can only move (0,100): 200 > 100+20, so the offset becomes (0,100).
                itemsToMove.Where(item => !(item is IPageWideSizable))
                    .Each(item =>
                    {
                        var currentLoc = _worksheetContent.GetItemLocation(item);
                        var targetLoc = offset + currentLoc;
                        var newLoc =
                                    _worksheetContent.CalculateItemWorksheetLocation(item, targetLoc, GridRestriction.Adjust) -
                                    currentLoc;

                        if (Math.Abs(offset.X) > Math.Abs(newLoc.X) + _worksheetContent.GridCellSize.Width ||
                            Math.Abs(offset.Y) > Math.Abs(newLoc.Y) + _worksheetContent.GridCellSize.Height)
                        {
                            offset = newLoc;
                        }
                    });

                foreach (var item in itemsToMove)
                {
                    var itemLocation = _worksheetContent.GetItemLocation(item);
                    _itemsAtOldLocations.Add(item, itemLocation);
                    _itemsAtNewLocations.Add(item, offset + itemLocation);
                }
            }

            public MoveItemsCommand(IWorksheetContent content, IDictionary<IWhiteboardItem, Vector> itemsToMove)
                : base(content, "Move worksheet items")
            {
                // Per-item vectors are allowed, but only the first entry's vector sets the sort
                // direction.
                IEnumerable<IWhiteboardItem> orderedItems = itemsToMove.Keys;
                if (itemsToMove.Count > 0)
                {
                    // We assume all moves in this command are going in the same direction. So use the first.
                    var offset = itemsToMove.ElementAt(0).Value;
                    // We need to calculate the new locations for items in order, from the bottom.
                    orderedItems = _worksheetContent.SortItemsByLocation(orderedItems, (offset.Y > 0 || (offset.Y == 0 && offset.X > 0)));
                }
                // A fresh dictionary is filled in sorted order, and that order drives the old and
                // new locations recorded below.
                IDictionary<IWhiteboardItem, Vector> sortedItemsToMove = new Dictionary<IWhiteboardItem, Vector>();
                orderedItems.Each(item => sortedItemsToMove.Add(item, itemsToMove[item]));

                _savedSelectedItems.AddRange(_worksheetContent.SelectedItems);

                foreach (var item in sortedItemsToMove)
                {
                    var itemLocation = _worksheetContent.GetItemLocation(item.Key);
                    _itemsAtOldLocations.Add(item.Key, itemLocation);
                    _itemsAtNewLocations.Add(item.Key, item.Value + itemLocation);
                }
            }

            /// <summary>
            /// Defaults to true. Do passes it to CheckPotentialMove to reject restricted targets,
            /// and each item is flagged with it during placement so SetItemLocation picks Bounded
            /// or Adjust.
            /// </summary>
            public bool AssertOnRestrictedItemLocations
            {
                get { return _assertOnRestrictedItemLocations; }
                set { _assertOnRestrictedItemLocations = value; }
            }

            /// <summary>
            /// A failed check returns false without changing anything. After the move, items that
            /// dropped out of the selection are reselected and still-selected ones are reported to
            /// the manager again. The earlier active item is re-activated if it moved and can
            /// activate. The result is true only if some item actually ended up away from its
            /// recorded old location.
            /// </summary>
            public override bool Do()
            {
                if (!_worksheetContent.CheckPotentialMove(_itemsAtNewLocations, AssertOnRestrictedItemLocations))
                {
                    return false;
                }
                _activeItem = _worksheetContent.ActiveItem;
                MoveItemsToPositions(_itemsAtNewLocations);

                var itemsToSelect = new List<IWhiteboardItem>();
                _savedSelectedItems.Each(
                    item =>
                    {
                        if (!_worksheetContent.SelectedItems.Contains(item))
                        {
                            itemsToSelect.Add(item);
                        }
                        else
                        {
                            WorksheetViewModel.ItemManager.SelectItem(item);
                        }
                    });
                _worksheetContent.SelectItems(itemsToSelect);
                if (_activeItem != null)
                {
                    if (WorksheetViewModel.ItemManager.GetCanActivate(_activeItem) && _itemsAtNewLocations.ContainsKey(_activeItem))
                        _activeItem.Activate(true);
                }
                return _itemsAtOldLocations.Keys.Any(item => _worksheetContent.GetItemLocation(item) != _itemsAtOldLocations[item]);
            }

            /// <summary>
            /// Items return in the reverse of the order Do used. The earlier active item is
            /// restored only if it is not already active.
            /// </summary>
            public override void Undo()
            {
                WorksheetContent.FireActivated();

                var reversedItemsAtOldLocations = new Dictionary<IWhiteboardItem, Point>();
                _itemsAtOldLocations.Reverse().Each(item => reversedItemsAtOldLocations.Add(item.Key, item.Value));
                MoveItemsToPositions(reversedItemsAtOldLocations);

                if (_activeItem != null && _activeItem != WorksheetContent.ActiveItem)
                {
                    _activeItem.Activate(true);
                    WorksheetContent.ActiveItem = _activeItem;
                }
            }

            public override void Redo()
            {
                WorksheetContent.FireActivated();
                this.Do();
            }

            /// <summary>
            /// The location flag is set before each placement and cleared right after, so it
            /// affects only this command's placements. The code waits for loading once, after all
            /// items have moved.
            /// </summary>
            private void MoveItemsToPositions(Dictionary<IWhiteboardItem, Point> itemsWithLocations)
            {
                itemsWithLocations.Each(item =>
                {
                    var newLocation = item.Value;
                    var resizable = item.Key;
                    WorksheetViewModel.ItemManager.SetShouldAssertOnLocation(resizable, AssertOnRestrictedItemLocations);
                    _worksheetContent.SetItemLocation(resizable, newLocation);
                    WorksheetViewModel.ItemManager.ClearShouldAssertOnLocation(resizable);
                });
                WorksheetViewModel.ItemManager.BlockUntilLoaded();
            }
        }

        internal class AddItemsCommand : WorksheetContentCommand
        {
            private readonly Dictionary<IWhiteboardItem, Point> _itemsAtLocations = new Dictionary<IWhiteboardItem, Point>();

            public AddItemsCommand(IWorksheetContent content, Dictionary<IWhiteboardItem, Point> itemsAtLocations)
                : base(content, "Add worksheet items")
            {
                // This replaces the field's initial dictionary with the caller's, which may be
                // null. Do checks for null.
                _itemsAtLocations = itemsAtLocations;
            }

            public override bool Do()
            {
                if (_itemsAtLocations == null || _itemsAtLocations.Count == 0)
                    return false;

                _itemsAtLocations.Each(kv => _worksheetContent.AddItemAtLocation(kv.Key, kv.Value));
                return true;
            }

            public override void Undo()
            {
                WorksheetContent.FireActivated();

                // Removing through the collection triggers ItemsRemoved, so undone items also
                // leave the selection and close their OLE regions.
                _itemsAtLocations.Keys.Each(item => _worksheetContent.WhiteboardItems.Remove(item));
            }

            public override void Redo()
            {
                WorksheetContent.FireActivated();
                this.Do();
            }
        }

        internal class PasteItemsCommand : WorksheetContentCommand
        {
            private readonly IDictionary<IWhiteboardItem, Point> _itemsAtLocation;
            private readonly IWhiteboardItem _itemToActivate;
            private readonly Point _savedInsertionPoint;

            public PasteItemsCommand(IWorksheetContent content, IDictionary<IWhiteboardItem, Point> itemsAtLocations)
                : base(content, "Paste worksheet items")
            {
                _itemsAtLocation = itemsAtLocations;
                // The insertion point and the first item the manager already reports as activated
                // are captured when the command is built. Redo therefore reuses them.
                _savedInsertionPoint = _worksheetContent.InsertionPoint;
                _itemToActivate = _itemsAtLocation.Keys.FirstOrDefault(item => WorksheetViewModel.ItemManager.IsItemActivated(item));
            }

            public override bool Do()
            {
                if (_itemsAtLocation == null || _itemsAtLocation.Count == 0)
                    return false;

                // Items are added, the code waits for them to load, and they are then committed
                // through the outer class's model. Afterwards one already-activated item is
                // re-activated, or else all pasted items are selected.
                _itemsAtLocation.Each(kv => _worksheetContent.AddItemAtLocation(kv.Key, kv.Value));
                WorksheetViewModel.ItemManager.BlockUntilLoaded();
                _itemsAtLocation.Keys.Each(item => WorksheetContent._model.CommitItem(item));

                _worksheetContent.ClearSelection();
                if (_itemToActivate != null)
                {
                    _itemToActivate.Activate(true);
                }
                else
                {
                    _worksheetContent.SelectItems(_itemsAtLocation.Keys);
                }
                return true;
            }

            public override void Undo()
            {
                WorksheetContent.FireActivated();

                _itemsAtLocation.Keys.Each(item => _worksheetContent.WhiteboardItems.Remove(item));
                // forceSet makes sure InsertionPointSet fires even if the restored point equals
                // the current one. Bounded snapping is used here instead of the Unbounded used by
                // the public setter.
                WorksheetContent.SetInsertionPoint(_savedInsertionPoint, true, GridRestriction.Bounded);
            }

            public override void Redo()
            {
                WorksheetContent.FireActivated();
                Do();
            }
        }

        internal class ResizeItemCommand : WorksheetContentCommand
        {
            private readonly Size _oldSize;
            private readonly Size _newSize;
            private readonly IWhiteboardItem _resizedItem;
            private readonly DragMode _dragMode;
            private IResizeData _oldData;

            public ResizeItemCommand(IWorksheetContent worksheetContent, IWhiteboardItem item, Size oldSize, Size newSize, DragMode dragMode)
                : base(worksheetContent, "WorksheetResizeItem")
            {
                _oldSize = oldSize;
                _newSize = newSize;
                _resizedItem = item;
                _dragMode = dragMode;
            }
			
            /// <summary>
            /// The first run is the only one that asks a data-store item to record its resize data.
            /// Later redos use that stored data to adjust the new size instead.
            /// </summary>
            public override bool Do()
            {
                DoRedo(true);
                return true;
            }

            /// <summary>
            /// Data-store items restore their own saved state. Other items get their old size back
            /// through the manager with the original drag mode.
            /// </summary>
            public override void Undo()
            {
                WorksheetContent.FireActivated();

                var item = _resizedItem as IResizableElementWithDataStore;
                if (item != null)
                {
                    item.RestoreResizeData(_oldData);
                }
                else
                {
                    WorksheetViewModel.ItemManager.SetSize(_resizedItem, _oldSize, _dragMode);
                }
            }

            public override void Redo()
            {
                WorksheetContent.FireActivated();
                DoRedo(false);
            }

            /// <summary>
            /// doAction is true only for Do. The size given to SetSize is the requested one, or for
            /// data-store items on redo, the size adjusted from the stored data.
            /// </summary>
            private void DoRedo(bool doAction)
            {
                var item = _resizedItem as IResizableElementWithDataStore;
                var newSize = _newSize;
                if (item != null)
                {
                    if (doAction)
                    {
                        _oldData = item.StoreResizeData(_oldSize, _newSize);
                    }
                    else
                    {
                        newSize = item.CoerceNewSize(_newSize, _oldData);
                    }
                }
                WorksheetViewModel.ItemManager.SetSize(_resizedItem, newSize, _dragMode);
            }
        }

        /// <summary>
        /// Do and Undo are inherited unchanged, DragMode.None is always passed to the manager, and
        /// Redo is overridden to do nothing.
        /// </summary>
        internal class ResizeItemCommandWithSizeEffects : ResizeItemCommand, IUndoableCommandWithSideEffects
        {
            public ResizeItemCommandWithSizeEffects(IWorksheetContent content, IWhiteboardItem item, Size oldSize, Size newSize)
                : base(content, item, oldSize, newSize, DragMode.None)
            { }

            public override void Redo()
            {
                // Do nothing. Commands with side effects are not able to redo because the side effects may mean
                // that the commands to redo have already run, or may now conflict with this command's execution.
            }
        }
    }
}
