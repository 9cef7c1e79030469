/*
 * Orders whiteboard items by their worksheet positions, and provides a stack panel that returns no
 * layout clip when ClipToBounds is off, so its children can draw past its bounds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;

namespace Valbeza.Controls.Worksheet
{
    public class WorksheetItemPositionComparer : PositionComparer, System.Collections.Generic.IComparer<IWhiteboardItem>
    {
        private static IWorksheetItemManager ItemManager
        {
            get { return WorksheetViewModel.ItemManager; }
        }

        public int Compare(IWhiteboardItem itemOne, IWhiteboardItem itemTwo)
        {
            // The same instance compares equal without asking the item manager for either
            // location.
            if (ReferenceEquals(itemOne, itemTwo))
                return 0;

            Point itemOneLocation = ItemManager.GetItemWorksheetLocation(itemOne);
            Point itemTwoLocation = ItemManager.GetItemWorksheetLocation(itemTwo);

            // Both items are first mapped to worksheet points, so the base point comparison
            // decides the order.
            return base.Compare(itemOneLocation, itemTwoLocation);
        }
    }

    public class NonClippingStackPanel : StackPanel
    {
        protected override Geometry GetLayoutClip (Size layoutSlotSize)
        {
            return ClipToBounds ? base.GetLayoutClip(layoutSlotSize) : null;
        }
    }
}
