using System;
using System.Collections.Generic;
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
    /// Keyboard, mouse, clipboard, find and vertical-space handling of the whiteboard view model.
    /// </summary>
    public partial class WhiteboardViewModel
    {
        public event Action<IEnumerable<IWhiteboardItem>> CopyWhiteboardItems = delegate { };

        public event Action<IEnumerable<IWhiteboardItem>> RequestBringIntoView = delegate { };

        #region Command bindings

        protected virtual void SetupCommandBindings()
        {
            CreateCommandBinding(WhiteboardCommands.SelectAllRegions, param => SelectAllItems());
            CreateCommandBinding(WhiteboardCommands.DeleteSelectedItems, param => DeleteSelectedItems(), param => HasSelectedItems);
            CreateCommandBinding(WhiteboardCommands.DeleteActiveItem, param => DeleteActiveItem(), param => _activeItem != null);
            CreateCommandBinding(WhiteboardCommands.DeleteActiveOrSelectedItems,
                param => { if (HasSelectedItems) DeleteSelectedItems(); else DeleteActiveItem(); },
                param => HasSelectedItems || _activeItem != null);
            CreateCommandBinding(WhiteboardCommands.SeparateOverlappedItemsVertically,
                param => SeparateOverlappedItems(Dimension.Height), param => CanSeparateOverlappedItems(Dimension.Height));
            CreateCommandBinding(WhiteboardCommands.SeparateOverlappedItemsHorizontally,
                param => SeparateOverlappedItems(Dimension.Width), param => CanSeparateOverlappedItems(Dimension.Width));
            CreateCommandBinding(EditingCommands.MoveDownByLine, param => DirectionalMoveHandler(Direction.Down), param => IsCrosshairVisible);
            CreateCommandBinding(EditingCommands.MoveUpByLine, param => DirectionalMoveHandler(Direction.Up), param => IsCrosshairVisible);
            CreateCommandBinding(EditingCommands.MoveLeftByCharacter, param => DirectionalMoveHandler(Direction.Left), param => IsCrosshairVisible);
            CreateCommandBinding(EditingCommands.MoveRightByCharacter, param => DirectionalMoveHandler(Direction.Right), param => IsCrosshairVisible);
            CreateCommandBinding(EditingCommands.EnterParagraphBreak, param => HandleCarriageReturn(), param => IsCrosshairVisible);
            CreateCommandBinding(ApplicationCommands.Copy, param => CopySelection(), param => HasSelectedItems);
            CreateCommandBinding(ApplicationCommands.Cut, param => CutSelection(), param => HasSelectedItems);
        }

        #endregion

        #region Keyboard navigation

        protected virtual void DirectionalMoveHandler(Direction direction)
        {
            DirectionalMoveHandler(direction, true);
        }

        /// <summary>
        /// Moves the crosshair one grid step; an item at the new spot is entered instead. With
        /// allowGrowth the board grows to take a step past its bottom or right edge.
        /// </summary>
        protected void DirectionalMoveHandler(Direction direction, bool allowGrowth)
        {
            if (!CanMove(direction))
                return;
            var start = GetNavigationStartLocation(direction);
            var next = GetNextIntersectionForMove(start, direction);
            var item = GetChildItemFromLocation(next);
            if (item != null && WhiteboardItemMgr.GetCanActivate(item))
            {
                var offset = item.NavigateIntoItem(direction);
                if (offset == null)
                {
                    ActiveItem = item;
                    return;
                }
                next += offset.Value;
            }
            if (!allowGrowth && (next.Y.IsGreaterThan(ContentHeight) || next.X.IsGreaterThan(ContentWidth)))
                return;
            ActiveItem = null;
            IsCrosshairVisible = true;
            InsertionPoint = next;
            if (allowGrowth && (next.Y.IsGreaterThan(ContentHeight) || next.X.IsGreaterThan(ContentWidth)))
                ContentSize = new Size(Math.Min(MaximumWidth, Math.Max(ContentWidth, next.X)), Math.Min(MaximumHeight, Math.Max(ContentHeight, next.Y)));
        }

        protected virtual Point GetNextIntersectionForMove(Point currentLocation, Direction direction)
        {
            return Grid.GetNextIntersection(currentLocation, direction);
        }

        /// <summary>Whether the crosshair can take a step in the direction without leaving the board.</summary>
        protected virtual bool CanMove(Direction direction)
        {
            var start = GetNavigationStartLocation(direction);
            switch (direction)
            {
                case Direction.Up:
                    return start.Y.IsGreaterThan(0);
                case Direction.Left:
                    return start.X.IsGreaterThan(0);
                case Direction.Down:
                    return Grid.GetNextIntersection(start, direction).Y.IsLessThanOrEqual(MaximumHeight);
                case Direction.Right:
                    return !ForbidGrowingMovementRight || Grid.GetNextIntersection(start, direction).X.IsLessThanOrEqual(ContentWidth);
                default:
                    return false;
            }
        }

        /// <summary>Enter on the crosshair goes down one line.</summary>
        protected virtual void HandleCarriageReturn()
        {
            DirectionalMoveHandler(Direction.Down, true);
        }

        /// <summary>
        /// Where Enter puts the crosshair: on the grid line below the active or selected items, at
        /// their left edge (one line down when there are none).
        /// </summary>
        protected Point GetInsertionPointAfterCarriageReturn()
        {
            var items = ActiveOrSelectedItems.Where(WhiteboardItems.Contains).ToList();
            if (items.Count == 0)
                return Grid.GetNextIntersection(InsertionPoint, Direction.Down);
            var below = new Point(items.Min(item => GetItemRect(item).Left), GetLowestItemEdge(items));
            return Grid.GetNearestIntersectionInDirection(below, Direction.Down);
        }

        /// <summary>
        /// The point navigation starts from: the edge of the active item facing the direction, or
        /// the insertion point.
        /// </summary>
        public Point GetNavigationStartLocation(Direction direction)
        {
            if (_activeItem == null || !WhiteboardItems.Contains(_activeItem))
                return InsertionPoint;
            var rect = GetItemRect(_activeItem);
            switch (direction)
            {
                case Direction.Up: return new Point(rect.Left, rect.Top);
                case Direction.Down: return new Point(rect.Left, rect.Bottom);
                case Direction.Left: return new Point(rect.Left, rect.Top);
                case Direction.Right: return new Point(rect.Right, rect.Top);
                default: return rect.TopLeft;
            }
        }

        /// <summary>
        /// Enters this board from outside at the point: an item there becomes active, otherwise the
        /// crosshair shows at the nearest grid point. Returns null: the navigation is handled.
        /// </summary>
        public virtual Vector? NavigateInto(Direction direction, Point point)
        {
            var entry = new Point(Math.Max(0, point.X), direction == Direction.Up ? Math.Max(0, Math.Min(point.Y, ContentHeight - Grid.GridCellSize.Height)) : Math.Max(point.Y, 0));
            var item = GetChildItemFromLocation(entry);
            if (item != null && WhiteboardItemMgr.GetCanActivate(item))
            {
                ActiveItem = item;
                item.Activate(true);
            }
            else
            {
                ActiveItem = null;
                InsertionPoint = Grid.GetNearestIntersectionInDirection(entry, direction == Direction.Up ? Direction.Up : Direction.Down);
                IsCrosshairVisible = true;
            }
            Activated();
            return null;
        }

        public virtual bool IsTabNavigatable => _activeItem == null && WhiteboardItems.Any(WhiteboardItemMgr.IsTabNavigatable);

        /// <summary>Tab order is position order; Previous runs it backwards.</summary>
        public virtual void TabInto(FocusNavigationDirection dir)
        {
            var ordered = SortItemsByLocation(WhiteboardItems, dir == FocusNavigationDirection.Previous);
            var item = GetItemsAccordingTabNavigateOrder(ordered, dir, null).FirstOrDefault(WhiteboardItemMgr.IsTabNavigatable);
            if (item == null)
            {
                Activate(true);
                return;
            }
            WhiteboardItemMgr.TabInto(item, dir);
        }

        protected virtual IEnumerable<IWhiteboardItem> GetItemsAccordingTabNavigateOrder(
            IEnumerable<IWhiteboardItem> itemsAccordingTabDirection, FocusNavigationDirection direction, IWhiteboardItem startItem)
        {
            return startItem == null
                ? itemsAccordingTabDirection
                : itemsAccordingTabDirection.Skip(itemsAccordingTabDirection.IndexOf(startItem) + 1);
        }

        /// <summary>Whether a focus move in the direction has an item to land on.</summary>
        protected virtual bool CanTraverse(FocusNavigationDirection direction) => PredictFocus(direction) != null;

        protected IWhiteboardItem PredictFocus(FocusNavigationDirection direction)
        {
            var ordered = SortItemsByLocation(WhiteboardItems, direction == FocusNavigationDirection.Previous);
            return GetItemsAccordingTabNavigateOrder(ordered, direction, _activeItem).FirstOrDefault(WhiteboardItemMgr.IsTabNavigatable);
        }

        /// <summary>Tab out of a text region moves on to the next tab-navigable item, or to the crosshair.</summary>
        public void HandleTabOutOfText(CustomRoutedEventArgs<FocusNavigationDirection> eventArgs)
        {
            var direction = eventArgs.Parameter;
            var ordered = SortItemsByLocation(WhiteboardItems, direction == FocusNavigationDirection.Previous);
            var next = GetItemsAccordingTabNavigateOrder(ordered, direction, _activeItem).FirstOrDefault(WhiteboardItemMgr.IsTabNavigatable);
            if (next != null)
                WhiteboardItemMgr.TabInto(next, direction);
            else
                Activate(true);
            eventArgs.Handled = true;
        }

        /// <summary>
        /// The caret left a text region: the crosshair goes beside it, past the edge the caret
        /// crossed.
        /// </summary>
        public void HandleCaretLeavesTextArea(CommonRoutedEvents.CaretLeavesTextRegionEventArgs args)
        {
            var item = args.OriginalSource as IWhiteboardItem ?? _activeItem;
            if (item == null || !WhiteboardItems.Contains(item))
                return;
            var rect = GetItemRect(item);
            Point point;
            switch (args.LeavingDirection)
            {
                case CommonRoutedEvents.CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Left:
                    point = Grid.GetNextIntersection(rect.TopLeft, Direction.Left);
                    break;
                case CommonRoutedEvents.CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Right:
                    point = Grid.GetNextIntersection(new Point(rect.Right, rect.Top), Direction.Right);
                    break;
                case CommonRoutedEvents.CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Up:
                    point = Grid.GetNextIntersection(rect.TopLeft, Direction.Up);
                    break;
                default:
                    point = Grid.GetNextIntersection(new Point(rect.Left, rect.Bottom), Direction.Down);
                    break;
            }
            ActiveItem = null;
            InsertionPoint = point;
            IsCrosshairVisible = true;
            args.Handled = true;
        }

        #endregion

        #region Mouse

        /// <summary>
        /// A press on empty board: the selection and active item give way to the crosshair at the
        /// nearest grid point (Ctrl keeps the selection). Returns true when the press was on empty
        /// board, which is when a left press may start a rubber band.
        /// </summary>
        public virtual bool HandleMouseDown(IWhiteboardControl sender, Point position, MouseButton button)
        {
            if (!HandleUserInput)
                return false;
            if (GetChildItemFromLocation(position) != null)
                return false;
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
                ClearSelectedItems();
            ActiveItem = null;
            InsertionPoint = position;
            IsCrosshairVisible = true;
            Activate(true);
            return true;
        }

        public bool HandleMouseUp(IWhiteboardControl sender, Point position, MouseButton button)
        {
            var wasPressed = CurrentDragMode == DragMode.MouseDown;
            CurrentDragMode = DragMode.None;
            return wasPressed;
        }

        /// <summary>
        /// Left press on an item: Ctrl toggles its selection, Shift selects up to it; a press on a
        /// selected item arms a drag of the selection.
        /// </summary>
        public virtual void PreviewMouseLeftButtonDownHandler(object sender, MouseButtonEventArgs eventArgs)
        {
            if (!HandleUserInput || !(sender is IInputElement element))
                return;
            var item = GetChildItemFromLocation(eventArgs.GetPosition(element));
            if (item == null)
                return;
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                ToggleItemSelection(item, true);
                eventArgs.Handled = true;
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                SelectContiguous(item);
                eventArgs.Handled = true;
            }
            else if (_selectedItems.Contains(item))
            {
                CurrentDragMode = DragMode.MouseDown;
                eventArgs.Handled = true;
            }
        }

        public virtual void PreviewMouseLeftButtonUpHandler(object sender, RoutedEventArgs eventArgs)
        {
            if (CurrentDragMode == DragMode.MouseDown)
                CurrentDragMode = DragMode.None;
        }

        /// <summary>A right press on empty board moves the crosshair there before the context menu opens.</summary>
        public virtual void PreviewMouseRightButtonDownHandler(object sender, MouseButtonEventArgs eventArgs)
        {
            if (!HandleUserInput || !(sender is IInputElement element))
                return;
            var position = eventArgs.GetPosition(element);
            if (GetChildItemFromLocation(position) == null && !HasSelectedItems)
            {
                ActiveItem = null;
                InsertionPoint = position;
                IsCrosshairVisible = true;
            }
        }

        public virtual void PreviewMouseRightButtonUpHandler(object sender, RoutedEventArgs eventArgs)
        {
        }

        /// <summary>
        /// A region border asked to move or resize its region: a move drags the region (and the
        /// rest of the selection), a resize follows the mouse and ends in an undoable size change.
        /// </summary>
        public void OnRequestMoveAndResize(IWhiteboardControl whiteboardControl, ResizeEventMouseArgs e)
        {
            if (!(whiteboardControl is FrameworkElement container) || !(e.SourceElement is IWhiteboardItem item))
                return;
            if (e.DragMode == DragMode.Move)
            {
                if (!_selectedItems.Contains(item))
                {
                    ClearSelectedItems();
                    SelectItem(item);
                }
                CurrentDragMode = DragMode.MouseDown;
                WhiteboardDragger.MouseDown(whiteboardControl);
                return;
            }
            var oldSize = WhiteboardItemMgr.GetRenderSize(item);
            var resizer = new WhiteboardItemResizer(container, e.StartPoint, e.DragMode, e.SourceElement, false, e.Automation);
            resizer.DragDone += (startSize, endSize, widthChanged, heightChanged, mode) =>
                new ResizeItemCommand(this, item, oldSize, endSize, mode).Execute();
            e.Resizer = resizer;
            e.Handled = true;
        }

        #endregion

        #region Clipboard

        /// <summary>Hands the selected items to the listeners that put them on the clipboard.</summary>
        public bool CopySelection()
        {
            if (!HasSelectedItems)
                return false;
            CopyWhiteboardItems(SortItemsByLocation(_selectedItems, false).ToList());
            return true;
        }

        public void CutSelection()
        {
            if (CopySelection())
                DeleteSelectedItems();
        }

        /// <summary>Adds the items at their locations, selected, in one undo step.</summary>
        public virtual void Paste(IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation)
        {
            if (pasteItemsAtLocation.IsNullOrEmpty() || !CanAddItems)
                return;
            GetPasteItemsCommand("Paste", pasteItemsAtLocation).Execute();
        }

        public virtual PasteItemsCommand GetPasteItemsCommand(string commandName, IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation)
        {
            return new PasteItemsCommand(this, commandName, pasteItemsAtLocation);
        }

        public RemoveItemsCommand GetRemoveItemsCommand(string commandName, IDictionary<IWhiteboardItem, Point> itemsAtLocations)
        {
            return new RemoveItemsCommand(this, commandName, itemsAtLocations);
        }

        protected void DeleteSelectedItems()
        {
            var items = _selectedItems.ToDictionary(item => item, GetItemLocation);
            if (items.Count == 0)
                return;
            GetRemoveItemsCommand("Delete Regions", items).Execute();
            IsCrosshairVisible = true;
        }

        protected void DeleteActiveItem()
        {
            var item = _activeItem;
            if (item == null)
                return;
            var location = GetItemLocation(item);
            ActiveItem = null;
            GetRemoveItemsCommand("Delete Region", new Dictionary<IWhiteboardItem, Point> { { item, location } }).Execute();
            InsertionPoint = location;
            IsCrosshairVisible = true;
        }

        #endregion

        #region Find

        /// <summary>
        /// Searches the searchable items in position order from the active or selected item (or from
        /// the start), passing the caret position only to the first item searched. A match makes its
        /// item the active item.
        /// </summary>
        public virtual bool FindOncePrivate(string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            var start = ActiveOrSelectedItems.FirstOrDefault();
            var ordered = SortItemsByLocation(WhiteboardItems, direction == LogicalDirection.Backward).ToList();
            if (start != null)
                ordered = ordered.Skip(ordered.IndexOf(start)).ToList();
            else
                startFromCaret = false;
            foreach (var item in ordered)
            {
                var found = item is ISearchableRegion searchable
                    ? searchable.FindOncePrivate(text, startFromCaret, direction, options, subscriptPositions)
                    : item is IWhiteboardControl && (item as FrameworkElement)?.DataContext is IWhiteboardViewModel nested
                        && nested.FindOncePrivate(text, startFromCaret, direction, options, subscriptPositions);
                startFromCaret = false;
                if (found)
                {
                    if (!ReferenceEquals(_activeItem, item))
                    {
                        ClearSelectedItems();
                        ActiveItem = item;
                    }
                    RequestBringIntoView(new[] { item });
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Vertical space

        public virtual bool CanInsertVerticalSpace => HandleUserInput && IsCrosshairVisible;

        public virtual bool CanDeleteVerticalSpaceAbove => CanDeleteVerticalSpace(Direction.Up);

        public virtual bool CanDeleteVerticalSpaceBelow => CanDeleteVerticalSpace(Direction.Down);

        protected virtual bool CanDeleteVerticalSpace(Direction direction)
        {
            if (!HandleUserInput || !IsCrosshairVisible)
                return false;
            return direction == Direction.Up
                ? InsertionPoint.Y.IsGreaterThan(0)
                : InsertionPoint.Y.IsLessThan(Math.Max(ContentHeight, FindMinimumSize().Height));
        }

        /// <summary>
        /// Pushes every item at or below the crosshair line down by the lines (items on the line
        /// stay when ignoreItemsOnCurrentLine); pushInsertionPoint moves the crosshair with them.
        /// </summary>
        public virtual void InsertVerticalSpace(int numberOfLines, bool pushInsertionPoint, bool ignoreItemsOnCurrentLine)
        {
            new InsertSpaceCommand(this, numberOfLines, pushInsertionPoint, ignoreItemsOnCurrentLine).Execute();
        }

        /// <summary>Pulls the items below the crosshair up into the empty lines below it.</summary>
        public virtual void DeleteVerticalSpaceBelow(int numberOfLines)
        {
            var y = InsertionPoint.Y;
            var items = WhiteboardItems.Where(item => GetItemTop(item).IsGreaterThan(y)).ToList();
            var offset = LimitOffsetBasedOnItemsToMove(items, -numberOfLines * Grid.GridCellSize.Height, Direction.Down, InsertionPoint);
            if (items.Count > 0 && offset.IsLessThan(0))
                new MoveItemsCommand(this, new Vector(0, offset), items.ToArray()).Execute();
        }

        /// <summary>Pulls the crosshair line and everything below it up into the empty lines above it.</summary>
        public virtual void DeleteVerticalSpaceAbove(int numberOfLines)
        {
            var y = InsertionPoint.Y;
            var items = WhiteboardItems.Where(item => GetItemTop(item).IsGreaterThanOrEqual(y)).ToList();
            var offset = LimitOffsetBasedOnItemsToMove(items, -numberOfLines * Grid.GridCellSize.Height, Direction.Up, InsertionPoint);
            if (!offset.IsLessThan(0))
                return;
            if (items.Count > 0)
                new MoveItemsCommand(this, new Vector(0, offset), items.ToArray()).Execute();
            InsertionPoint = new Point(InsertionPoint.X, y + offset);
        }

        /// <summary>
        /// Cuts an upward (negative) offset so the moved items stop at the first thing in the way:
        /// below the crosshair line when deleting below, and at the lowest item staying above the
        /// line (or the board top) when deleting above. The result is a whole number of grid
        /// lines, never positive.
        /// </summary>
        public double LimitOffsetBasedOnItemsToMove(IEnumerable<IWhiteboardItem> itemsToMove, double offsetY, Direction direction, Point insertionPointLocation)
        {
            var moving = itemsToMove.ToList();
            double floor;
            if (direction == Direction.Down)
            {
                floor = insertionPointLocation.Y;
            }
            else
            {
                floor = WhiteboardItems.Except(moving)
                    .Select(GetItemBottom)
                    .Where(bottom => bottom.IsLessThanOrEqual(insertionPointLocation.Y))
                    .DefaultIfEmpty(0)
                    .Max();
                floor = Math.Min(floor, insertionPointLocation.Y);
            }
            var limit = offsetY;
            if (moving.Count > 0)
                limit = Math.Max(limit, floor - moving.Min(GetItemTop));
            else if (direction == Direction.Up)
                limit = Math.Max(limit, floor - insertionPointLocation.Y);
            var cell = Grid.GridCellSize.Height;
            limit = -Math.Floor(-limit / cell + 1e-9) * cell;
            return Math.Min(0, limit);
        }

        #endregion

        #region Overlap separation

        public bool CanSeparateOverlappedItems(Dimension dimension)
        {
            return ItemsOverlapped(HasSelectedItems ? _selectedItems.ToList() : WhiteboardItems.ToList());
        }

        /// <summary>Whether at least two of the items overlap, as this board places them.</summary>
        protected virtual bool ItemsOverlapped(IEnumerable<IWhiteboardItem> items)
        {
            return WhiteboardItemMgr.ItemsOverlapped(items);
        }

        public void SeparateOverlappedItems(Dimension dimension)
        {
            var items = HasSelectedItems ? _selectedItems.ToList() : WhiteboardItems.ToList();
            CreateSeparateOverlappedItemsCommand(items, dimension).Execute();
        }

        protected virtual SeparateOverlappedItemsCommand CreateSeparateOverlappedItemsCommand(IEnumerable<IWhiteboardItem> itemsToSeparate, Dimension dimension)
        {
            return new SeparateOverlappedItemsCommand(this, itemsToSeparate, dimension, false, WhiteboardItemMgr);
        }

        #endregion
    }
}
