using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// Manages assets contained in the whiteboard.
    /// </summary>
    public class ExcelItemManager : WhiteboardItemManager, IExcelItemManager
    {
        #region Method - GetItemExcelLocation

        /// <summary>
        /// Gets the Excel location (in Excel coordinates) of a whiteboard item.
        /// </summary>
        /// <param name="item">The UI element to get the position of.</param>
        /// <remarks>
        /// The excel output whiteboard items store their corresponding Excel spreadsheet location.
        /// It is important to keep track of these points because we will need them when
        /// we save the file to Excel (so VALBEZA can maintain its location in the worksheet).
        /// </remarks>
        public Point GetItemExcelLocation(IWhiteboardItem item)
        {
            // Defaults to (0,0), which is returned for items that are not dependency objects, so
            // such items all share the origin location.
            Point point = new Point();

            DependencyObject dependencyItem = item as DependencyObject;

            if (dependencyItem != null)
            {
                // The casts assume both attached properties hold doubles; a value of any other
                // type would throw here rather than fall back to (0,0).
                point = new Point((double)(dependencyItem.GetValue(ExcelComponentControl.ExcelLocationLeftProperty)),
                    (double)(dependencyItem.GetValue(ExcelComponentControl.ExcelLocationTopProperty)));
            }

            return point;
        }
        #endregion Method - GetItemExcelLocation

        #region Method - SetItemExcelLocation

        /// <summary>
        /// Sets the location (in Excel coordinates) of a whiteboard item.
        /// </summary>
        /// <param name="item">The item to set the Excel location of.</param>
        /// <param name="location">The new location.</param>
        public void SetItemExcelLocation(IWhiteboardItem item, Point location)
        {
            DependencyObject dependencyItem = item as DependencyObject;

            if (dependencyItem != null)
            {
                // Items that are not dependency objects are silently ignored, so a later read
                // returns (0,0) rather than the location passed in.
                dependencyItem.SetValue(ExcelComponentControl.ExcelLocationLeftProperty, location.X);
                dependencyItem.SetValue(ExcelComponentControl.ExcelLocationTopProperty, location.Y);
            }
        }

        #endregion Method - SetItemExcelLocation

        #region Method - GetItemRect

        /// <summary>
        /// Gets the rectangle bounding the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Item's bounding rectangle.</returns>
        public override Rect GetItemRect(IWhiteboardItem item)
        {
            Point rectPoint = GetItemExcelLocation(item);
            // Only the top is shifted by the vertical alignment offset; the left edge stays at the
            // Excel column position.
            rectPoint.Offset(0, item.VerticalAlignmentOffset);
            return new Rect(rectPoint, this.GetRenderSize(item));
        }
        #endregion Method - GetItemRect

        #region Method - SortItemsByLocation

        /// <summary>
        /// Sort items by ascending row, then by ascending column.
        /// </summary>
        /// <param name="items">An array of whiteboard items to sort.</param>
        /// <param name="descending">The sort direction needed for this call.</param>
        /// <returns>The input items in sorted order.</returns>
        public override IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending)
        {
            // Row (Y) is compared before column (X), so an item at (50, 10) sorts ahead of one at
            // (5, 20). OrderBy is stable, so items at the same location keep their input order,
            // and the query runs lazily each time the result is enumerated.
            IEnumerable<IWhiteboardItem> sorted = items.OrderBy(item => GetItemExcelLocation(item).Y).ThenBy(item => GetItemExcelLocation(item).X);
            if (descending)
            {
                // Reversing the whole sequence gives descending rows and columns together, and it
                // also flips the input order of items at the same location.
                sorted = sorted.Reverse();
            }

            return sorted;
        }
        #endregion Method - SortItemsByLocation
    }
}
