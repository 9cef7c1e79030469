/*
 * Converts the location of a whiteboard item inside an area into worksheet page terms. The base
 * strategy's item location is shifted by the area's top-left point. The page index comes from the
 * Y coordinate alone. Clipping is delegated to ItemLocationWorksheetStrategyHelper, which gets two
 * things from this class: how many pages the item's content spans, and a callback that returns the
 * clip rectangle for each of those page parts.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using System.Windows;

namespace Valbeza.Controls.Worksheet
{
    public class AreaItemLocationInWorksheetStrategy : ItemLocationInWhiteboardStrategyBase
    {
        private readonly IWorksheetItemManager _worksheetItemManager;
        /// <summary>
        /// Top-left of the containing area in whiteboard coordinates, added to every item location
        /// this strategy reports.
        /// </summary>
        private readonly Point _areaRectLocation;

        public AreaItemLocationInWorksheetStrategy(IWorksheetPageManager worksheetPageManager, IWorksheetItemManager worksheetItemManager, Point areaRectLocation) : base(worksheetPageManager)
        {
            _areaRectLocation= areaRectLocation;
            _worksheetItemManager = worksheetItemManager;
        }

        /// <summary>
        /// Adds the area's top-left to the base result, e.g. a base location of (10,20) inside an
        /// area at (0,500) gives (10,520).
        /// </summary>
        public override Point GetItemRectLocationInWhiteboard(IWhiteboardItem whiteboardItem)
        {
            var location = base.GetItemRectLocationInWhiteboard(whiteboardItem);

            location.Offset(_areaRectLocation.X, _areaRectLocation.Y);

            return location;
        }

        /// <summary>
        /// Only Y decides the page; X is ignored.
        /// </summary>
        public override int GetPageIndex(Point topLeft)
        {
            return WorksheetPageManager.GetPageIndex(topLeft.Y);
        }

        /// <summary>
        /// The helper receives the part count and GetItemClippingInternal as a per-part callback,
        /// and it sets stickingPartRect.
        /// </summary>
        public override Rect? GetItemClipping(IWhiteboardItem whiteboardItem, Rect contentBounds, out Rect? stickingPartRect)
        {
            return ItemLocationWorksheetStrategyHelper.GetItemContentClipping(whiteboardItem, contentBounds, CountItemParts(whiteboardItem), out stickingPartRect, GetItemClippingInternal);
        }

        /// <summary>
        /// Counts pages spanned by the item's descendant bounds as the page of the bottom-right
        /// minus the page of the top-left plus one, e.g. content starting on page 2 and ending on
        /// page 4 gives 3.
        /// </summary>
        private int  CountItemParts(IWhiteboardItem whiteboardItem)
        {
            var topLeftInWhiteboard = GetItemRectLocationInWhiteboard(whiteboardItem);

            var element = whiteboardItem as FrameworkElement;

            var tl = topLeftInWhiteboard;
            var br = topLeftInWhiteboard;

            // If the item is not a FrameworkElement, br stays equal to tl and the count is 1.
            if (DebugTools.AssertNotNull(element).Passed)
            {
                var descendantBounds = _worksheetItemManager.GetDescendantBounds(element);

                var locationInItem = descendantBounds.Location;

                tl.Offset(locationInItem.X, locationInItem.Y);

                var size = new Vector(descendantBounds.Width, descendantBounds.Height);

                br = tl + size;
            }

            return GetPageIndex(br) - GetPageIndex(tl) + 1;
        }

        /// <summary>
        /// Returns the clip for the partIndex-th page the content touches, counted from the page of
        /// the content's top-left.
        /// </summary>
        private Rect? GetItemClippingInternal(IWhiteboardItem whiteboardItem, int partIndex)
        {
            var locationInWhiteboard = GetItemRectLocationInWhiteboard(whiteboardItem);

            var element = whiteboardItem as FrameworkElement;

            var tl = locationInWhiteboard;

            if (DebugTools.AssertNotNull(element).Passed)
            {
                var offsetInDescendant= _worksheetItemManager.GetDescendantBounds(element).Location;

                tl.Offset(offsetInDescendant.X, offsetInDescendant.Y);
            }

            var xxx = GetPageIndex(tl);

            // The clip is built against the item's own location, not the content top-left, so it
            // is expressed in item-local coordinates.
            return CalculateVirtualClipping(locationInWhiteboard, xxx+ partIndex);
        }

        /// <summary>
        /// One page body in item-local coordinates, with infinite width so nothing is clipped
        /// horizontally. E.g. PageBodyHeight 1000, page 2, item Y 1500 gives a rect from local Y
        /// 500 to 1500.
        /// </summary>
        private Rect CalculateVirtualClipping(Point location, int pageIndex)
        {
            return new Rect(-location.X, 
                WorksheetPageManager.PageLayout.PageBodyHeight * pageIndex - location.Y, 
                double.PositiveInfinity, 
                WorksheetPageManager.PageLayout.PageBodyHeight);
        }
    }
}
