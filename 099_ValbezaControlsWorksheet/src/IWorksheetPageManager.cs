/*
 * Defines the coordinator that keeps worksheet items on pages. It adds and removes items on the
 * page that fits them, appends pages and removes empty ones, and splits items across page
 * boundaries. It also tracks which pages are visible as the view scrolls or prints, and it raises
 * ContentActivated and ItemSplit, which carries the split item. Pagebreaks is write-only, so page
 * breaks are handed to the manager by its owner.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Wpf;
using Valbeza.Wpf.Printing;

namespace Valbeza.Controls.Worksheet;
public interface IWorksheetPageManager: IDisposable {
    event Action ContentActivated;
    ObservableRangeCollection<IWorksheetPage> Pages { get; }
    ObservableRangeCollection<IWorksheetPage> VisiblePages { get; }
    WorksheetPageLayout PageLayout { get; }
    ObservableRangeCollection<IWorksheetPageBreak> Pagebreaks { set; }
    IWorksheetVisualHelper VisualHelper { get; }
    bool IsVisiblePagesLoaded { get; }
    IWorksheetPage SetInsertionPointOnAppropriatePage(Point insertionPoint);
    void AddItemToAppropriatePage(IWhiteboardItem item);
    void RemoveItemFromAppropriatePage(IWhiteboardItem item);
    /// <summary>
    /// prevItemContainingPage defaults to null. forceSplitEvenIfNoVisiblePages lets the caller
    /// demand a split even while no pages are visible.
    /// </summary>
    void SplitItemIfNeeded(IWhiteboardItem item, IWorksheetPage prevItemContainingPage = null, bool forceSplitEvenIfNoVisiblePages = false);
    /// <summary>
    /// This overload adds a flag that says whether empty pages at the end are removed once the item
    /// is taken out.
    /// </summary>
    void RemoveItemFromAppropriatePage(IWhiteboardItem item, bool removeEmptyPagesAtTheEnd);
    IWorksheetPage AppendNewPage();
    void RemoveEmptyPagesAfterLocation(Point point);
    IWorksheetPage GetItemPage(IWhiteboardItem item);
    event Action<IWhiteboardItem> ItemSplit;
    IList<IWhiteboardItem> GetWorksheetItemParts(IWhiteboardItem item);
    void HandleItemSizeChanged(IWhiteboardItem item, Size oldSize, Size newSize);
    void RemoveAllPages();
    void HandleItemMoved(IWhiteboardItem item, Point oldLocation);
    void ActivateItemPart(IWhiteboardItem item, int partIndex, bool replaceOnly);
    void ActivateDescendantParentIfNeeded(IWhiteboardItem item, IWhiteboardItem descendantItem);
    Size GetCustomSplitItemRenderSize(ICustomSplitItem customSplitItem);
    Rect? GetClippedItemPartRect(IWhiteboardItem realItem, int itemPartIndex, IWorksheetItemManager worksheetItemManager);
    /// <summary>
    /// These overloads turn a single double position into a page index, with an optional round-up
    /// flag, or find the index of an item's page.
    /// </summary>
    int GetPageIndex(double itemLocation);
    int GetPageIndex(double itemLocation, bool roundUpIfNeeded);
    int GetPageIndex(IWhiteboardItem whiteboardItem);
    void HideZombies(IWhiteboardItem item, bool clearItemClip);
    void ShowZombies(IWhiteboardItem item);
    /// <summary>
    /// Returns a bool. mustExecuteImmediately defaults to false, in which case the split may be
    /// scheduled instead of run at once.
    /// </summary>
    bool ExecuteOrScheduleSplitAttempt(IWhiteboardItem item, IWorksheetPage prevItemContainingPage = null,
        bool mustExecuteImmediately = false);

    /// <summary>
    /// The scroll offset, viewport height and page height together decide which pages are visible,
    /// and a double is returned.
    /// </summary>
    double UpdateVisiblePagesOnScrollChanged(double verticalOffset, double viewportHeight,
        double pageHeight);

    void UpdateVisiblePagesOnPageAddedIfNeeded(int indexOfFirstAddedPage, double verticalOffset,
        double viewportHeight, double pageHeight);

    void UpdateVisiblePagesOnPageRemovedIfNeeded(int indexOfFirstRemovedPage);
    void ScrollToPageIfNeeded(IWorksheetPage targetPage);
    void GoToPage(IWorksheetPage targetPage);
    string VisiblePagesRangeToString(int startingPageNumber = 1);
    /// <summary>
    /// The pre-print variant takes the page range to show plus the page height, and the post-print
    /// variant takes only the page height; both return a double.
    /// </summary>
    double PrePrintUpdateVisiblePages(PageIndexRange pageRange, double pageHeight);
    double PostPrintUpdateVisiblePages(double pageHeight);
    PageIndexRange GetPagesContaining(IWhiteboardItem item);
    /// <summary>
    /// replaceOnly defaults to false. intoViewItemRect gives the area of intoViewItem that is to be
    /// brought into view.
    /// </summary>
    void ActivateWorksheetItemPartForcingSplitIfNeeded(IWhiteboardItem topItem, IWhiteboardItem intoViewItem, Rect intoViewItemRect, bool replaceOnly = false);
    bool IsItemSplit(IWhiteboardItem item);
}
