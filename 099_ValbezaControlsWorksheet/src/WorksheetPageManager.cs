/*
 * Keeps a vertical stack of fixed-height worksheet pages and places whiteboard items on them. It
 * maps worksheet Y coordinates to page indices, adds pages on demand and trims empty pages from
 * the end. When an item's bounds cross a page edge, the item is registered as non-owned on each
 * page it covers and handed to the item splitter, which produces zombie parts. Split checks are
 * deferred through the item manager's load and layout-updated callbacks. A per-item
 * add/move/remove timestamp, bumped on every add, move and removal, makes stale callbacks return
 * without acting. It also tracks the visible page range, saves it before printing and restores it
 * afterward, and renumbers pages and forwards page-body activation whenever the page collection
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Wpf;
using Valbeza.Wpf.Printing;

namespace Valbeza.Controls.Worksheet
{
    internal class WorksheetPageManager : IWorksheetPageManager
    {
        #region Data 

        /// <summary>
        /// PageBodyHeight from this layout drives every Y-to-page conversion here; GridCellSize
        /// sets the round-up margin in GetPageIndex and is passed to each new page.
        /// </summary>
        private readonly WorksheetPageLayout _worksheetPageLayout = new WorksheetPageLayout();

        /// <summary>
        /// Order in this collection is page order; HandlePagesCollectionChanged rewrites every
        /// PageNumber to index + 1 after each change.
        /// </summary>
        private readonly ObservableRangeCollection<IWorksheetPage> _pages = new ObservableRangeCollection<IWorksheetPage>();

        private readonly IWorksheetVisualHelper _worksheetVisualHelper = new WorksheetVisualHelper();

        /// <summary>
        /// Receives this manager in the default constructor, so it can call back into page lookups.
        /// </summary>
        private readonly IWorksheetItemSplitter _worksheetItemSplitter;

        /// <summary>
        /// Matches the signature of ValidateAndSplitItemIfNeeded, so that method can be held in a
        /// variable that is null when no split should run.
        /// </summary>
        private delegate void SplitAction(IWhiteboardItem item, long stamp, IWorksheetPage prevItemContainingPage, bool forceSplitEvenIfNotVisiblePages);

        /// <summary>
        /// Dispose returns at once when this is Disposed; it is set to Disposing while pages and
        /// helpers are torn down.
        /// </summary>
        private DisposeStatus _disposeStatus = DisposeStatus.NotDisposed;

        private readonly IWorksheetVisiblePages _worksheetVisiblePages;

        /// <summary>
        /// Any page break whose NextPage is the last page index keeps that page from being trimmed
        /// in RemoveEmptyPagesAfterLocation.
        /// </summary>
        private ObservableRangeCollection<IWorksheetPageBreak> _pagebreaks;

        /// <summary>
        /// Holds the visible range captured by PrePrintUpdateVisiblePages and is cleared by
        /// PostPrintUpdateVisiblePages; while it has a value, scroll updates keep the printed pages
        /// loaded.
        /// </summary>
        private PageIndexRange? _pageRangeOnPrePrint;

        #endregion Data

        #region Properties

        /// <summary>
        /// Static and read from the view model, so every manager instance shares the same factory.
        /// </summary>
        private static IControlFactory ControlCreator => WorksheetViewModel.ControlCreator;

        /// <summary>
        /// Static shared item manager; every timestamp, location, size and deferred-callback call
        /// in this class goes through it.
        /// </summary>
        private static IWorksheetItemManager ItemManager => WorksheetViewModel.ItemManager;

        /// <summary>
        /// Passed to UpdateNonPrintableSpaceIndicator as the right boundary of the printable body.
        /// </summary>
        private double RightEdgeOfPage => PageLayout.PageBodyWidth;

        public ObservableRangeCollection<IWorksheetPage> Pages => _pages;

        public ObservableRangeCollection<IWorksheetPage> VisiblePages => _worksheetVisiblePages.VisiblePages;

        public WorksheetPageLayout PageLayout => _worksheetPageLayout;

        public IWorksheetVisualHelper VisualHelper => _worksheetVisualHelper;

        public bool IsVisiblePagesLoaded => _worksheetVisiblePages.IsVisiblePagesLoaded;

        /// <summary>
        /// The getter is private, so only this class reads the collection; callers can only replace
        /// it.
        /// </summary>
        public ObservableRangeCollection<IWorksheetPageBreak> Pagebreaks
        {
            private get => _pagebreaks;
            // Moves the RangeChanged subscription from the old collection to the new one, so only
            // the current collection creates pages through HandlePagebreakAdded.
            set
            {
                if (_pagebreaks != null)
                {
                    _pagebreaks.RangeChanged -= HandlePagebreaksCollectionChanged;
                }

                _pagebreaks = value;

                if (_pagebreaks != null)
                {
                    _pagebreaks.RangeChanged += HandlePagebreaksCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Starts as an empty lambda, so PageBodyActivatedHandler can raise it without a null
        /// check.
        /// </summary>
        public event Action ContentActivated = () => { };

        #endregion Properties

        #region Constructor 

        /// <summary>
        /// The visible-pages tracker wraps the same collection instance as Pages, so page adds and
        /// removals are seen by both.
        /// </summary>
        public WorksheetPageManager()
        {
            _worksheetVisiblePages = new WorksheetVisiblePages(_pages);
            _worksheetItemSplitter = new WorksheetItemSplitter(this);
            Initialize();
        }

        /// <summary>
        /// Takes the splitter from the caller instead of creating one bound to this manager; it is
        /// hidden from editor completion.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public WorksheetPageManager(IWorksheetItemSplitter worksheetItemSplitter)
        {
            _worksheetVisiblePages = new WorksheetVisiblePages(Pages);
            _worksheetItemSplitter = worksheetItemSplitter;
            Initialize();
        }

        /// <summary>
        /// Both constructors call this so every page added later gets its activation handler and a
        /// page number.
        /// </summary>
        private void Initialize()
        {
            Pages.RangeChanged += HandlePagesCollectionChanged;
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// The item's worksheet location is split into a page index and a page-local Y. With
        /// PageBodyHeight 1000 and Y 2350, the index is 2 (if the 650 left below it is not under
        /// half a grid cell) and the local Y is 350. Missing pages are added first. The timestamp
        /// is then bumped, and the split check is scheduled for load with the new value.
        /// </summary>
        public void AddItemToAppropriatePage(IWhiteboardItem item)
        {
            DebugTools.LogData("Worksheet.AddItemToAppropriatePage: Enter");
            var itemWorksheetLocation = ItemManager.GetItemWorksheetLocation(item);
            var itemY = itemWorksheetLocation.Y;

            var pageIndex = GetPageIndex(itemY);

            AppendNewPageIfNeeded(pageIndex);

            var newLocationY = itemY - (PageLayout.PageBodyHeight * pageIndex);

            var newLocation = new Point(
                itemWorksheetLocation.X,
                newLocationY);

            Pages[pageIndex].AddItemAtLocation(item, newLocation);
            var stamp = ItemManager.GetItemAddMoveRemoveTimestamp(item);
            // The pre-increment both stores the new stamp and leaves it in the local that the
            // closure captures; any later add, move or remove bumps it again and turns the pending
            // callback into a no-op.
            ItemManager.SetItemAddMoveRemoveTimestamp(item, ++stamp);
            ItemManager.ExecuteOnLoad(
                item,
                () => SplitItemIfNeededAndRemoveEmptyPages(item, itemWorksheetLocation, stamp));
        }

        /// <summary>
        /// Runs once the item has loaded. The split permission is decided now; if it is refused,
        /// the split-check-required flag may have been set so a later size change retries. After
        /// the next layout update the split runs, and pages after the item's bottom edge are
        /// trimmed. Finally the page's non-printable indicator is refreshed.
        /// </summary>
        private void SplitItemIfNeededAndRemoveEmptyPages(
            IWhiteboardItem item,
            Point itemWorksheetLocation,
            long stamp)
        {
            // A newer add, move or remove has happened since this callback was scheduled, so its
            // data is out of date.
            if (stamp != ItemManager.GetItemAddMoveRemoveTimestamp(item))
            {
                return;
            }

            var actionRequiredFutureSplit =
                CheckIfSplitIsAllowedAndRequireFutureSplitIfNeeded(item, stamp)
                    ? ValidateAndSplitItemIfNeeded
                    : (SplitAction)null;

            ItemManager.ExecuteOnLayoutUpdated(
                item,
                () =>
                {
                    // The stamp is checked again because another add or move can happen between
                    // load and layout update.
                    if (stamp != ItemManager.GetItemAddMoveRemoveTimestamp(item))
                    {
                        return;
                    }

                    actionRequiredFutureSplit?.Invoke(
                        item,
                        stamp,
                        null,
                        false);

                    var newItemWorksheetLocation = ItemManager.GetItemWorksheetLocation(item);

                    // If the item moved between scheduling and layout, the captured location no
                    // longer describes it, so trimming is skipped.
                    if (!DebugTools.DevAssert(itemWorksheetLocation == newItemWorksheetLocation).Passed) return;

                    var endOfItemPoint = itemWorksheetLocation;

                    var renderSize = ItemManager.GetRenderSize(item);
                    // Worksheet Y of the item's bottom, including its vertical alignment offset;
                    // only empty pages after the page holding this point are removed.
                    endOfItemPoint.Y += renderSize.Height + item.VerticalAlignmentOffset;

                    RemoveEmptyPagesAfterLocation(endOfItemPoint);

                    var page = GetItemPage(item);

                    if (!DebugTools.AssertNotNull(page).Passed) return;

                    page.UpdateNonPrintableSpaceIndicator(RightEdgeOfPage);
                });
        }

        /// <summary>
        /// The permission check is repeated after ValidateLayout, so a pending size change or a new
        /// stamp left behind by that call cancels the split instead of splitting stale geometry.
        /// </summary>
        private void ValidateAndSplitItemIfNeeded(
            IWhiteboardItem item,
            long stamp,
            IWorksheetPage prevItemContainingPage,
            bool forceSplitEvenIfNotVisiblePages)
        {
            if (!CheckIfSplitIsAllowedAndRequireFutureSplitIfNeeded(item, stamp))
            {
                return;
            }

            if (item is ICustomSplitItem customSplitItem)
            {
                customSplitItem.ValidateLayout();
            }

            if (CheckIfSplitIsAllowedAndRequireFutureSplitIfNeeded(item, stamp))
            {
                SplitItemIfNeeded(item, prevItemContainingPage, forceSplitEvenIfNotVisiblePages);
            }
        }

        /// <summary>
        /// Overload for callers that only need the yes/no answer.
        /// </summary>
        private bool ItemSplitIsNeeded(IWhiteboardItem item)
        {
            return ItemSplitIsNeeded(item, out _, out _);
        }

        /// <summary>
        /// Converts the item's descendant bounds to a top Y relative to the item's page. A split is
        /// needed when that top lies above the page top or the bottom passes PageBodyHeight. With
        /// height 1000, top 900 and bounds height 250, the bottom is 1150, so it returns true. The
        /// page index and bounds are returned for reuse.
        /// </summary>
        private bool ItemSplitIsNeeded(IWhiteboardItem item, out int itemPageIndex, out Rect itemBounds)
        {
            var itemRenderSize = ItemManager.GetRenderSize(item);
            itemBounds = ItemManager.GetDescendantBounds(item);
            itemPageIndex = GetPageIndex(ItemManager.GetItemWorksheetLocation(item).Y);

            // An item that has a render size is expected to also report non-default descendant
            // bounds.
            if (itemRenderSize.Width != 0 && itemRenderSize.Height != 0)
            {
                DebugTools.DevAssert(!itemBounds.Equals(default(Rect)));
            }

            var itemBoundsTopY = ZombieCreator.GetItemBoundsTopLeftRelativeToItemPage(
                item,
                itemBounds,
                PageLayout.PageBodyHeight,
                itemPageIndex).Y;

            var itemBoundsMostBottomY = itemBoundsTopY + itemBounds.Height;

            return ZombieCreator.CompareLocation(itemBoundsTopY, 0D) < 0 ||
                   ZombieCreator.CompareLocation(itemBoundsMostBottomY, PageLayout.PageBodyHeight) > 0;
        }

        /// <summary>
        /// Raised after each call to the splitter's Split, with the item that was split.
        /// </summary>
        public event Action<IWhiteboardItem> ItemSplit;

        private void FireItemSplit(IWhiteboardItem whiteboardItem)
        {
            ItemSplit?.Invoke(whiteboardItem);
        }

        /// <summary>
        /// Clears the split-check flag first. If the item crosses a page edge, the covered page
        /// range is computed and pages are added up to its end. The item's non-owned registration
        /// is reset to exactly that range. The split runs only if a page in the range is visible or
        /// the caller forces it; otherwise the item is marked off-screen and flagged for a later
        /// check. If no split is needed, any zombie on the item's own page is swapped back for the
        /// real item, and all non-owned entries and zombies are dropped.
        /// </summary>
        public void SplitItemIfNeeded(
            IWhiteboardItem item,
            IWorksheetPage prevItemContainingPage = null,
            bool forceSplitEvenIfNoVisiblePages = false)
        {
            ItemManager.SetItemSplitCheckIsRequired(item, false);

            if (ItemSplitIsNeeded(item, out var itemPageIndex, out var itemBounds))
            {
                var itemPageIndices = CalculateItemPageIndices(item, itemBounds, out var offsetDiff);

                AppendNewPageIfNeeded(itemPageIndices.Last());
                // Removing from every page before adding the new range drops pages left over from
                // an earlier, larger split.
                RemoveNonOwnedWhiteboardItem(item);
                AddNonOwnedWhiteboardItem(item, itemPageIndices[0], itemPageIndices[itemPageIndices.Count - 1]);

                var wasVisible = _worksheetVisiblePages.IsAnyPageIndexVisible(
                    itemPageIndices.First(),
                    itemPageIndices.Last());

                if (forceSplitEvenIfNoVisiblePages || wasVisible)
                {
                    DebugTools.DevAssert(!ItemManager.GetItemSplitCheckIsRequired(item));

                    if (wasVisible)
                    {
                        ItemManager.SetItemIsOnVisiblePage(item, true);
                    }

                    _worksheetItemSplitter.Split(item, itemPageIndex, out var itemParent, prevItemContainingPage);
                    FireItemSplit(item);

                    // After a split, a container parent's active item is brought into view over
                    // its full render size at its own origin.
                    if (itemParent?.Item is IWhiteboardItemContainer itemContainerParent
                        && itemContainerParent.ActiveItem != null)
                    {
                        var renderSizeOfActiveItem = ItemManager.GetRenderSize(itemContainerParent.ActiveItem);

                        ItemManager.BringIntoView(itemContainerParent.ActiveItem,
                            new Rect(new Point(), renderSizeOfActiveItem));
                    }
                }
                else
                {
                    // Deferring keeps off-screen items unsplit until they scroll into view or a
                    // forced attempt is made.
                    ItemManager.SetItemIsOnVisiblePage(item, false);
                    ItemManager.SetItemSplitCheckIsRequired(item, true);
                }
            }
            else
            {
                // Unsplit path: the item now fits on one page, so any zombie standing in for it on
                // that page is replaced by the real item.
                if (DebugTools.DevAssert(itemPageIndex < Pages.Count).Passed)
                {
                    var prevZombie = _worksheetItemSplitter.GetItemZombieOnPage(item, Pages[itemPageIndex]);
                    if (prevZombie != null)
                    {
                        _worksheetItemSplitter.ReplaceZombieWithRealItem(prevZombie);
                    }
                }

                RemoveNonOwnedItemAndZombies(item);
            }
        }

        /// <summary>
        /// Default overload that also trims empty pages after the removal.
        /// </summary>
        public void RemoveItemFromAppropriatePage(IWhiteboardItem item)
        {
            RemoveItemFromAppropriatePage(item, true);
        }

        /// <summary>
        /// Removes the item from its containing page and marks it not visible. When trimming, the
        /// anchor is (0,0), so all trailing empty pages after page 0 go. If the page shows a
        /// crosshair, its insertion point becomes the anchor instead, keeping that page. For
        /// example, insertion Y 120 on page index 3 with height 1000 gives worksheet Y 3120.
        /// </summary>
        public void RemoveItemFromAppropriatePage(IWhiteboardItem item, bool removeEmptyPagesAtTheEnd)
        {
            var containingPage = GetItemPage(item);

            ItemManager.SetItemIsOnVisiblePage(item, false);

            RemoveItemFromPage(containingPage, item);

            if (removeEmptyPagesAtTheEnd)
            {
                var location = new Point(0, 0);

                if (containingPage.PageBody.IsCrosshairVisible)
                {
                    location = containingPage.InsertionPoint;
                    location.Y += Pages.IndexOf(containingPage) * _worksheetPageLayout.PageBodyHeight;
                }

                RemoveEmptyPagesAfterLocation(location);
            }
        }

        /// <summary>
        /// Visible pages are cleared first. Every page's items are then removed, which bumps their
        /// stamps and drops zombies. Finally the pages themselves are removed.
        /// </summary>
        public void RemoveAllPages()
        {
            DebugTools.LogData("Worksheet.RemoveAllPages: Enter");
            _worksheetVisiblePages.RemoveAllPages();

            Pages.Each(RemoveAllItemsFromPage);

            Pages.RemoveAll();
        }

        /// <summary>
        /// The finally block marks the manager Disposed even if a page or helper throws, so a
        /// second call returns immediately.
        /// </summary>
        public void Dispose()
        {
            if (_disposeStatus == DisposeStatus.Disposed)
            {
                return;
            }

            _disposeStatus = DisposeStatus.Disposing;

            try
            {
                Pages.Each(page => { page.Dispose(); });

                _worksheetVisiblePages.Dispose();
                Pages.RemoveAll();
                _worksheetItemSplitter.Dispose();
            }
            finally
            {
                _disposeStatus = DisposeStatus.Disposed;
            }
        }

        /// <summary>
        /// The old page comes from the item manager, or from the pre-move Y when the item has none.
        /// If the item stays on the same page, only its page-local location is updated and a new
        /// split check is scheduled. Otherwise it is removed and re-added through
        /// AddItemToAppropriatePage.
        /// </summary>
        public void HandleItemMoved(IWhiteboardItem item, Point oldLocation)
        {
            var currentPage =
                ItemManager.GetContainingPage(item)
                ?? GetPage(oldLocation.Y);

            var location = ItemManager.GetItemWorksheetLocation(item);
            var locationY = location.Y;

            var pageIndex = GetPageIndex(locationY);

            AppendNewPageIfNeeded(pageIndex);

            var newPage = Pages[pageIndex];

            var stamp = ItemManager.GetItemAddMoveRemoveTimestamp(item);
            // Bumping here cancels split callbacks scheduled for the item's previous location.
            ItemManager.SetItemAddMoveRemoveTimestamp(item, ++stamp);

            if (currentPage == newPage)
            {
                RemoveNonOwnedItemAndZombies(item);
                var newLocationY = locationY - (PageLayout.PageBodyHeight * pageIndex);
                var newLocation = new Point(
                    location.X,
                    newLocationY);

                ItemManager.SetItemLocation(item, newLocation);
                ItemManager.ExecuteOnLoad(
                    item,
                    () => SplitItemIfNeededAndRemoveEmptyPages(item, location, stamp));

                return;
            }

            // Removal and re-adding each bump the timestamp again, so only the callback scheduled
            // by AddItemToAppropriatePage survives.
            RemoveItemFromPage(currentPage, item);
            AddItemToAppropriatePage(item);
        }

        /// <summary>
        /// Converts the point to page-local coordinates, adding the page if needed. It scrolls to
        /// the page if it is not visible and sets the page's insertion point. Empty pages after it
        /// are then trimmed, and the page is returned.
        /// </summary>
        public IWorksheetPage SetInsertionPointOnAppropriatePage(Point insertionPoint)
        {
            var pageIndex = GetPageIndex(insertionPoint.Y);

            AppendNewPageIfNeeded(pageIndex);

            var page = Pages[pageIndex];

            var pointOnPage = insertionPoint;

            // On page 0 the subtraction would be zero, so the point is used unchanged.
            if (pageIndex > 0)
            {
                var locationY = insertionPoint.Y - (PageLayout.PageBodyHeight * pageIndex);

                pointOnPage = new Point(insertionPoint.X, locationY);
            }

            ScrollToPageIfNeeded(page);

            page.InsertionPoint = pointOnPage;

            RemoveEmptyPagesAfterLocation(pageIndex);

            return page;
        }

        /// <summary>
        /// Adding raises RangeChanged, so the new page gets its activation handler and a page
        /// number before this returns.
        /// </summary>
        public IWorksheetPage AppendNewPage()
        {
            var newPage = CreatePage();
            Pages.Add(newPage);

            return newPage;
        }

        /// <summary>
        /// Uses the rounding form of GetPageIndex, so a point within half a grid cell of a page's
        /// bottom counts as the next page.
        /// </summary>
        public void RemoveEmptyPagesAfterLocation(Point location)
        {
            RemoveEmptyPagesAfterLocation(GetPageIndex(location.Y));
        }

        /// <summary>
        /// Removes pages from the end while the last page has no owned items, no non-owned items
        /// and no page break pointing at it. It never goes past the given page and never below one
        /// page. Example: with 5 pages and index 1, if pages 4 and 3 are empty and page 2 holds an
        /// item, pages 4 and 3 are removed and the loop stops at 2.
        /// </summary>
        private void RemoveEmptyPagesAfterLocation(int locationPageIndex)
        {
            // Nothing can be trimmed when the given page is already the last one or beyond.
            if (locationPageIndex >= Pages.Count - 1)
            {
                return;
            }

            var pageToStartChecking = Pages[locationPageIndex];

            do
            {
                var lastPage = Pages.Last();

                // True when the last page is the page trimming started from; that page is always
                // kept.
                var wereNoPagesRemovedOnPreviousAttempt = lastPage == pageToStartChecking;

                var doesLastPageHaveNoContent =
                    lastPage.WhiteboardItems.IsNullOrEmpty()
                    && lastPage.NonOwnedWhiteboardItems.IsNullOrEmpty()
                    && !Pagebreaks.Any(pageBreak => pageBreak.NextPage == Pages.Count - 1);

                if (wereNoPagesRemovedOnPreviousAttempt || !doesLastPageHaveNoContent)
                {
                    break;
                }

                Pages.Remove(lastPage);
            } while (Pages.Count > 1);
        }

        /// <summary>
        /// Prefers the page the item manager records as the item's container; otherwise the page is
        /// looked up from the worksheet Y and clamped to existing pages by GetPage.
        /// </summary>
        public IWorksheetPage GetItemPage(IWhiteboardItem item)
        {
            var itemPage = ItemManager.GetContainingPage(item);
            if (itemPage != null)
            {
                return itemPage;
            }

            var itemLocation = ItemManager.GetItemWorksheetLocation(item);
            return GetPage(itemLocation.Y);
        }

        public IList<IWhiteboardItem> GetWorksheetItemParts(IWhiteboardItem item)
        {
            return _worksheetItemSplitter.GetItemParts(item);
        }

        /// <summary>
        /// Clears both kinds of split leftovers: non-owned entries on every page and the splitter's
        /// zombie parts.
        /// </summary>
        private void RemoveNonOwnedItemAndZombies(IWhiteboardItem item)
        {
            RemoveNonOwnedWhiteboardItem(item);
            _worksheetItemSplitter.RemoveZombies(item);
        }

        /// <summary>
        /// Returns early when the size is unchanged and no split check is pending. If the item is
        /// split and its containing page differs from the page at its worksheet Y, the zombie on
        /// that Y page is swapped back for the real item first. The split need is then
        /// re-evaluated, either scheduling a split or clearing leftovers.
        /// </summary>
        public void HandleItemSizeChanged(IWhiteboardItem item, Size oldSize, Size newSize)
        {
            if (oldSize == newSize && !ItemManager.GetItemSplitCheckIsRequired(item))
            {
                return;
            }

            ItemManager.SetItemSplitCheckIsRequired(item, false);

            var containingPage = ItemManager.GetContainingPage(item);

            if (IsItemSplit(item) && containingPage != null)
            {
                var itemPage = GetPage(ItemManager.GetItemWorksheetLocation(item).Y);

                if (containingPage != itemPage)
                {
                    var zombie = _worksheetItemSplitter.GetItemZombieOnPage(item, itemPage);

                    if (DebugTools.AssertNotNull(zombie).Passed)
                    {
                        _worksheetItemSplitter.ReplaceZombieWithRealItem(zombie);
                    }
                }
            }

            if (ItemSplitIsNeeded(item))
            {
                ExecuteOrScheduleSplitAttempt(item, containingPage);
            }
            else
            {
                RemoveNonOwnedItemAndZombies(item);
            }
        }

        /// <summary>
        /// With mustExecuteImmediately, the item must be loaded with valid measure and arrange, or
        /// this returns false without scheduling. The current stamp is captured without bumping it,
        /// so any later add, move or remove cancels the attempt. The flag is also passed on as the
        /// force-split argument, so an immediate attempt splits even when no covered page is
        /// visible. Returns true once the work is scheduled.
        /// </summary>
        public bool ExecuteOrScheduleSplitAttempt(
            IWhiteboardItem item,
            IWorksheetPage prevItemContainingPage = null,
            bool mustExecuteImmediately = false)
        {
            if (mustExecuteImmediately
                && !DebugTools.DevAssert(
                        ItemManager.IsItemLoaded(item) &&
                        ItemManager.IsItemMeasureValid(item) &&
                        ItemManager.IsItemArrangeValid(item))
                    .Passed)
            {
                return false;
            }

            var stamp = ItemManager.GetItemAddMoveRemoveTimestamp(item);

            ItemManager.ExecuteOnLoad(item, () =>
            {
                if (!CheckIfSplitIsAllowedAndRequireFutureSplitIfNeeded(item, stamp))
                {
                    return;
                }

                ItemManager.ExecuteOnLayoutUpdated(item, () =>
                    ValidateAndSplitItemIfNeeded(item, stamp, prevItemContainingPage, mustExecuteImmediately));
            });

            return true;
        }

        /// <summary>
        /// Returns false for a stale stamp. It also returns false while size-changed events are
        /// pending, and then sets the split-check-required flag. That flag makes
        /// HandleItemSizeChanged proceed even when old and new sizes are equal.
        /// </summary>
        private static bool CheckIfSplitIsAllowedAndRequireFutureSplitIfNeeded(IWhiteboardItem item, long stamp)
        {
            if (stamp != ItemManager.GetItemAddMoveRemoveTimestamp(item))
            {
                return false;
            }

            if (ItemManager.ItemHasPendingSizeChangedEvents(item))
            {
                ItemManager.SetItemSplitCheckIsRequired(item, true);
                return false;
            }

            return true;
        }

        public bool IsItemSplit(IWhiteboardItem item)
        {
            return _worksheetItemSplitter.IsItemSplit(item);
        }

        /// <summary>
        /// The top edge is the location plus vertical alignment offset plus the bounds top, mapped
        /// with round-up. The bottom adds the bounds height and the splitter's offsetDiff, and is
        /// mapped without round-up so it stays on the page where it numerically falls. Example:
        /// height 1000, grid 20, top 1900, height 300, offsetDiff 0 gives first index 1 and bottom
        /// 2200, so last index 2. Callers use the list's first and last entries as the covered
        /// range.
        /// </summary>
        private IList<int> CalculateItemPageIndices(
            IWhiteboardItem item,
            Rect itemBoundingRect,
            out double offsetDiff)
        {
            var location = ItemManager.GetItemWorksheetLocation(item);
            var locationY = location.Y + item.VerticalAlignmentOffset + itemBoundingRect.Top;
            var firstPageIndex = GetPageIndex(locationY);
            var locationYRelativeToFirstPage = locationY - (firstPageIndex * PageLayout.PageBodyHeight);
            offsetDiff =
                _worksheetItemSplitter.GetCollectiveSplitOffsetDiff(
                    item,
                    itemBoundingRect,
                    locationYRelativeToFirstPage);

            var locationYBottom = locationY + itemBoundingRect.Height + offsetDiff;

            var lastPageIndex = GetPageIndex(locationYBottom, false);

            return EnumerableExtensions.Range(
                    Math.Max(firstPageIndex, 0),
                    lastPageIndex)
                .CollectAsList(i => i);
        }

        /// <summary>
        /// Only a zombie part is replaced by the real item and, unless replaceOnly, activated; if
        /// the indexed part is already the real item nothing happens.
        /// </summary>
        public void ActivateItemPart(IWhiteboardItem itemToActivate, int partIndex, bool replaceOnly)
        {
            var itemParts = _worksheetItemSplitter.GetItemParts(itemToActivate).ToArray();

            if (!DebugTools.DevAssert(partIndex < itemParts.Length).Passed)
            {
                return;
            }

            var itemPartToActivate = itemParts[partIndex] as IWhiteboardItemZombie;

            if (itemPartToActivate != null)
            {
                ReplaceWithRealItemAndActivateIfNeeded(itemPartToActivate, replaceOnly);
            }
        }

        /// <summary>
        /// An unsplit item has only part 0, which is the item itself, and returns its clip geometry
        /// bounds or null without a clip. A zombie part's clipped bounds come from ZombieCreator.
        /// An index past the parts gives null after a failed assertion.
        /// </summary>
        public Rect? GetClippedItemPartRect(
            IWhiteboardItem realItem,
            int itemPartIndex,
            IWorksheetItemManager worksheetItemManager)
        {
            IWhiteboardItem itemPart = null;
            var itemParts = _worksheetItemSplitter.GetItemParts(realItem);

            if (itemParts.IsNullOrEmpty())
            {
                if (itemPartIndex == 0)
                {
                    itemPart = realItem;
                }
            }
            else if (itemPartIndex < itemParts.Count)
            {
                itemPart = itemParts[itemPartIndex];
            }


            if (DebugTools
                .AssertNotNull(itemPart, "itemPart {0} is out of bounds for realItem {1}", itemPartIndex, realItem)
                .Failed)
            {
                return null;
            }

            if (itemPart is IWhiteboardItemZombie zombie)
            {
                ZombieCreator.ConvertPageLocationAndClipBoundsFromZombieToItem(zombie, out _, out var clippedBounds);
                return clippedBounds;
            }

            return ItemManager.GetItemClipGeometry(itemPart)?.Bounds;
        }

        /// <summary>
        /// If a split check is still pending, the page range is computed from the item's bounds.
        /// Otherwise it comes from the containing pages of the first and last parts, converting
        /// 1-based PageNumber to an index. An unsplit item covers only its own page.
        /// </summary>
        public PageIndexRange GetPagesContaining(IWhiteboardItem item)
        {
            if (DebugTools.DevAssert(!ItemManager.GetItemSplitCheckIsRequired(item)).Failed)
            {
                var itemPages = CalculateItemPageIndices(
                    item,
                    ItemManager.GetDescendantBounds(item),
                    out _);

                return new PageIndexRange(itemPages[0], itemPages.Last());
            }

            if (GetWorksheetItemParts(item).IsNotEmpty(out var itemParts))
            {
                return new PageIndexRange(
                    ItemManager.GetContainingPage(itemParts[0]).PageNumber - 1,
                    ItemManager.GetContainingPage(itemParts.Last()).PageNumber - 1);
            }

            return new PageIndexRange(GetPageIndex(item));
        }

        /// <summary>
        /// A zombie at the location is swapped back for the real item; any other result is expected
        /// to be the real item itself, which needs no change.
        /// </summary>
        private void ActivateMatchingPart(IWhiteboardItem itemToActivate, Point location, bool replaceOnly)
        {
            var matchingPart = _worksheetItemSplitter.GetMatchingPart(itemToActivate, location);

            var zombiePart = matchingPart as IWhiteboardItemZombie;

            if (zombiePart != null)
            {
                ReplaceWithRealItemAndActivateIfNeeded(zombiePart, replaceOnly);
            }
            else
            {
                DebugTools.DevAssert(matchingPart == itemToActivate);
            }
        }

        /// <summary>
        /// Replacement happens even when replaceOnly is set; only the Activate call is skipped.
        /// </summary>
        private void ReplaceWithRealItemAndActivateIfNeeded(IWhiteboardItemZombie zombiePart, bool replaceOnly)
        {
            _worksheetItemSplitter.ReplaceZombieWithRealItem(zombiePart);

            if (!replaceOnly)
            {
                zombiePart.Item.Activate(true);
            }
        }

        /// <summary>
        /// Does nothing when the target is the item itself with an empty rect. A pending split
        /// check forces an immediate split attempt, and the method returns if the item cannot be
        /// split now. When the target is the top item, its rect is used directly; otherwise the
        /// descendant's rect is mapped up into the top item first.
        /// </summary>
        public void ActivateWorksheetItemPartForcingSplitIfNeeded(
            IWhiteboardItem topItem,
            IWhiteboardItem intoViewItem,
            Rect intoViewItemRect,
            bool replaceOnly = false)
        {
            if (topItem == intoViewItem && intoViewItemRect.IsEmpty)
            {
                return;
            }

            if (ItemManager.GetItemSplitCheckIsRequired(topItem) && !ExecuteOrScheduleSplitAttempt(topItem, null, true))
            {
                return;
            }

            if (DebugTools.DevAssert(!ItemManager.GetItemSplitCheckIsRequired(topItem)).Failed)
            {
                return;
            }

            if (topItem == intoViewItem)
            {
                ActivateMatchingPartIfNeeded(
                    topItem,
                    intoViewItemRect,
                    intoViewItemRect.TopLeft,
                    replaceOnly);

                return;
            }

            DebugTools.DevAssert(topItem is IHasChildArrangeInfoProvider, topItem?.GetType().Name);

            ActivateDescendantParentIfNeeded(
                topItem,
                intoViewItem,
                intoViewItemRect,
                replaceOnly);
        }

        /// <summary>
        /// Public form with an empty rect, so the descendant's whole render area is used, and with
        /// activation rather than replace-only.
        /// </summary>
        public void ActivateDescendantParentIfNeeded(IWhiteboardItem activeItem, IWhiteboardItem activeDescendant)
        {
            ActivateDescendantParentIfNeeded(activeItem, activeDescendant, Rect.Empty, false);
        }

        /// <summary>
        /// Applies only to split items that expose child arrange info. The descendant's nearest
        /// container ancestor is used as the coordinate parent, or the item itself when there is
        /// none.
        /// </summary>
        private void ActivateDescendantParentIfNeeded(
            IWhiteboardItem activeItem,
            IWhiteboardItem activeDescendant,
            Rect activeDescendantRect,
            bool replaceOnly)
        {
            if (!IsItemSplit(activeItem))
            {
                return;
            }

            if (!(activeItem is IHasChildArrangeInfoProvider activeItemAsParent))
            {
                return;
            }

            var containerAncestor = VisualHelper.FindContainerAncestor(activeDescendant);

            if (activeItem is IWhiteboardItemContainer)
            {
                DebugTools.AssertNotNull(containerAncestor);
            }

            ActivateSplitItemPartContainingDescendant(
                activeItem,
                containerAncestor ?? activeItemAsParent,
                activeDescendant,
                activeDescendantRect,
                replaceOnly);
        }

        /// <summary>
        /// Finds the descendant's rect and location in the parent's coordinates. An empty rect
        /// means the descendant's full render size, taken from the whiteboard control when the
        /// parent is one and by transform otherwise. A given rect is transformed directly. When the
        /// parent is not the top item, both values are mapped again into the top item's coordinates
        /// before choosing a part.
        /// </summary>
        private void ActivateSplitItemPartContainingDescendant(
            IWhiteboardItem topItemToActivate,
            IHasChildArrangeInfoProvider parentControl,
            IWhiteboardItem activeDescendant,
            Rect activeDescendantRect,
            bool replaceOnly)
        {
            var parentControlChildArrangeInfoSrc = parentControl.ChildArrangeInfoProvider;
            Rect activeDescendantRectOnParent;
            Point activeDescendantLocation;

            if (activeDescendantRect.IsEmpty)
            {
                if (parentControl is IWhiteboardControl whiteboardControl)
                {
                    activeDescendantRectOnParent = whiteboardControl.GetItemRect(activeDescendant);
                    activeDescendantLocation = whiteboardControl.GetItemLocation(activeDescendant);
                }
                else
                {
                    activeDescendantRectOnParent =
                        parentControlChildArrangeInfoSrc.TransformBoundsToAncestor(
                            activeDescendant,
                            parentControl,
                            new Rect(parentControlChildArrangeInfoSrc.GetRenderSize(activeDescendant)));

                    activeDescendantLocation = activeDescendantRectOnParent.TopLeft;
                }
            }
            else
            {
                activeDescendantRectOnParent = parentControlChildArrangeInfoSrc.TransformBoundsToAncestor(
                    activeDescendant,
                    parentControl,
                    activeDescendantRect);

                activeDescendantLocation = activeDescendantRectOnParent.TopLeft;
            }

            if (parentControl != topItemToActivate)
            {
                activeDescendantRectOnParent =
                    parentControlChildArrangeInfoSrc.TransformBoundsToAncestor(
                        parentControl,
                        topItemToActivate,
                        activeDescendantRectOnParent);

                activeDescendantLocation =
                    parentControlChildArrangeInfoSrc.TranslatePoint(
                        parentControl,
                        topItemToActivate,
                        activeDescendantLocation);
            }

            ActivateMatchingPartIfNeeded(
                topItemToActivate,
                activeDescendantRectOnParent,
                activeDescendantLocation,
                replaceOnly);
        }

        /// <summary>
        /// Looks up the parts under the rect's top-left and bottom-right corners and their page
        /// indices. Activation happens only when the real item's page is outside that range. For
        /// example, a real item on page 2 with a descendant spanning pages 3 to 4 gets the part at
        /// the descendant's location activated.
        /// </summary>
        private void ActivateMatchingPartIfNeeded(
            IWhiteboardItem topItemToActivate,
            Rect descendantRect,
            Point descendantLocation,
            bool replaceOnly)
        {
            if (!IsItemSplit(topItemToActivate))
            {
                return;
            }

            var descendantRectTopLeftMatchingPart =
                _worksheetItemSplitter.GetMatchingPart(topItemToActivate, descendantRect.TopLeft);

            var descendantRectBottomRightMatchingPart =
                _worksheetItemSplitter.GetMatchingPart(topItemToActivate, descendantRect.BottomRight);

            var descendantRectTopLeftPageIndex = ItemManager.GetContainingPage(descendantRectTopLeftMatchingPart).PageNumber - 1;
            var descendantRectBottomRightPageIndex = ItemManager.GetContainingPage(descendantRectBottomRightMatchingPart).PageNumber - 1;
            var itemPageIndex = ItemManager.GetContainingPage(topItemToActivate).PageNumber - 1;

            if (itemPageIndex < descendantRectTopLeftPageIndex ||
                descendantRectBottomRightPageIndex < itemPageIndex)
            {
                ActivateMatchingPart(topItemToActivate, descendantLocation, replaceOnly);
            }
        }

        /// <summary>
        /// Sums, over the parts in order, how much height the split adds: the space left below each
        /// part minus its clipped height, both less the overlay excess of bounds over render
        /// height. Parts without a clip are skipped. Example: height 1000, part Y 700, overlay 0,
        /// clip bottom 250 adds 300 - 250 = 50.
        /// </summary>
        private double GetSplitVerticalAdjustment(
            IEnumerable<IWhiteboardItem> itemParts,
            Rect itemBounds,
            Size itemRenderSize,
            double itemVerticalOffsetLim)
        {
            var itemSplitOffset = 0.0;
            var verticalOverlayOffsetToReclaim = itemBounds.Height - itemRenderSize.Height;

            foreach (var itemPart in itemParts)
            {
                var itemPartClipGeometry = ItemManager.GetItemClipGeometry(itemPart);

                if (itemPartClipGeometry == null)
                {
                    continue;
                }

                var itemPartLocation = ItemManager.GetItemLocation(itemPart);

                // remaining empty space on the current page
                var itemPartUnusedOffset =
                    PageLayout.PageBodyHeight - itemPartLocation.Y - verticalOverlayOffsetToReclaim;

                // the unoccupied client area bottom of the part of the item
                // we're shrinking by relocating part of the item to the next page.
                var itemPartSplitOffset =
                    itemPartClipGeometry.Bounds.Bottom - verticalOverlayOffsetToReclaim;

                // This part of the item bleeds into footer/margin.
                // We will not reposition this part to the next page.
                if (itemPartSplitOffset > itemVerticalOffsetLim)
                {
                    break;
                }

                itemSplitOffset += itemPartUnusedOffset - itemPartSplitOffset;
            }

            return itemSplitOffset;
        }

        /// <summary>
        /// An unsplit item reports its own render size. A split one starts from the size stored on
        /// its first zombie and adds the split adjustment, using that height as the limit.
        /// </summary>
        public Size GetCustomSplitItemRenderSize(ICustomSplitItem customSplitItem)
        {
            var itemParts = _worksheetItemSplitter.GetItemParts(customSplitItem).ToArray();

            if (itemParts.IsNullOrEmpty())
            {
                return ItemManager.GetRenderSize(customSplitItem);
            }

            var zombieFirst = itemParts.OfType<IWhiteboardItemZombie>().First();
            var itemBounds = zombieFirst.ItemBounds;
            var itemRenderSize = zombieFirst.ItemSize;

            itemRenderSize.Height += GetSplitVerticalAdjustment(
                itemParts,
                itemBounds,
                itemRenderSize,
                itemRenderSize.Height);

            return itemRenderSize;
        }

        /// <summary>
        /// Rounding form: a Y within half a grid cell of a page's bottom belongs to the next page.
        /// </summary>
        public int GetPageIndex(double itemLocation)
        {
            return GetPageIndex(itemLocation, true);
        }

        /// <summary>
        /// Uses the item's page number, which is 1-based, minus one. If no valid page is found, it
        /// falls back to mapping the item's worksheet Y.
        /// </summary>
        public int GetPageIndex(IWhiteboardItem whiteboardItem)
        {
            var page = GetItemPage(whiteboardItem);
            if (DebugTools.AssertNotNull(page, "page is null").Passed &&
                DebugTools.DevAssert(page.PageNumber > 0, "page number is {0}", page.PageNumber).Passed)
            {
                return page.PageNumber - 1;
            }

            var location = ItemManager.GetItemWorksheetLocation(whiteboardItem);
            return GetPageIndex(location.Y);
        }

        public void HideZombies(IWhiteboardItem item, bool clearItemClip)
        {
            _worksheetItemSplitter.HideZombies(item, clearItemClip);
        }

        public void ShowZombies(IWhiteboardItem item)
        {
            _worksheetItemSplitter.ShowZombies(item);
        }

        /// <summary>
        /// Outside printing this only forwards the scroll to the tracker. During printing, if the
        /// scroll left the saved pre-print range, the range from before this call is set again.
        /// Otherwise the union of the before and new ranges is kept, so pages being printed stay
        /// loaded. The returned offset comes from the last call that set the pages.
        /// </summary>
        public double UpdateVisiblePagesOnScrollChanged(double verticalOffset, double viewportHeight,
            double pageHeight)
        {
            var firstVisiblePageIndexBefore = _worksheetVisiblePages.FirstVisiblePageIndex;
            var lastVisiblePageIndexBefore = _worksheetVisiblePages.LastVisiblePageIndex;

            var vScrollOffset = _worksheetVisiblePages.UpdateVisiblePagesOnScrollChanged(verticalOffset,
                viewportHeight, pageHeight);

            if (_pageRangeOnPrePrint != null)
            {
                var visiblePagesDuringPrint = new PageIndexRange(
                    _worksheetVisiblePages.FirstVisiblePageIndex,
                    _worksheetVisiblePages.LastVisiblePageIndex);

                if (DebugTools.DevAssert(_pageRangeOnPrePrint.Value == visiblePagesDuringPrint).Passed)
                {
                    vScrollOffset = _worksheetVisiblePages.SetVisiblePages(
                        firstVisiblePageIndexBefore,
                        lastVisiblePageIndexBefore,
                        pageHeight);
                }
                else
                {
                    vScrollOffset = _worksheetVisiblePages.SetVisiblePages(
                        Math.Min(firstVisiblePageIndexBefore, visiblePagesDuringPrint.FirstIndex),
                        Math.Max(lastVisiblePageIndexBefore, visiblePagesDuringPrint.LastIndex),
                        pageHeight);
                }
            }

            return vScrollOffset;
        }

        public void UpdateVisiblePagesOnPageAddedIfNeeded(int indexOfFirstAddedPage, double verticalOffset,
            double viewportHeight, double pageHeight)
        {
            _worksheetVisiblePages.UpdateVisiblePagesOnPageAddedIfNeeded(indexOfFirstAddedPage, verticalOffset,
                viewportHeight, pageHeight);
        }

        public void UpdateVisiblePagesOnPageRemovedIfNeeded(int indexOfFirstRemovedPage)
        {
            _worksheetVisiblePages.UpdateVisiblePagesOnPageRemovedIfNeeded(indexOfFirstRemovedPage);
        }

        /// <summary>
        /// No-op when nothing is visible yet or the target is already visible; the scroll starts
        /// from the first visible page.
        /// </summary>
        public void ScrollToPageIfNeeded(IWorksheetPage targetPage)
        {
            if (VisiblePages.IsEmpty() || VisiblePages.Contains(targetPage))
            {
                return;
            }

            VisualHelper.ScrollToPage(VisiblePages.First(), targetPage, false);
        }

        /// <summary>
        /// Unlike ScrollToPageIfNeeded, this scrolls even when the target is already visible,
        /// passing true as the last argument.
        /// </summary>
        public void GoToPage(IWorksheetPage targetPage)
        {
            if (VisiblePages.IsEmpty())
            {
                return;
            }

            VisualHelper.ScrollToPage(VisiblePages.First(), targetPage, true);
        }

        /// <summary>
        /// Joins the shifted page numbers with commas, and the regex collapses any interior run
        /// into a dash. With startingPageNumber 1, pages 1,2,3,4 become "1-4", while two pages stay
        /// "1,2".
        /// </summary>
        public string VisiblePagesRangeToString(int startingPageNumber = 1)
        {
            return Regex.Replace(string.Join(",",
                VisiblePages.Select(item => (item.PageNumber + startingPageNumber - 1))), ",([0-9]+,)+", "-");
        }

        /// <summary>
        /// Saves the current visible range, then widens the visible pages to the union of that
        /// range and the print range.
        /// </summary>
        public double PrePrintUpdateVisiblePages(PageIndexRange pageRange, double pageHeight)
        {
            DebugTools.DevAssert(!_pageRangeOnPrePrint.HasValue);

            _pageRangeOnPrePrint =
                new PageIndexRange(
                    _worksheetVisiblePages.FirstVisiblePageIndex,
                    _worksheetVisiblePages.LastVisiblePageIndex);

            var pageIndexFirstToShow =
                Math.Min(pageRange.FirstIndex, _worksheetVisiblePages.FirstVisiblePageIndex);

            var pageIndexLastToShow = Math.Max(pageRange.LastIndex, _worksheetVisiblePages.LastVisiblePageIndex);

            return _worksheetVisiblePages.SetVisiblePages(pageIndexFirstToShow, pageIndexLastToShow, pageHeight);
        }

        /// <summary>
        /// Restores the range saved before printing, or all pages if none was saved, and clears the
        /// saved range so the next print can save again.
        /// </summary>
        public double PostPrintUpdateVisiblePages(double pageHeight)
        {
            int pageIndexFirstToShow, pageIndexLastToShow;

            if (DebugTools.AssertNotNull(_pageRangeOnPrePrint).Passed)
            {
                pageIndexFirstToShow = _pageRangeOnPrePrint.Value.FirstIndex;
                pageIndexLastToShow = _pageRangeOnPrePrint.Value.LastIndex;
            }
            else
            {
                pageIndexFirstToShow = 0;
                pageIndexLastToShow = Pages.Count - 1;
            }

            _pageRangeOnPrePrint = null;

            return _worksheetVisiblePages.SetVisiblePages(pageIndexFirstToShow, pageIndexLastToShow, pageHeight);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Appends enough pages for the index to exist. With 2 pages and index 4, 5 are needed, so
        /// 3 are appended.
        /// </summary>
        private void AppendNewPageIfNeeded(int pageIndex)
        {
            var pagesNeeded = pageIndex + 1;
            if (pagesNeeded <= Pages.Count)
            {
                return;
            }

            (pagesNeeded - Pages.Count).Times(_ => AppendNewPage());
        }

        /// <summary>
        /// Clamps to existing pages: a negative index gives the first page and an index past the
        /// end gives the last.
        /// </summary>
        private IWorksheetPage GetPage(double yOffset)
        {
            var pageIndex = GetPageIndex(yOffset);

            if (DebugTools.DevAssert(pageIndex >= 0).Failed)
            {
                return Pages.First();
            }

            if (pageIndex >= Pages.Count)
            {
                return Pages.Last();
            }

            return Pages[pageIndex];
        }

        /// <summary>
        /// Truncates Y / PageBodyHeight toward zero, so small negative offsets map to 0. When
        /// rounding is on, a Y closer than half a grid cell to the page bottom moves to the next
        /// page. With height 1000 and grid 20, Y 1995 leaves 5 &lt; 10, so the result is 2 instead
        /// of 1. A non-positive body height returns 0.
        /// </summary>
        public int GetPageIndex(double yOffset, bool roundUpIfNeeded)
        {
            if (DebugTools.DevAssert(PageLayout.PageBodyHeight > 0).Failed)
            {
                return 0;
            }

            var gridCellSize = PageLayout.GridCellSize.Height;
            var pageIndex = (int)(yOffset / PageLayout.PageBodyHeight);
            var yOffsetOnPage = yOffset - PageLayout.PageBodyHeight * pageIndex;

            if (roundUpIfNeeded && ((PageLayout.PageBodyHeight - yOffsetOnPage).IsLessThan(gridCellSize / 2)))
            {
                pageIndex++;
            }

            return pageIndex;
        }

        /// <summary>
        /// Only adds and removes are expected; any other action fails an assertion and is otherwise
        /// ignored.
        /// </summary>
        private void HandlePagebreaksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e.NewItems.OfType<IWorksheetPageBreak>().Each(HandlePagebreakAdded);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.OfType<IWorksheetPageBreak>().Each(HandlePagebreakRemoved);
                    break;
                default:
                    DebugTools.FailAssertion("Unsupported action: {0}", e.Action);
                    break;
            }
        }

        /// <summary>
        /// A NextPage of zero or less is treated as unset and derived from the break's worksheet Y.
        /// Pages are then appended when NextPage is at or beyond the current count.
        /// </summary>
        private void HandlePagebreakAdded(IWorksheetPageBreak pagebreak)
        {
            if (pagebreak.NextPage <= 0)
            {
                pagebreak.NextPage = GetPageIndex(ItemManager.GetItemWorksheetLocation(pagebreak).Y);
            }

            if (pagebreak.NextPage >= Pages.Count)
            {
                Pages.Count.UpTo(pagebreak.NextPage, _ => AppendNewPage());
            }
        }

        private void HandlePagebreakRemoved(IWorksheetPageBreak pagebreak)
        {
        }

        /// <summary>
        /// Page activation handlers are attached to added pages and detached from removed ones.
        /// Every page is then renumbered 1-based, for any action.
        /// </summary>
        private void HandlePagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e.NewItems.OfType<IWorksheetPage>().Each(pg => pg.PageBodyActivated += PageBodyActivatedHandler);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.OfType<IWorksheetPage>()
                        .Each(pg => pg.PageBodyActivated -= PageBodyActivatedHandler);
                    break;
                default:
                    DebugTools.FailAssertion("Unsupported action: {0}", e.Action);
                    break;
            }

            Pages.EachWithIndex((i, pg) => pg.PageNumber = i + 1);
        }

        /// <summary>
        /// Removes items in reverse order, zombies before real items, taken from a copied list so
        /// the page's own collection can change during removal.
        /// </summary>
        private void RemoveAllItemsFromPage(IWorksheetPage page)
        {
            var pageWhiteboardItemsReversed = page.WhiteboardItems.Reverse().ToList();

            var zombieItems = pageWhiteboardItemsReversed.OfType<IWhiteboardItemZombie>();
            var realItems = pageWhiteboardItemsReversed.Where(item => !(item is IWhiteboardItemZombie));

            RemoveItemsFromPage(page, zombieItems.Concat(realItems));
        }

        private void RemoveItemFromPage(IWorksheetPage page, IWhiteboardItem item)
        {
            RemoveItemsFromPage(page, new[] { item });
        }

        /// <summary>
        /// Each item's stamp is bumped so its pending split callbacks do nothing, and its non-owned
        /// entries and zombies are cleared. The items are then removed from the page. The page's
        /// non-printable indicator refresh is scheduled for when the first item unloads.
        /// </summary>
        private void RemoveItemsFromPage(IWorksheetPage page, IEnumerable<IWhiteboardItem> items)
        {
            foreach (var item in items)
            {
                var stamp = ItemManager.GetItemAddMoveRemoveTimestamp(item);
                ItemManager.SetItemAddMoveRemoveTimestamp(item, ++stamp);
                RemoveNonOwnedItemAndZombies(item);
            }

            page.RemoveItems(items);

            if (items.Any())
            {
                ItemManager.ExecuteOnUnload(
                    items.First(),
                    () => page.UpdateNonPrintableSpaceIndicator(RightEdgeOfPage));
            }
        }

        /// <summary>
        /// Forwards any page body activation to the single ContentActivated event.
        /// </summary>
        private void PageBodyActivatedHandler()
        {
            ContentActivated();
        }

        /// <summary>
        /// Each page is built by the shared control factory with the current grid cell size.
        /// </summary>
        private IWorksheetPage CreatePage()
        {
            return ControlCreator.CreateWorksheetPageControl(PageLayout.GridCellSize);
        }

        /// <summary>
        /// Both indices are inclusive; a page that already lists the item is skipped, so repeated
        /// splits add no duplicates.
        /// </summary>
        private void AddNonOwnedWhiteboardItem(IWhiteboardItem whiteboardItem, int firstPageIndex, int lastPageIndex)
        {
            for (var i = firstPageIndex; i <= lastPageIndex; i++)
            {
                if (!Pages[i].NonOwnedWhiteboardItems.Contains(whiteboardItem))
                {
                    Pages[i].NonOwnedWhiteboardItems.Add(whiteboardItem);
                }
            }
        }

        /// <summary>
        /// A lastPageIndex of -1 means through the last page, so the defaults clear the item from
        /// every page.
        /// </summary>
        private void RemoveNonOwnedWhiteboardItem(IWhiteboardItem whiteboardItem, int firstPageIndex = 0,
            int lastPageIndex = -1)
        {
            if (lastPageIndex == -1)
            {
                lastPageIndex = Pages.Count - 1;
            }

            for (var i = firstPageIndex; i <= lastPageIndex; i++)
            {
                Pages[i].NonOwnedWhiteboardItems.Remove(whiteboardItem);
            }
        }
        #endregion Private methods
    }
}
