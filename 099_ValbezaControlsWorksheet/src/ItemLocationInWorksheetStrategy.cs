/*
 * Locates and clips items on a paged worksheet, where an item cut by page breaks has several
 * parts. GetItemClipping counts the item's parts and hands the helper a callback that returns a
 * part's clipped rect from the page manager. The helper starts from part 0; if that part barely
 * shows inside the content bounds, it switches to part 1 and reports the thin leftover as the
 * sticking rect. Page indices come from the page manager by Y alone. Printing asks the worksheet
 * control to lay out only the page range spanned by the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core.Whiteboard;
using Whiteboard = Valbeza.Controls.Core.Whiteboard;
using Valbeza.Services;
using Valbeza.Wpf;
using Valbeza.Wpf.Printing;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    public static class ItemLocationWorksheetStrategyHelper
    {
        /// <summary>
        /// The callback maps (item, part index) to that part's rect, or null; part 0 is tried first
        /// and part 1 only as a fallback.
        /// </summary>
        public static Rect? GetItemContentClipping(IWhiteboardItem whiteboardItem, Rect contentPartRect, int partCount, out Rect? stickingPartRect, Func<IWhiteboardItem, int, Rect?> getItemBoundsAndRelativePartLocation)
        {
            stickingPartRect = null;
            Rect? itemRectToDraw = getItemBoundsAndRelativePartLocation(whiteboardItem, 0);
            // No rect for part 0 means nothing to draw, and the sticking rect stays null.
            if (itemRectToDraw == null)
            {
                return null;
            }

            // Rect.Intersect gives Rect.Empty when the content bounds and the part do not overlap.
            Rect rectOfItemAreaInContext = Rect.Intersect(contentPartRect, itemRectToDraw.Value);
            // special correction for ItemRect getter - the ItemRect returns Size.Empty for an empty EquationControl, even if Location is there
            DebugTools.DevAssert(!rectOfItemAreaInContext.IsEmpty || partCount > 1);
            // With a single part there is nothing to fall back to, so part 0's rect is returned
            // even if little or none of it is inside the bounds.
            if (partCount > 1)
            {
                // KT 828898
                if (rectOfItemAreaInContext.IsEmpty || rectOfItemAreaInContext.Height < WpfUtils.CmToDips(0.5))
                {
                    // if the item should be sticking i..e we should stick it to the upper parts (use upper parts)
                    Rect? theUpperRectToDraw = getItemBoundsAndRelativePartLocation(whiteboardItem, 1); // index of the next part from above
                    if (theUpperRectToDraw != null)
                    {
                        Rect upperRectOfItemAreaInContext = Rect.Intersect(contentPartRect, theUpperRectToDraw.Value);
                        // the upper rect has to include more than the lower one
                        if (!upperRectOfItemAreaInContext.IsEmpty)
                        {
                            // Example: part 0 shows 0.3 cm here (below the 0.5 cm threshold) and
                            // part 1 shows 4 cm, so part 1 is drawn and the 0.3 cm strip becomes
                            // the sticking rect; had part 1 shown less, part 0 would stay.
                            if (rectOfItemAreaInContext.IsEmpty || upperRectOfItemAreaInContext.Height > rectOfItemAreaInContext.Height)
                            {
                                itemRectToDraw = theUpperRectToDraw;
                                // This can be Rect.Empty when part 0 missed the content bounds
                                // entirely.
                                stickingPartRect = rectOfItemAreaInContext;
                            }
                        }
                    }
                }
            }
            return itemRectToDraw;
        }
    }

    public class ItemLocationInWorksheetStrategy : IItemLocationStrategy
    {
        private readonly Size _pageBodySize;
        private readonly IWorksheetItemManager _worksheetItemManager;
        private readonly IWorksheetPageManager _worksheetPageManager;

        public ItemLocationInWorksheetStrategy(IWorksheetPageManager worksheetPageManager)
        {
            _worksheetItemManager = AppServiceRegistry.GetService<IWorksheetItemManager>();
            _worksheetPageManager = worksheetPageManager;
            // Unlike the whiteboard strategies, height is bounded by the layout's page body
            // height.
            _pageBodySize = new Size(_worksheetPageManager.PageLayout.PageBodyWidth, _worksheetPageManager.PageLayout.PageBodyHeight);
        }

        public Point GetItemRectLocationInWhiteboard(IWhiteboardItem whiteboardItem)
        {
            return _worksheetItemManager.GetItemRect(whiteboardItem).Location;
        }

        public Rect? GetItemClipping(IWhiteboardItem whiteboardItem, Rect contentBounds, out Rect? stickingPartRect)
        {
            // The part count decides whether the helper may fall back to another part.
            int partCount = _worksheetPageManager.GetWorksheetItemParts(whiteboardItem).Count;
            return ItemLocationWorksheetStrategyHelper.GetItemContentClipping(
                whiteboardItem, contentBounds, partCount, out stickingPartRect, GetItemClippingInternal);
        }

        private Rect? GetItemClippingInternal(IWhiteboardItem whiteboardItem, int partIndex)
        {
            return _worksheetPageManager.GetClippedItemPartRect(whiteboardItem, partIndex, _worksheetItemManager);
        }

        public virtual int GetPageIndex(Point topLeft)
        {
            return _worksheetPageManager.GetPageIndex(topLeft.Y);
        }

        public void PrePrintUpdateWorksheetLayout(IWorksheetControl worksheet, IEnumerable<IWhiteboardItem> items)
        {
            // Takes each item's top Y so the range runs from the page of the highest item to the
            // page of the lowest; items must be non-empty, since Min and Max throw on an empty
            // list.
            var locationsY = items.Select(item => GetItemRectLocationInWhiteboard(item).Y).ToList();
            worksheet.PrePrintUpdateWorksheetLayout(new PageIndexRange(
                _worksheetPageManager.GetPageIndex(locationsY.Min()),
                _worksheetPageManager.GetPageIndex(locationsY.Max())));
        }

        public void PostPrintUpdateWorksheetLayout(IWorksheetControl worksheet)
        {
            worksheet.PostPrintUpdateWorksheetLayout();
        }

        public Size GetPageBodySize
        {
            get { return _pageBodySize; }
        }
    }
}
