using System.Collections.Generic;
using System.Windows.Controls;
using Valbeza.Controls.Core;
using Valbeza.Wpf.Printing;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// The worksheet control (<see cref="WorksheetControl"/>): the view of a worksheet's pages.
    /// Its view model handles the worksheet commands; helpers reach the pages and the scrolling
    /// through it.
    /// </summary>
    public interface IWorksheetControl
    {
        IWorksheetPageManager PageManager { get; }

        /// <summary>
        /// The scroll viewer the pages scroll in (the nearest one above the control), or null.
        /// </summary>
        ScrollViewer ScrollViewer { get; }

        /// <summary>
        /// Makes sure the pages of <paramref name="pageRange"/> are loaded before they are
        /// printed or copied; <see cref="PostPrintUpdateWorksheetLayout"/> undoes it.
        /// </summary>
        void PrePrintUpdateWorksheetLayout(PageIndexRange pageRange);

        void PostPrintUpdateWorksheetLayout();

        /// <summary>
        /// The first item, in <paramref name="items"/> or in the containers among them, that
        /// carries the bookmark tag; null when none does.
        /// </summary>
        IWhiteboardItem TraverseWhiteboardItemsForBookmarkTag(IEnumerable<IWhiteboardItem> items, string bookmarkTag);

        void UpdateIsRegionBorderShownState();
    }
}
