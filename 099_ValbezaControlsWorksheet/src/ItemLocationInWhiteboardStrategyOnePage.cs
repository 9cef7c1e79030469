/*
 * Treats the whole whiteboard as one page: every point maps to page 0, and no item is clipped or
 * split into a sticking fragment.
 */
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    public class ItemLocationInWhiteboardStrategyOnePage : ItemLocationInWhiteboardStrategyBase
    {
        public ItemLocationInWhiteboardStrategyOnePage(IWorksheetPageManager worksheetPageManager)
            : base(worksheetPageManager)
        {
        }

        public override int GetPageIndex(Point topLeft)
        {
            return 0;
        }

        public override Rect? GetItemClipping(IWhiteboardItem whiteboardItem, Rect contentBounds, out Rect? stickingPartRect)
        {
            // Both outputs null tells the caller to draw the item whole.
            stickingPartRect = null;
            return null;
        }
    }
}
