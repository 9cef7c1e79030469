/*
 * Keeps the state behind a whiteboard control and sends item reads and writes through one shared
 * item manager and the board's model. Items enter and leave through the model's collection, whose
 * RangeChanged event wires or unwires per-item handlers; those handlers feed back into focus,
 * removal and resizing. ResizeAndNotify derives a minimum from all item rects, grows the content
 * to hold the changed items, caps it at the maximum size and raises ChildCausedResize when the
 * size differs. Selection, the active item and the crosshair interlock: an item becoming active
 * hides the crosshair, and deactivating the board clears the active item. SaveState and
 * RestoreSavedState snapshot item locations and the content size so a child-caused resize can be
 * rolled back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Undo;
using Valbeza.Wpf;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// The state of a whiteboard: its items (held by the model), their locations, the selection,
    /// the active item, the insertion point (crosshair) on the alignment grid, and the content size
    /// that grows to hold the items. Every change a user makes goes through an undoable command.
    /// Locations are in dips from the board's top-left corner.
    /// </summary>
    public partial class WhiteboardViewModel : ViewModelBase, IWhiteboardViewModel
    {
        /// <summary>The one item manager every whiteboard reads and writes item state through.</summary>
        public static readonly IWhiteboardItemManager WhiteboardItemMgr = new WhiteboardItemManager();

        /// <summary>
        /// Holds the items and their locations; WhiteboardItems and every add, remove and move call
        /// go to it, the copy constructor clones it and OnDispose disposes it.
        /// </summary>
        protected readonly IWhiteboardModel _whiteboardModel;
        /// <summary>
        /// Its GridArea is kept in step with the content and maximum sizes by UpdateGridArea.
        /// </summary>
        protected IAlignmentGrid _alignmentGrid;
        /// <summary>
        /// SetInsertionPoint keeps this on a grid intersection, but the constructors and
        /// HandleGridCellSizeChanged assign it directly without snapping.
        /// </summary>
        protected Point _insertionPoint;

        /// <summary>
        /// Holds only items of this board that allow selection; selections inside a nested active
        /// board are reached through SelectedDescendants instead.
        /// </summary>
        readonly ObservableRangeCollection<IWhiteboardItem> _selectedItems = new ObservableRangeCollection<IWhiteboardItem>();
        /// <summary>
        /// Maps each DependencyObject item to the delegate HookupSizeChanged returned, so
        /// HandleItemRemoved can unhook that same delegate; other items never get an entry.
        /// </summary>
        readonly Dictionary<IWhiteboardItem, WhiteboardItemSizeChangedEventHandler> _sizeHandlers =
            new Dictionary<IWhiteboardItem, WhiteboardItemSizeChangedEventHandler>();

        /// <summary>
        /// The active item may also be in _selectedItems; ActiveOrSelectedItems avoids listing it
        /// twice.
        /// </summary>
        IWhiteboardItem _activeItem;
        bool _isCrosshairVisible;
        bool _isFocused;
        double _contentWidth;
        double _contentHeight;
        Size _minimumSize;
        /// <summary>
        /// Infinite by default, so the board may grow without limit and UpdateGridArea makes the
        /// grid area infinite until UpdateSizeLimits or MaximumSize sets a bound.
        /// </summary>
        Size _maximumSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
        /// <summary>
        /// Null when nothing is saved, in which case RestoreSavedState does nothing.
        /// </summary>
        Dictionary<IWhiteboardItem, Point> _savedState;
        Size? _savedContentSize;
        /// <summary>
        /// Captured by SaveResizeInformation and put back by RestoreResizeInformation.
        /// </summary>
        Point _insertionPointForResize;

        #region Constructors

        /// <summary>
        /// Builds a new AlignmentGrid from the optional cell size and chains to the private
        /// constructor, which wires every item already in the model.
        /// </summary>
        public WhiteboardViewModel(IWhiteboardModel model, bool handleUserInput = true, Size? gridCellSize = null)
            : this(model, new AlignmentGrid(gridCellSize), handleUserInput)
        {
        }

        /// <summary>
        /// A caller-supplied grid; user input is always handled on this path.
        /// </summary>
        public WhiteboardViewModel(IWhiteboardModel model, IAlignmentGrid grid) : this(model, grid, true)
        {
        }

        WhiteboardViewModel(IWhiteboardModel model, IAlignmentGrid grid, bool handleUserInput)
        {
            _whiteboardModel = model;
            _alignmentGrid = grid;
            HandleUserInput = handleUserInput;
            // DefaultInsertionPoint reads the grid's cell size, so the grid must be assigned
            // first; a 24x16 cell gives (24,16), one cell in from the top-left corner.
            _insertionPoint = DefaultInsertionPoint;
            // Runs last because UpdateGridArea and the item handlers read the model, the grid and
            // the size fields set above.
            Initialize();
        }

        /// <summary>
        /// Copy constructor for Clone: the copy gets a clone of the model (with clones of the items
        /// at the same locations), a grid of the same cell size and the same content size.
        /// </summary>
        protected WhiteboardViewModel(WhiteboardViewModel original)
        {
            _whiteboardModel = (IWhiteboardModel)original._whiteboardModel.Clone();
            // A new grid rather than the original's, so disposing either board in OnDispose leaves
            // the other's grid intact.
            _alignmentGrid = new AlignmentGrid(original._alignmentGrid.GridCellSize);
            HandleUserInput = original.HandleUserInput;
            _insertionPoint = original._insertionPoint;
            // The sizes are copied into the fields without going through SetContentWidth, so no
            // change notification fires; Initialize then brings the grid area in line with them.
            _contentWidth = original._contentWidth;
            _contentHeight = original._contentHeight;
            _minimumSize = original._minimumSize;
            _maximumSize = original._maximumSize;
            // Items stay unwired here, so focus, remove requests and size changes of the copy's
            // items go unheard until PostClone is called.
            Initialize(false);
        }

        /// <summary>
        /// The items a copy starts with are wired by PostClone, once every constructor has run: the
        /// item handlers of a subclass read state that its own constructor sets.
        /// </summary>
        void Initialize(bool wireItems = true)
        {
            // Runs before anything else so the grid area reflects the current content and maximum
            // sizes.
            UpdateGridArea();
            // Subscribing covers items added later; the line below wires the ones already present.
            WhiteboardItems.RangeChanged += HandleItemsCollectionChanged;
            if (wireItems)
                WhiteboardItems.ToList().Each(HandleItemAdded);
            SetupCommandBindings();
        }

        /// <summary>Completes a copy made by the copy constructor: wires the items it started with.</summary>
        protected virtual void PostClone()
        {
            // Same snapshot as in Initialize; calling this twice would subscribe the handlers
            // twice.
            WhiteboardItems.ToList().Each(HandleItemAdded);
        }

        #endregion

        #region Items

        /// <summary>
        /// A live view of the model's collection, not a copy.
        /// </summary>
        public WhiteboardItemsCollection WhiteboardItems => _whiteboardModel.WhiteboardItems;

        public IWhiteboardModel Model => _whiteboardModel;

        void HandleItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Remove and Replace touch the wiring; any other action just raises Changed
            // below.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e.NewItems.OfType<IWhiteboardItem>().Each(HandleItemAdded);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.OfType<IWhiteboardItem>().Each(HandleItemRemoved);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Old items are unwired before new ones are wired, so an item replaced by
                    // itself ends up subscribed exactly once.
                    e.OldItems.OfType<IWhiteboardItem>().Each(HandleItemRemoved);
                    e.NewItems.OfType<IWhiteboardItem>().Each(HandleItemAdded);
                    break;
            }
            FireChanged();
        }

        /// <summary>
        /// Wires a new item: size changes resize the board, focus makes it the active item and a
        /// remove request (an emptied region) takes it off the board.
        /// </summary>
        protected virtual void HandleItemAdded(IWhiteboardItem item)
        {
            item.OnGotFocusEvent += HandleChildItemGotFocus;
            item.RequestRemove += HandleChildRequestRemove;
            // Only DependencyObject items get a size hook, so only their size changes resize the
            // board.
            if (item is DependencyObject)
                _sizeHandlers[item] = WhiteboardItemMgr.HookupSizeChanged(item, HandleChildSizeChanged);
        }

        protected virtual void HandleItemRemoved(IWhiteboardItem item)
        {
            item.OnGotFocusEvent -= HandleChildItemGotFocus;
            item.RequestRemove -= HandleChildRequestRemove;
            // Items that were never hooked have no entry and are skipped.
            if (_sizeHandlers.TryGetValue(item, out var handler))
            {
                WhiteboardItemMgr.UnhookSizeChanged(item, handler);
                _sizeHandlers.Remove(item);
            }
            // The manager's deselection runs before the list removal, mirroring the order in
            // SelectedItemsAddNew.
            if (_selectedItems.Contains(item))
            {
                if (item is DependencyObject)
                    WhiteboardItemMgr.DeselectItem(item);
                _selectedItems.Remove(item);
            }
            // Cleared on the field rather than through ActiveItem, so the removed item is not
            // deactivated and the crosshair is left as it is.
            if (ReferenceEquals(_activeItem, item))
            {
                _activeItem = null;
                OnPropertyChanged(nameof(ActiveItem));
                OnPropertyChanged(nameof(ActiveDescendant));
            }
        }

        void HandleChildRequestRemove(IWhiteboardItem item, Direction direction)
        {
            // A request from an item that has already left this board is ignored.
            if (!WhiteboardItems.Contains(item))
                return;
            // Read before the command runs so the spot the item occupied can become the insertion
            // point afterwards.
            var location = GetItemLocation(item);
            // The command receives the item together with its location.
            GetRemoveItemsCommand("Remove Region", new Dictionary<IWhiteboardItem, Point> { { item, location } }).Execute();
            // The setter snaps to the grid, so the crosshair appears at the intersection nearest
            // the removed item's top-left corner.
            InsertionPoint = location;
            IsCrosshairVisible = true;
        }

        public void AddItemAndActivate(IWhiteboardItem item)
        {
            // The ActiveItem setter then hides the crosshair, which sat where the item was placed.
            AddItemAtLocation(item, InsertionPoint);
            ActiveItem = item;
        }

        public void RemoveWhiteboardItem(IWhiteboardItem item)
        {
            _whiteboardModel.RemoveItem(item);
            // Content does not shrink here: ResizeAndNotify starts from the current ContentSize,
            // so only MinimumSize drops after a removal.
            ResizeAndNotify(WhiteboardItems, ContentSize);
        }

        public virtual void AddItemAtLocation(IWhiteboardItem item, Point location)
        {
            _whiteboardModel.AddItemAtLocation(item, location);
            // Only the new item drives growth; the minimum is still recomputed from all items.
            ResizeAndNotify(new[] { item }, ContentSize);
        }

        public void AddItems(Dictionary<IWhiteboardItem, Point> addItemsAtLocation)
        {
            // Every item is placed first, then a single resize covers them all.
            addItemsAtLocation.Each(pair => _whiteboardModel.AddItemAtLocation(pair.Key, pair.Value));
            ResizeAndNotify(addItemsAtLocation.Keys, ContentSize);
        }

        /// <summary>
        /// Locations come from the shared manager, not from the model.
        /// </summary>
        public virtual Point GetItemLocation(IWhiteboardItem item) => WhiteboardItemMgr.GetItemLocation(item);

        public virtual void SetItemLocation(IWhiteboardItem item, Point location)
        {
            _whiteboardModel.SetItemLocation(item, location);
            // Every move raises Changed, including each one made by HandleGridCellSizeChanged and
            // RestoreSavedState.
            FireChanged();
        }

        public void SetItemLocationToNearestGridIntersection(IWhiteboardItem item, Point location)
        {
            // The snapped point is passed on as the location in dips.
            SetItemLocation(item, Grid.GetNearestIntersectionPoint(location));
        }

        public void SetItemGridPosition(IWhiteboardItem item, Point location)
        {
            // The input is in grid coordinates and is converted to dips before the move.
            SetItemLocation(item, Grid.ConvertGridCoordinatesToDips(location));
        }

        public Point GetItemGridPosition(IWhiteboardItem item) => Grid.ConvertDipsToGridCoordinates(GetItemLocation(item));

        public Size GetItemDesiredSize(IWhiteboardItem item) => WhiteboardItemMgr.GetDesiredSize(item);

        public void SetItemSize(IWhiteboardItem item, Size size, DragMode dragMode = DragMode.None)
        {
            // Neither a resize nor Changed is raised here.
            WhiteboardItemMgr.SetSize(item, size, dragMode);
        }

        public virtual Rect GetItemRect(IWhiteboardItem item) => WhiteboardItemMgr.GetItemRect(item);

        public double GetItemTop(IWhiteboardItem item) => GetItemRect(item).Top;

        public double GetItemBottom(IWhiteboardItem item) => GetItemRect(item).Bottom;

        public double GetItemRightEdge(IWhiteboardItem item) => GetItemRect(item).Right;

        /// <summary>The lowest bottom edge of the items (0 for none).</summary>
        protected double GetLowestItemEdge(IEnumerable<IWhiteboardItem> items) =>
            items.Select(GetItemBottom).Where(bottom => bottom.IsValid()).DefaultIfEmpty(0).Max();

        /// <summary>The rightmost right edge of the items (0 for none).</summary>
        protected double GetRightMostItemEdge(IEnumerable<IWhiteboardItem> items) =>
            items.Select(GetItemRightEdge).Where(right => right.IsValid()).DefaultIfEmpty(0).Max();

        public bool GetItemIgnoreForHorizontalMovementAndWidth(IWhiteboardItem item) =>
            WhiteboardItemMgr.GetIgnoreForHorizontalMovementAndWidth(item);

        public bool GetItemIsInPasting(IWhiteboardItem item) => WhiteboardItemMgr.GetItemIsInPasting(item);

        /// <summary>
        /// Sorts through the manager; SelectContiguous relies on this order.
        /// </summary>
        public virtual IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending) =>
            WhiteboardItemMgr.SortItemsByLocation(items, descending);

        /// <summary>
        /// The topmost item under the point (the last one in the collection order wins where rects
        /// overlap), or null.
        /// </summary>
        protected virtual IWhiteboardItem GetChildItemFromLocation(Point point)
        {
            // Reverse walks from last to first, so a later item wins where rects overlap; the rect
            // test allows for measurement error.
            return WhiteboardItems.Reverse().FirstOrDefault(item => GetItemRect(item).ContainsAccountingForMeasurementError(point));
        }

        /// <summary>
        /// Checks that the locations are valid: inside the board, or below/right of it when the
        /// board may grow there.
        /// </summary>
        public virtual bool IsValidLocation(IWhiteboardItem item, IDictionary<IWhiteboardItem, Point> newLocations, bool allowGrowthDownOrRight)
        {
            // A location in newLocations wins, so a caller can check a proposed multi-item move
            // while items not being moved keep their current location.
            if (!newLocations.TryGetValue(item, out var location))
                location = GetItemLocation(item);
            // Negative coordinates are refused even when growth is allowed.
            if (location.X.IsLessThan(0) || location.Y.IsLessThan(0))
                return false;
            // With growth allowed, any non-negative location passes.
            if (allowGrowthDownOrRight)
                return true;
            var size = WhiteboardItemMgr.GetRenderSize(item);
            // The bound is the larger of content and maximum: with content 500 wide and a maximum
            // of 400, an item at X 350 that is 100 wide ends at 450 and passes.
            return (location.X + size.Width).IsLessThanOrEqual(Math.Max(ContentWidth, MaximumWidth))
                && (location.Y + size.Height).IsLessThanOrEqual(Math.Max(ContentHeight, MaximumHeight));
        }

        /// <summary>
        /// All descendants of the items, walking into nested whiteboards instead of returning them;
        /// a container whose type is listed is returned as an item and not walked into.
        /// </summary>
        public static IEnumerable<IWhiteboardItem> RecursivelyEnumerateDescendantsIgnoringTypes(IEnumerable<IWhiteboardItem> items, params Type[] typesNotToWalkInto)
        {
            foreach (var item in items)
            {
                // IsInstanceOfType makes listed types exclude their subclasses too; a container of
                // an unlisted type with no items yields nothing, not itself.
                if (item is IWhiteboardItemContainer container
                    && !typesNotToWalkInto.Any(type => type.IsInstanceOfType(item)))
                {
                    // Lazily yields each nested item; the recursion goes as deep as the boards are
                    // nested.
                    foreach (var descendant in RecursivelyEnumerateDescendantsIgnoringTypes(container.WhiteboardItems, typesNotToWalkInto))
                        yield return descendant;
                }
                else
                {
                    yield return item;
                }
            }
        }

        public virtual IEnumerable<IWhiteboardItem> RecursivelyEnumerateDescendantItemssBypassWhiteboard()
        {
            // With no excluded types every container is flattened and none is returned itself.
            return RecursivelyEnumerateDescendantsIgnoringTypes(WhiteboardItems, new Type[0]);
        }

        #endregion

        #region Active item and selection

        /// <summary>
        /// Events start with an empty delegate so they can be invoked without a null check, as
        /// Activated() is.
        /// </summary>
        public event Action Activated = delegate { };

        public event Action<IWhiteboardItem> RequestActivatePartContainingChild = delegate { };

        public virtual IWhiteboardItem ActiveItem
        {
            get => _activeItem;
            set
            {
                // Reference equality: assigning the same item again raises no notifications.
                if (ReferenceEquals(_activeItem, value))
                    return;
                var old = _activeItem;
                // The field changes before the old item is deactivated and the new one activated.
                _activeItem = value;
                // Only an old item that is still on this board and is a DependencyObject is
                // deactivated.
                if (old != null && old is DependencyObject && WhiteboardItems.Contains(old))
                    WhiteboardItemMgr.DeactivateItem(old);
                if (value != null)
                {
                    // The crosshair is hidden whenever an item becomes active; setting null leaves
                    // it as it is.
                    IsCrosshairVisible = false;
                    ActivateItem(value);
                }
                OnPropertyChanged(nameof(ActiveItem));
                OnPropertyChanged(nameof(ActiveDescendant));
                // Notified because SelectedDescendants includes the active nested board's
                // selection.
                OnPropertyChanged(nameof(SelectedDescendants));
            }
        }

        /// <summary>Marks the item active through the item manager.</summary>
        protected virtual void ActivateItem(IWhiteboardItem item)
        {
            // Other items are only stored as active.
            if (item is DependencyObject)
                WhiteboardItemMgr.ActivateItem(item);
        }

        /// <summary>
        /// The deepest active item: the active item of the active nested board, else the active
        /// item itself.
        /// </summary>
        public IWhiteboardItem ActiveDescendant =>
            (_activeItem as IWhiteboardControl)?.ActiveDescendant ?? _activeItem;

        /// <summary>
        /// Builds a new list on each read: this board's selection followed by the active nested
        /// board's, recursively.
        /// </summary>
        public IList<IWhiteboardItem> SelectedDescendants
        {
            get
            {
                var list = _selectedItems.ToList();
                if (_activeItem is IWhiteboardControl nested)
                    list.AddRange(nested.SelectedDescendants);
                return list;
            }
        }

        /// <summary>
        /// Read-only to callers in practice; changes go through the select and unselect methods so
        /// the manager stays in step.
        /// </summary>
        public INotifyCollectionRangeChanged<IWhiteboardItem> SelectedItems => _selectedItems;

        protected bool HasSelectedItems => _selectedItems.Count > 0;

        /// <summary>
        /// The active item is appended only when it is not already selected, so it never appears
        /// twice; with no active item this is a copy of the selection.
        /// </summary>
        public IEnumerable<IWhiteboardItem> ActiveOrSelectedItems =>
            _activeItem == null || _selectedItems.Contains(_activeItem)
                ? _selectedItems.ToList()
                : _selectedItems.Concat(new[] { _activeItem }).ToList();

        /// <summary>
        /// Write-only: true clears the active item and selects all items, false deselects them all.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                if (value) SelectAllItems();
                else ClearSelectedItems();
            }
        }

        protected virtual void SelectedItemsAddNew(IEnumerable<IWhiteboardItem> items)
        {
            // Skips items already selected and items whose GetCanSelect is false.
            var newItems = items.Where(item => !_selectedItems.Contains(item) && item.GetCanSelect()).ToList();
            // Nothing new means no notification.
            if (newItems.Count == 0)
                return;
            newItems.Where(item => item is DependencyObject).Each(WhiteboardItemMgr.SelectItem);
            _selectedItems.AddRange(newItems);
            OnPropertyChanged(nameof(SelectedDescendants));
        }

        public void SelectItems(IEnumerable<IWhiteboardItem> itemsToSelect)
        {
            // Items not on this board are dropped.
            SelectedItemsAddNew(itemsToSelect.Where(WhiteboardItems.Contains).ToList());
        }

        public void UnSelectItems(IEnumerable<IWhiteboardItem> itemsToDeselect)
        {
            // Only items currently selected are processed.
            var items = itemsToDeselect.Where(_selectedItems.Contains).ToList();
            if (items.Count == 0)
                return;
            items.Where(item => item is DependencyObject).Each(WhiteboardItemMgr.DeselectItem);
            _selectedItems.RemoveRange(items);
            OnPropertyChanged(nameof(SelectedDescendants));
        }

        public void SelectItem(IWhiteboardItem item) => SelectItems(new[] { item });

        public void UnSelectItem(IWhiteboardItem item) => UnSelectItems(new[] { item });

        public void SelectAllItems()
        {
            // Cleared first so the formerly active item ends up selected instead of active.
            ActiveItem = null;
            SelectItems(WhiteboardItems.ToList());
        }

        /// <summary>
        /// A copy, because UnSelectItems removes from _selectedItems while working.
        /// </summary>
        public void ClearSelectedItems() => UnSelectItems(_selectedItems.ToList());

        /// <summary>
        /// Flips the item's selection; with includeActiveItem the active item is selected with it
        /// and stops being the active item.
        /// </summary>
        public void ToggleItemSelection(IWhiteboardItem item, bool includeActiveItem)
        {
            // With A active and B clicked, A stops being active and joins the selection, then B's
            // selection flips; with B itself active, nothing changes here.
            if (includeActiveItem && _activeItem != null && !ReferenceEquals(_activeItem, item))
            {
                var active = _activeItem;
                ActiveItem = null;
                SelectItem(active);
            }
            if (_selectedItems.Contains(item))
                UnSelectItem(item);
            else
                SelectItem(item);
        }

        /// <summary>
        /// Selects every item between the first selected (or active) item and the given item in
        /// position order.
        /// </summary>
        public void SelectContiguous(IWhiteboardItem item)
        {
            // The anchor is the earliest-added selected item, not the first in position, falling
            // back to the active item.
            var anchor = _selectedItems.FirstOrDefault() ?? _activeItem;
            if (anchor == null)
            {
                SelectItem(item);
                return;
            }
            // Ascending position order.
            var ordered = SortItemsByLocation(WhiteboardItems, false).ToList();
            int from = ordered.IndexOf(anchor), to = ordered.IndexOf(item);
            // Nothing happens when either item is not on this board.
            if (from < 0 || to < 0)
                return;
            ActiveItem = null;
            // The range is inclusive of both ends: from 5 and to 2 gives Skip(2).Take(4), items 2
            // to 5; the existing selection is kept, since SelectItems only adds.
            SelectItems(ordered.Skip(Math.Min(from, to)).Take(Math.Abs(to - from) + 1).ToList());
        }

        /// <summary>Selects the items whose rect intersects the band (board coordinates).</summary>
        public void SelectRegionsInBounds(Rect rect)
        {
            // Rects that merely touch the band's edge do not count.
            SelectItems(WhiteboardItems.Where(item => GetItemRect(item).IntersectsWithNonZeroArea(rect)).ToList());
        }

        /// <summary>
        /// Rubber-band selection: a band too small to be a drag selects nothing; otherwise the
        /// previous selection and active item give way to the items in the band.
        /// </summary>
        public void TrySelectRegionsInBounds(Rect rect, WhiteboardControl wbc)
        {
            // A band this small, such as a plain click, leaves the active item and the selection
            // untouched.
            if (!WpfUtils.IsSignificantMouseMove(rect.TopLeft, rect.BottomRight))
                return;
            // The active item and the old selection are cleared before the band's items are
            // selected.
            ActiveItem = null;
            ClearSelectedItems();
            SelectRegionsInBounds(rect);
            // The crosshair stays visible when the band caught nothing.
            if (HasSelectedItems)
                IsCrosshairVisible = false;
        }

        protected virtual void HandleChildItemGotFocus(IWhiteboardItem item)
        {
            // Focus from an item that is not on this board is ignored.
            if (!WhiteboardItems.Contains(item))
                return;
            // Focusing an unselected item clears the selection; focusing a selected one keeps the
            // group and also makes it the active item.
            if (!_selectedItems.Contains(item))
                ClearSelectedItems();
            ActiveItem = item;
            Activated();
        }

        public void ActivateActiveItem()
        {
            // The item activates itself, which may reach into a nested board.
            if (_activeItem != null)
                _activeItem.Activate(true);
        }

        /// <summary>Activating shows the crosshair when no item is active; deactivating hides it.</summary>
        public void Activate(bool isActive)
        {
            // Focus is updated before the crosshair and active item change.
            IsFocused = isActive;
            if (isActive)
            {
                // The crosshair is shown only when nothing is active or selected.
                if (_activeItem == null && !HasSelectedItems)
                    IsCrosshairVisible = true;
                Activated();
            }
            else
            {
                // Deactivation clears the active item but keeps the selection.
                ActiveItem = null;
                IsCrosshairVisible = false;
            }
        }

        protected virtual void SimulateItemClickAndFireActivated(IWhiteboardItem item, Point location, int numberOfClicks)
        {
            // Like a real focus, but without the containment check or clearing the selection.
            item.SimulateMouseClick(location, numberOfClicks);
            ActiveItem = item;
            Activated();
        }

        #endregion

        #region Insertion point and grid

        public IAlignmentGrid Grid => _alignmentGrid;

        public Point InsertionPoint
        {
            get => _insertionPoint;
            set => SetInsertionPoint(value);
        }

        /// <summary>Snaps the point to the grid; points the board refuses keep the old one.</summary>
        protected virtual void SetInsertionPoint(Point insertionPoint)
        {
            // The point is snapped before validation; the default check accepts every point, and
            // an override can refuse one.
            var point = Grid.GetNearestIntersectionPoint(insertionPoint);
            if (!IsValidInsertionPoint(point))
                return;
            _insertionPoint = point;
            // GridPosition is derived from the insertion point, so it is notified too.
            OnPropertyChanged(nameof(InsertionPoint));
            OnPropertyChanged(nameof(GridPosition));
        }

        protected virtual bool IsValidInsertionPoint(Point pt) => true;

        public Point GridPosition
        {
            get => Grid.ConvertDipsToGridCoordinates(_insertionPoint);
            // Goes through the setter, so grid coordinates are snapped and validated after
            // conversion to dips.
            set => InsertionPoint = Grid.ConvertGridCoordinatesToDips(value);
        }

        public virtual Point DefaultInsertionPoint =>
            new Point(_alignmentGrid?.GridCellSize.Width ?? 0, _alignmentGrid?.GridCellSize.Height ?? 0);

        public virtual bool IsCrosshairVisible
        {
            get => _isCrosshairVisible;
            set
            {
                // An unchanged value raises no notification; the same pattern holds for IsFocused.
                if (_isCrosshairVisible == value)
                    return;
                _isCrosshairVisible = value;
                OnPropertyChanged(nameof(IsCrosshairVisible));
            }
        }

        public bool IsFocused
        {
            get => _isFocused;
            set
            {
                if (_isFocused == value)
                    return;
                _isFocused = value;
                OnPropertyChanged(nameof(IsFocused));
            }
        }

        /// <summary>The insertion point of the deepest active board.</summary>
        public Point GetDescendantInsertionPoint()
        {
            // Recurses through each active nested board to the deepest one.
            if (_activeItem is IWhiteboardControl nested)
                return nested.GetDescendantInsertionPoint();
            return InsertionPoint;
        }

        /// <summary>
        /// Rescales the grid and moves the items with it: only the top-left corners scale, the sizes
        /// stay.
        /// </summary>
        public virtual void HandleGridCellSizeChanged(Size oldSize, Size newSize)
        {
            // Example: an old cell of 20 and a new cell of 10 give sx 0.5, so an item at (40,60)
            // moves to (20,30).
            Grid.GridCellSize = newSize;
            double sx = newSize.Width / oldSize.Width, sy = newSize.Height / oldSize.Height;
            // Iterates over a copy; each SetItemLocation raises Changed.
            foreach (var item in WhiteboardItems.ToList())
            {
                var location = GetItemLocation(item);
                SetItemLocation(item, new Point(location.X * sx, location.Y * sy));
            }
            // The insertion point scales directly, without snapping or the validity check; the
            // content size is not rescaled here.
            _insertionPoint = new Point(_insertionPoint.X * sx, _insertionPoint.Y * sy);
            OnPropertyChanged(nameof(InsertionPoint));
        }

        void UpdateGridArea()
        {
            // With an infinite maximum the area is infinite; with a maximum of 400 and content of
            // 600 it is 600 wide, so the grid always covers the content.
            _alignmentGrid.GridArea = new Rect(0, 0,
                double.IsInfinity(MaximumWidth) ? double.PositiveInfinity : Math.Max(MaximumWidth, _contentWidth),
                double.IsInfinity(MaximumHeight) ? double.PositiveInfinity : Math.Max(MaximumHeight, _contentHeight));
        }

        #endregion

        #region Size

        public event Action RequestMaximumSize = delegate { };

        public event Action<Size, Size> ChildCausedResize = delegate { };

        public event EventHandler Changed = delegate { };

        /// <summary>
        /// Raised after item list changes, moves and child size changes.
        /// </summary>
        protected void FireChanged() => Changed(this, EventArgs.Empty);

        public Size ContentSize
        {
            // The setter assigns width then height, each with its own notifications, so
            // ContentSize can be notified twice.
            get => new Size(ContentWidth, ContentHeight);
            set
            {
                ContentWidth = value.Width;
                ContentHeight = value.Height;
            }
        }

        public double ContentWidth
        {
            get => _contentWidth;
            set => SetContentWidth(value);
        }

        public double ContentHeight
        {
            get => _contentHeight;
            set => SetContentHeight(value);
        }

        protected virtual void SetContentWidth(double newWidth)
        {
            // An exact comparison, unlike the tolerant comparisons used elsewhere in this class.
            if (_contentWidth.Equals(newWidth))
                return;
            _contentWidth = newWidth;
            // The grid area is updated before listeners hear of the change.
            UpdateGridArea();
            OnPropertyChanged(nameof(ContentWidth));
            OnPropertyChanged(nameof(ContentSize));
        }

        protected virtual void SetContentHeight(double newHeight)
        {
            if (_contentHeight.Equals(newHeight))
                return;
            _contentHeight = newHeight;
            UpdateGridArea();
            OnPropertyChanged(nameof(ContentHeight));
            OnPropertyChanged(nameof(ContentSize));
        }

        public Size MinimumSize
        {
            get => _minimumSize;
            // The minimum is not part of the grid area, so no UpdateGridArea call is needed.
            set
            {
                MinimumWidth = value.Width;
                MinimumHeight = value.Height;
            }
        }

        public double MinimumWidth
        {
            get => _minimumSize.Width;
            set
            {
                if (_minimumSize.Width.Equals(value)) return;
                // Size is a struct, so its field is changed in place; WPF's Size throws on
                // negative values.
                _minimumSize.Width = value;
                OnPropertyChanged(nameof(MinimumWidth));
                OnPropertyChanged(nameof(MinimumSize));
            }
        }

        public double MinimumHeight
        {
            get => _minimumSize.Height;
            set
            {
                if (_minimumSize.Height.Equals(value)) return;
                _minimumSize.Height = value;
                OnPropertyChanged(nameof(MinimumHeight));
                OnPropertyChanged(nameof(MinimumSize));
            }
        }

        public Size MaximumSize
        {
            get => _maximumSize;
            set
            {
                MaximumWidth = value.Width;
                MaximumHeight = value.Height;
            }
        }

        /// <summary>
        /// Changing the maximum also changes the grid area.
        /// </summary>
        public double MaximumWidth
        {
            get => _maximumSize.Width;
            set
            {
                if (_maximumSize.Width.Equals(value)) return;
                _maximumSize.Width = value;
                UpdateGridArea();
                OnPropertyChanged(nameof(MaximumWidth));
                OnPropertyChanged(nameof(MaximumSize));
            }
        }

        public double MaximumHeight
        {
            get => _maximumSize.Height;
            set
            {
                if (_maximumSize.Height.Equals(value)) return;
                _maximumSize.Height = value;
                UpdateGridArea();
                OnPropertyChanged(nameof(MaximumHeight));
                OnPropertyChanged(nameof(MaximumSize));
            }
        }

        /// <summary>The size the owner insists on whatever the items need.</summary>
        protected virtual Size StrictMinimumSize => new Size();

        /// <summary>The smallest size that holds every item and the strict minimum.</summary>
        protected virtual Size FindMinimumSize()
        {
            // Computed from every item, not just the ones that changed.
            return GrowToHold(StrictMinimumSize, WhiteboardItems);
        }

        /// <summary>The size grown to hold each item that has a valid rect.</summary>
        Size GrowToHold(Size size, IEnumerable<IWhiteboardItem> items)
        {
            foreach (var item in items)
            {
                var rect = GetItemRect(item);
                // Empty rects and edges that fail IsValid are skipped.
                if (rect.IsEmpty || !rect.Right.IsValid() || !rect.Bottom.IsValid())
                    continue;
                // Example: starting from (0,0), rects ending at right 120 bottom 80 and right 300
                // bottom 40 give (300,80).
                size.Width = Math.Max(size.Width, rect.Right);
                size.Height = Math.Max(size.Height, rect.Bottom);
            }
            return size;
        }

        public void FireRequestMaximumSize() => RequestMaximumSize();

        public virtual void FireChildCausedResize(Size oldSize, Size newSize) => ChildCausedResize(oldSize, newSize);

        /// <summary>
        /// Grows the content to hold the listed items (never past the maximum size) and records
        /// the new minimum; listeners hear of it only when the size changed. Returns the new size.
        /// </summary>
        public virtual Size ResizeAndNotify(IEnumerable<IWhiteboardItem> list, Size oldSize)
        {
            var minimum = FindMinimumSize();
            // MinimumSize is recorded on every call, even when the content size stays the same.
            MinimumSize = minimum;
            // Example: old (400,300), minimum (350,320), an item ending at right 500 bottom 200
            // gives (500,320) here.
            var newSize = GrowToHold(new Size(Math.Max(oldSize.Width, minimum.Width), Math.Max(oldSize.Height, minimum.Height)), list);
            // Continuing with a maximum of (450, infinity): the width caps at 450 and the height
            // stays 320; a minimum above the maximum raises the cap, so items that need more room
            // still fit.
            newSize.Width = Math.Min(newSize.Width, Math.Max(MaximumWidth, minimum.Width));
            newSize.Height = Math.Min(newSize.Height, Math.Max(MaximumHeight, minimum.Height));
            // Compared with tolerance; this is the only place ChildCausedResize is raised here.
            if (!newSize.IsEqualTo(ContentSize))
            {
                // The content size before the change, sent with ChildCausedResize.
                var before = ContentSize;
                ContentSize = newSize;
                FireChildCausedResize(before, newSize);
            }
            return ContentSize;
        }

        protected virtual void HandleChildSizeChanged(IWhiteboardItem item, Size oldSize, Size newSize)
        {
            // The indicator is updated before the board resizes.
            SetEqResizable(item);
            ResizeAndNotify(new[] { item }, ContentSize);
            FireChanged();
        }

        /// <summary>
        /// Shows the resize indicator of an item that reaches past the board's maximum width, so the
        /// user can narrow it back into the board.
        /// </summary>
        protected void SetEqResizable(IWhiteboardItem item)
        {
            if (item is DependencyObject element && WhiteboardDependencyProperties.GetUserResizable(element))
                WhiteboardDependencyProperties.SetShowResizeIndicator(element, GetItemRect(item).Right.IsGreaterThan(MaximumWidth));
        }

        public virtual void UpdateSizeLimits(Size maximumSize)
        {
            MaximumSize = maximumSize;
            // A lower maximum can shrink the content: content 800, minimum 300 and a new maximum
            // of 500 give 500.
            ResizeAndNotify(WhiteboardItems, ContentSize);
        }

        /// <summary>True when the rect lies outside the content, so a move there is refused.</summary>
        protected virtual bool BoundsOutsideContentSize(Rect rect)
        {
            // Uses the same bounds as IsValidLocation; with an infinite maximum nothing below or
            // right of the origin is outside.
            return rect.Top.IsLessThan(0) || rect.Left.IsLessThan(0)
                || rect.Bottom.IsGreaterThan(Math.Max(ContentHeight, MaximumHeight))
                || rect.Right.IsGreaterThan(Math.Max(ContentWidth, MaximumWidth));
        }

        public bool ForbidGrowingMovementRight { get; set; }

        public DragMode CurrentDragMode { get; set; }

        public bool HandleUserInput { get; }

        /// <summary>
        /// Defaults to HandleUserInput; subclasses can narrow it.
        /// </summary>
        public virtual bool CanAddItems => HandleUserInput;

        #endregion

        #region Saved state (undo of child-caused resizes)

        public virtual void SaveState()
        {
            // Items added after the save are missing from the snapshot and keep their location on
            // restore.
            _savedState = WhiteboardItems.ToDictionary(item => item, GetItemLocation);
            _savedContentSize = ContentSize;
        }

        public virtual void ClearSavedState()
        {
            _savedState = null;
            _savedContentSize = null;
        }

        public virtual void RestoreSavedState()
        {
            if (_savedState == null)
                return;
            // Items removed since the save are skipped; each restored move raises Changed.
            _savedState.Where(pair => WhiteboardItems.Contains(pair.Key)).Each(pair => SetItemLocation(pair.Key, pair.Value));
            if (_savedContentSize.HasValue)
                ContentSize = _savedContentSize.Value;
        }

        public void ClearState() => ClearSavedState();

        public void SaveResizeInformation()
        {
            // Saved alongside the item locations so both can be restored together.
            _insertionPointForResize = _insertionPoint;
            SaveState();
        }

        public void RestoreResizeInformation()
        {
            RestoreSavedState();
            // The setter snaps and validates, so a point the board now refuses leaves the current
            // one in place.
            InsertionPoint = _insertionPointForResize;
        }

        public Point InsertionPointForResize => _insertionPointForResize;

        #endregion

        #region Dispose

        protected override void OnDispose()
        {
            // Unsubscribed first so collection changes during disposal no longer reach this view
            // model.
            WhiteboardItems.RangeChanged -= HandleItemsCollectionChanged;
            // Unwires each item and drops it from the selection and active item before the grid
            // and model are disposed.
            WhiteboardItems.ToList().Each(HandleItemRemoved);
            _alignmentGrid.Dispose();
            _whiteboardModel.Dispose();
        }

        #endregion
    }
}
