#nullable disable
using System;
using System.Diagnostics;
using System.Linq;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Core;
using Valbeza.Wpf;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// This class manages the visible pages in a WorksheetControl.
    /// </summary>
    public class WorksheetVisiblePages : IWorksheetVisiblePages, IDisposable
    {
        private class WorksheetVisiblePagesRange
        {
            /// <summary>
            /// An empty range is First 0 and Last -1, so Last - First + 1 is zero and no index
            /// passes IsIndexInVisibleRange.
            /// </summary>
            private const int InitialFirstIndex = 0;
            private const int InitialLastIndex = -1;

            internal int First { get; private set; }
            internal int Last { get; private set; }

            public WorksheetVisiblePagesRange()
            {
                Reset();
            }

            public void Update(int firstVisiblePageIndex, int lastVisiblePageIndex)
            {
                First = firstVisiblePageIndex;
                Last = lastVisiblePageIndex;
            }

            public bool IsIndexInVisibleRange(int index)
            {
                return index >= First && index <= Last;
            }

            public bool IsAnyIndexOfRangeInVisibleRange(int firstIndex, int lastIndex)
            {
                // This is true when [firstIndex, lastIndex] overlaps [First, Last] at all. It is
                // always false while the range is empty (Last -1, First 0) for any valid page
                // indices.
                return firstIndex <= Last && lastIndex >= First;
            }

            public void Reset()
            {
                First = InitialFirstIndex;
                Last = InitialLastIndex;
            }
        }

        /// <summary>
        /// All the worksheet pages.
        /// </summary>
        private readonly ObservableRangeCollection<IWorksheetPage> _pages;

        /// <summary>
        /// Records which pages are currently visible.
        /// </summary>
        private readonly WorksheetVisiblePagesRange _visiblePagesRange = new WorksheetVisiblePagesRange();

        /// <summary>
        /// This is the collection to which 'IVisiblePagesControl.Pages' is bound to (via ObservableRangeCollectionDataBindable).
        /// </summary>
        private readonly ObservableRangeCollection<IWorksheetPage> _visiblePages = new ObservableRangeCollection<IWorksheetPage>();

        /// <summary>
        /// Constructor
        /// 
        /// </summary>
        /// <param name="pages">Should be all the worksheet pages. (not just the visible ones)</param>
        public WorksheetVisiblePages(ObservableRangeCollection<IWorksheetPage> pages)
        {
            Debug.Assert(pages != null);
            _pages = pages;
        }

        /// <summary>
        /// This collection holds all the visible pages in a Worksheet.
        /// </summary>
        public ObservableRangeCollection<IWorksheetPage> VisiblePages { get { return _visiblePages; } }

        /// <summary>
        /// The index of the First Visible Page.
        /// </summary>
        public int FirstVisiblePageIndex { get { return _visiblePagesRange.First; } }

        /// <summary>
        /// The index of the Last Visible Page, -1 if no Pages are Visible.
        /// </summary>
        public int LastVisiblePageIndex { get { return _visiblePagesRange.Last; } }

        public bool IsPageIndexVisible(int pageIndex)
        {
            return _visiblePagesRange.IsIndexInVisibleRange(pageIndex);
        }

        public bool IsAnyPageIndexVisible(int firstPageIndex, int lastPageIndex)
        {
            return _visiblePagesRange.IsAnyIndexOfRangeInVisibleRange(firstPageIndex, lastPageIndex);
        }

        public double SetVisiblePages(int newFirstIndex, int newLastIndex, double pageHeight)
        {
            return UpdateVisiblePages(newFirstIndex, newLastIndex, pageHeight);
        }

        public double UpdateVisiblePagesOnScrollChanged(double verticalOffset, double viewportHeight, double pageHeight)
        {
            // (Don't do anything if not layed out yet).
            if (viewportHeight == 0 || pageHeight == 0)
            {
                return 0;
            }

            // This flag gates the add and remove handlers, so they do nothing until the first
            // scroll with a nonzero size.
            IsVisiblePagesLoaded = true;

            // Example: an offset of 450, a viewport of 300 and a page height of 200 give first 2
            // and last 3 (750/200). The bottom edge is clamped to the last existing page.
            int firstVisibleIndex = Math.Max((int)(verticalOffset / pageHeight), 0);
            int lastVisibleIndex = Math.Min((int)((verticalOffset + viewportHeight) / pageHeight), _pages.Count - 1);

            return UpdateVisiblePages(firstVisibleIndex, lastVisibleIndex, pageHeight);
        }

        public void UpdateVisiblePagesOnPageAddedIfNeeded(int indexOfFirstAddedPage, double verticalOffset, double viewportHeight, double pageHeight)
        {
            // If the added page won't become visible, we do nothing.
            if (!IsVisiblePagesLoaded || IsPageIndexVisible(indexOfFirstAddedPage))
            {
                return;
            }

            int lastVisibleIndex = LastVisiblePageIndex;
            // The range only grows by adding at its end. Example: visible 0..3 and a page added at
            // 7 gives 7, so pages 4 to 7 are appended. A page added at 2 gives 4, one more page.
            int lastVisibleIndexDueToPageAdded = Math.Max(indexOfFirstAddedPage, lastVisibleIndex + 1);

            // This uses the same bottom-edge rule as UpdateVisiblePagesOnScrollChanged, clamped to
            // the last existing page.
            int lastVisibleIndexDueToScroll = Math.Min((int)((verticalOffset + viewportHeight) / pageHeight), _pages.Count - 1);

            // The pages are appended only if the viewport reaches down to the new last index.
            // Otherwise the range stays as it was.
            if (lastVisibleIndexDueToScroll < lastVisibleIndexDueToPageAdded)
            {
                return;
            }

            _visiblePagesRange.Update(FirstVisiblePageIndex, lastVisibleIndexDueToPageAdded);

            for (int i = lastVisibleIndex + 1; i <= lastVisibleIndexDueToPageAdded; i++)
            {
                AddToEnd(i);
            }
        }

        public void UpdateVisiblePagesOnPageRemovedIfNeeded(int indexOfFirstRemovedPage)
        {
            // If the removed page was not visible, we do nothing.
            if (!IsVisiblePagesLoaded || !IsPageIndexVisible(indexOfFirstRemovedPage))
            {
                return;
            }

            int oldLastVisibleIndex = LastVisiblePageIndex;
            // Every visible page from the first removed index onward is dropped. Example: visible
            // 2..6 and page 4 removed gives a new last of 3, so old 4, 5 and 6 leave. Removing
            // page 0 gives a last of -1, so no page stays visible.
            int lastVisibleIndex = indexOfFirstRemovedPage - 1;

            _visiblePagesRange.Update(FirstVisiblePageIndex, lastVisibleIndex);

            // Walks down from the old last index, so pages leave from the end of VisiblePages in
            // reverse order and each RemoveFromEnd finds its page at the tail.
            for (int i = oldLastVisibleIndex; i > lastVisibleIndex; i--)
            {
                RemoveFromEnd(i);
            }
        }

        public void RemoveAllPages()
        {
            // The range is reset before the clear, so the range and the collection both read as
            // empty. The items on the dropped pages are not marked hidden here.
            _visiblePagesRange.Reset();
            _visiblePages.Clear();
            IsVisiblePagesLoaded = false;
        }

        /// <summary>
        /// Remove all visible pages on disposal.
        /// </summary>
        public void Dispose()
        {
            RemoveAllPages();
        }

        private double UpdateVisiblePages(int newFirstIndex, int newLastIndex, double pageHeight)
        {
            // A call with an unchanged range skips all the work and only checks the invariant.
            if (newFirstIndex != FirstVisiblePageIndex || newLastIndex != LastVisiblePageIndex)
            {
                int oldFirstIndex = FirstVisiblePageIndex;
                int oldLastIndex = LastVisiblePageIndex;

                _visiblePagesRange.Update(newFirstIndex, newLastIndex);

                if (newLastIndex > oldLastIndex)
                {
                    // Append pages to VisiblePages:
                    for (int i = Math.Max(oldLastIndex + 1, newFirstIndex); i <= newLastIndex; i++)
                    {
                        AddToEnd(i);
                    }
                }

                // The pages inserted here sit before the old first page, so VisiblePages[0] is
                // still the old first page when the removal from the beginning runs.
                if (newFirstIndex < oldFirstIndex)
                {
                    // Insert pages to VisiblePages:
                    for (int i = Math.Min(oldFirstIndex - 1, newLastIndex); i >= newFirstIndex; i--)
                    {
                        AddToBeginning(i);
                    }
                }

                if (newLastIndex < oldLastIndex)
                {
                    // Remove pages from the end of VisiblePages:
                    for (int i = oldLastIndex; i >= Math.Max(oldFirstIndex, newLastIndex + 1); i--)
                    {
                        RemoveFromEnd(i);
                    }
                }

                if (newFirstIndex > oldFirstIndex)
                {
                    // Remove pages from the beginning of VisiblePages:
                    for (int i = oldFirstIndex; i <= Math.Min(oldLastIndex, newFirstIndex - 1); i++)
                    {
                        RemoveFromBeginning(i);
                    }
                }
            }

            // The invariant is that VisiblePages holds exactly the pages First..Last, in order. An
            // empty range is First 0 and Last -1, which gives 0.
            DebugTools.DevAssert(_visiblePages.Count == LastVisiblePageIndex - FirstVisiblePageIndex + 1, "Problem with sinchronization of Visible Pages and Pages collections.\n"
                + "Count = " + _visiblePages.Count + "\nLast - First + 1 = " + (LastVisiblePageIndex - FirstVisiblePageIndex + 1));

            // This is the vertical offset of the first visible page. Example: a first index of 3
            // and a page height of 200 give 600.
            return pageHeight * FirstVisiblePageIndex;
        }

        public bool IsVisiblePagesLoaded { get; private set; }

        private void UpdatePageItemsVisibility(IWorksheetPage page, bool isPageVisible)
        {
            try
            {
                var itemManager = WorksheetViewModel.ItemManager;

                if (page.HeaderZombie != null)
                {
                    itemManager.SetElementIsOnVisiblePage(page.HeaderZombie, isPageVisible);
                }

                if (page.FooterZombie != null)
                {
                    itemManager.SetElementIsOnVisiblePage(page.FooterZombie, isPageVisible);
                }

                if (page.FirstPageHeaderZombie != null)
                {
                    itemManager.SetElementIsOnVisiblePage(page.FirstPageHeaderZombie, isPageVisible);
                }

                if (page.FirstPageFooterZombie != null)
                {
                    itemManager.SetElementIsOnVisiblePage(page.FirstPageFooterZombie, isPageVisible);
                }


                if (isPageVisible)
                {
                    //The (already existing) NonOwnedWhiteboardItems are instantiated on OnLoaded and set IsOnVisiblePage=true, they are not added to the collection of a page.
                    page.NonOwnedWhiteboardItems.ToList().Each(item => itemManager.SetItemIsOnVisiblePage(item, true));
                    //WhiteboardItems that can be added with GUI / undo / redo etc., have to be added by subscribing to the 'CollectionChanged' event.
                    page.WhiteboardItems.ToList().Each(item => itemManager.SetItemIsOnVisiblePage(item, true));
                    // The handler is removed again when the page is hidden, so each visible page
                    // has at most one subscription.
                    page.WhiteboardItems.RangeChanged += PageWhiteboardItemsCollectionChanged;
                }
                else
                {
                    // Unsubscribing before the items are hidden means items added from now on are
                    // not marked visible for this page.
                    page.WhiteboardItems.RangeChanged -= PageWhiteboardItemsCollectionChanged;
                    //The NonOwnedWhiteboardItems are still instantiated, but only used on a single page in the worksheet. They are placed on the most recent page, and then
                    //they are dragged over several consecutive pages while new pages are added in 'PagesManager'. When we scroll up so the NonOwned-page disappears, we have to
                    //check if the item exists on any other visible page.
                    page.NonOwnedWhiteboardItems.ToList().Each(item =>
                    {
                        // A non-owned item can lie across several consecutive pages. It stays
                        // visible while any other visible page still lists it, either as non-owned
                        // or as its own item.
                        var anyOtherPageExist = VisiblePages.Any(visiblePage => page != visiblePage
                            && (visiblePage.NonOwnedWhiteboardItems.Contains(item)
                                || visiblePage.WhiteboardItems.Contains(item)));

                        itemManager.SetItemIsOnVisiblePage(item, anyOtherPageExist);
                    });

                    // An owned item stays visible only if another visible page lists it as
                    // non-owned.
                    page.WhiteboardItems.ToList().Each(item =>
                    {
                        var anyOtherPageExist = VisiblePages.Any(visiblePage => page != visiblePage
                            && visiblePage.NonOwnedWhiteboardItems.Contains(item));

                        itemManager.SetItemIsOnVisiblePage(item, anyOtherPageExist);
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors while updating item visibility are reported here and not thrown, so the
                // paging steps still finish.
                DebugTools.FailAssertion("Problem on 'Update Page Item(s) Visibility': " + ex.Message);
            }
        }

        private static void PageWhiteboardItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var newItems = e.NewItems;

            if (newItems != null)
            {
                //static subscription, but 'WorksheetViewModel.ItemManager' is safe because 'IsOnVisiblePage' comes from the ancestor WorksheetPageControl.
                foreach (IWhiteboardItem item in newItems)
                {
                    WorksheetViewModel.ItemManager.SetItemIsOnVisiblePage(item, true);
                }
            }
            else
            {
                // Only adds mark items visible. Removed items are not touched here.
                DebugTools.AssertNotNull(e.OldItems);
            }
        }

        private void AddToEnd(int pageIndex)
        {
            IWorksheetPage page = _pages[pageIndex];

            DebugTools.DevAssert(page != null && !_visiblePages.Contains(page), "Problem with sinchronization of Visible Pages and Pages collections: The page exists in the visible pages collection.");

            _visiblePages.Add(page);

            UpdatePageItemsVisibility(page, true);
        }

        private void AddToBeginning(int pageIndex)
        {
            IWorksheetPage page = _pages[pageIndex];

            DebugTools.DevAssert(page != null && !_visiblePages.Contains(page), "Problem with sinchronization of Visible Pages and Pages collections: The page exists in the visible pages collection.");

            _visiblePages.Insert(0, page);

            UpdatePageItemsVisibility(page, true);
        }

        private void RemoveFromBeginning(int pageIndex)
        {
            DebugTools.DevAssert(_visiblePages.Count > 0, "The visible pages collection is empty.");

            IWorksheetPage page = _pages[pageIndex];
            DebugTools.DevAssert(page != null && _visiblePages[0] == page, "Problem with sinchronization of Visible Pages and Pages collections: The page is not in the visible pages collection.");

            // Focus moves away while the page is still in VisiblePages. Removing a focused page
            // would otherwise leave keyboard focus on a control that is going away.
            PassFocusToAncestorIfNeeded(page);

            _visiblePages.RemoveAt(0);

            UpdatePageItemsVisibility(page, false);
        }

        private void RemoveFromEnd(int pageIndex)
        {
            DebugTools.DevAssert(_visiblePages.Count > 0, "The visible pages collection is empty.");

            //If pages are deleted, the _pages collection is already synchronized with the entire worksheet, we have to use conditional for extra safety:
            bool pageExists = _pages.Count > pageIndex;

            if (pageExists)
            {
                DebugTools.DevAssert(_pages[pageIndex] != null && _visiblePages[_visiblePages.Count - 1] == _pages[pageIndex], "Problem with sinchronization of Visible Pages and Pages collections: The page is not in the visible pages collection.");
            }

            // Focus is taken from the tail of VisiblePages, not from _pages, because the page at
            // pageIndex may be gone or be a different page by now.
            PassFocusToAncestorIfNeeded(_visiblePages.Last());

            _visiblePages.RemoveAt(_visiblePages.Count - 1);

            if (pageExists)
            {
                UpdatePageItemsVisibility(_pages[pageIndex], false);
            }
        }

        private static void PassFocusToAncestorIfNeeded(IWorksheetPage worksheetPage)
        {
            var worksheetPageControl = worksheetPage as WorksheetPageControl;

            if (worksheetPageControl != null && worksheetPageControl.IsKeyboardFocusWithin)
            {
                // The search starts from the page control and moves up to the worksheet control
                // that holds it.
                var worksheetControl = worksheetPageControl.TryFindAncestorIncludingSelf<IWorksheetControl>();

                PassFocusToPagesAncestor(worksheetControl);
            }
            else
            {
                DebugTools.AssertNotNull(worksheetPageControl, "WorksheetPageControl should not be null.");
            }
        }

        internal static void PassFocusToPagesAncestor(IWorksheetControl worksheetControl)
        {
            var aWorksheetControl = worksheetControl as WorksheetControl;

            // Nothing is done when VisiblePagesControl already has focus.
            if (aWorksheetControl != null && !aWorksheetControl.VisiblePagesControl.IsFocused)
            {
                //We need to pass the focus to either the scroll viewer (in horizontal page mode), or the visible pages control.
                //We specifically do this instead of setting focus to the whole worksheet control so the other children do not suddenly
                //become in focus and change the appearance of controls that respond to that.  As long as the visible pages control is
                //in focus, the focus visually passes to the other children via application focus so that they do not appear in focus.
                ScrollViewer pagesAncestorScroller = null;
                // This is read only in horizontal one-page mode, where it is restored after Focus
                // moves the scroll viewer.
                var scrollOffset = 0.0;

                // In horizontal page mode, the focus passing to the horizontal scroll viewer will scroll it
                // fully left if the text cursor is on the first visible page (this often happens if you are
                // on the second visible page when focus is switched to the DevComponents combo box in the buidler).
                // In horizontal page mode, don't let the ScrollViewer change the scroll offset.
                if (aWorksheetControl.WorksheetPageLayoutMode == PageLayoutMode.HorizontalOnePage)
                {
                    pagesAncestorScroller = aWorksheetControl.TryFindAncestorIncludingSelf<ScrollViewer>();

                    if (pagesAncestorScroller != null)
                    {
                        scrollOffset = pagesAncestorScroller.HorizontalOffset;
                    }
                }

                var isFocused = aWorksheetControl.VisiblePagesControl.Focus();

                // If the scroller is found in horizontal page mode, make it match the saved offset again.
                if (pagesAncestorScroller != null && isFocused)
                {
                    // The offset is restored only when focus was really taken. Otherwise the
                    // scroll viewer did not move.
                    pagesAncestorScroller.ScrollToHorizontalOffset(scrollOffset);
                }

                DebugTools.DevAssert(isFocused, "The focus was not passed to VisiblePagesControl.");
            }
            else
            {
                DebugTools.AssertNotNull(aWorksheetControl, "WorksheetControl should not be null.");
            }
        }
    }
}
