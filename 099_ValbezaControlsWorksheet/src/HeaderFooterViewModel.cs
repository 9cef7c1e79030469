using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.Whiteboard;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// View model for a worksheet header or footer.
    /// </summary>
    internal class HeaderFooterViewModel : WhiteboardViewModel, IHeaderFooterViewModel
    {
        public static class PropertyNames
        {
            public const string Margin = "Margin";
        }

        private Thickness _margin;

        private Size _strictMinimumSize;

        /// <summary>
        /// Raised when the location of a page number control is set.
        /// </summary>
        public event Action<IPageNumberControl> PageNumberControlMoved = delegate { };

        /// <summary>
        /// Raised with true when a page number control becomes active, and with false when one stops being active.
        /// </summary>
        public event Action<bool> PageNumberControlActivated = delegate { };

        /// <summary>
        /// Requests leaving the header/footer in the given direction.
        /// </summary>
        public event Action<Direction, bool> NavigateOutOfHeaderFooter;

        /// <summary>
        /// Items shown identically on every page.
        /// </summary>
        public WhiteboardItemsCollection CommonItems { get; private set; }

        /// <summary>
        /// Page number items.
        /// </summary>
        public WhiteboardItemsCollection UniqueItems { get; private set; }

        /// <summary>
        /// Enlarges or shrinks the margins around the longest header/footer item.
        /// </summary>
        public Thickness Margin
        {
            get => _margin;
            set
            {
                _margin = value;
                OnPropertyChanged(PropertyNames.Margin);
            }
        }

        /// <summary>
        /// Preferred location when inserting a header/footer item.
        /// </summary>
        public override Point DefaultInsertionPoint
        {
            get
            {
                // Values represent grid coordinates, equivalent to cells A0.
                return new Point(0, 1);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="model">The model holding the whiteboard items.</param>
        /// <param name="handleUserInput">True if this instance is for screen; false if just for printing.</param>
        /// <param name="gridCellSize">The size of a grid cell. A null value implies the default value.</param>
        public HeaderFooterViewModel(IWhiteboardModel model, bool handleUserInput, Size? gridCellSize)
            : base(model, handleUserInput, gridCellSize)
        {
            Initialize();
        }

        /// <summary>
        /// Minimum size strictly requested by the owner.
        /// </summary>
        protected override Size StrictMinimumSize => _strictMinimumSize;

        /// <summary>
        /// Records the new width as the strict minimum and refits resizable items.
        /// </summary>
        protected override void SetContentWidth(double newWidth)
        {
            // The strict minimum is recorded before the base call, so StrictMinimumSize already
            // holds the new value when the base runs. Items are refit after the content size is in
            // place.
            _strictMinimumSize.Width = newWidth;
            base.SetContentWidth(newWidth);
            WhiteboardItems.OfType<IResizeToFitWhiteboardItem>().Each(whiteboardItem => ResizeItemToFit(whiteboardItem, false));
        }

        /// <summary>
        /// Records the new height as the strict minimum and refits resizable items.
        /// </summary>
        protected override void SetContentHeight(double newHeight)
        {
            _strictMinimumSize.Height = newHeight;
            base.SetContentHeight(newHeight);
            WhiteboardItems.OfType<IResizeToFitWhiteboardItem>().Each(whiteboardItem => ResizeItemToFit(whiteboardItem, false));
        }

        /// <summary>
        /// Rescales every item from the old cell size to grid units, then converts back with the
        /// current grid. Example: X = 40 with old width 20 gives 2 cells. The list is copied first
        /// because SetItemLocation runs while the loop is going.
        /// </summary>
        public void UpdateItemLocationsAfterGridSizeChanged(Size oldGridCellSize)
        {
            foreach (var item in WhiteboardItems.ToList())
            {
                var location = GetItemLocation(item);
                var newLocation = new Point(location.X / oldGridCellSize.Width,
                    location.Y / oldGridCellSize.Height);
                SetItemLocation(item, Grid.ConvertGridCoordinatesToDips(newLocation));
            }
        }

        /// <summary>
        /// Only handles the delete key to remove selected items. If no items were selected,
        /// the delete key silently has no effect.
        /// </summary>
        public bool WorksheetHandleDelete()
        {
            var returnValue = false;
            if (SelectedItems.Count() > 0)
            {
                DeleteSelectedItems();
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="model">The model holding the whiteboard items.</param>
        /// <param name="grid">An AlignmentGrid from another WhiteboardViewModel.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public HeaderFooterViewModel(IWhiteboardModel model, IAlignmentGrid grid) : base(model, grid)
        {
            Initialize();
        }

        /// <summary>
        /// Ensures necessary inits are performed. Ensures the other ctors behave identically.
        /// </summary>
        private void Initialize()
        {
            WhiteboardItems.ParentSupportsInputsOutputs = false;

            CommonItems = new WhiteboardItemsCollection();
            UniqueItems = new WhiteboardItemsCollection();

            // No size limit is set. Item placement is bounded by IsValidLocation and
            // ResizeItemToFit instead.
            MaximumSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

            CreateCommandBinding(EditingCommands.MoveDownByPage, param =>
                NavigateOutOfHeaderFooter(Direction.Down, true));

            CreateCommandBinding(EditingCommands.MoveUpByPage, param =>
                NavigateOutOfHeaderFooter(Direction.Up, true));
        }

        /// <summary>
        /// Add resizing functionality to ResizeToFit items.
        /// </summary>
        protected override void HandleItemAdded(IWhiteboardItem item)
        {
            base.HandleItemAdded(item);

            // Page number items and all other items are kept in separate collections. This split
            // must match HandleItemRemoved, since both use IsUniqueItem to decide.
            if (IsUniqueItem(item))
            {
                UniqueItems.Add(item);
            }
            else
            {
                CommonItems.Add(item);
            }

            // Resize-to-fit wiring is done only for on-screen instances. Print-only instances keep
            // their sizes as they are.
            if (HandleUserInput)
            {
                var resizeItem = item as IResizeToFitWhiteboardItem;
                if (resizeItem != null)
                {
                    // The size must be changed after the item's size has been set/determined.
                    ResizeItemToFit(resizeItem, false);
                    // This subscription is removed in HandleItemRemoved, which is what keeps a
                    // removed item from holding a reference to this view model.
                    resizeItem.RequestResizeToFitOrClearRestriction += HandleRequestResizeToFitOrClearRestriction;
                }
            }

            // When a user pastes an excel item in H/F, it enters edit mode and doesn't show icon mode.
            // (Something in the code that pastes the object forces it into edit mode.)
            // So force it to show itself as an icon (unless it is being dragged, in which case this is no-op).
            var viewModel = item as IExcelComponentControl;
            viewModel?.CollapseToIconicIfUnsetState(GetItemIsInPasting(item));

            // Delete bookmark tags for any H/F items; we don't know the page, and the main worksheet
            // already handles assigning bookmark tags for itself.
            (item as DependencyObject)?.ClearBookmarkTag();
        }

        /// <summary>
        /// Remove items from the side collections.
        /// </summary>
        /// <param name="item"></param>
        protected override void HandleItemRemoved(IWhiteboardItem item)
        {
            base.HandleItemRemoved(item);

            if (IsUniqueItem(item))
            {
                UniqueItems.Remove(item);
            }
            else
            {
                CommonItems.Remove(item);
            }

            var resizeItem = item as IResizeToFitWhiteboardItem;
            if (resizeItem != null)
            {
                resizeItem.RequestResizeToFitOrClearRestriction -= HandleRequestResizeToFitOrClearRestriction;
            }
        }

        /// <summary>
        /// Handle the resize request.
        /// </summary>
        private void HandleRequestResizeToFitOrClearRestriction(IResizeToFitWhiteboardItem element)
        {
            ResizeItemToFit(element, true);
        }

        /// <summary>
        /// Resize a ResizeToFit item. 
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="assertIsNotReady">Asserts when the item is not ready to be resized.</param>
        private void ResizeItemToFit(IResizeToFitWhiteboardItem item, bool assertIsNotReady)
        {
            // NotReady items are skipped. From the item's own resize request this is not expected
            // and asserts. From add, move or content resize it is a normal early case.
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
                var itemSize = WhiteboardItemMgr.GetSize(item);

                if (DebugTools.DevAssert(itemSize.Width.IsValid() && itemSize.Height.IsValid()).Failed)
                {
                    return;
                }

                var location = WhiteboardItemMgr.GetItemLocation(item);
                // A zero content size means layout has not run yet. Fitting now would shrink the
                // item to nothing, so it is skipped and redone when SetContentWidth or
                // SetContentHeight runs.
                if ((ContentWidth == 0) || (ContentHeight == 0)) // Not yet measured.
                {
                    return;
                }

                // Space runs from the item's location to the far content edge plus the right or
                // bottom margin, so an item may reach into the margin but not past it.
                var availableWidth = ContentWidth + Margin.Right - location.X;
                var availableHeight = ContentHeight + Margin.Bottom - location.Y;

                // Nothing is resized when the item starts at or past the available edge, since a
                // size of zero or less cannot be applied.
                if (availableWidth.IsLessThanOrEqual(0) || availableHeight.IsLessThanOrEqual(0))
                {
                    return;
                }

                // The fit keeps the item's aspect ratio. Example: with 200 x 50 available and a
                // 100 x 100 item, the ratios are 4 against 1, so the usable width drops to 50 x 1
                // = 50, and the item shrinks to 50 x 50.
                var newSize = itemSize;
                var availableRatio = availableWidth / availableHeight;
                var sizeRatio = newSize.Width / newSize.Height;

                if (availableRatio.IsGreaterThan(sizeRatio))
                {
                    availableWidth = availableHeight * sizeRatio;
                }
                else
                {
                    availableHeight = availableWidth / sizeRatio;
                }

                // Don't blow out the height vertically.
                if (newSize.Height.IsGreaterThan(availableHeight))
                {
                    newSize.Height = availableHeight;
                    newSize.Width = newSize.Height * sizeRatio;

                    availableWidth = Math.Min(availableWidth, newSize.Width);
                }

                // Don't blow out the width horizontally.
                if (newSize.Width.IsGreaterThan(availableWidth))
                {
                    newSize.Width = availableWidth;
                    newSize.Height = newSize.Width / sizeRatio;

                    availableHeight = Math.Min(availableHeight, newSize.Height);
                }

                // SetSize is called only when the size really changes, which avoids a size change
                // and any layout pass it would trigger.
                if (!newSize.Equals(itemSize))
                {
                    WhiteboardItemMgr.SetSize(item, newSize, DragMode.None);
                }

                // This is primarily for the width, which is zero for vertical page orientation.
                WhiteboardItemMgr.SetMaxSize(item, new Size(availableWidth, availableHeight));
            }
            else
            {
                WhiteboardItemMgr.ClearMaxSize(item);
            }
        }

        /// <summary>
        /// Accommodates keyboard based navigation in H/F.
        /// </summary>
        protected override void DirectionalMoveHandler(Direction direction)
        {
            base.DirectionalMoveHandler(direction, false);
        }

        /// <summary>
        /// Gets an item's grid location.
        /// </summary>
        public override Point GetItemLocation(IWhiteboardItem item)
        {
            // Items here must be placed only by grid location. A local worksheet left or top value
            // would mean the item is also positioned as a worksheet item.
            if (DebugTools.IsDebug)
            {
                if (item is DependencyObject dependencyObject)
                {
                    DebugTools.DevAssert(!dependencyObject.HasLocalValue(WorksheetControl.WorksheetLeftProperty) &&
                                         !dependencyObject.HasLocalValue(WorksheetControl.WorksheetTopProperty));
                }
            }

            // These are always cell coords.
            return base.GetItemLocation(item);
        }

        /// <summary>
        /// Sets an item's grid location.
        /// </summary>
        public override void SetItemLocation(IWhiteboardItem item, Point location)
        {
            if (DebugTools.IsDebug)
            {
                if (item is DependencyObject dependencyObject)
                {
                    DebugTools.DevAssert(!dependencyObject.HasLocalValue(WorksheetControl.WorksheetLeftProperty) &&
                                         !dependencyObject.HasLocalValue(WorksheetControl.WorksheetTopProperty));
                }
            }

            base.SetItemLocation(item, location);

            // Listeners are notified after the base has stored the new location, so they read the
            // updated position.
            var p = item as IPageNumberControl;
            if (p != null)
            {
                PageNumberControlMoved(p);
            }

            var resizeItem = item as IResizeToFitWhiteboardItem;
            if (resizeItem != null)
            {
                // Handle cases where the host modifies an item's location.
                ResizeItemToFit(resizeItem, false);
            }
        }

        /// <summary>
        /// Pastes a collection of items at a specific location.
        /// </summary>
        public override void Paste(IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation)
        {
            // Only one page number item may exist. If one is already present, the first pasted
            // PageNumberControl is dropped and any others are left in the paste.
            if (pasteItemsAtLocation.Keys.OfType<PageNumberControl>().Count() > 0 &&
                !UniqueItems.IsNullOrEmpty())
            {
                pasteItemsAtLocation.Remove(pasteItemsAtLocation.Keys.OfType<PageNumberControl>().First());
            }
            // Ignore anything that still does not fit in the visible region.
            if (pasteItemsAtLocation.IsNullOrEmpty() ||
                pasteItemsAtLocation.Any(keyValuePair => keyValuePair.Value.Y > ContentHeight))
                return;

            base.Paste(pasteItemsAtLocation);
        }

        /// <summary>
        /// Accommodates vertical keyboard navigation in H/F.
        /// </summary>
        protected override void HandleCarriageReturn()
        {
            var startLocation = GetNavigationStartLocation(Direction.Down);

            // Return at or below the bottom row of the grid leaves the header or footer area
            // downward. Otherwise the cursor moves down one step inside it.
            if (startLocation.Y >= Grid.GridArea.Height)
            {
                NavigateOutOfHeaderFooter(Direction.Down, false);
            }
            else
            {
                DirectionalMoveHandler(Direction.Down, false);
            }
        }

        protected override IEnumerable<IWhiteboardItem> GetItemsAccordingTabNavigateOrder(
            IEnumerable<IWhiteboardItem> itemsAccordingTabDirection, FocusNavigationDirection direction,
            IWhiteboardItem startItem)
        {
            // Tab starts after the current item only when a tab-navigable item follows it.
            // Otherwise the order restarts from the beginning, so tabbing wraps around.
            return startItem != null &&
                   itemsAccordingTabDirection.Skip(itemsAccordingTabDirection.IndexOf(startItem) + 1)
                       .Any(item => WhiteboardItemMgr.IsTabNavigatable(item))
                ? itemsAccordingTabDirection.Skip(itemsAccordingTabDirection.IndexOf(startItem) + 1)
                : itemsAccordingTabDirection;
        }

        /// <summary>
        /// Overrides the default behavior to provide for PageNumberControl notifications.
        /// </summary>
        public override IWhiteboardItem ActiveItem
        {
            get => base.ActiveItem;
            set
            {
                // The previous item is recorded only when the active item really changes. Setting
                // the same item again sends no deactivation.
                IPageNumberControl lastActiveItem = null;
                if (ActiveItem != value)
                {
                    lastActiveItem = ActiveItem as IPageNumberControl;
                }
                base.ActiveItem = value;

                void HandlePageNumberActivation(IWhiteboardItem active)
                {
                    if (active is IPageNumberControl)
                    {
                        PageNumberControlActivated(true);
                    }
                }

                // Deactivation takes priority. When one page number item hands off directly to
                // another, only false is raised and no true follows.
                if (lastActiveItem != null)
                {
                    PageNumberControlActivated(false);
                }
                else
                {
                    HandlePageNumberActivation(ActiveItem);
                }
            }
        }

        /// <summary>
        /// Determines if the specified item is a unique item.
        /// </summary>
        /// <returns>True if it is a unique item; false otherwise.</returns>
        private static bool IsUniqueItem(IWhiteboardItem item)
        {
            return item is IPageNumberControl;
        }

        public override bool IsValidLocation(IWhiteboardItem item, IDictionary<IWhiteboardItem, Point> newLocations,
            bool allowGrowthDownOrRight)
        {
            bool returnValue = true;

            var resizeItem = item as IResizeToFitWhiteboardItem;
            if (resizeItem != null && resizeItem.ResizeState == ResizeToFitState.Ready)
            {
                // This indexer throws if newLocations has no entry for the item, so callers must
                // include every Ready resize item they check.
                var location = newLocations[resizeItem];
                var itemSize = WhiteboardItemMgr.GetSize(resizeItem);
                if (DebugTools.DevAssert(itemSize.Width.IsValid() && itemSize.Height.IsValid()).Failed)
                {
                    return true;
                }

                // The item's size is subtracted from the available space, so the location is valid
                // only when the whole item still fits inside the content plus the margin.
                // Non-resizable items, and resizable items that are not Ready, are always valid.
                var availableWidth = ContentWidth + Margin.Right - itemSize.Width;
                var availableHeight = ContentHeight + Margin.Bottom - itemSize.Height;
                if (location.X.IsGreaterThan(availableWidth) || location.Y.IsGreaterThan(availableHeight))
                {
                    returnValue = false;
                }
            }

            return returnValue;
        }
    }
}
