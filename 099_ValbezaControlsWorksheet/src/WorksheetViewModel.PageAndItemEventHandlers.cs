using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Protection;
using Valbeza.Controls.Core.Whiteboard;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// The handlers the view model hooks to its pages, sections and items: page, selection and
    /// activation changes, item removal requests, size changes and the page placement of items.
    /// </summary>
    internal partial class WorksheetViewModel
    {
        #region Pages

        /// <summary>
        /// The grid covers all the pages and the worksheet height follows their count; an active
        /// page that was removed gives way to the last page.
        /// </summary>
        private void HandlePagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateWorksheetHeight();
            UpdateWorksheetGridSize();
            OnPropertyChanged(nameof(PageCount));
            if (ActivePage != null && !Pages.Contains(ActivePage) && Pages.Count > 0)
            {
                ActivePage = Pages.Last();
            }
        }

        private void SetupDefaultPageLayout()
        {
            // A change of page size recreates the pages; loading a worksheet suspends this while it
            // applies the saved layout (ApplyWorksheetData).
            PageLayout.WorksheetRecreateSuggested += RecreateDocumentAfterPageSizeChange;
            _worksheetGrid.GridCellSize = PageLayout.GridCellSize;
            UpdateWorksheetHeight();
            UpdateWorksheetGridSize();
        }

        private int GetPageIndex(double worksheetY) => _pageManager.GetPageIndex(worksheetY);

        /// <summary>
        /// The page that holds the item (its top) becomes the active page.
        /// </summary>
        private void SetActivePage(IWhiteboardItem item)
        {
            var page = item == null ? null : _pageManager.GetItemPage(item);
            if (page != null)
            {
                ActivePage = page;
            }
        }

        private void AddItemToAppropriatePage(IWhiteboardItem item)
        {
            _pageManager.AddItemToAppropriatePage(item);
        }

        #endregion

        #region Selection and activation

        private void HandleSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(SelectedItems));
            _model.InputOutputRegionManager?.HandleElementsListSelectedInParentContainer(GetIORegions<Valbeza.Controls.Core.IORegions.IIORegion>());
        }

        private void HandleActiveItemChanged(IWhiteboardItem oldItem, IWhiteboardItem newItem)
        {
            if (newItem != null)
            {
                SetActivePage(newItem);
            }
            OnPropertyChanged(nameof(ActiveItem));
        }

        private void HandleActiveDescendantChanged()
        {
            OnPropertyChanged(nameof(ActiveDescendant));
        }

        private void HandleSelectedDescendantsChanged()
        {
            OnPropertyChanged(nameof(SelectedDescendants));
            _model.InputOutputRegionManager?.HandleElementsListSelectedInParentContainer(GetIORegions<Valbeza.Controls.Core.IORegions.IIORegion>());
        }

        private void UpdateHasSelectionProperty()
        {
            HasSelection = SelectedDescendants.Any();
        }

        /// <summary>
        /// An item is in limbo while it reaches past the bottom of the body of the page its top is
        /// on, into the space between the content and the footer.
        /// </summary>
        private void UpdateIsInLimboProperty()
        {
            var item = ActiveItem;
            if (item == null || !WorksheetItems.Contains(item))
            {
                IsInLimbo = false;
                return;
            }
            var rect = GetItemRect(item);
            var pageBodyBottom = (GetPageIndex(rect.Top) + 1) * PageLayout.PageBodyHeight;
            IsInLimbo = rect.Bottom.IsGreaterThan(pageBodyBottom);
        }

        private void HandleItemGotFocus(IWhiteboardItem item)
        {
            if (WorksheetItems.Contains(item))
            {
                SetActivePage(item);
            }
        }

        /// <summary>
        /// A container asks for the part of the worksheet (the page part of a split item) that
        /// holds its child to be activated.
        /// </summary>
        private void HandleActivatePartContainingChildRequested(IWhiteboardItemContainer container, IWhiteboardItem child)
        {
            if (!(container is IWhiteboardItem topItem) || !WorksheetItems.Contains(topItem) || child == null)
            {
                return;
            }
            var childRect = ItemManager.TransformBoundsToAncestor(child, topItem, new Rect(ItemManager.GetRenderSize(child)));
            _pageManager.ActivateWorksheetItemPartForcingSplitIfNeeded(topItem, child, childRect);
        }

        private void HandleHeaderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(HeaderTop));
        }

        private void HandleFooterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(FooterTop));
        }

        #endregion

        #region Items

        /// <summary>
        /// Undoes an addition to the active section: the item leaves the section and the
        /// insertion point returns to where it was.
        /// </summary>
        private void RemoveActiveSectionItemAndRestoreInsertionPoint(IWhiteboardItem item, Point insertionPoint)
        {
            if (IsContentActive)
            {
                _model.RemoveItem(item);
            }
            else if (ActiveSection.WhiteboardItems.Contains(item))
            {
                ActiveSection.RemoveItem(item);
            }
            InsertionPoint = insertionPoint;
        }

        /// <summary>
        /// An item asks to be removed (for example an empty region left with Backspace): it is
        /// removed as an undoable step and the insertion point takes its place.
        /// </summary>
        private void RemoveItemAndSetInsertionPoint(IWhiteboardItem item, Direction direction)
        {
            if (!WorksheetItems.Contains(item))
            {
                return;
            }
            var location = GetWorksheetSectionItemLocation(item);
            new RemoveItemCommand(this, item, true).Execute();
            InsertionPoint = location;
        }

        /// <summary>
        /// Undoes what <see cref="HandleItemAddedWithoutNotification"/> hooked.
        /// </summary>
        private void HandleItemsRemoved(IEnumerable<IWhiteboardItem> items)
        {
            items.Each(HandleItemRemovedWithoutNotification);
            if (DebugTools.DevAssert(_disposeStatus == DisposeStatus.Alive).Passed)
            {
                FireChanged();
            }
        }

        private void HandleItemRemovedWithoutNotification(IWhiteboardItem item)
        {
            item.OnGotFocusEvent -= HandleItemGotFocus;
            item.RequestRemove -= RemoveItemAndSetInsertionPoint;

            if (item is IMathboardControl mathboardItem)
            {
                PageLayout.GridCellSizeChanged -= mathboardItem.GridCellSizeChangedHandler;
                mathboardItem.RequestMaximumSize -= RequestMaximumSizeHandler;
                mathboardItem.ChildTriggeredResize -= ChildTriggeredResizeHandler;
                mathboardItem.RequestActivatePartContainingChild -= HandleActivatePartContainingChildRequested;
            }

            if (_itemSizeChangedHandlerMap.TryGetValue(item, out var handlers))
            {
                handlers.Each(handler => ItemManager.UnhookSizeChanged(item, handler));
                _itemSizeChangedHandlerMap.Remove(item);
            }

            if (item is ICollapsibleAreaControl area)
            {
                area.CollapsedStateChanged -= HandleCollapsedStateChanged;
            }
            if (item is IProtectableControl protectable)
            {
                protectable.ProtectedStateChanged -= HandleProtectedStateChanged;
            }
            if (item is ICustomSplitItem customSplitItem)
            {
                customSplitItem.SplitItemIfNeeded -= HandleItemSplitRequest;
            }
            if (item is IResizeToFitWhiteboardItem resizeToFitItem)
            {
                resizeToFitItem.RequestResizeToFitOrClearRestriction -= HandleRequestResizeToFitOrClearRestriction;
            }

            _pageManager.RemoveItemFromAppropriatePage(item);
        }

        private void AddSizeChangedHandlerToItemMap(IWhiteboardItem item, WhiteboardItemSizeChangedEventHandler handler)
        {
            if (!_itemSizeChangedHandlerMap.TryGetValue(item, out var handlers))
            {
                handlers = new List<WhiteboardItemSizeChangedEventHandler>();
                _itemSizeChangedHandlerMap.Add(item, handlers);
            }
            handlers.Add(handler);
        }

        /// <summary>
        /// A resized item may now reach onto other pages: it is placed on its pages again.
        /// </summary>
        private void HandleItemSizeChanged(IWhiteboardItem item, Size oldSize, Size newSize)
        {
            if (!WorksheetItems.Contains(item))
            {
                return;
            }
            _pageManager.HandleItemSizeChanged(item, oldSize, newSize);
            if (ReferenceEquals(item, ActiveItem))
            {
                UpdateIsInLimboProperty();
            }
        }

        /// <summary>
        /// Collapsing or expanding an area changes what the area occupies on its pages.
        /// </summary>
        private void HandleCollapsedStateChanged(ICollapsibleAreaControl area)
        {
            UpdateGridRestrictedAreaForItem(area);
            FireChanged();
        }

        private void HandleProtectedStateChanged(IProtectableControl control)
        {
            FireChanged();
            CommandManager.InvalidateRequerySuggested();
        }

        private void HandleItemSplitRequest(ICustomSplitItem item)
        {
            if (item is IWhiteboardItem whiteboardItem && WorksheetItems.Contains(whiteboardItem))
            {
                PageManager.ExecuteOrScheduleSplitAttempt(whiteboardItem, null, false);
            }
        }

        /// <summary>
        /// An equation that can no longer be resized (its root changed) drops the size it was
        /// given and sizes to its content again.
        /// </summary>
        private void SetEqResizable(IEquationControl equation)
        {
            if (!equation.IsResizable && equation is FrameworkElement element)
            {
                element.ClearValue(FrameworkElement.WidthProperty);
                element.ClearValue(FrameworkElement.HeightProperty);
            }
        }

        #endregion

        #region Areas

        /// <summary>
        /// Takes the insertion point out of an area it can no longer be in (a collapsed area, or
        /// one that cannot be activated): below it, or above it for <see cref="Direction.Up"/>.
        /// With <paramref name="always"/> the point is moved even when it is not inside.
        /// </summary>
        private void NavigateOutsideMovingAreaDownIfNeeded(ICollapsibleAreaControl area, Direction direction, bool always)
        {
            var rect = GetItemRect(area);
            var point = InsertionPoint;
            if (!always && !(point.Y.IsGreaterThanOrEqual(rect.Top) && point.Y.IsLessThan(rect.Bottom)))
            {
                return;
            }
            InsertionPoint = direction == Direction.Up
                ? new Point(point.X, rect.Top - PageLayout.GridCellSize.Height)
                : new Point(point.X, rect.Bottom);
        }

        /// <summary>
        /// The nonprintable space indicator of each page follows the page body, whose content
        /// moved with the area's height.
        /// </summary>
        private void UpdateNonprintableSpaceIndicatorWhenAreaHeightChanged(ICollapsibleAreaControl area)
        {
            Pages.Each(UpdateNonprintableSpaceIndicator);
        }

        #endregion
    }
}
