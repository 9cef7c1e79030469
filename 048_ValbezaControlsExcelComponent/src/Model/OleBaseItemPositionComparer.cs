/*
 * Orders whiteboard items by the location each has inside the OLE component, read from the shared
 * item manager, and then compares the two points with the base comparison. Each item's location
 * must already be stored, as AddItemAtLocation does before insertion.
 */
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;

namespace Valbeza.Controls.ExcelComponent.Model
{
    class OleBaseItemPositionComparer : PositionComparer, IWhiteboardItemPositionComparer
    {
        // No virtual point space.
        public new int Compare(IWhiteboardItem itemOne, IWhiteboardItem itemTwo)
        {
            Point locationOne = OleBaseComponentModel.OleComponentItemMgr.GetItemOleComponentLocation(itemOne);
            Point locationTwo = OleBaseComponentModel.OleComponentItemMgr.GetItemOleComponentLocation(itemTwo);
            return base.Compare(locationOne, locationTwo);
        }
    }
}
