using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.Undo;
using Valbeza.Wpf;
using ListItem = System.Windows.Documents.ListItem;
using Paragraph = System.Windows.Documents.Paragraph;

namespace Valbeza.Controls.Worksheet;

/// <summary>
/// This class should not directly expose any <see cref="IFrameworkElementFacade"/>, <see cref="IUIElementFacade"/> or <see cref="IMenu"/> references through
/// getters and setters public properties. A viewmodel that references a Whiteboard View will be a manageable intermediate step while we gradually clean up
/// this class and move classic view code further out of the worksheet, worksheet control and worksheet whiteboard view model.
///
/// What does this mean in practice? Rather than exposing a FrameworkElement as a public setter, a new interface can be defined using the
/// FrameworkElement's behaviors, the FrameworkElement can implement the interface, and the VM can hold a reference to the interface instead.
/// The VM can then call a single public function like InitialFocusElement (rather than retrieve and mutate a FrameworkElement's properties as it does now),
/// and the FrameworkElement implements the interface to implement the prescribed action. Having a base whiteboard view and whiteboard api, this
/// FrameworkElement can have a relatively simple interface from which to implement, and we can iterate on this code internally / freely without the fear of breaking
/// the templated interface that the ranked set of interfaces enables the worksheet VM to call. This semantics should work nicely with our Frameworkelement's wrapper
/// to enable support clear, visualstate save/restore and so on.
/// </summary>
internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
{
    public void UpdateIsRegionBorderShownState()
    {
        // With a selection, the border counts as shown only when every selected DependencyObject
        // shows one. Collapsible areas report their own flag, and anything else reads its
        // RegionBorder; a missing border counts as hidden. Without a selection, a plot uses the
        // focused toggleable plot item's border only if that item belongs to this plot. Otherwise
        // it falls back to the plot's own RegionBorder.
        IsRegionBorderShown =
            SelectedDescendants.Any() ?
            SelectedDescendants.OfType<DependencyObject>().ToList() is { Count: > 0 } regions && regions.All(region =>
                region is ICollapsibleAreaControl collapsibleAreaControl ?
                    collapsibleAreaControl.IsBorderVisible :
                    RegionBorder.GetRegionBorder(region)?.BorderVisibility ?? false) :
            ActiveDescendant is ICollapsibleAreaControl ica ? ica.IsBorderVisible :
            ActiveDescendant is PlotControlBase plot ?
                Keyboard.FocusedElement is DependencyObject fe &&
                fe.TryFindAncestorIncludingSelf<PlotItem>() is { DataContext: IPlotItemWithToggleableBorder, } pi &&
                pi.TryFindAncestorIncludingSelf<PlotControlBase>() == plot ? pi.IsBorderVisible :
                    ActiveDescendant is DependencyObject plotRegionBorderObj && RegionBorder.GetRegionBorder(plotRegionBorderObj) is { BorderVisibility: var isPlotRegionBorderVisible, } ?
                        isPlotRegionBorderVisible : false :
        ActiveDescendant is DependencyObject regionBorderObj && RegionBorder.GetRegionBorder(regionBorderObj) is { BorderVisibility: var isRegionBorderVisible, } ?
            isRegionBorderVisible : false;
    }

    public void HandleSetCurrentProofingLanguage(CultureInfo culture)
    {
        CurrentProofingLanguage = XmlLanguageHelper.ConvertCultureInfoToXmlLanguage(culture);
    }

    public void OnRequestRestoreInsertionPoint(IWorksheetControl worksheetControl, RoutedEventArgs eventArgs)
    {
        Activate(worksheetControl);
        eventArgs.Handled = true;
    }

    public void Activate(IWorksheetControl worksheetControl)
    {
        // Descendant which wants focus activates itself
        if (ActiveDescendant != null)
        {
            // Bringing the descendant into view is suppressed so that restoring focus does not
            // scroll the page.
            ItemManager.SuppressBringIntoViewIfNeededAndExecute(ActiveDescendant, () =>
            {
                ActiveDescendant.Activate();
            });
            return;
        }

        if (PageManager.VisiblePages.IsNotEmpty())
        {
            // If we relied on default worksheet focus when there were no pages, or if we moved from ContentPage to TOCPage, the ASP would be the TOC
            if (!PageManager.VisiblePages.Contains(ActivePage!))
            {
                WorksheetVisiblePages.PassFocusToPagesAncestor(worksheetControl);
                return;
            }

            IWorksheetPageSection? active;
            IWhiteboardControl? activePageSectionWhiteboardControl;
            if (IsHeaderActive)
            {
                // Header might not have content, but the BottomBoarderLine still displays and shows which part is the Header
                var firstPageHeader = ActiveSection == FirstPageHeader ? FirstPageHeader : Header;
                active = firstPageHeader;
                activePageSectionWhiteboardControl = firstPageHeader;
            }
            else if (IsFooterActive)
            {
                var firstPageFooter = ActiveSection == FirstPageFooter ? FirstPageFooter : Footer;
                active = firstPageFooter;
                activePageSectionWhiteboardControl = firstPageFooter;
            }
            else
            {
                DebugTools.DevAssert(IsContentActive);
                active = ActivePage!.PageBody;
                activePageSectionWhiteboardControl = ActivePage.PageBody;
            }

            // suppressing the BringIntoViewIfNeeded executes and resets this suppression because the async activation from 'Activated' will fail to disable this suppression,
            // as it expects the logic to be blocked synchronously here
            VisualHelper.SuppressBringIntoViewAndExecute(active, () =>
            {
                activePageSectionWhiteboardControl.ActivateWhiteboard();
            });
        }
    }

    /// <summary>
    /// Determines whether the active region has a word that can be added to the Dictionary.
    /// </summary>
    private bool CanAddToDictionary()
    {
        return ActiveDescendant is ISpellCheckRegion spellCheckRegion
               && spellCheckRegion.CanAddToDictionary();
    }

    private void HandleAddToDictionary()
    {
        if (ActiveDescendant is ISpellCheckRegion spellCheckRegion)
        {
            new AddWordToDictionaryCommand(this, spellCheckRegion.GetWordToAddToDictionary()).Execute();
        }
    }

    private void HandleCreateStyleFrom()
    {
        // The format is cloned so the adjustments below do not change the region's live format.
        var textFormat = ((IRichTextWithEmbeddedItem)ActiveDescendant!).CurrentTextFormat.Clone();
        if (((IRichTextWithEmbeddedItem)ActiveDescendant) is { } richTextWithEmbeddedItem && richTextWithEmbeddedItem.Document.Blocks.FirstBlock is Paragraph firstBlockParent)
        {
            textFormat.TextIndent = firstBlockParent.TextIndent;

            if (firstBlockParent.Inlines?.Count > 0)
            {
                // if the whole paragraph is underlined, then move that up to the text format so that the underline will show up when inserting a paragraph.
                if (firstBlockParent.Inlines.FirstInline.TextDecorations?.Count > 0)
                {
                    textFormat.TextDecorations = firstBlockParent.Inlines.FirstInline.TextDecorations;
                }
            }

            // The document background is copied only when the format has none of its own.
            if (richTextWithEmbeddedItem.Document.Background != null && textFormat.Background == null)
            {
                textFormat.Background = richTextWithEmbeddedItem.Document.Background;
            }
        }

        // A trailing list overrides marker, alignment and indent with values from its last item's
        // first block. This wins over the first-paragraph indent set above.
        if (((IRichTextWithEmbeddedItem)ActiveDescendant) is { Document.Blocks.LastBlock: List listForMarkerStyle, })
        {
            textFormat.MarkerStyle = listForMarkerStyle.MarkerStyle;
            textFormat.TextAlignment = listForMarkerStyle.ListItems.LastListItem.Blocks.FirstBlock.TextAlignment;
            if (listForMarkerStyle.ListItems.LastListItem.Blocks.FirstBlock is Paragraph paragraph)
            {
                textFormat.TextIndent = paragraph.TextIndent;
            }
        }

        ((IRichTextWithEmbeddedItem)ActiveDescendant!).CurrentTextFormat.StyleKey = _textStylesManager.StyleCreateRequest(textFormat);
    }

    private bool CanCreateStyleFrom()
    {
        // if we have a selected range, we can only create style from region if it is all formatted the same
        if (ActiveDescendant is RichTextBase activeRichTextControl)
        {
            var runsInSelection = activeRichTextControl.Selection.EnumerateRunsInRange().ToList();
            // A single run, or an empty selection, always qualifies. Otherwise every run must
            // compare equal to the first run.
            if (runsInSelection.Count() > 1)
            {
                for (var i = 1; i < runsInSelection.Count; i++)
                {
                    if (!RichTextBase.compareRuns.Invoke(runsInSelection[0], runsInSelection[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// After updating the dictionary, this function should be called to refresh the dictionary for all regions in the worksheet.
    /// </summary>
    public void RefreshDictionary()
    {
        // now refresh the dictionary all regions in the worksheet.
        WorksheetContent.WhiteboardItems
            .Concat(Header.WhiteboardItems)
            .Concat(Footer.WhiteboardItems)
            .Concat(FirstPageHeader.WhiteboardItems)
            .Concat(FirstPageFooter.WhiteboardItems)
            .GetRegionsOfType<ISpellCheckRegion>()
            .Each(spellCheckRegion => spellCheckRegion.RefreshDictionary());
    }

    internal bool AddWordToDictionary(string word)
    {
        // The regions are refreshed and listeners notified only when the dictionary actually
        // changed.
        if (!DictionaryHelper.AddWordToDictionary(word))
        {
            return false;
        }

        RefreshDictionary();
        FireDictionaryUpdated();

        return true;
    }

    internal void RemoveFromDictionary(string word)
    {
        if (!DictionaryHelper.RemoveFromDictionary(word))
        {
            return;
        }

        RefreshDictionary();
        FireDictionaryUpdated();
    }

    //Raise this event when dictionary is updated.
    public event Action? DictionaryUpdated;

    private void FireDictionaryUpdated()
    {
        DictionaryUpdated?.Invoke();
    }

    #region Worksheet OperatorMenu 

    private bool CanInsertOperator(object operatorName)
    {
        if (GetAddableContainerControl(false) is not { } container
            || !this.CanCreateControlOfType<IEquationControl>(container))
        {
            return false;
        }

        var containerType = container.GetType();

        // Return false if the intended operator type is in the exclusion list for its destination container.
        return !_operatorExclusionMap.Any(pair => pair.Key.IsAssignableFrom(containerType)
                                                  && pair.Value.Contains(operatorName));
    }

    #endregion Worksheet OperatorMenu

    /// <summary>
    /// Page up/down only applies to content with no selection. Other directions, header/footer
    /// activity or a selection make this a no-op.
    /// </summary>
    private void MoveByPage(Direction direction)
    {
        if (direction != Direction.Up && direction != Direction.Down)
        {
            return;
        }

        if (!IsContentActive)
        {
            return;
        }

        if (SelectedDescendants.Any())
        {
            return;
        }

        var activePage = ActivePage!;
        var scrollViewer = VisualHelper.GetScrollViewerRect(activePage, out var visibleRect);
        if (scrollViewer is null)
        {
            DebugTools.FailAssertion("ScrollViewer is null.");
            return;
        }
        var activeWorksheetControl = VisualHelper.FindWorksheetControlAncestor(activePage);

        // Algorithm:
        // Find InsertionPoint's page-relative Y coordinate (1), 
        // Scroll up or down one viewport height - you may overlap the InsertionPoint, so find a reference point, 
        // Create the next InsertionPoint from the reference point

        var insertionPoint = GetDescendantInsertionPoint();

        // 1. Translate the InsertionPoint into scroll viewport coordinates.
        // Sometimes viewport height is less than the gridcell height, so there are no valid insertion points. We still want to place the item.
        var insertionPointLocationInViewport = VisualHelper.TranslateWorksheetLocationToScrollViewport(scrollViewer, activeWorksheetControl, insertionPoint.Y);
        // An insertion point on or outside the visible edge cannot be moved by a page, so it is
        // replaced by the edge opposite the scroll direction: the bottom edge when moving up, the
        // top edge when moving down.
        if (insertionPointLocationInViewport.IsLessThanOrEqual(visibleRect.Top) || insertionPointLocationInViewport.IsGreaterThanOrEqual(visibleRect.Bottom))
        {
            insertionPointLocationInViewport = direction == Direction.Up ? visibleRect.Bottom : visibleRect.Top;
        }

        // The distance left to scroll is the offset above the viewport when moving up, or the
        // extent below it when moving down. It is capped at one viewport height. For example, with
        // an extent of 3000, a viewport of 0–800 and a move down, the area is 2200 and the
        // distance is 800.
        var scrollArea = direction == Direction.Up ? visibleRect.Top : scrollViewer.ExtentHeight - visibleRect.Bottom;
        var scrollDistance = scrollArea.IsGreaterThan(visibleRect.Height) ? visibleRect.Height : scrollArea;

        if (direction == Direction.Up)
        {
            scrollDistance = -scrollDistance;
        }

        var pageScrollCoordinate = insertionPointLocationInViewport + scrollDistance;

        // 4. Translate the post-scroll coordinate into an insertion point location to get greater precision.
        // If a pre- or post-scroll insertion point is beyond the bounds of any line we don't know the worksheet location until after scrolling.
        var scrollPageInsertionPointProximityLocation =
            VisualHelper.TranslateScrollViewportLocationToWorksheet(scrollViewer, activeWorksheetControl, pageScrollCoordinate, direction);

        // 5. Restrict the insertion point proximity location to the GridArea. The mouse may have been clicked in the restricted area.
        var validInsertionPointLocation = _worksheetGrid.GetNearestInsertionPointIgnoringRestrictedAreas(new Point(insertionPoint.X, scrollPageInsertionPointProximityLocation));
        // Results at or past the grid bottom are pulled back one header/footer-independent grid
        // cell, so the point stays inside the grid area. Negative results are clamped to zero
        // below.
        if (validInsertionPointLocation.Y.IsGreaterThanOrEqual(_worksheetGrid.GridArea.Height))
        {
            validInsertionPointLocation.Y = _worksheetGrid.GridArea.Height - PageLayout.GridCellSize.Height;
        }

        if (validInsertionPointLocation.Y.IsLessThan(0))
        {
            validInsertionPointLocation.Y = 0;
        }

        // Scrolling happens after the target is computed from the pre-scroll viewport. Moving it
        // earlier would shift visibleRect and double-count the distance.
        if (direction == Direction.Up)
        {
            scrollViewer.PageUp();
        }
        else
        {
            scrollViewer.PageDown();
        }

        // If the insertion point's Y did not change, the view has still scrolled, but the
        // insertion point and active descendant are left alone.
        if (validInsertionPointLocation.Y == insertionPoint.Y)
        {
            return;
        }

        InsertionPoint = validInsertionPointLocation;
        // Only non-whiteboard descendants are told to navigate into the item for the new position.
        // Whiteboard controls take the insertion point directly.
        if (ActiveDescendant is { } and not IWhiteboardControl)
        {
            ActiveDescendant.NavigateIntoItem(direction);
        }
    }

    private bool CanSeparateOverlappedItems(Dimension dimension)
    {
        // if the content is not active, we prevent the operation
        if (!IsContentActive)
            return false;

        //if the active item is within some nested whiteboard elements like embedded text, plot, matrix
        if (ActiveItem is not null)
            return false;

        // With no selection, the whole worksheet is considered.
        IEnumerable<IWhiteboardItem> selectedItems = SelectedItems.Any() ? SelectedItems : WorksheetItems;
        //check the nested whiteboard elements if they need to be separated overlapped
        if (selectedItems.OfType<IWhiteboardControl>().Any(wb => wb.CanSeparateOverlappedItems(dimension)))
            return true;
        // For horizontal separation, page-wide sizable items are ignored, since they span the page
        // width.
        if (dimension == Dimension.Horizontal)
            selectedItems = selectedItems.Where(item => !IsPageWideSizablePredicate(item));
        return ItemsOverlapped(selectedItems);
    }

    private void SeparateOverlappedItems(Dimension dimension)
    {
        var selectedItems = SelectedItems.Any() ? SelectedItems : WorksheetItems;
        IEnumerable<IWhiteboardItem> withoutPageWideSizablePredicate = selectedItems;
        if (dimension == Dimension.Horizontal)
            withoutPageWideSizablePredicate = selectedItems.Where(item => !IsPageWideSizablePredicate(item));
        // The nested separations and the worksheet-level command share one command scope, so they
        // undo as a single step.
        using var _ = new CommandScope("Separate Overlapped Items");
        //separate overlapped nested whiteboard controls
        selectedItems.OfType<IWhiteboardControl>()
            .Where(wb => wb.CanSeparateOverlappedItems(dimension))
            .ToList()
            .Each(wb => wb.SeparateOverlappedItems(dimension));
        //make worksheet overlapped item undoable
        new SeparateOverlappedItemsCommand(this, withoutPageWideSizablePredicate, dimension).Execute();
    }

    /// <summary>
    /// This method creates all the view models for the header footer control without having the control try to figure out
    /// how to create it.
    /// </summary>
    private void SetupHeaderFooter()
    {
        Header = ControlCreator.CreateHeaderFooterControl(PageLayout.HeaderFooterGridCellSize, HeaderFooterRole.Header);
        Footer = ControlCreator.CreateHeaderFooterControl(PageLayout.HeaderFooterGridCellSize, HeaderFooterRole.Footer);
        FirstPageHeader = ControlCreator.CreateHeaderFooterControl(PageLayout.HeaderFooterGridCellSize, HeaderFooterRole.Header);
        FirstPageFooter = ControlCreator.CreateHeaderFooterControl(PageLayout.HeaderFooterGridCellSize, HeaderFooterRole.Footer);

        // All four sections follow header/footer grid cell size changes. The handlers are attached
        // once here and never removed in this code.
        PageLayout.HeaderFooterGridCellSizeChanged += Header.GridCellSizeChangedHandler;
        PageLayout.HeaderFooterGridCellSizeChanged += Footer.GridCellSizeChangedHandler;
        PageLayout.HeaderFooterGridCellSizeChanged += FirstPageHeader.GridCellSizeChangedHandler;
        PageLayout.HeaderFooterGridCellSizeChanged += FirstPageFooter.GridCellSizeChangedHandler;

        Header.Activated += () => ActiveSection = Header;
        Footer.Activated += () => ActiveSection = Footer;
        FirstPageHeader.Activated += () => ActiveSection = FirstPageHeader;
        FirstPageFooter.Activated += () => ActiveSection = FirstPageFooter;
        // One handler serves all four sections. Plain navigation and page up/down are routed to
        // separate handlers.
        Action<Direction, bool> navigateOutFunc = (direction, navigateByPage) =>
        {
            if (!navigateByPage)
            {
                HandleHeaderFooterNavigation(direction);
                return;
            }

            if (direction == Direction.Up)
            {
                HandleHeaderFooterPageUp();
                return;
            }

            HandleHeaderFooterPageDown();
        };

        Header.NavigateOutOfHeaderFooter += navigateOutFunc;
        Footer.NavigateOutOfHeaderFooter += navigateOutFunc;
        FirstPageHeader.NavigateOutOfHeaderFooter += navigateOutFunc;
        FirstPageFooter.NavigateOutOfHeaderFooter += navigateOutFunc;

        Header.PropertyChanged += HandleHeaderPropertyChanged;
        Footer.PropertyChanged += HandleFooterPropertyChanged;
        FirstPageHeader.PropertyChanged += HandleHeaderPropertyChanged;
        FirstPageFooter.PropertyChanged += HandleFooterPropertyChanged;
    }

    private IEnumerable<IWhiteboardItem> ItemsInRelativeBounds(Rect bounds, object boundsRelativeTo)
    {
        var itemsInBounds = new List<IWhiteboardItem>();

        ActiveSection.WhiteboardItems.Each(item =>
        {
            // rect with actual page coordinates based on original item's desired size
            var itemRect = new Rect(ItemManager.GetDesiredSize(item));

            // apply rotation or other transformations to the rect
            var actualRect = VisualHelper.TransformBounds(item, boundsRelativeTo, itemRect);

            if (bounds.IntersectsWith(actualRect))
            {
                itemsInBounds.Add(item);
            }
        });

        return itemsInBounds;
    }

    private IWhiteboardItem? FindNextItemForTabNavigation(FocusNavigationDirection direction)
    {
        // The tab previous/next order is defined by the order items are created.
        var itemsInDirOrder = (ActiveItem == null
            ? GetTabNavigatableItems()
            : GetTabNavigatableItems(true)).ToList();

        // If nothing is tab navigatable, null is returned even when the active item itself is
        // included in the list.
        if (!itemsInDirOrder.Any(item => ItemManager.IsTabNavigatable(item)))
        {
            return null;
        }

        // Tab key will repeatedly check whether TAB is allowed if true it will move the insertion point to the next Item.
        // If ActiveDescendant is null , meaning clicked on placeholder,  it will set the insertion point to first or last item in sentinel direction .
        if (ActiveItem == null)
        {
            // With no active item, tabbing starts from the insertion point. It looks right for
            // Next and left for Previous, and wraps to the first or last item if nothing lies in
            // that direction.
            var direc = direction == FocusNavigationDirection.Next ? Direction.Right : Direction.Left;
            var calculateNextItemAndInsertionPointDirection = _model.FirstItemInDirection(itemsInDirOrder, direc, InsertionPoint);
            var portal = calculateNextItemAndInsertionPointDirection ?? (direction == FocusNavigationDirection.Next
                ? itemsInDirOrder.First()
                : itemsInDirOrder.Last());

            return portal;
        }

        //Next proceeds in creation order, until the last created item, which goes to the beginning in the first created item.
        //Previous proceeds in creation order, until the first created item, which goes to the end in the last created item.
        var previousItemDepth = itemsInDirOrder.IndexOf(ActiveItem);
        // Next and Previous wrap around at the ends of creation order.
        if (previousItemDepth != -1)
        {
            switch (direction)
            {
                case FocusNavigationDirection.Next:
                    return ActiveItem == itemsInDirOrder.Last() ? itemsInDirOrder.First() : itemsInDirOrder[previousItemDepth + 1];
                case FocusNavigationDirection.Previous:
                    return ActiveItem == itemsInDirOrder.First() ? itemsInDirOrder.Last() : itemsInDirOrder[previousItemDepth - 1];
                default:
                    throw new InvalidOperationException("Tab navigation handles only previous/next directions!");
            }
        }
        // header footer logic when ActiveItem is in header/footer. ActiveItem not in container.WhiteboardItems
        else if (!IsHeaderActive && !IsFooterActive)
        {
            DebugTools.FailAssertion("ActiveItem exists but is not part of the worksheet items list.");
        }

        return null;
    }

    private IEnumerable<IWhiteboardItem> GetTabNavigatableItems(bool includingActiveItem = false)
    {
        return WorksheetItems.Where(item => ItemManager.IsTabNavigatable(item) || (includingActiveItem && item == ActiveItem));
    }

    private void ActivateSection(IWorksheetSection section, IWorksheetPage page, Point? position)
    {
        // The outgoing section saves and clears its visual state only on an actual section change.
        if (ActiveSection != section)
        {
            ActiveSection.SaveVisualState();
            ActiveSection.ClearVisualState();
        }

        ActivePage = page;
        ActiveSection = section;

        // Loading is awaited before placing the insertion point. With no position, the section
        // becomes active without being activated as a whiteboard.
        ItemManager.BlockUntilLoaded();
        if (position != null)
        {
            _pageManager.ScrollToPageIfNeeded(page);
            ItemManager.ExecuteOnLoad(page, () =>
            {
                section.InsertionPoint = position.Value;
                section.ActivateWhiteboard();
            });
        }
    }
}
