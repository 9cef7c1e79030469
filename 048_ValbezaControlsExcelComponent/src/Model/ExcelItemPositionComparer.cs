using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;

namespace Valbeza.Controls.ExcelComponent.Model
{
    /// <summary>
    /// Custom comparer used to decide if two whiteboard items (displayed on the Excel Component view)
    /// are in the same "Excel location."
    /// </summary>
    internal class ExcelItemPositionComparer : PositionComparer
    {
        /// <summary>
        /// <see cref="IComparer{T}.Compare"/>
        /// </summary>
        /// <returns>
        /// A signed integer that indicates the relative values of x and y, as shown in the following table.
        /// Less than zero--x is less than y, equal to zero--x equals y, greater than zero--x is greater than y.
        /// </returns>
        public new int Compare(IWhiteboardItem itemOne, IWhiteboardItem itemTwo)
        {
            // Both items go through the shared manager, so the comparison uses stored Excel
            // coordinates rather than on-screen positions. Items without them compare as if at
            // (0,0).
            Point pointOne = ExcelComponentModel.ExcelItemMgr.GetItemExcelLocation(itemOne);
            Point pointTwo = ExcelComponentModel.ExcelItemMgr.GetItemExcelLocation(itemTwo);
            // The ordering and equality rules belong entirely to the base point comparison; this
            // method only supplies the points.
            return base.Compare(pointOne, pointTwo);
        }
    }
}
