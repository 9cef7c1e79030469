#nullable enable
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// Computes the offsets that spread overlapping items apart along one dimension, snapping moved
    /// items to the alignment grid; no item is moved here.
    /// </summary>
    public class WhiteboardItemsSeparator : IWhiteboardItemsSeparator
    {
        private readonly IEnumerable<IWhiteboardItem> _itemsToSeparate;
        private readonly Dimension _dimension;
        private IAlignmentGrid _grid;        
        private readonly Dictionary<IWhiteboardItem, Rect> _oldItemRectMap = new();
        private readonly Dictionary<IWhiteboardItem, Rect> _newItemRectMap = new();

        private readonly IWhiteboardItemManager _whiteboardItemManager;
        
        public WhiteboardItemsSeparator(IEnumerable<IWhiteboardItem> itemsToSeparate, Dimension dimension,
            IAlignmentGrid grid, IWhiteboardItemManager whiteboardItemManager)
        {
            _itemsToSeparate = itemsToSeparate;
            _dimension = dimension;
            _grid = grid;
            _whiteboardItemManager = whiteboardItemManager;
        }

        /// <summary>
        /// Determines whether at least 2 items exist whose locations overlap or are equal.
        /// </summary>
        public bool CanSeparate()
            => _whiteboardItemManager.ItemsOverlapped(_itemsToSeparate);

        /// <summary>
        /// Separates the given items enough to make selection easy and best use of space in the whiteboard, and returns
        /// a mapping of item -> offset moved
        /// </summary>
        public IDictionary<IWhiteboardItem, Vector> Separate()
        {
            // Sorted order matters: each item is pushed clear of every item before it, so earlier
            // items never move.
            var itemsToSeparate = _whiteboardItemManager.SortItemsByLocation(_itemsToSeparate, false);        

            // We don't actually update the items locations until we are done with this operation
            // and have decided where each one is going to move to relative to another

            // First pass to gather the original rects of the items
            itemsToSeparate.Each(item =>
            {
                Rect itemRect = _whiteboardItemManager.GetItemRect(item);
                // A duplicate item in the input throws here, because Add rejects repeated keys.
                _oldItemRectMap.Add(item, itemRect);
                // in case we don't move this item
                _newItemRectMap.Add(item, itemRect);
            });

            // for item we will take the each item which it is above
            // and process each item above it for whether or not separation is needed
            // we won't know what item (sthe layer above) saw first to start, so we'll try to
            // separate a layer below the item and also a layer above the item
            itemsToSeparate.EachWithIndex((i, item) =>
            {
                // if this is the first one, there's no one to take action above
                if (i == 0)
                    return;

                // look at each item above and see if this item requires separation from 
                // those other items
                foreach (var itemAbove in itemsToSeparate.Take(i))
                {
                    // Reads from the new map on every pass, so moves from earlier comparisons add
                    // up; e.g. pushed 20 past one item, then 10 past the next.
                    var itemAddingRect = _newItemRectMap[item];
                    var itemAboveRect = _newItemRectMap[itemAbove];

                    // Rows are compared by top minus VerticalAlignmentOffset, so items of
                    // different alignment on one row match.
                    var itemAboveActualTop = itemAboveRect.Top - itemAbove.VerticalAlignmentOffset;
                    var itemAddingActualTop = itemAddingRect.Top - item.VerticalAlignmentOffset;

                    if (_dimension == Dimension.Horizontal)
                    {
                        // check if they are on the same row
                        if (itemAboveActualTop.IsEqualTo(itemAddingActualTop))
                        {
                            // if the item is to the left, move it over to the left edge of the one above
                            if (itemAboveRect.Left.IsGreaterThan(itemAddingRect.Left))
                            {
                                var offset = itemAboveRect.Left - itemAddingRect.Left;
                                itemAddingRect.Offset(offset, 0);
                            }
                        }

                        // both rects (left is start X, top is start Y);        
                        if (itemAddingRect.IntersectsWithNonZeroArea(itemAboveRect))
                        {
                            // if the rects are in the same spot, just move one cell over and let the following code run	
                            var xOffset = itemAboveRect.Right.IsEqualTo(itemAddingRect.Left) ? _grid.GridCellSize.Width : itemAboveRect.Right - itemAddingRect.Left;
                            itemAddingRect.Offset(xOffset, 0);
                        }

                        // after we move over like that		
                        var nearestIntersection = _grid.GetNearestIntersectionPointDisregardingBounds(new Point(itemAddingRect.Left, itemAddingActualTop), GridRestriction.SizeToGrid, Direction.ToRight);

                        // don't move it over an entire cell if we didn't move it to the grid first
                        var residualXOffset = nearestIntersection.X.IsEqualTo(itemAddingRect.Left) ? 0 : nearestIntersection.X - itemAddingRect.Left;
                        itemAddingRect.Offset(residualXOffset + (residualXOffset.IsGreaterThanOrEqual(0) ? 0 : _grid.GridCellSize.Width), 0);
                    }
                    else
                    {
                        // if the item is higher than the one above, move it down to the top of that one
                        if (itemAboveActualTop.IsGreaterThan(itemAddingActualTop))
                        {
                            var offset = itemAboveActualTop - itemAddingActualTop;
                            itemAddingRect.Offset(0, offset);
                        }

                        // recalculate the actual top
                        itemAddingActualTop = itemAddingRect.Top - item.VerticalAlignmentOffset;

                        if (itemAboveActualTop.IsEqualTo(itemAddingActualTop))
                        {
                            if (itemAboveRect.Left.IsGreaterThan(itemAddingRect.Left))
                            {
                                // On the same row but further left, the item is moved down one
                                // cell instead of sideways.
                                itemAddingRect.Offset(0, _grid.GridCellSize.Height);
                            }
                        }

                        // both rects (left is start X, top is start Y);        
                        if (itemAddingRect.IntersectsWithNonZeroArea(itemAboveRect))
                        {
                            var yOffset = itemAboveRect.Bottom.IsEqualTo(itemAddingRect.Top)
                                ? _grid.GridCellSize.Height
                                : itemAboveRect.Bottom - itemAddingRect.Top;

                            itemAddingRect.Offset(0, yOffset);
                        }

                        // recalculate the actual top
                        itemAddingActualTop = itemAddingRect.Top - item.VerticalAlignmentOffset;

                        // after we move over like that		
                        var nearestIntersectionY = _grid.GetNearestIntersectionPointDisregardingBounds(new Point(itemAddingRect.Left, itemAddingActualTop), GridRestriction.SizeToGrid, Direction.ToBottom);

                        // don't move it over an entire cell if we didn't move it to the grid first
                        var residualYOffset = nearestIntersectionY.Y.IsEqualTo(itemAddingActualTop) ? 0 : nearestIntersectionY.Y - itemAddingActualTop;
                        // Same rule as horizontal: a snap upward is turned into a downward move of
                        // less than one cell.
                        itemAddingRect.Offset(0, residualYOffset + (residualYOffset.IsGreaterThanOrEqual(0) ? 0 : _grid.GridCellSize.Height));
                    }

                    _newItemRectMap[item] = itemAddingRect;
                }
            });

            // now start out the map of what moved where
            IDictionary<IWhiteboardItem, Vector> itemsOffsetsMap = new Dictionary<IWhiteboardItem, Vector>();

            itemsToSeparate.Each(item =>
            {
                var origRect = _oldItemRectMap[item];
                var newRect = _newItemRectMap[item];

                // check for a change first
                if (origRect != newRect)
                {
                    // add it and setup the offset to move
                    var itemOffset = new Vector(newRect.Left - origRect.Left, newRect.Top - origRect.Top);

                    itemsOffsetsMap.Add(item, itemOffset);
                }
            });

            return itemsOffsetsMap;
        }
    }
}
