/*
 * Base for item-location strategies where items sit on a whiteboard rather than on paged worksheet
 * pages. Item positions come from the whiteboard item manager, which is fetched from the service
 * registry. The page body is as wide as the page layout but has unbounded height. Both print
 * layout hooks do nothing, and subclasses decide the page index and the clipping.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Services;
using Valbeza.Wpf;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    public abstract class ItemLocationInWhiteboardStrategyBase : IItemLocationStrategy
    {
        private readonly Size _pageBodySize;

        protected readonly IWhiteboardItemManager WhiteboardItemManager;
        protected readonly IWorksheetPageManager WorksheetPageManager;

        protected ItemLocationInWhiteboardStrategyBase(IWorksheetPageManager worksheetPageManager)
        {
            WhiteboardItemManager = AppServiceRegistry.GetService<IWhiteboardItemManager>();
            WorksheetPageManager = worksheetPageManager;
            // Infinite height means content is only limited in width and never breaks into pages
            // by height.
            _pageBodySize = new Size(worksheetPageManager.PageLayout.PageBodyWidth, double.PositiveInfinity);
        }

        public virtual Point GetItemRectLocationInWhiteboard(IWhiteboardItem whiteboardItem)
        {
            return WhiteboardItemManager.GetItemRect(whiteboardItem).Location;
        }

        /// <summary>
        /// Left empty, so printing whiteboard items does not change the worksheet layout; the
        /// worksheet strategy instead forwards a page range to the control.
        /// </summary>
        public void PrePrintUpdateWorksheetLayout(IWorksheetControl worksheet, IEnumerable<IWhiteboardItem> items)
        {
        }

        public void PostPrintUpdateWorksheetLayout(IWorksheetControl worksheet)
        {
        }

        public Size GetPageBodySize
        {
            get { return _pageBodySize; }
        }

        public abstract int GetPageIndex(Point topLeft);

        public abstract Rect? GetItemClipping(IWhiteboardItem whiteboardItem, Rect contentBounds, out Rect? stickingPartRect);
    }
}
