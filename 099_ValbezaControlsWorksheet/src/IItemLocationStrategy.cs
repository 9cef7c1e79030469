using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Maps whiteboard items onto printed pages: locating them, finding their page, clipping them
    /// and preparing layout for print.
    /// </summary>
    public interface IItemLocationStrategy
    {
        /// <summary>
        /// Returns the actual item bounding rectangle location regardless of the sticking flags.
        /// It does not check the sticking flags and the result is the calculated location in the whiteboard.
        /// That means the method could return negative coordinates in case the sticking flag is set to NoVertical.
        /// </summary>
        Point GetItemRectLocationInWhiteboard(IWhiteboardItem whiteboardItem);

        /// <summary>
        /// Calculates the page index based on the worksheet region alignment.
        /// </summary>
        /// <param name="topLeft">The top left region point.</param>
        int GetPageIndex(Point topLeft);

        /// <summary>
        /// Adjusts the worksheet layout for printing the given items; pair each call with
        /// PostPrintUpdateWorksheetLayout.
        /// </summary>
        void PrePrintUpdateWorksheetLayout(IWorksheetControl worksheet,
            IEnumerable<IWhiteboardItem> items);

        /// <summary>
        /// Reverts the layout changes made by PrePrintUpdateWorksheetLayout once printing ends.
        /// </summary>
        void PostPrintUpdateWorksheetLayout(IWorksheetControl worksheet);

        /// <summary>
        /// Calculates the item clipping rect.
        /// </summary>
        /// <param name="contentBounds">The content bounds that are used to determine the clipping rect.</param>
        /// <param name="stickingPartRect">The sticking part of the item.</param>
        Rect? GetItemClipping(IWhiteboardItem whiteboardItem, Rect contentBounds, out Rect? stickingPartRect);

        /// <summary>
        /// The page body (content)size.
        /// </summary>
        Size GetPageBodySize { get; }
    }
}
