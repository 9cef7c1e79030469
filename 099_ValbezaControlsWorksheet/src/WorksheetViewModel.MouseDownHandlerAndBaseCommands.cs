/*
 * Handles a group of worksheet tasks: collecting search targets, finding input/output regions,
 * shrinking images to fit the page body, editing and following bookmark tags, routing mouse
 * events, and the base for undoable worksheet commands. The nested mouse handler runs each press
 * through one chain: find the clicked item and its page-related ancestor, pick a page and section,
 * then choose among header/footer activation, content activation, drag selection and toggle or
 * contiguous selection. The handler reports whether the event is consumed through its return value
 * or out parameter. The mouse handlers share the item's bring-to-view flag: preview mouse-down
 * turns it off, and mouse-up or mouse-down turns it back on. Each command records the active
 * section in Do and restores it in Undo and Redo, and Execute runs the command through
 * CommandBuffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Include;
using Valbeza.Controls.Text;
using Valbeza.Undo;
using static Valbeza.Controls.Text.RichTextWithEmbeddedItem;

namespace Valbeza.Controls.Worksheet;

internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
{
    #region Searching

    /// <summary>
    /// Builds find restrictors for a run of top-level items, with both ends inclusive. A null start
    /// means the first item and a null end means the last. For example, with items A,B,C,D, from B
    /// and to C gives fromIndex 1 and toIndex 3, so Skip 1 and Take 2 yield B and C. Items for
    /// which TryCreateFindRestrictor returns null are dropped. The indices are computed now, but
    /// the Select and Where run only when the caller enumerates the result.
    /// </summary>
    private IEnumerable<IFindRestrictor> GetSearchableRegions(IWhiteboardItem fromElement, IWhiteboardItem toElement)
    {
        int fromIndex = fromElement == null ? 0 : WorksheetItems.IndexOf(fromElement);
        int toIndex = toElement == null ? WorksheetItems.Count : WorksheetItems.IndexOf(toElement) + 1;

        DebugTools.DevAssert(fromIndex != -1 && toIndex != -1 && fromIndex <= toIndex);

        return 
            WorksheetItems.Skip(fromIndex).Take(toIndex - fromIndex).Select(WhiteboardItemSearchRestrictor.TryCreateFindRestrictor).Where(restrictor => (restrictor != null));
    }

    #endregion

    #region Input/Output Regions

    /// <summary>
    /// Enables the input/output toggle commands only when content is being edited, a region manager
    /// exists, and at least one region of type T is among the active or selected items, counting
    /// those nested inside mathboards.
    /// </summary>
    private bool CanToggleIORegions<T>() where T : IIORegion
    {
        if (!IsContentActive)
        {
            return false;
        }

        if (_model.InputOutputRegionManager == null)
        {
            return false;
        }

        if (GetIORegions<T>().Count() == 0)
        {
            return false;
        }

        return true;
    }

    private IEnumerable<IIORegion> GetInputRegions()
    {
        return GetIORegions<IInputRegion>();
    }

    private IEnumerable<IIORegion> GetOutputRegions()
    {
        return GetIORegions<IOutputRegion>();
    }

    /// <summary>
    /// Gathers regions of type T from the given items, or from the worksheet's active or selected
    /// items when none are given. For each mathboard among them, it recurses into that mathboard's
    /// own active or selected items, so regions nested at any depth are included. The result is a
    /// materialized list, so callers can count or enumerate it more than once.
    /// </summary>
    private IEnumerable<T> GetIORegions<T>(IEnumerable<IWhiteboardItem> items = null) where T : IIORegion
    {
        if (items == null)
        {
            items = ActiveOrSelectedItems;
        }
        var ioRegions = items.OfType<T>().ToList();
        items.OfType<IMathboardControl>().Each(mb => ioRegions.AddRange(GetIORegions<T>(mb.ActiveOrSelectedItems)));
        return ioRegions;
    }
    #endregion

    #region ResizeToFit image

    private void HandleRequestResizeToFitOrClearRestriction(IResizeToFitWhiteboardItem item)
    {
        // The handler unsubscribes itself first, so each subscription triggers at most one resize.
        // It then passes true, because a request should only arrive once the item is no longer
        // NotReady.
        item.RequestResizeToFitOrClearRestriction -= HandleRequestResizeToFitOrClearRestriction;
        ResizeItemToFit(item, true);
    }

    /// <summary>
    /// Has three outcomes, depending on the item's state. A NotReady item is left alone. A Ready
    /// item is shrunk to fit the page body, keeping its aspect ratio. Any other state clears the
    /// maximum-size restriction instead.
    /// </summary>
    private void ResizeItemToFit(IResizeToFitWhiteboardItem item, bool assertIsNotReady)
    {
        if (item.ResizeState == ResizeToFitState.NotReady)
        {
            if (assertIsNotReady)
            {
                DebugTools.FailAssertion();
            }
            return;
        }

        if (item.ResizeState == ResizeToFitState.Ready)
        {
            // Decrease the current item size to fit the page
            Size size = ItemManager.GetSize(item);
            // Stops here on a width or height that IsValid rejects, before either value is used in
            // the ratio below.
            if (DebugTools.DevAssert(size.Width.IsValid() && size.Height.IsValid()).Failed)
            {
                return;
            }

            double maxWidth = PageLayout.PageBodyWidth;
            double maxHeight = PageLayout.PageBodyHeight;
            double defaultRatio = size.Width / size.Height;

            // Narrows the page box to the image's own aspect ratio, so both limits describe the
            // same shape. Example: a 600x800 body has ratio 0.75, and a 1200x600 image has ratio
            // 2. Since 0.75 is not greater than 2, maxHeight becomes 600/2 = 300.
            if ((maxWidth / maxHeight).IsGreaterThan(defaultRatio))
            {
                maxWidth = maxHeight * defaultRatio;
            }
            else
            {
                maxHeight = maxWidth / defaultRatio;
            }

            // Only shrinks the image, never enlarges it. Continuing the example, height 600
            // exceeds 300, so the size becomes 600x300, and the width check that follows then
            // leaves it as is. An image already inside the box keeps its size.
            if (size.Height.IsGreaterThan(maxHeight))
            {
                size.Height = maxHeight;
                size.Width = size.Height * defaultRatio;
            }

            if (size.Width.IsGreaterThan(maxWidth))
            {
                size.Width = maxWidth;
                size.Height = size.Width / defaultRatio;
            }

            ItemManager.SetSize(item, size);
        }
        else
        {
            // Return ResizeMode and MaxWidth/MaxHeight to the previous state 
            ItemManager.ClearMaxSize(item);
        }
    }

    #endregion

    #region Bookmark tags

    /// <summary>
    /// Bookmarking needs exactly one active or selected item, and the header and footer must not be
    /// in edit mode.
    /// </summary>
    private bool CanBookmarkTag()
    {
        return !IsHeaderActive && !IsFooterActive && ActiveOrSelectedItems.Count() == 1;
    }

    private void HandleBookmarkTag()
    {
        // Prefers the active item over the selection. The first selected item is used only when
        // nothing is active, and CanBookmarkTag has ensured that exactly one exists.
        IWhiteboardItem item = ActiveItem ?? SelectedItems.First();

        if (DebugTools.AssertNotNull(item).Failed ||
            DebugTools.AssertNotNull(_model.BookmarksManager).Failed)
        {
            return;
        }

        string previousBookmarkTag = BookmarkTag.GetBookmarkTag(item as DependencyObject);
        BookmarkTagViewModel bookmarkTagViewModel = new BookmarkTagViewModel(previousBookmarkTag);

        // The tag is changed only when the dialog returns true. The manager receives both the old
        // and new tag values, taken from the view model after the dialog closes.
        if (BookmarkTagDialog.ShowBookmarkTagsDialog(bookmarkTagViewModel, System.Windows.Application.Current.MainWindow))
        {
            _model.BookmarksManager.SetBookmarkTagCommand(item, previousBookmarkTag, bookmarkTagViewModel.Tag);
        }
    }

    private bool CanRemoveBookmarkTag()
    {
        // Enabled when at least one active or selected item already carries a tag, and neither the
        // header nor the footer is active.
        return !IsHeaderActive && !IsFooterActive && ActiveOrSelectedItems.Any(item => BookmarkTag.HasBookmarkTag(item as DependencyObject));
    }

    private void HandleRemoveBookmarkTag()
    {
        if (DebugTools.AssertNotNull(ActiveOrSelectedItems).Failed ||
            DebugTools.AssertNotNull(_model.BookmarksManager).Failed)
        {
            return;
        }

        // Calls the remove command for every active or selected item, including items without a
        // tag, passing each item's current tag value.
        foreach (IWhiteboardItem item in ActiveOrSelectedItems)
        {
            string previousBookmarkTag = BookmarkTag.GetBookmarkTag(item as DependencyObject);
            _model.BookmarksManager.RemoveBookmarkTagCommand(item, previousBookmarkTag);
        }
    }

    #endregion

    #region View event processing

    /// <summary>
    /// Follows an in-document hyperlink by treating the URI string, minus its first character, as a
    /// bookmark tag. For example, "#Intro" looks up "Intro" among the worksheet items. Strings of
    /// length 0 or 1 are ignored. If no item matches, nothing scrolls and the hyperlink is not
    /// marked visited.
    /// </summary>
    public void RequestNavigateHandler(IWorksheetControl worksheetControl, RequestNavigateEventArgs eventArgs)
    {
        if (DebugTools.AssertNotNull(eventArgs).Failed ||
            DebugTools.AssertNotNull(eventArgs.Uri).Failed ||
            DebugTools.AssertNotNull(eventArgs.OriginalSource).Failed)
        {
            return;
        }

        string uriString = eventArgs.Uri.ToString();

        if (uriString.Length > 1)
        {
            string bookmarkTag = (uriString).Substring(1);
            IWhiteboardItem item = worksheetControl.TraverseWhiteboardItemsForBookmarkTag(WorksheetItems, bookmarkTag);

            if (item != null)
            {
                VisualHelper.BringIntoView(item);

                if ((eventArgs.OriginalSource) is Hyperlink hyperlink)
                {
                    HyperlinkProperties.SetLinkVisited(hyperlink, true);
                }
            }
        }
    }


    #endregion

    #region Nested classes

    /// <summary>
    /// Turns raw mouse events on the worksheet into view-model actions, using the owning view
    /// model's visual helper, layout, pages and selection. Each method's result tells the caller
    /// whether the event should count as handled.
    /// </summary>
    private class WorksheetMouseDownHandler
    {
        private readonly WorksheetViewModel _worksheetViewModel;

        public WorksheetMouseDownHandler(WorksheetViewModel worksheetViewModel)
        {
            _worksheetViewModel = worksheetViewModel;
        }

        /// <summary>
        /// Turns bring-to-view back on for the item under the pointer, undoing what preview
        /// mouse-down switched off. It never consumes the event.
        /// </summary>
        public bool HandlePreviewMouseUp(object originalSource)
        {
            var item = GetWhiteboardItem(originalSource);

            if (item != null && !ItemManager.GetIsBringToView(item))
            {
                ItemManager.SetIsBringToView(item, true);
            }
            return false; // don't mark event as handled
        }

        /// <summary>
        /// Left-button releases are never consumed. A right-button release is consumed in two
        /// cases: when it lands in a top-level item while content is not active, unless that item
        /// belongs to the active header or footer; or when it lands on an item that is neither
        /// selected nor handling its own context menus.
        /// </summary>
        public bool HandleMouseUp(object originalSource, bool rightButton)
        {
            if (!rightButton)
            {
                return false;
            }

            var item = GetWhiteboardItem(originalSource);
            var ancestorItem = GetWhiteboardItemTopAncestor(item);
            if (ancestorItem != null)
            {
                // never suppress header/footer context menu
                if (!((_worksheetViewModel.IsHeaderActive && (_worksheetViewModel.Header.WhiteboardItems.Contains(ancestorItem) || _worksheetViewModel.FirstPageHeader.WhiteboardItems.Contains(ancestorItem))) ||
                    (_worksheetViewModel.IsFooterActive && (_worksheetViewModel.Footer.WhiteboardItems.Contains(ancestorItem) || _worksheetViewModel.FirstPageFooter.WhiteboardItems.Contains(ancestorItem)))))
                {
                    if (!_worksheetViewModel.IsContentActive)
                    {
                        return true;
                    }
                }
            }

            if (item == null || ItemManager.IsItemSelected(item) || ItemManager.GetItemHandlesContextMenus(item))
            {
                // don't suppress a right-click on a selected item immediately (it might open a context menu) or right-click on an item that handles context menus itself
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decides how a press is routed. It first switches off bring-to-view on the clicked item.
        /// It then classifies the nearest page-related ancestor: a page, a page section, or
        /// neither, in which case the item's top-level ancestor decides the page. The draft-mode
        /// button is always left to its own handling.
        /// </summary>
        public void HandlePreviewMouseDown(object originalSource, Point position, bool mouseDoubleClicked, bool rightButton, out bool handled)
        {
            var originalUIElement = _worksheetViewModel.VisualHelper.FindUIElementAncestorOrSelf(originalSource);
            var item = GetWhiteboardItem(originalSource);
            if (item != null)
            {
                ItemManager.SetIsBringToView(item, false);
            }

            IWorksheetPageSection worksheetPageSection = null;
            IWorksheetPage worksheetPage = null;
            var pageSection = _worksheetViewModel.VisualHelper.FindOneOfPageRelatedAncestorsIncludingSelf(originalUIElement);
            if (pageSection is SwitchToDraftModeButton)
            {
                handled = false;
            }
            else
            {
                if (pageSection is IWorksheetPage)
                {
                    worksheetPage = pageSection as IWorksheetPage;
                    // On a plain page, a section is chosen only for a double-click, by the
                    // vertical position of the press. A single click leaves the section null and
                    // falls into the drag-selection path below.
                    if (mouseDoubleClicked)
                    {
                        var translatedPoint = GetTranslatedPoint(originalSource, worksheetPage, position);
                        // Example: with a 72 top margin, a 1056 page height and a 72 bottom
                        // margin, y 50 picks the header, y 1000 (more than 984) picks the footer,
                        // and y 500 picks the page body.
                        if (translatedPoint.Y < _worksheetViewModel.PageLayout.PageMargin.Top)
                        {
                            // The first-page header is used only when first-page headers differ
                            // and this is page 1. The same rule picks the footer below.
                            var header = _worksheetViewModel.IsFirstPageHeaderFooterDifferent && worksheetPage.PageNumber == 1
                                ? _worksheetViewModel.FirstPageHeader
                                : _worksheetViewModel.Header;
                            DebugTools.DevAssert(worksheetPage.PageNumber == header.PageNumber, "The page number of header should be the same to one of the page");
                            worksheetPageSection = header;
                        }
                        else if (translatedPoint.Y > _worksheetViewModel.PageLayout.PageHeight - _worksheetViewModel.PageLayout.PageMargin.Bottom)
                        {
                            var footer = _worksheetViewModel.IsFirstPageHeaderFooterDifferent && worksheetPage.PageNumber == 1
                                ? _worksheetViewModel.FirstPageFooter
                                : _worksheetViewModel.Footer;
                            DebugTools.DevAssert(worksheetPage.PageNumber == footer.PageNumber, "The page number of footer should be the same to one of the page");
                            worksheetPageSection = footer;
                        }
                        else
                        {
                            worksheetPageSection = worksheetPage.PageBody;
                        }
                    }
                }
                else if (pageSection is IWorksheetPageSection)
                {
                    worksheetPageSection = pageSection as IWorksheetPageSection;
                    // Takes the first visible page the section reports itself associated with, and
                    // stops there.
                    foreach (var page in _worksheetViewModel.VisiblePages.Where(page => worksheetPageSection.IsAssociatedWithPage(page)))
                    {
                        worksheetPage = page;
                        break;
                    }
                    DebugTools.DevAssert(worksheetPage != null, "The page cannot be null.");
                }
                else if (item != null)
                {
                    var ancestorItem = GetWhiteboardItemTopAncestor(item);
                    worksheetPage = _worksheetViewModel.PageManager.GetItemPage(ancestorItem);
                    if (worksheetPage != null)
                    {
                        worksheetPageSection = worksheetPage.PageBody;
                    }
                    else
                    {
                        DebugTools.FailAssertion("The page is null.");
                    }
                }

                // A press that cannot be tied to any page is left unhandled.
                if (worksheetPage == null)
                {
                    handled = false;
                    return;
                }

                // A press on the page but in no section starts a drag selection for the left
                // button and lets the event continue. A right button press is consumed.
                if (worksheetPageSection == null)
                {
                    if (!rightButton)
                    {
                        _worksheetViewModel.HandleDragSelection(originalUIElement, position);
                        handled = false;
                    }
                    else
                    {
                        handled = true;
                    }
                    return;
                }

                // While the header or footer is being edited, clicks on either one are passed
                // through, after switching sections if needed, so their own editors receive the
                // press.
                if (HeaderOrFooterClicked(originalUIElement, position, worksheetPage, worksheetPageSection))
                {
                    handled = false;
                    return;
                }

                if (mouseDoubleClicked)
                {
                    HandleDoubleClick(originalUIElement, item, position, worksheetPage, worksheetPageSection);
                    handled = false;
                }
                // Content Active
                else if (_worksheetViewModel.IsContentActive)
                {
                    // With content active, clicks in the body go to HandleContentClicked. A click
                    // in a header, footer or zombie area starts a drag selection for the left
                    // button, and the press is consumed for either button.
                    if (worksheetPageSection == worksheetPage.PageBody)
                    {
                        handled = HandleContentClicked(originalSource, originalUIElement, item, position, rightButton, worksheetPage);
                    }
                    else
                    {
                        if (!rightButton)
                        {
                            _worksheetViewModel.HandleDragSelection(originalUIElement, position);
                        }
                        handled = true;
                    }
                }
                else
                {
                    // The header or footer is active, but the press missed both of them, so it is
                    // swallowed.
                    handled = true;
                }
            }

        }

        public void HandleBlockedPreviewMouseButton(object originalSource)
        {
            ResetBringIntoViewOfParentItem(originalSource);
        }

        /// <summary>
        /// Always returns true, whatever alreadyHandled says.
        /// </summary>
        public bool HandleMouseDown(object originalSource, bool alreadyHandled)
        {
            ResetBringIntoViewOfParentItem(originalSource);

            return true;
        }

        public void ResetBringIntoViewOfParentItem(object originalSource)
        {
            var item = GetWhiteboardItem(originalSource);
            if (item != null)
            {
                ItemManager.SetIsBringToView(item, true);
            }
        }

        /// <summary>
        /// Picks the header and footer for this page with the same first-page rule used elsewhere.
        /// In the body while content is active, double-clicking a collapsed collapsible area that
        /// is already selected clears the selection and toggles its collapse state. In the body
        /// while content is inactive, it activates content at the press position converted to
        /// whole-document coordinates.
        /// </summary>
        private void HandleDoubleClick(UIElement originalUIElement, IWhiteboardItem item, Point position, IWorksheetPage worksheetPage, IWorksheetPageSection worksheetPageSection)
        {
            var isFirstPage = worksheetPage?.PageNumber == 1;
            var header = _worksheetViewModel.IsFirstPageHeaderFooterDifferent && isFirstPage ? _worksheetViewModel.FirstPageHeader : _worksheetViewModel.Header;
            var footer = _worksheetViewModel.IsFirstPageHeaderFooterDifferent && isFirstPage ? _worksheetViewModel.FirstPageFooter : _worksheetViewModel.Footer;
            if (worksheetPageSection == worksheetPage.PageBody)
            {
                if (_worksheetViewModel.IsContentActive)
                {
                    if (item != null && item is CollapsibleArea.CollapsibleAreaControl)
                    {
                        var collapsibleAreaControl = item as CollapsibleArea.CollapsibleAreaControl;
                        if (collapsibleAreaControl.IsCollapsed && _worksheetViewModel.SelectedItems.Contains<IWhiteboardItem>(collapsibleAreaControl))
                        {
                            _worksheetViewModel.ClearSelection();
                            CollapsibleArea.CollapsibleAreaControl.AreaControlToggleCollapseState.Execute(null, collapsibleAreaControl);
                            return;
                        }
                    }
                }
                else
                {
                    _worksheetViewModel.ActivateContent(GetInsertionPoint(GetTranslatedPoint(originalUIElement, worksheetPageSection, position), worksheetPage));
                }

            }
            else if (worksheetPageSection == header || worksheetPageSection == _worksheetViewModel.Header)
            {
                if (!_worksheetViewModel.IsHeaderActive)
                {
                    _worksheetViewModel.ActivateSection(header, worksheetPage, GetTranslatedPoint(originalUIElement, worksheetPageSection, position));
                }
            }
            else if (worksheetPageSection == footer || worksheetPageSection == _worksheetViewModel.Footer)
            {
                if (!_worksheetViewModel.IsFooterActive)
                {
                    _worksheetViewModel.ActivateSection(footer, worksheetPage, GetTranslatedPoint(originalUIElement, worksheetPageSection, position));
                }
            }
            else if (worksheetPageSection == worksheetPage.HeaderZombie || worksheetPageSection == worksheetPage.FirstPageHeaderZombie)
            {
                if (!_worksheetViewModel.IsHeaderActive)
                {
                    var zombie = worksheetPageSection as IHeaderFooterZombie;
                    // A zombie shows the header through ItemToZombieTransform. The translated
                    // point is mapped back through the inverse transform, so activation gets a
                    // point in the header's own coordinates.
                    _worksheetViewModel.ActivateSection(header, worksheetPage, zombie.ItemToZombieTransform.Inverse.Transform(GetTranslatedPoint(originalUIElement, worksheetPageSection, position)));
                }
            }
            else if (worksheetPageSection == worksheetPage.FooterZombie || worksheetPageSection == worksheetPage.FirstPageFooterZombie)
            {
                if (!_worksheetViewModel.IsFooterActive)
                {
                    var zombie = worksheetPageSection as IHeaderFooterZombie;
                    _worksheetViewModel.ActivateSection(footer, worksheetPage, zombie.ItemToZombieTransform.Inverse.Transform(GetTranslatedPoint(originalUIElement, worksheetPageSection, position)));
                }
            }
        }

        /// <summary>
        /// Returns true when the press belongs to the header or footer while one of them is being
        /// edited. Clicking the active section itself changes nothing. Clicking a zombie or the
        /// other section activates that section at the translated point. When neither is active it
        /// returns false, and the caller continues.
        /// </summary>
        private bool HeaderOrFooterClicked(UIElement originalUIElement, Point position, IWorksheetPage worksheetPage, IWorksheetPageSection worksheetPageSection)
        {
            var isFirstPage = worksheetPage?.PageNumber == 1;
            var header = _worksheetViewModel.IsFirstPageHeaderFooterDifferent && isFirstPage ? _worksheetViewModel.FirstPageHeader : _worksheetViewModel.Header;
            var footer = _worksheetViewModel.IsFirstPageHeaderFooterDifferent && isFirstPage ? _worksheetViewModel.FirstPageFooter : _worksheetViewModel.Footer;
            if (_worksheetViewModel.IsHeaderActive)
            {
                if (worksheetPageSection == header)
                {
                    return true;
                }
                if (worksheetPageSection == worksheetPage.HeaderZombie || worksheetPageSection == worksheetPage.FirstPageHeaderZombie)
                {
                    _worksheetViewModel.ActivateSection(header, worksheetPage, GetTranslatedPoint(originalUIElement, worksheetPageSection, position));
                    return true;
                }
                if (worksheetPageSection == worksheetPage.FooterZombie || worksheetPageSection == worksheetPage.FirstPageFooterZombie || worksheetPageSection == footer)
                {
                    _worksheetViewModel.ActivateSection(footer, worksheetPage, GetTranslatedPoint(originalUIElement, worksheetPageSection, position));
                    return true;
                }
            }
            if (_worksheetViewModel.IsFooterActive)
            {
                if (worksheetPageSection == footer)
                {
                    return true;
                }
                if (worksheetPageSection == worksheetPage.FooterZombie || worksheetPageSection == worksheetPage.FirstPageFooterZombie)
                {
                    _worksheetViewModel.ActivateSection(footer, worksheetPage, GetTranslatedPoint(originalUIElement, worksheetPageSection, position));
                    return true;
                }
                if (worksheetPageSection == worksheetPage.HeaderZombie || worksheetPageSection == worksheetPage.FirstPageHeaderZombie || worksheetPageSection == header)
                {
                    _worksheetViewModel.ActivateSection(header, worksheetPage, GetTranslatedPoint(originalUIElement, worksheetPageSection, position));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether a press in the active page body is consumed. On empty space it moves the
        /// insertion point. It starts a drag selection and consumes the press only when nothing is
        /// active. Otherwise the active item stands in for the clicked one. Right clicks are
        /// consumed only on selected items. Plain clicks, and toggle-clicks on embedded worksheets
        /// or hyperlinks, pass through to the item.
        /// </summary>
        private bool HandleContentClicked(object originalSource, UIElement originalUIElement, IWhiteboardItem item, Point position, bool rightButton, IWorksheetPage worksheetPage)
        {
            if (item == null)
            {
                _worksheetViewModel.InsertionPoint = GetInsertionPoint(position, worksheetPage);
                if (_worksheetViewModel.ActiveItem == null)
                {
                    if (!rightButton)
                    {
                        _worksheetViewModel.HandleDragSelection(originalUIElement, position);
                    }
                    return true;
                }
                item = _worksheetViewModel.ActiveItem;
            }

            // don't change handled status by right click
            if (rightButton)
            {
                return ItemManager.IsItemSelected(item);
            }

            bool isToggleSelectModifierOn = _worksheetViewModel.VisualHelper.ShouldToggleSelect;
            bool isContiguousSelectModifierOn = _worksheetViewModel.VisualHelper.ShouldContiguousSelect;

            if (!isToggleSelectModifierOn && !isContiguousSelectModifierOn)
            {
                return false; // normal mouse click inside content => continue
            }

            // if item is (inside) embedded worksheet then let the normal click behavior happen
            if (isToggleSelectModifierOn && item is IIncludeWorksheetControl iwc && iwc.IncludedFilePath != null)
            {
                return false;
            }

            // if a hyperlink of the item is clicked then let the normal click behavior happen
            if (isToggleSelectModifierOn && item is IRichTextWithEmbeddedItem rt && rt.HasHyperlinkInMouseContext(originalSource))
            {
                return false;
            }

            // Walks up from the clicked item to its top-level worksheet item. If a generic
            // whiteboard control lies on the way, the press is left to that whiteboard.
            var topWBItem = item;
            while (topWBItem != null && !_worksheetViewModel.WorksheetItems.Contains(topWBItem))
            {
                topWBItem = _worksheetViewModel.VisualHelper.FindWhiteboardItemAncestor(topWBItem);
                if (topWBItem is IWhiteboardControl)
                {
                    // nested into a generic whiteboard => continue
                    return false;
                }
            }

            // Runs out of ancestors without reaching a top-level item, so the press is consumed
            // and the selection is left unchanged.
            if (topWBItem == null)
            {
                return true;
            }

            if (!_worksheetViewModel.WorksheetItems.Contains(topWBItem))
            {
                return false;
            }

            // The toggle modifier takes priority when both modifiers are held.
            if (isToggleSelectModifierOn)
            {
                _worksheetViewModel.WorksheetContent.ToggleItemSelection(topWBItem, true);
            }
            else
            {
                _worksheetViewModel.WorksheetContent.SelectContiguous(topWBItem);
            }

            return true;
        }

        /// <summary>
        /// Converts a page-local point into whole-document coordinates by stacking page bodies. For
        /// example, (100, 50) on the page at index 2 with a body height of 900 becomes (100, 1850).
        /// </summary>
        private Point GetInsertionPoint(Point position, IWorksheetPage page)
        {
            return new Point(position.X, position.Y + (_worksheetViewModel.PageLayout.PageBodyHeight * _worksheetViewModel.Pages.IndexOf(page)));
        }

        private IWhiteboardItem GetWhiteboardItem(object originalSource)
        {
            return _worksheetViewModel.VisualHelper.FindWhiteboardItemAncestorIncludingSelf(originalSource);
        }

        private Point GetTranslatedPoint(object originalSource, object target, Point position)
        {
            return ItemManager.TranslatePoint(originalSource, target, position);
        }

        private IWhiteboardItem GetWhiteboardItemTopAncestor(IWhiteboardItem item)
        {
            return _worksheetViewModel.VisualHelper.FindTopWhiteboardItemAncestorIncludingSelf(item);
        }
    }

    #endregion

    #region Nested classes: Command classes

    /// <summary>
    /// Base for undoable worksheet edits. Do records the view model's active section, and Undo and
    /// Redo put it back, so a subclass keeps this only by calling the base members.
    /// AddWordToDictionaryCommand overrides all three without doing so.
    /// </summary>
    internal abstract class WorksheetCommand : IUndoableCommand
    {
        protected IWorksheetViewModel _viewModel;

        protected IWorksheetViewModel ViewModelInterface => _viewModel;

        /// <summary>
        /// A null result from this cast would make Undo and Redo fail, since both assign through
        /// it.
        /// </summary>
        protected WorksheetViewModel ViewModel
        {
            get
            {
                return _viewModel as WorksheetViewModel;
            }
        }

        protected IWorksheetSection _activeSection;

        protected WorksheetCommand(IWorksheetViewModel viewModel, string name)
            : base()
        {
            _viewModel = viewModel;
            Name = name;
        }


        #region IUndoableCommand Members

        public string Name { get; private set; }

        public virtual bool Do()
        {
            _activeSection = _viewModel.ActiveSection;
            return true;
        }

        public virtual void Undo()
        {
            ViewModel.ActiveSection = _activeSection;
        }

        public virtual void Redo()
        {
            ViewModel.ActiveSection = _activeSection;
        }

        /// <summary>
        /// Passes the command to CommandBuffer.Execute and returns that call's result.
        /// </summary>
        public bool Execute()
        {
            return CommandBuffer.Execute(this);
        }

        #endregion
    }

    internal class AddWordToDictionaryCommand : WorksheetCommand
    {
        private string _word;

        public AddWordToDictionaryCommand(IWorksheetViewModel viewModel, string word): base(viewModel, "Add word to Dictionary")
        {
            _word = word;
        }

        public override bool Do()
        {
            // The result of adding the word becomes the result of Do. Redo repeats the add but
            // discards the result.
            return ViewModel.AddWordToDictionary(_word);
        }

        public override void Undo()
        {
            ViewModel.RemoveFromDictionary(_word);
        }

        public override void Redo()
        {
            ViewModel.AddWordToDictionary(_word);
        }
    }

    /// <summary>
    /// Removes one item and can restore it at the same location. When activateItemOnUndo is set,
    /// the restored item is activated, and a redo puts the insertion point back at the old
    /// location.
    /// </summary>
    internal class RemoveItemCommand : WorksheetCommand
    {
        private readonly bool _activateItemOnUndo;
        protected IWhiteboardItem _item;
        protected Point _itemLocation;

        public RemoveItemCommand(IWorksheetViewModel viewModel, IWhiteboardItem itemToRemove, bool activateItemOnUndo)
            : base (viewModel, "Remove item from worksheet")
        {
            _item = itemToRemove;
            _activateItemOnUndo = activateItemOnUndo;
        }


        #region IUndoableCommand Members

        public override bool Do()
        {
            base.Do();
            // A null item is tolerated: nothing is removed, but Do still reports success.
            if (_item != null)
            {
                // The location is read while the item is still in the worksheet, before RemoveItem
                // takes it out.
                _itemLocation = _viewModel.GetWorksheetSectionItemLocation(_item);
                RemoveItem();
            }
            return true;
        }

        public override void Undo()
        {
            base.Undo();
            if (_activateItemOnUndo)
            {
                // Registers the activation callback with ItemManager.ExecuteOnLoad before the item
                // is added back, so it is in place before the re-added item loads.
                ItemManager.ExecuteOnLoad(_item, () => _item.Activate(true));
            }
            ViewModel.AddItemAtLocation(_item, _itemLocation);
            // A restored item that takes part in calculation is committed again after it is
            // re-added.
            ICalculatable calculatable = _item as ICalculatable;
            calculatable?.Commit();
        }

        public override void Redo()
        {
            base.Redo();
            RemoveItem();
            if (_activateItemOnUndo)
            {
                _viewModel.InsertionPoint = _itemLocation;
            }
        }

        #endregion

        private void RemoveItem()
        {
            ViewModel._model.RemoveItem(_item);
        }
    }

    internal partial class AddItemAtInsertionPointAndActivateCommand : WorksheetCommand
    {
        private readonly IWhiteboardItem _item;
        private Point _insertionPoint;
        private readonly bool _shouldInsertionPointOnUndo;

        /// <summary>
        /// The name is passed to the base command. Only the undo flag is stored here, and it
        /// defaults to true.
        /// </summary>
        public AddItemAtInsertionPointAndActivateCommand(IWorksheetViewModel viewModel, string name, bool shouldInsertionPointOnUndo = true) : 
            base(viewModel, name)
        {
            _shouldInsertionPointOnUndo = shouldInsertionPointOnUndo;
        }
    }

    #endregion
}
