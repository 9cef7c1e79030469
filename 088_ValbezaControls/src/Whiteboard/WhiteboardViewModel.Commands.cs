/*
 * Undoable edits to whiteboard items: moving, pushing down, inserting space, separating overlaps,
 * removing, pasting and resizing. Each Do calls base.Do first, records whatever state its Undo
 * will need, and then changes the board through the shared view model. Do returns false when there
 * is nothing to change. Undo puts back the recorded state before calling base.Undo, so it depends
 * on an earlier Do having recorded that state. InsertSpaceCommand wraps a PushItemsDownCommand and
 * runs its Do and Undo in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard.Commands;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// The undoable commands through which the whiteboard changes its items.
    /// </summary>
    public partial class WhiteboardViewModel
    {
        /// <summary>
        /// Moves items by an offset. Unless moveAbsolutely, each moved item lands on the nearest
        /// grid intersection. Undo puts every item back at its old location.
        /// </summary>
        public class MoveItemsCommand : WhiteboardCommand
        {
            readonly Vector _offset;
            readonly bool _moveAbsolutely;
            readonly IList<IWhiteboardItem> _itemsToMove;
            /// <summary>
            /// Filled by Do with each item's location before the move, and replayed by Undo; before
            /// any Do it is empty, so Undo restores no items.
            /// </summary>
            readonly Dictionary<IWhiteboardItem, Point> _oldLocations = new Dictionary<IWhiteboardItem, Point>();
            /// <summary>
            /// Saved because ResizeAndNotify can change the content size after the move, and Undo
            /// sets the size back.
            /// </summary>
            Size _oldContentSize;

            public MoveItemsCommand(IWhiteboardViewModel viewModel, Vector offset, IEnumerable<IWhiteboardItem> itemsToMove)
                : this(viewModel, offset, false, itemsToMove)
            {
            }

            public MoveItemsCommand(IWhiteboardViewModel viewModel, Vector offset, bool moveAbsolutely, IEnumerable<IWhiteboardItem> itemsToMove)
                : base(viewModel, "Move Regions")
            {
                _offset = offset;
                _moveAbsolutely = moveAbsolutely;
                // ToList takes a snapshot, so later changes to the caller's sequence do not change
                // which items Do moves, including on a repeated Do.
                _itemsToMove = itemsToMove.ToList();
            }

            public override bool Do()
            {
                base.Do();
                // An empty item list or a zero offset changes nothing, so no state is recorded and
                // the command reports no change.
                if (_itemsToMove.Count == 0 || (_offset.X == 0 && _offset.Y == 0))
                    return false;
                _oldContentSize = _viewModel.ContentSize;
                // Cleared so each Do records locations from the board as it is now.
                _oldLocations.Clear();
                foreach (var item in _itemsToMove)
                {
                    var location = _viewModel.GetItemLocation(item);
                    _oldLocations[item] = location;
                    // Items marked to ignore horizontal movement keep only the vertical part, so
                    // an offset of (30, 20) becomes (0, 20) for them.
                    var offset = _viewModel.GetItemIgnoreForHorizontalMovementAndWidth(item) ? new Vector(0, _offset.Y) : _offset;
                    var newLocation = location + offset;
                    // Snapping is applied after the offset is added, so the distance an item
                    // actually moves can differ from the offset.
                    if (!_moveAbsolutely)
                        newLocation = _viewModel.Grid.GetNearestIntersectionPoint(newLocation);
                    _viewModel.SetItemLocation(item, newLocation);
                }
                // Called once after all items have moved, with the current content size, so the
                // board can grow to hold the moved items.
                _viewModel.ResizeAndNotify(_itemsToMove, _viewModel.ContentSize);
                return true;
            }

            public override void Undo()
            {
                foreach (var pair in _oldLocations)
                    _viewModel.SetItemLocation(pair.Key, pair.Value);
                // Restored after the locations, so the board returns to the size it had before Do.
                _viewModel.ContentSize = _oldContentSize;
                base.Undo();
            }
        }

        /// <summary>Pushes items down by whole grid lines (used to make room).</summary>
        public class PushItemsDownCommand : MoveItemsCommand
        {
            /// <summary>
            /// The offset is whole grid lines: 3 lines with 20-high cells gives (0, 60).
            /// moveAbsolutely is true, so the items are not snapped again.
            /// </summary>
            public PushItemsDownCommand(IWhiteboardViewModel viewModel, int numberOfLines, IEnumerable<IWhiteboardItem> itemsToPush)
                : base(viewModel, new Vector(0, numberOfLines * viewModel.Grid.GridCellSize.Height), true, itemsToPush)
            {
            }
        }

        /// <summary>
        /// Inserts empty lines at the crosshair line: the items below it (and those on it unless
        /// ignoreItemsOnCurrentLine) move down by the lines; pushInsertionPoint moves the crosshair
        /// down with them, past the item it must stay clear of (a component's embedded object)
        /// when it would land on it.
        /// </summary>
        public class InsertSpaceCommand : WhiteboardCommand
        {
            readonly PushItemsDownCommand _pushItems;
            readonly int _numberOfLines;
            readonly bool _pushInsertionPoint;
            readonly IWhiteboardItem _itemKeptClearOfCrosshair;
            bool _itemsMoved;

            public InsertSpaceCommand(IWhiteboardViewModel viewModel, int numberOfLines, bool pushInsertionPoint, bool ignoreItemsOnCurrentLine,
                IWhiteboardItem itemKeptClearOfCrosshair = null)
                : base(viewModel, "Insert Space")
            {
                // The items to push are chosen here from the crosshair line at construction time,
                // not when Do runs.
                var y = viewModel.InsertionPoint.Y;
                // With ignoreItemsOnCurrentLine, only items whose top lies below the line are
                // pushed. Otherwise, any item whose bottom lies below it is pushed, including
                // items that cross the line. For y = 40, an item spanning 20 to 60 is pushed only
                // when items on the line are not ignored.
                var itemsToPush = viewModel.WhiteboardItems.Where(item => ignoreItemsOnCurrentLine
                    ? viewModel.GetItemRect(item).Top.IsGreaterThan(y)
                    : viewModel.GetItemRect(item).Bottom.IsGreaterThan(y)).ToList();
                _pushItems = new PushItemsDownCommand(viewModel, numberOfLines, itemsToPush);
                _numberOfLines = numberOfLines;
                _pushInsertionPoint = pushInsertionPoint;
                _itemKeptClearOfCrosshair = itemKeptClearOfCrosshair;
            }

            public override bool Do()
            {
                base.Do();
                var insertionPoint = _viewModel.InsertionPoint;
                // Remembered so Undo reverses the push only when Do actually moved items.
                _itemsMoved = _pushItems.Do();
                if (!_pushInsertionPoint)
                    return _itemsMoved;
                // The crosshair moves by the same distance as the items: from y = 40, 2 lines of
                // 20 give y = 80.
                var pushed = new Point(insertionPoint.X, insertionPoint.Y + _numberOfLines * _viewModel.Grid.GridCellSize.Height);
                // The kept-clear item is checked only while it is still on the board. If the
                // pushed crosshair falls inside it, the crosshair moves to the grid intersection
                // found downward from the item's bottom edge.
                if (_itemKeptClearOfCrosshair != null && _viewModel.WhiteboardItems.Contains(_itemKeptClearOfCrosshair))
                {
                    var rect = _viewModel.GetItemRect(_itemKeptClearOfCrosshair);
                    if (rect.Contains(pushed))
                        pushed = _viewModel.Grid.GetNearestIntersectionInDirection(new Point(pushed.X, rect.Bottom), Direction.Down);
                }
                _viewModel.InsertionPoint = pushed;
                // Returns true even when no items moved, because the crosshair itself changed.
                return true;
            }

            public override void Undo()
            {
                if (_itemsMoved)
                    _pushItems.Undo();
                base.Undo();
            }
        }

        /// <summary>
        /// Moves each item by its own offset, as the overlap separator computed them.
        /// </summary>
        public class SeparateOverlappedItemsCommand : WhiteboardCommand
        {
            readonly IEnumerable<IWhiteboardItem> _itemsToSeparate;
            readonly Dimension _dimension;
            readonly bool _moveAbsolutely;
            readonly IWhiteboardItemManager _itemManager;
            readonly Dictionary<IWhiteboardItem, Point> _oldLocations = new Dictionary<IWhiteboardItem, Point>();

            public SeparateOverlappedItemsCommand(IWhiteboardViewModel viewModel, IEnumerable<IWhiteboardItem> itemsToSeparate,
                Dimension dimension, bool moveAbsolutely, IWhiteboardItemManager itemManager)
                : base(viewModel, "Separate Regions")
            {
                // Snapshot, so the separator sees the same items on every Do.
                _itemsToSeparate = itemsToSeparate.ToList();
                _dimension = dimension;
                _moveAbsolutely = moveAbsolutely;
                _itemManager = itemManager;
            }

            public override bool Do()
            {
                base.Do();
                var separator = new WhiteboardItemsSeparator(_itemsToSeparate, _dimension, _viewModel.Grid, _itemManager);
                if (!separator.CanSeparate())
                    return false;
                // Offsets of zero length are dropped, so only items that really move are recorded.
                // If no item moves, Do reports no change.
                var offsets = separator.Separate().Where(pair => pair.Value.Length > 0).ToList();
                if (offsets.Count == 0)
                    return false;
                _oldLocations.Clear();
                foreach (var pair in offsets)
                {
                    var location = _viewModel.GetItemLocation(pair.Key);
                    _oldLocations[pair.Key] = location;
                    var newLocation = location + pair.Value;
                    // Here moveAbsolutely keeps the computed location; otherwise the item is
                    // snapped to the nearest grid intersection.
                    _viewModel.SetItemLocation(pair.Key, _moveAbsolutely ? newLocation : _viewModel.Grid.GetNearestIntersectionPoint(newLocation));
                }
                // The recorded keys are exactly the moved items.
                _viewModel.ResizeAndNotify(_oldLocations.Keys, _viewModel.ContentSize);
                return true;
            }

            public override void Undo()
            {
                foreach (var pair in _oldLocations)
                    _viewModel.SetItemLocation(pair.Key, pair.Value);
                base.Undo();
            }
        }

        /// <summary>Removes items; undo adds them back at their locations.</summary>
        public class RemoveItemsCommand : WhiteboardCommand
        {
            readonly IDictionary<IWhiteboardItem, Point> _itemsAtLocations;

            public RemoveItemsCommand(IWhiteboardViewModel viewModel, string commandName, IDictionary<IWhiteboardItem, Point> itemsAtLocations)
                : base(viewModel, commandName)
            {
                // Copied, so later changes to the caller's dictionary do not affect Undo.
                _itemsAtLocations = new Dictionary<IWhiteboardItem, Point>(itemsAtLocations);
            }

            public override bool Do()
            {
                base.Do();
                // Only items still on the board are removed; items already gone are skipped, and
                // if none are left Do reports no change.
                var present = _itemsAtLocations.Keys.Where(_viewModel.WhiteboardItems.Contains).ToList();
                if (present.Count == 0)
                    return false;
                // Items are unselected before they are removed, so the selection does not hold
                // items that are off the board.
                _viewModel.UnSelectItems(present);
                present.Each(_viewModel.RemoveWhiteboardItem);
                return true;
            }

            public override void Undo()
            {
                // Only items missing from the board are added back, each at its recorded location,
                // so items already present are not added twice.
                _viewModel.AddItems(_itemsAtLocations.Where(pair => !_viewModel.WhiteboardItems.Contains(pair.Key))
                    .ToDictionary(pair => pair.Key, pair => pair.Value));
                base.Undo();
            }
        }

        /// <summary>
        /// Adds pasted items at their locations and selects them; undo removes them again.
        /// </summary>
        public class PasteItemsCommand : WhiteboardCommand
        {
            protected readonly IDictionary<IWhiteboardItem, Point> _itemsAtLocation;

            public PasteItemsCommand(IWhiteboardViewModel viewModel, string commandName, IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation)
                : base(viewModel, commandName)
            {
                // Copied, so Do and Undo work on the same set of items whatever the caller does to
                // its dictionary afterwards.
                _itemsAtLocation = new Dictionary<IWhiteboardItem, Point>(pasteItemsAtLocation);
            }

            public override bool Do()
            {
                base.Do();
                return DoWithResize();
            }

            /// <summary>Adds the items (the board grows to hold them) and selects them.</summary>
            protected virtual bool DoWithResize()
            {
                if (_itemsAtLocation.Count == 0)
                    return false;
                // Items are marked as pasting only while AddItems runs; the mark is cleared right
                // after.
                _itemsAtLocation.Keys.Each(item => WhiteboardItemMgr.SetItemIsInPasting(item, true));
                _viewModel.AddItems(new Dictionary<IWhiteboardItem, Point>(_itemsAtLocation));
                _itemsAtLocation.Keys.Each(item => WhiteboardItemMgr.ClearItemIsInPasting(item));
                // The pasted items replace the previous selection.
                _viewModel.ClearSelectedItems();
                _viewModel.SelectItems(_itemsAtLocation.Keys);
                return true;
            }

            public override void Undo()
            {
                _viewModel.UnSelectItems(_itemsAtLocation.Keys);
                // ToList fixes the list of present items before any removal, so the Contains
                // checks all see the board as it was before Undo started.
                _itemsAtLocation.Keys.Where(_viewModel.WhiteboardItems.Contains).ToList().Each(_viewModel.RemoveWhiteboardItem);
                base.Undo();
            }
        }

        /// <summary>
        /// Gives an item the size a resize drag ended with; undo restores the old size.
        /// </summary>
        internal class ResizeItemCommand : WhiteboardCommand
        {
            readonly IWhiteboardItem _item;
            readonly Size _oldSize;
            readonly Size _newSize;
            /// <summary>
            /// The same drag mode is passed to SetItemSize in both Do and Undo.
            /// </summary>
            readonly DragMode _mode;

            public ResizeItemCommand(IWhiteboardViewModel viewModel, IWhiteboardItem item, Size oldSize, Size newSize, DragMode mode)
                : base(viewModel, "Resize Region")
            {
                _item = item;
                _oldSize = oldSize;
                _newSize = newSize;
                _mode = mode;
            }

            public override bool Do()
            {
                base.Do();
                // An unchanged size makes Do a no-op that reports no change.
                if (_oldSize.IsEqualTo(_newSize))
                    return false;
                _viewModel.SetItemSize(_item, _newSize, _mode);
                _viewModel.ResizeAndNotify(new[] { _item }, _viewModel.ContentSize);
                return true;
            }

            public override void Undo()
            {
                _viewModel.SetItemSize(_item, _oldSize, _mode);
                base.Undo();
            }
        }
    }
}
