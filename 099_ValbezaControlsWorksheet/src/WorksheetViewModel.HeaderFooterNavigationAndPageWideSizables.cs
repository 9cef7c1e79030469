using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Core;
using static Valbeza.DebugTools;
using Valbeza.Undo;
using Valbeza.Wpf;
using Valbeza.Controls.Core.Whiteboard;
using static Valbeza.StringExtensions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Plots;

using static Valbeza.DoubleExtensions;

namespace Valbeza.Controls.Worksheet;

internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
{
  #region --- Methods ---

  #region --- Helper Methods ---

  // Each component needs a handler for header/footer navigation via arrow keys. Offloading that work here.
  private void HandleHeaderFooterNavigation(Direction direction)
  {
    if (IsHeaderActive)
    {
      // Which header are we starting in?
      var activeHeader = ReferenceEquals(ActiveSection, FirstPageHeader) ? FirstPageHeader : Header;

      // Where is the insertion cursor now?
      var insertionX = ActiveItem is null ? InsertionPoint.X : activeHeader.GetItemLocation(ActiveItem).X;

      // Which footer should we navigate to?
      var (footer, _) = IsFirstPageHeaderFooterDifferent && ActivePage?.PageNumber == 1 ? (FirstPageFooter, Footer) : (Footer, FirstPageFooter);
      if (direction == Direction.Down)
      {
        // The footer is entered at its top with the cursor X kept, so the column is preserved.
        ActivateSection(footer, ActivePage, new Point(insertionX, 0));
      }
      else if (direction == Direction.Up && (ActivePage != Pages.First()))
      {
        var previousPage = Pages[Pages.IndexOf(ActivePage) - 1];
        // The previous page is never page one here, so the regular footer is always the right
        // target.
        ActivateSection(Footer, previousPage, new Point(insertionX, PageLayout.PageMargin.Bottom));
      }
    }
    else if (IsFooterActive)
    {
      // Which footer are we starting in?
      var activeFooter = ReferenceEquals(ActiveSection, FirstPageFooter) ? FirstPageFooter : Footer;

      // Where is the insertion cursor now?
      var insertionX = ActiveItem is null ? InsertionPoint.X : activeFooter.GetItemLocation(ActiveItem).X;

      // Which header should we navigate to?
      var (header, _) = IsFirstPageHeaderFooterDifferent && ActivePage?.PageNumber == 1 ? (FirstPageHeader, Header) : (Header, FirstPageHeader);
      if (direction == Direction.Down && ActivePage != Pages.Last())
      {
        var nextPage = Pages[Pages.IndexOf(ActivePage) + 1];
        // The next page is never page one, so the regular header is used.
        ActivateSection(Header, nextPage, new Point(insertionX, 0));
      }
      else if (direction == Direction.Up)
      {
        // Up from a footer enters the same page's header at the top margin.
        ActivateSection(header, ActivePage, new Point(insertionX, PageLayout.PageMargin.Top));
      }
    }
  }

  // Each component needs a handler for header/footer navigation via PageUp/PageDown keys. Offloading that work here.
  private void HandleHeaderFooterPageUp()
  {
    var isFirstPage = ActivePage?.PageNumber == 1;
    if (IsHeaderActive)
    {
      if (ActivePage != Pages.First())
      {
        var previousPage = Pages[Pages.IndexOf(ActivePage) - 1];
        // Page Up from a header moves to the previous page's regular footer and keeps the
        // insertion point as it is.
        ActivateSection(Footer, previousPage, InsertionPoint);
      }
    }
    else if (IsFooterActive)
    {
      // Page Up from a footer stays on the same page and picks the header that matches the
      // footer's page.
      var section = IsFirstPageHeaderFooterDifferent && isFirstPage ? FirstPageHeader : Header;
      ActivateSection(section, ActivePage, InsertionPoint);
    }
  }

  // Each component needs a handler for header/footer navigation via PageUp/PageDown keys. Offloading that work here.
  private void HandleHeaderFooterPageDown()
  {
    var isFirstPage = ActivePage?.PageNumber == 1;
    if (IsHeaderActive)
    {
      var section = IsFirstPageHeaderFooterDifferent && isFirstPage ? FirstPageFooter : Footer;
      ActivateSection(section, ActivePage, InsertionPoint);
    }
    else if (IsFooterActive && (ActivePage != Pages.Last()))
    {
      var nextPage = Pages[Pages.IndexOf(ActivePage) + 1];
      ActivateSection(Header, nextPage, InsertionPoint);
    }
  }

  private void HookupCollectionChangedHandlers()
  {
    Pages.RangeChanged += HandlePagesCollectionChanged;
    PageBreaks.RangeChanged += HandlePagebreaksChanged;
    WorksheetItems.RangeChanging += HandleItemsCollectionChanging;
    WorksheetItems.RangeChanged += HandleItemsCollectionChanged;
    WorksheetContent.SelectedItems.RangeChanged += HandleSelectedItemsChanged;
  }

  private void SetupDisplayFormats()
  {
    // Set formats using key names set in SetLayoutDimensions()
    ContentTextFormat = new TextFormat("areaLayoutStyle");
    DisplayNumberFormat = new NumberFormat();
    HeaderTextFormat = new TextFormat("headerLayoutStyle");
    FooterTextFormat = new TextFormat("footerLayoutStyle");
    FirstPageHeaderTextFormat = new TextFormat("headerLayoutStyle");
    FirstPageFooterTextFormat = new TextFormat("footerLayoutStyle");
    LabeledIdFormat = VisualHelper.GetDefaultLabeledIdFormat();
  }

  // Helper method that wires up handlers for handling dragging and dropping of items.
  private void HookupDraggerHandlers()
  {
    // Create a new WorksheetDragger and wire up its handlers.
    WorksheetDragHandler = new WorksheetDragger();
    WorksheetDragHandler.OnDragDropEnd +=
      (offset, items) =>
        {
          // Make a command to move the items
          new MoveItemsCommand(this, offset, items.ToList())
          {
            // Disable location assertion that is inappropriate for worksheets. We deal with this explicitly
            // through AdjustX/YOfItemsForRestrictedAreas.
            AssertOnRestrictedItemLocations = false
          }.Execute();

          // Push down the items to make room for a page wide sizable if it overlaps after dropping
          HandleItemsOverlapWithPageWideSizables(items);

          // Push down the items to make room for a dragged page wide sizable
          HandlePageWideSizableMoved(items, offset.Y);

          // Check that no dropped item ended up inside one of the cached protected areas of the page.
          var boundsList = _worksheetGrid.ProtectedAreas.Values;
          // Stops at the first item that lies inside a protected vertical span.
          DevAssert(items.Aggregate(true, (val, item) =>
          {
            if (val == false) // If it's false then we can exit aggregate early since we know at least one is in a protected bound
              return val;

            // Get location of item now
            var loc = ItemManager.GetItemWorksheetLocation(item);
            bool succeeded = boundsList.All(bounds => !loc.Y.IsBetween(bounds.First, bounds.Second));
            return succeeded;
          }));
          // Waits for item loading before the drop handling finishes.
          ItemManager.BlockUntilLoaded();
        };

    WorksheetDragHandler.OnDragDropMove += ExpandToIncludePoint;
  }

  private void HandleItemsOverlapWithPageWideSizables(IEnumerable<IWhiteboardItem> items)
  {
    // Item rects are read right after, so loading must be complete first.
    ItemManager.BlockUntilLoaded();

    // Go through the items being dragged and if the destination rect overlaps with a pagewide sizable
    // move the pagewide sizable down.
    var pwsList = WorksheetItems.Except(items);
    if (!pwsList.Any(IsPageWideSizablePredicate))
      return;

    // Takes the vertical extent of all the dragged items together, not of each item alone.
    var itemsTopEdge = items.Min(item => GetItemRect(item).Top);
    var itemsBottomEdge = items.Max(item => GetItemRect(item).Bottom);

    var pws = pwsList
      .Where(IsPageWideSizablePredicate)
      // Filter out pagewide sizables that are not overlapped by an edge of the items, as they are not actually overlapped by the items
      .FirstOrDefault(item => itemsTopEdge.IsLessThanOrEqual(GetItemRect(item).Top) && itemsBottomEdge.IsGreaterThanOrEqual(GetItemRect(item).Top));

    if (pws is null)
      return;

    var firstOverlappedPageWideSizableTop = GetItemRect(pws).Top;

    // Note that this list may not contain the same pws as the above list, as it does not filter out pagewide sizables
    // that are not overlapped by an edge of the items. Consider the potential bottom edges of the items being pushed down,
    // and may be pushed down more than the guiding pagewide sizable that was not overlapped by an edge of the items.
    var itemsToPush = pwsList.Where(item => GetWorksheetSectionItemLocation(item).Y.IsGreaterThanOrEqual(firstOverlappedPageWideSizableTop));
    if (itemsToPush.IsNullOrEmpty()) // Not sure if required just just being safe
      return;

    var snappingOffset = 0d;

    // When the grid point nearest the items' bottom edge lies at or above that edge, one extra
    // grid cell is added so the pushed items land below the dropped items instead of touching
    // their bottom edge.
    if (_worksheetGrid.GetNearestIntersectionPoint(new Point(0, itemsBottomEdge)).Y.IsLessThanOrEqual(itemsBottomEdge))
      snappingOffset = _worksheetGrid.GridCellSize.Height;

    // The overlap runs from the top of the first overlapped pagewide sizable down to the lowest
    // dropped item, plus any snapping cell. Example: bottom edge 120, sizable top 100 and a snap
    // of 10 push the items down by 30.
    var overlapAmount = itemsBottomEdge - firstOverlappedPageWideSizableTop + snappingOffset; // Bottom edge of greatest item minus top edge of smallest pws
    OffsetItemsVertically(overlapAmount, itemsToPush);
  }

  // Go through the items being dragged and if the destination rect overlaps with a pagewide sizable
  // move the pagewide sizable down.
  private void HandlePageWideSizableMoved(IEnumerable<IWhiteboardItem> items, double verticalOffset)
  {
    if (!items.Any(IsPageWideSizablePredicate))
      return;

    var pwsList = items.Where(IsPageWideSizablePredicate);
    var unmovedItems = WorksheetItems.Except(items);

    // The push must happen before the crossing check below, because that check reads the new item
    // locations.
    var offset = PushDownPageWideSizableToAvoidOverlap(items, unmovedItems);

    // Since the vertical offset is still based on the old location, we need to account for what we just offset by
    verticalOffset += offset;

    pwsList.Each(item =>
    {
      // To determine the old location, we can take the new location and subtract the vertical offset from before.
      var itemLocation = WorksheetContent.GetItemLocation(item);
      // This is the location before both the drag and the push, found by stepping back by the
      // combined offset.
      var oldItemLocation = new Point(itemLocation.X, itemLocation.Y - verticalOffset);
      // Only a sizable that crossed an unmoved item, in either direction, reopens its former
      // space. The bounds are exclusive, so items exactly at either end do not count.
      if (unmovedItems.Any(i => WorksheetContent.GetItemLocation(i).Y.IsBetween(oldItemLocation.Y, itemLocation.Y, false)
                             || WorksheetContent.GetItemLocation(i).Y.IsBetween(itemLocation.Y, oldItemLocation.Y, false)))
      {
        UpdateItemPositionsAfterPageWideSizableRemoved(item, oldItemLocation, items);
      }
    });

    // This runs after the sizable has settled, so background items are pushed below its final
    // position.
    PushDownOverlappedBackgroundItems(pwsList, unmovedItems);
  }

  // Pull through a pagewide sizable where it is dropped to avoid overlap, and push down all overlapped items
  private void HandlePageWideSizablePasted(IEnumerable<IWhiteboardItem> items)
  {
    if (!items.Any(IsPageWideSizablePredicate))
      return;

    var pwsList = items.Where(IsPageWideSizablePredicate);
    var unpastedItems = WorksheetItems.Except(items);

    PushDownPageWideSizableToAvoidOverlap(items, unpastedItems);
    PushDownOverlappedBackgroundItems(pwsList, unpastedItems);
  }

  // Helper method used when dropping a pagewide sizable item so it doesn't overlap with another item.
  // Returns the vertical offset of the offset that was applied to the pagewide sizable
  private double PushDownPageWideSizableToAvoidOverlap(IEnumerable<IWhiteboardItem> foregroundItems, IEnumerable<IWhiteboardItem> backgroundItems)
  {
    var firstPastedItem = foregroundItems.FirstOrDefault();
    // Only the first foreground item is checked. A null or non-sizable first item gives an offset
    // of zero.
    if (IsPageWideSizablePredicate(firstPastedItem))
    {
      // Find the first item that the pagewide sizable overlaps
      var overlapItems = WorksheetItems
        .Where(
          i => i != firstPastedItem &&
               GetWorksheetSectionItemLocation(i).Y.IsLessThanOrEqual(GetItemRect(firstPastedItem).Top) &&
               GetItemRect(i).Bottom.IsGreaterThanOrEqual(GetItemRect(firstPastedItem).Top));

      // If there is an overlap...
      if (overlapItems.Any())
      {
        var firstPastedItemLocation = GetWorksheetSectionItemLocation(firstPastedItem);

        // ... Determine the bottom-most item it overlaps ...
        var bottomOverlap = overlapItems.Max(i => ItemManager.GetItemRect(i).Bottom) - firstPastedItem.VerticalAlignmentOffset;
        // ... and snap that bottom to the nearest gridline ...
        bottomOverlap = _worksheetGrid.GetNearestIntersectionInDirection(new Point(firstPastedItemLocation.X, bottomOverlap), Direction.Down).Y;
        // ... and push the pagewide sizable down enough to that gridline so that it does not overlap.
        var overlapAmount = bottomOverlap - firstPastedItemLocation.Y;
        // A zero offset would still add a command to the buffer, so it is skipped.
        if (!overlapAmount.IsEqualTo(0))
        {
          // Determine the items whose position need updated as a result of the pagewide sizable that was pushed down
          var affectedItems = foregroundItems.Union(backgroundItems.Where(item => GetWorksheetSectionItemLocation(item).Y.IsGreaterThan(firstPastedItemLocation.Y)));

          OffsetItemsVertically(overlapAmount, affectedItems);

          return overlapAmount;
        }
      }
    }

    return 0;
  }

  // Helper method that will push down all overlapped background items. Ex) A graph or table that is in a paragraph or picture that overlaps a newly pasted pageWideSizable
  private void PushDownOverlappedBackgroundItems(IEnumerable<IWhiteboardItem> foregroundPageWideSizables, IEnumerable<IWhiteboardItem> backgroundItems)
  {
    // Min and Max throw on an empty sequence, so callers first check that a pagewide sizable is
    // present.
    var firstPastedPageWideSizableTop = foregroundPageWideSizables.Min(item => GetItemRect(item).Top);
    var lastPastedpageWideSizableBottom = foregroundPageWideSizables.Max(item => GetItemRect(item).Bottom);

    // Catches items whose top or bottom falls inside the pasted span, and items that span it
    // entirely.
    var itemsToPushDown =
      backgroundItems.Where(
        i => GetItemRect(i).Top.IsBetween(firstPastedPageWideSizableTop, lastPastedpageWideSizableBottom) ||
             GetItemRect(i).Bottom.IsBetween(firstPastedPageWideSizableTop, lastPastedpageWideSizableBottom) ||
             (GetItemRect(i).Top.IsLessThanOrEqual(firstPastedPageWideSizableTop) &&
              GetItemRect(i).Bottom.IsGreaterThanOrEqual(lastPastedpageWideSizableBottom)));

    if (itemsToPushDown.Any())
    {
      var topMostItemEdge = itemsToPushDown.Min(overlapItem => GetItemRect(overlapItem).Top);
      var affectedItems = backgroundItems.Where(i => GetWorksheetSectionItemLocation(i).Y.IsGreaterThanOrEqual(topMostItemEdge));
      // Pushes down by whole grid cells, always at least one. Example: cell height 10, pagewide
      // sizable bottom 47, topmost overlapped edge 30 gives floor(17/10)+1 = 2 cells, an offset of
      // 20, which moves that edge to 50, just below the bottom.
      var overlapAmount = (((lastPastedpageWideSizableBottom - topMostItemEdge) / _worksheetGrid.GridCellSize.Height).Floor() + 1) * _worksheetGrid.GridCellSize.Height; // Push down by whole grid cells
      OffsetItemsVertically(overlapAmount, affectedItems);
    }
  }

  private void OffsetItemsVertically(double offset, IEnumerable<IWhiteboardItem> itemsToOffset)
  {
    // Execute the command such that the VerticalAlignment Offset is adjusted consistently
    CommandBuffer.ExecuteAndAttach(new MoveItemsCommandWithSideEffects(this, new Vector(0, offset), itemsToOffset.ToList()));
  }

  private static bool IsPageWideSizablePredicate(IWhiteboardItem item) => item is IPageWideSizable;

  private void UpdateCalculationButtonStatus()
  {
    if (!IsContentActive)
    {
      HideFromCalculationButtonEnabled = false;
      HideFromCalculationButtonChecked = false;
    }
    else
    {
      var activeHideable = false;
      List<ICalculationHideableChild> hideableList = [];
      foreach (var item in SelectedItems)
      {
        if (item is ICalculationHideableChild hideableItem)
        {
          // The button is enabled if any active or selected item can be hidden.
          activeHideable = activeHideable || hideableItem.CanHideFromCalculationContext;
          if (hideableItem.CanHideFromCalculationContext)
            hideableList.Add(hideableItem);
        }
      }

      // The active item is added after the selection, so an item that is both may appear twice,
      // which does not change the result.
      if (ActiveItem != null)
      {
        if (ActiveItem is ICalculationHideableChild hideableItem)
        {
          activeHideable = activeHideable || hideableItem.CanHideFromCalculationContext;
          if (hideableItem.CanHideFromCalculationContext)
            hideableList.Add(hideableItem);
        }
      }

      // Item is hiddenable if all its items are hiddenable.
      var isHiddenable = hideableList.Count > 0;
      foreach (var item in hideableList)
      {
        if (!item.HideFromCalculationContext)
        {
          isHiddenable = false;
          break;
        }
      }

      HideFromCalculationButtonEnabled = activeHideable;
      HideFromCalculationButtonChecked = isHiddenable;
    }
  }

  private bool ErrorCanTraceBackward()
  {
    if (CurrentError != null && CurrentError.OriginalError != null)
    {
      return true;
    }
    return false;
  }

  private bool ErrorCanTraceForward()
  {
    if (CurrentError != null && CurrentErrorChain != null && CurrentErrorChain.FindNextError(CurrentError) != null)
    {
      return true;
    }
    return false;
  }

  private bool RemoveAnnotationsCanExecute() => new IWorksheetSection[]
    { Header, Footer, FirstPageHeader, FirstPageFooter, WorksheetContent }
    .Any(section => section.HasRegionsWithConverterAnnotations);

  public void ImportData(string fileName) => InsertFileName(fileName);

  public bool CanImportData()
  {
    // Importing is allowed with nothing active or selected, inside an equation, or inside a
    // whiteboard control that has no selection of its own.
    if (ActiveOrSelectedItems.Count() == 0) return true;

    if (ActiveDescendant is EquationControl) return true;
    if (ActiveDescendant is not IWhiteboardControl control) return false;
    if (control.SelectedItems.Count() == 0) return true;

    return false;
  }

  public bool HandleRequestBringIntoView(DependencyObject intoViewObject, Rect bringIntoViewRect)
  {
    bool IsSuppressBringIntoViewAndNotIsResizing(IWhiteboardItem item) => ItemManager.IsSuppressBringIntoView(item) && !ItemManager.IsResizingItem(item);

    // Don't try to bring anything into view if the object wanting to be brought into view isn't a
    // whiteboard item or doesn't contain a whiteboard item.
    var intoViewItem = intoViewObject != null 
                        ? WpfUtils.TryFindAncestorIncludingSelf<IWhiteboardItem>(intoViewObject, includeSelf: true) 
                        : null;


    // Only objects inside a whiteboard item are handled. Returning false leaves the request to
    // default handling.
    if (intoViewItem is null) return false;

    //If the dependency object is suppressed, then it's not useful to try to bring anything into view because the suppression is
    //likely the result of moving the intoViewItem around the worksheet.
    if (ItemManager.IsSuppressBringIntoView(intoViewItem)) return true;

    var intoViewTopItem = VisualHelper.FindTopWhiteboardItemAncestorIncludingSelf(intoViewItem as DependencyObject);

    // If the into view top item is suppressed, then we don't need to bring anything into view.
    // This is because the suppression is probably happening on account of that top item moving.
    if (ItemManager.IsSuppressBringIntoView(intoViewTopItem)) return true;

    // If any descendant of the into view item is suppressed we don't need to bring any top level items into view.
    if (ItemManager.SmartDescendantsSatisfyingCondition(intoViewItem, IsSuppressBringIntoViewAndNotIsResizing).FirstOrDefault() != null) return true;

    if (IsDebug)
    {
      // If this assert fires, then the intoViewTopItem suppressing the bring into view might *correctly* have a descendant that
      // *incorrectly* reports suppressing the bring into view. Another possibility is that the check right above this one failed
      // for the top most item, but there was an ancestor of intoViewItem that was suppressing, so we didn't make it to this check.
      // Consider changing the first check to find the first ancestor of intoViewItem satisfying suppress bring into view condition,
      // and then subsequently checking that executive item for suppressing bring into view.
      if (intoViewTopItem is EquationControl editor && !editor.IsScriptableControl)
        DevAssert(!(intoViewTopItem as DependencyObject).AtLeastOneChildSatisfyPassedCondition<IWhiteboardItem>(IsSuppressBringIntoViewAndNotIsResizing, out var suppressedDescendant),
                   suppressedDescendant?.GetType().Name);
    }

    // If the calling item we want to bring into view is not the worksheet page, then the rect we have is relative
    // to the calling item instead of the worksheet page (or content area since an item higher up in the chain
    // doesn't know what subsection its child might be a descendent of).
    // So first determine relative to intoViewItem, which we now know isn't suppressing bringing top item into view.
    // And then transform the rect to be relative to the top level item.

    var intoViewRect = bringIntoViewRect;
    // The rect is measured against the inner object. An empty rect means the whole object, and it
    // is converted into the item's coordinates.
    if (!ReferenceEquals(intoViewItem, intoViewObject))
    {
      if (intoViewRect.IsEmpty)
        intoViewRect = new Rect(ItemManager.GetRenderSize(intoViewObject));

      intoViewRect = ItemManager.TransformBoundsToAncestor(intoViewObject, intoViewItem, intoViewRect);
    }

    // If there is an item resizing, can't worry about its descendants because it is probably a top level CalcButtonEx
    // that is locked in place due to eminent execution.
    var resizingItem = ItemManager.SmartDescendantsSatisfyingCondition(intoViewItem, ItemManager.IsResizingItem).FirstOrDefault();
    // While a descendant is resizing, no activation is attempted.
    if (resizingItem is null)
    {
      // We have the info to request that the top level item be brought into view.
      _pageManager.ActivateWorksheetItemPartForcingSplitIfNeeded(intoViewTopItem, intoViewItem, intoViewRect);

      // If the top level item we want to bring into view is the active item on the worksheet, then
      // we need to set the active page based on it because the ActivateWorksheetItemPart does not overwrite
      // the active item.
      if (ReferenceEquals(intoViewTopItem, ActiveItem))
        SetActivePage(intoViewTopItem);
    }
    else
    {
      if (IsDebug)
      {
        DevAssert((intoViewTopItem as DependencyObject).AtLeastOneChildSatisfyPassedCondition<IWhiteboardItem>(ItemManager.IsResizingItem, out var child) && ReferenceEquals(resizingItem, child)); // Sanity check
      }
    }

    // Suppress default bring into view handling, since we did it ourselves.
    return false;
  }

  public IDictionary<IdLabels, ExtendedFont> GetDefaultLabeledIdFormat() => VisualHelper.GetDefaultLabeledIdFormat();

  #endregion Public Methods

  #endregion Methods
}
