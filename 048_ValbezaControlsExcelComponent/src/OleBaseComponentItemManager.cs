/*
 * Manages the items inside an OLE component using the OleComponentLocationLeft and
 * OleComponentLocationTop attached properties instead of the base whiteboard positions. Reading,
 * writing, bounding rectangles and location ordering all go through those properties, so items
 * stay consistent within the component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Whiteboard;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Calculation.Core;
using Valbeza.Serialization;

namespace Valbeza.Controls.ExcelComponent
{
    public class OleBaseComponentItemManager : WhiteboardItemManager, IOleBaseComponentItemManager
    {
        public Point GetItemOleComponentLocation(IWhiteboardItem item)
        {
            return GetItemLocation(item, OleBaseComponentControl.GetOleComponentLocationLeft, OleBaseComponentControl.GetOleComponentLocationTop);
        }

        /// <summary>
        /// Items that are not DependencyObjects are ignored silently and keep their position.
        /// </summary>
        public void SetItemOleComponentLocation(IWhiteboardItem item, Point location)
        {
            if (item is DependencyObject dobj)
            {
                dobj.SetValue(OleBaseComponentControl.OleComponentLocationLeftProperty, location.X);
                dobj.SetValue(OleBaseComponentControl.OleComponentLocationTopProperty, location.Y);
            }
        }

        /// <summary>
        /// The rectangle starts at the component location moved down by the item's
        /// VerticalAlignmentOffset and takes the item's render size.
        /// </summary>
        public override Rect GetItemRect(IWhiteboardItem item)
        {
            Point location = GetItemOleComponentLocation(item);
            location.Offset(0, item.VerticalAlignmentOffset);
            return new Rect(location, GetRenderSize(item));
        }

        /// <summary>
        /// Orders by top, then left. Descending reverses the whole sequence, so items on the same
        /// row also run right to left.
        /// </summary>
        public override IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending)
        {
            IEnumerable<IWhiteboardItem> usedItems = items.OrderBy(item => GetItemOleComponentLocation(item).Y).ThenBy(item => GetItemOleComponentLocation(item).X);
            if (descending)
            {
                usedItems = usedItems.Reverse();
            }
            return usedItems;
        }
    }
}
