/*
 * Tracks which worksheet pages are visible by first and last index, holds them in the VisiblePages
 * collection, and updates that range when the view scrolls or pages are added or removed.
 * SetVisiblePages sets a range directly and returns a double, and its pageHeight defaults to zero.
 * The tracker must be disposed.
 */
using System;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet;
public interface IWorksheetVisiblePages : IDisposable {
    ObservableRangeCollection<IWorksheetPage> VisiblePages { get; }
    int FirstVisiblePageIndex { get; }
    int LastVisiblePageIndex { get; }
    bool IsVisiblePagesLoaded { get; }
    bool IsPageIndexVisible (int pageIndex);
    /// <summary>
    /// Tests an inclusive-looking pair of first and last page indices against the visible range,
    /// where IsPageIndexVisible tests a single index.
    /// </summary>
    bool IsAnyPageIndexVisible (int firstPageIndex, int lastPageIndex);
    double UpdateVisiblePagesOnScrollChanged(double verticalOffset, double viewportHeight, 
        double pageHeight); 

    void UpdateVisiblePagesOnPageAddedIfNeeded (int indexOfFirstAddedPage, double verticalOffset,
        double viewportHeight, double pageHeight)  ;
    
    void UpdateVisiblePagesOnPageRemovedIfNeeded (int indexOfFirstRemovedPage) ;

    void RemoveAllPages();
    
    double SetVisiblePages (int newFirstIndex, int newLastIndex, double pageHeight = 0);
}
