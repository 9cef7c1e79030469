/*
 * Handles the worksheet's drag selection and insertion point placement. It rebuilds pages and page
 * breaks after a page size change and positions page-break visuals. It also computes how far a
 * whiteboard control may grow before it hits other items or the right margin, and pushes items
 * apart when a control or page-wide item changes height. All of this works on the shared
 * WorksheetItems, PageBreaks, PageLayout and the _worksheetGrid restricted and protected area
 * maps. Layout changes that must be undoable go through CommandBuffer.ExecuteAndAttach or through
 * commands run inside a CommandScope.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.CollapsibleArea;
using Valbeza.Controls.Text;
using Valbeza.Undo;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Valbeza.Controls.Worksheet
{
    internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
    {
        #region public methods

        /// <summary>
        /// Makes the worksheet content the active section.
        /// </summary>
        private void MakeContentActive()
        {
            // Does nothing when the content is already active. Otherwise the current section's
            // visual state is saved before it is cleared; reversing the two calls would save the
            // already cleared state.
            if (!IsContentActive)
            {
                // Hide all crosshairs and save their visual state
                ActiveSection.SaveVisualState();
                ActiveSection.ClearVisualState();

                ActiveSection = WorksheetContent;
            }
        }

        /// <summary>
        /// Start and end are in worksheet control coordinates. If any items fall in the rectangle
        /// they replace the selection. Otherwise the end point becomes the insertion point, but
        /// only when it lies on a page body. Its page-local Y is turned into a continuous worksheet
        /// Y by adding PageBodyHeight times the page index. For example, local Y 150 on the page at
        /// index 2 with a body height of 1000 gives 2150.
        /// </summary>
        public void SelectItemsInBounds(IWorksheetControl worksheet, Point start, Point end)
        {
            //select items in bounds
            var selectedItems = ItemsInRelativeBounds(new Rect(start, end), worksheet);
            if (selectedItems.Any())
            {
                // The old selection is cleared only when something new will be selected; an empty
                // drag keeps the current selection and only moves the insertion point.
                ClearSelection();
                try
                {
                    SelectItems(selectedItems);
                }
                catch (InvalidOperationException e)
                {
                    // An InvalidOperationException from SelectItems is reported through an
                    // assertion and not rethrown, so the selection stays cleared.
                    DebugTools.FailAssertion(e.StackTrace);
                }
            }
            else
            {
                // Only a hit on an IWorksheetPageBody sets the insertion point; points in headers,
                // footers or outside any page are ignored.
                var wpc = VisualHelper.FindPageSectionContainingPoint(end, worksheet);
                if (wpc is IWorksheetPageBody pageBody)
                {
                    var locationInPage = VisualHelper.TranslatePoint(end, worksheet, wpc);
                    var scope = VisualHelper.FindWorksheetPageAncestor(wpc);
                    InsertionPoint = new Point(locationInPage.X,
                        locationInPage.Y + (PageLayout.PageBodyHeight * Pages.IndexOf(scope)));
                }
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Drags that start outside a worksheet control return at once. The press position is
        /// converted to worksheet coordinates, and the dragger is given that start point. When the
        /// drag ends, the handler compares the end point with this captured start.
        /// </summary>
        private void HandleDragSelection(UIElement originalSource, Point position)
        {
            var worksheet = VisualHelper.FindWorksheetControlAncestor(originalSource);
            if (worksheet == null)
            {
                //the selection is not initiated on the worksheet, but on another container, but we are interested on drag selection on the worksheet
                return;
            }

            var pointInWorksheetCoordinates = VisualHelper.TranslatePoint(position, originalSource, worksheet);

            var dragger = ControlCreator.CreateSelectionDragger(worksheet, pointInWorksheetCoordinates);
            dragger.DragDone += endPoint =>
            {
                // Movements below the significant-distance threshold count as a click, so they
                // neither change the selection nor move the insertion point.
                if (!VisualHelper.IsSignificantDistance(pointInWorksheetCoordinates - endPoint))
                    return;
                SelectItemsInBounds(worksheet, pointInWorksheetCoordinates, endPoint);
            };
        }

        private void UpdateNonprintableSpaceIndicator(IWorksheetPage page)
        {
            page.UpdateNonPrintableSpaceIndicator(PageLayout.PageBodyWidth);
        }

        /// <summary>
        /// Keeps each page break after the same content when the page size changes. First it
        /// records the nearest item above each break. Then it collapses and removes every break,
        /// rebuilds all pages from the items, and reinserts a break one grid row below each
        /// recorded item. Finally it waits for loading and restores either the crosshair insertion
        /// point or the previously active item.
        /// </summary>
        private void RecreateDocumentAfterPageSizeChange()
        {
            DebugTools.LogData($"Worksheet.RecreateDocumentAfterPageSizeChange: Enter");
            var itemsBeforePagebreaks = new List<IWhiteboardItem>();
            // The query is deferred, so each FirstOrDefault below re-reads the current item
            // locations; at that point no item has moved yet.
            var sortedItems = WorksheetItems.OrderByDescending(item => WorksheetContent.GetItemLocation(item).Y);
            PageBreaks.Each(pagebreak =>
            {
                var pagebreakLocation = WorksheetContent.GetItemLocation(pagebreak);
                // Picks the nearest item above the break. Breaks at Y 500 with items at 100, 300
                // and 600 sort as 600, 300, 100, so 300 is taken. Null is added when no item lies
                // above the break.
                itemsBeforePagebreaks.Add(sortedItems.FirstOrDefault(item => WorksheetContent.GetItemLocation(item).Y < pagebreakLocation.Y));
            });
            // Copied with ToList because each call removes its break from PageBreaks while the
            // loop runs.
            PageBreaks.ToList().Each(RemovePageBreakForPageResize);
            // Bring-into-view is turned off for the active item so the rebuild does not scroll to
            // it; it is turned back on after activation below.
            IWhiteboardItem activeItem = null;
            if (ActiveItem != null)
            {
                activeItem = ActiveItem;
                ItemManager.SetIsBringToView(activeItem, false);
            }

            _pageManager.RemoveAllPages();
            // Every item is re-added to a page computed under the new PageLayout.
            WorksheetItems.Each(AddItemToAppropriatePage);
            UpdateFirstPageHeaderFooter();

            // Captured before the breaks are reinserted, so the crosshair position can be restored
            // after the rebuild.
            var oldInsertionPoint = WorksheetContent.InsertionPoint;
            // All breaks are inserted while one CommandScope over a CompoundCommand is open.
            using (new CommandScope(new CompoundCommand()))
            {
                itemsBeforePagebreaks.Each(item =>
                {
                    if (item == null)
                    {
                        // A null entry means no item was above the break, so it is reinserted at
                        // default(Point), which is (0, 0).
                        InsertPageBreak(default);
                        return;
                    }

                    var itemLocation = WorksheetContent.GetItemLocation(item);
                    // The break goes one whole grid row below the item's top. For example, an item
                    // at Y 300 with a cell height of 20.5 gives Y 320.
                    InsertPageBreak(new Point(itemLocation.X,
                        itemLocation.Y + Math.Floor(PageLayout.GridCellSize.Height)));
                });
            }

            // Waits for items to load before restoring the insertion point or activating an item.
            ItemManager.BlockUntilLoaded();

            if (WorksheetContent.IsCrosshairVisible)
            {
                if (WorksheetPageLayoutMode == PageLayoutMode.Continuous)
                {
                    // The insertion point is clamped to the page body width only in Continuous
                    // mode.
                    if (oldInsertionPoint.X > PageLayout.PageBodyWidth)
                    {
                        //when changing from Print to Continuous, the insertion point location may be outside of the new margin
                        oldInsertionPoint = new Point(PageLayout.PageBodyWidth, oldInsertionPoint.Y);
                    }
                }

                WorksheetContent.InsertionPoint = oldInsertionPoint;
                // Also moves the insertion point onto the page that contains it under the new
                // layout.
                SetInsertionPointOnAppropriatePage(WorksheetContent.InsertionPoint);
            }
            else if (activeItem != null)
            {
                // Activation is deferred until the item has loaded, and only then is
                // bring-into-view re-enabled.
                ItemManager.ExecuteOnLoad(activeItem, () =>
                {
                    activeItem.Activate(true);
                    ItemManager.SetIsBringToView(activeItem, true);
                });
            }
        }

        /// <summary>
        /// Runs the command with Execute directly, not through CommandBuffer.ExecuteAndAttach.
        /// </summary>
        private void InsertPageBreak(Point location)
        {
            var pageBreakCommand = new PageBreakCommand(this, location);
            pageBreakCommand.Execute();
        }

        /// <summary>
        /// Removes one break and closes the gap it leaves. Items from the break down to the next
        /// break below it move up so they start one grid row under the nearest item above the
        /// break, or at the top if there is none. For a break at 500, an item above at 300 and a
        /// cell height of 20, the distance is -180, so an item at 520 moves to 340. With no item
        /// above, the distance is -500 and 520 becomes 20.
        /// </summary>
        private void RemovePageBreakForPageResize(IWorksheetPageBreak pageBreak)
        {
            DebugTools.LogData($"Worksheet.RemovePageBreakForPageResize: Enter");
            var pagebreakLocation = WorksheetContent.GetItemLocation(pageBreak);
            var itemBeforePagebreak = WorksheetItems
                .OrderByDescending(item => WorksheetContent.GetItemLocation(item).Y)
                .FirstOrDefault(item => WorksheetContent.GetItemLocation(item).Y < pagebreakLocation.Y);
            var distance = itemBeforePagebreak == null
                ? new Vector(0, -pagebreakLocation.Y)
                : new Vector(0, WorksheetContent.GetItemLocation(itemBeforePagebreak).Y - pagebreakLocation.Y +
                                PageLayout.GridCellSize.Height);
            // The next break is the first one in PageBreaks order whose Y is below this break.
            var nextPagebreak = PageBreaks.FirstOrDefault(pb => WorksheetContent.GetItemLocation(pb).Y > pagebreakLocation.Y);
            // PositiveInfinity makes the range open-ended when no later break exists, so every
            // item below is moved.
            var nextPagebreakY = nextPagebreak == null ? new Point(0, double.PositiveInfinity) : WorksheetContent.GetItemLocation(nextPagebreak);
            foreach (var item in WorksheetItems.ToList())
            {
                var itemLocation = WorksheetContent.GetItemLocation(item);
                // The range is half-open: items at the break's Y move, and items at the next
                // break's Y do not.
                if (itemLocation.Y >= pagebreakLocation.Y && itemLocation.Y < nextPagebreakY.Y)
                    ItemManager.SetItemWorksheetLocation(item,
                        new Point(itemLocation.X + distance.X, itemLocation.Y + distance.Y));
            }

            PageBreaks.Remove(pageBreak);
        }

        /// <summary>
        /// Only Add actions position new break visuals. Any other action is expected to carry no
        /// new items, and an assertion reports it if it does.
        /// </summary>
        private void HandlePagebreaksChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                e.NewItems.OfType<IWorksheetPageBreak>().Each(SetPagebreakVisualOffset);
            }
            else
            {
                DebugTools.DevAssert(e.NewItems == null, $"Got new items on unsupported action: {e.Action}");
            }
        }

        /// <summary>
        /// Places the break visual in display coordinates. It is at the display start of its page,
        /// raised by half the hidden strip between display and page height, and by 2 for each
        /// earlier entry in PageBreaks. For example, DisplayHeight 1100, PageHeight 1000, page
        /// index 3 and list index 1 give 3300 - 50 - 2 = 3248.
        /// </summary>
        private void SetPagebreakVisualOffset(IWorksheetPageBreak pagebreak)
        {
            var pagebreakLocation = WorksheetContent.GetItemLocation(pagebreak);

            var pageIndex = GetPageIndex(pagebreakLocation.Y);
            var hiddenSpaceAtPageBorders = (PageLayout.DisplayHeight - PageLayout.PageHeight) / 2;
            pagebreak.VerticalPosition = PageLayout.DisplayHeight * pageIndex - hiddenSpaceAtPageBorders
                                         - 2 * PageBreaks.IndexOf(pagebreak);
        }

        /// <summary>
        /// Controls that are not IWhiteboardItem are ignored. Width is limited by the computed size
        /// limit, while height is left unbounded.
        /// </summary>
        private void RequestMaximumSizeHandler(IWhiteboardControl whiteboard)
        {
            var item = whiteboard as IWhiteboardItem;
            if (item == null) return;

            var limits = FindSizeLimit(item);
            whiteboard.UpdateSizeLimits(new Size(limits.Width, double.PositiveInfinity));

            // Controls that are not page-wide may not grow rightward once they already reach the
            // right margin in Continuous mode.
            if (whiteboard is not IPageWideSizable)
            {
                //reserve free page width so item cannot grow beyond this
                whiteboard.ForbidGrowingMovementRight = OverlapsRightMargin(item);
            }
        }

        /// <summary>
        /// Unlike RequestMaximumSizeHandler, this applies both the width and height limits and
        /// casts without a type check.
        /// </summary>
        private void UpdateSizeLimit(IWhiteboardControl whiteBoard)
        {
            var sizeLimit = FindSizeLimit((IWhiteboardItem)whiteBoard);
            whiteBoard.UpdateSizeLimits(new Size(sizeLimit.Width, sizeLimit.Height));
        }

        /// <summary>
        /// Items that already overlap this one and all paragraph controls are left out, so an
        /// existing overlap or text cannot reduce the limit to zero. The right margin counts only
        /// in Continuous mode and only while the item does not already reach it.
        /// </summary>
        private Size FindSizeLimit(IWhiteboardItem whiteboardItem)
        {
            var itemsToIgnore = GetOverlappingItems(whiteboardItem).ToList();
            WorksheetItems.Where(item => item is IParagraphControl)
                .Each(itemsToIgnore.Add);

            var considerMargin = WorksheetPageLayoutMode == PageLayoutMode.Continuous &&
                                 !OverlapsRightMargin(whiteboardItem);
            return FindSizeLimit(whiteboardItem, itemsToIgnore, considerMargin);
        }

        /// <summary>
        /// Returns the distance to the nearest blocking item below and to the right;
        /// PositiveInfinity in either dimension means unbounded. For an item at (100, 200) sized
        /// 50x40 and another at (120, 300) sized 30x20, the spans overlap horizontally, so the
        /// height limit is 100.
        /// </summary>
        private Size FindSizeLimit(IWhiteboardItem item, IEnumerable<IWhiteboardItem> itemsToIgnore, bool considerMargin)
        {
            var newWidth = double.PositiveInfinity;
            var newHeight = double.PositiveInfinity;
            var itemLocation = GetWorksheetSectionItemLocation(item);
            var renderSize = ItemManager.GetRenderSize(item);
            //go over all controls and find 'colliding' controls, depending on their direction, one gets the max width or height the item can occupy
            foreach (var otherItem in WorksheetItems)
            {
                if (item == otherItem || itemsToIgnore.Contains(otherItem)) continue;
                var worksheetSectionItemLocation = GetWorksheetSectionItemLocation(otherItem);
                // Other items are shifted by their VerticalAlignmentOffset, while this item's own
                // location is used without it.
                worksheetSectionItemLocation.Offset(0, otherItem.VerticalAlignmentOffset);
                var otherItemRenderSize = ItemManager.GetRenderSize(otherItem);
                if (otherItemRenderSize.Width + worksheetSectionItemLocation.X > itemLocation.X &&
                    worksheetSectionItemLocation.X < itemLocation.X + renderSize.Width &&
                    worksheetSectionItemLocation.Y + otherItemRenderSize.Height > itemLocation.Y)
                {
                    //otherItem is directly under our item
                    newHeight = Math.Min(newHeight, Math.Max(0, worksheetSectionItemLocation.Y - itemLocation.Y));
                }

                if (otherItemRenderSize.Height + worksheetSectionItemLocation.Y > itemLocation.Y &&
                    worksheetSectionItemLocation.Y < itemLocation.Y + renderSize.Height &&
                    worksheetSectionItemLocation.X + otherItemRenderSize.Width > itemLocation.X)
                {
                    //otherItem is directly on the right side of our item
                    newWidth = Math.Min(newWidth, worksheetSectionItemLocation.X - itemLocation.X);
                }

                // Exact equality catches an item that touches only at the bottom-right corner,
                // which neither span test above includes.
                if (itemLocation.X + renderSize.Width == worksheetSectionItemLocation.X &&
                    itemLocation.Y + renderSize.Height == worksheetSectionItemLocation.Y)
                {
                    //otherItem is to the corner of our item
                    newHeight = Math.Min(newHeight, Math.Max(0, worksheetSectionItemLocation.Y - itemLocation.Y));
                }
            }

            if (considerMargin)
            {
                // Caps the width at the page body's right edge. For example, PageBodyWidth 700
                // with X 600 allows a width of 100.
                newWidth = Math.Min(newWidth, PageLayout.PageBodyWidth - itemLocation.X);
            }

            return new Size(newWidth, newHeight);
        }

        /// <summary>
        /// Lazy query of items whose rectangles intersect this one, with a measurement tolerance.
        /// With the flag set, a page-wide item's width becomes infinite, so anything in its
        /// vertical band counts, including items in the non-printable area.
        /// </summary>
        private IEnumerable<IWhiteboardItem> GetOverlappingItems(IWhiteboardItem item,
            bool includingNonPrintableArea = false)
        {
            var itemRect = GetItemRect(item);
            if (includingNonPrintableArea && item is IPageWideSizable)
            {
                itemRect.Width = double.PositiveInfinity;
            }

            return WorksheetItems.Where(otherItem =>
                otherItem != item && itemRect.IntersectsWithAccountingForMeasurementError(GetItemRect(otherItem)));
        }

        /// <summary>
        /// Always false outside Continuous mode; an item that ends exactly at the body width counts
        /// as overlapping.
        /// </summary>
        private bool OverlapsRightMargin(IWhiteboardItem item)
        {
            var renderSize = ItemManager.GetRenderSize(item);
            var itemLocation = GetWorksheetSectionItemLocation(item);
            return WorksheetPageLayoutMode == PageLayoutMode.Continuous &&
                     renderSize.Width + itemLocation.X >= PageLayout.PageBodyWidth;
        }

        /// <summary>
        /// The resize itself is attached as an undoable command first, and page-wide items stop
        /// there. When the item got taller, it finds items whose top lay at or below the old bottom
        /// but above the new bottom within its horizontal span. Every item at or below the topmost
        /// of these is moved down by the largest overlap plus half a grid row.
        /// </summary>
        private void ChildTriggeredResizeHandler(IWhiteboardControl whiteboard, Size oldSize, Size newSize)
        {
            var item = whiteboard as IWhiteboardItem;
            if (item == null) return;

            CommandBuffer.ExecuteAndAttach(new WorksheetControlContent.ResizeItemCommandWithSizeEffects(WorksheetContent, item, oldSize, newSize));

            if (item is IPageWideSizable)
            {
                return;
            }

            #region determine vertical shift

            var verticalShift = 0d;
            IWhiteboardItem baselineRegion = null;

            var itemLocation = GetWorksheetSectionItemLocation(item);
            itemLocation.Offset(0, item.VerticalAlignmentOffset);
            var renderSize = newSize;

            // For example, an item at Y 100 growing from 50 to 80 over another at Y 160 gives 180
            // - 160 = 20; adding half of a 20 cell makes the move 30.
            if (newSize.Height > oldSize.Height)
            {
                // grow downwards => shift down
                foreach (var otherItem in WorksheetItems)
                {
                    if (item != otherItem)
                    {
                        var x = GetWorksheetSectionItemLocation(otherItem).X;
                        var y = GetWorksheetSectionItemLocation(otherItem).Y + otherItem.VerticalAlignmentOffset;
                        var otherItemRenderSize = ItemManager.GetRenderSize(otherItem);

                        // is directly under our item
                        if (otherItemRenderSize.Width + x > itemLocation.X &&
                            x < renderSize.Width + itemLocation.X &&
                            newSize.Height + itemLocation.Y > y &&
                            oldSize.Height + itemLocation.Y <= y)
                        {
                            verticalShift = Math.Max(verticalShift, newSize.Height + itemLocation.Y - y);
                            // A later covered item replaces baselineRegion only if it lies higher,
                            // so the baseline ends up as the topmost covered item.
                            if (baselineRegion != null &&
                                y >= GetWorksheetSectionItemLocation(baselineRegion).Y)
                            {
                                continue;
                            }

                            // baselineRegion is set to the highest covered item, so items at or
                            // below its top are moved.
                            baselineRegion = otherItem;
                        }
                    }
                }
            }

            // nothing below the object => no need to shift
            if (verticalShift > 0)
            {
                // The move takes all items whose section Y is at or below the baseline item's, not
                // only those in the grown item's horizontal span, and it excludes the item itself.
                verticalShift += PageLayout.GridCellSize.Height * 0.5; // small space between items for convenience

                // undo handling
                CommandBuffer.ExecuteAndAttach(new MoveItemsCommandWithSideEffects(this, new Vector(0, verticalShift),
                        WorksheetItems.Where(other => GetWorksheetSectionItemLocation(other).Y >=
                                                      GetWorksheetSectionItemLocation(baselineRegion).Y && other != item)
                            .ToList()));
            }

            #endregion
        }

        /// <summary>
        /// Updates the grid-restricted areas for the item, which will make sure that the item can only be moved when it aligns to the area it is moved too.
        /// CodeWrappingAreas and SolveBlocks are such areas.
        /// </summary>
        /// <param name="item"></param>
        private void UpdateGridRestrictedAreaForItem(IWhiteboardItem item)
        {
            // Only items still in the worksheet and of a grid-restriction type are handled.
            // Expanded areas that can be activated lose any restriction. Otherwise the span from
            // top, including the alignment offset, to bottom is stored. It goes in RestrictedAreas
            // for non-area items and collapsed areas, and in ProtectedAreas for areas that cannot
            // be activated, so a collapsed area that cannot be activated is stored in both. For
            // example, top 200, offset 5 and height 60 give (205, 265).
            if (!WorksheetItems.Contains(item))
            {
                return;
            }

            if (!_gridRestrictionTypes.Any(type => type.IsAssignableFrom(item.GetType())))
            {
                return;
            }

            var asCollapsibleArea = item as ICollapsibleAreaControl;
            if (asCollapsibleArea != null
                && !asCollapsibleArea.IsCollapsed
                && ItemManager.GetCanActivate(asCollapsibleArea))
            {
                RemoveGridRestrictedAreaForItem(asCollapsibleArea);
                return;
            }

            var verticalPositionTop = WorksheetContent.GetItemLocation(item).Y + item.VerticalAlignmentOffset;
            var verticalPositionBottom = verticalPositionTop + ItemManager.GetRenderSize(item).Height;
            var newGridRestrictedarea = new Pair<double, double>(verticalPositionTop, verticalPositionBottom);

            if (asCollapsibleArea == null || asCollapsibleArea.IsCollapsed)
            {
                // The entry is overwritten when the key exists and added otherwise.
                if (_worksheetGrid.RestrictedAreas.ContainsKey(item))
                {
                    _worksheetGrid.RestrictedAreas[item] = newGridRestrictedarea;
                }
                else
                {
                    _worksheetGrid.RestrictedAreas.Add(item, newGridRestrictedarea);
                }
            }

            if (asCollapsibleArea != null && !ItemManager.GetCanActivate(asCollapsibleArea))
            {
                if (_worksheetGrid.ProtectedAreas.ContainsKey(item))
                {
                    _worksheetGrid.ProtectedAreas[item] = newGridRestrictedarea;
                }
                else
                {
                    _worksheetGrid.ProtectedAreas.Add(item, newGridRestrictedarea);
                }
            }
        }

        /// <summary>
        /// Removes the grid restricted area for the item, which will make sure that the item can no longer be moved freely.
        /// </summary>
        /// <param name="item"></param>
        private void RemoveGridRestrictedAreaForItem(IWhiteboardItem item)
        {
            _worksheetGrid.RestrictedAreas.Remove(item);
            _worksheetGrid.ProtectedAreas.Remove(item);
        }

        /// <summary>
        /// Width-only changes return at once. A height change first attaches a command that
        /// refreshes the grid area now and, through its second delegate, via
        /// ItemManager.ExecuteInBackground. Unless the item is being pasted, the items below are
        /// then moved by whole grid rows: down with InsertSpace on growth, up with RemoveSpace on
        /// shrink. Areas then get navigation and indicator updates.
        /// </summary>
        private void HandlePageWideSizableHeightChanged(IWhiteboardItem item, Size oldSize, Size newSize)
        {
            if (newSize.Height.IsEqualTo(oldSize.Height))
                return;

            CommandBuffer.ExecuteAndAttach(
                new UndoableCommandWithSideEffects(nameof(UpdateGridRestrictedAreaForItem),
                    () =>
                    {
                        UpdateGridRestrictedAreaForItem(item);
                        return true;
                    },
                    () => ItemManager.ExecuteInBackground(() => { UpdateGridRestrictedAreaForItem(item); }, true)));

            if (ItemManager.GetItemIsInPasting(item))
                return;

            var isArea = item is ICollapsibleAreaControl;
            var itemLocation = WorksheetContent.GetItemLocation(item);
            var itemBottom = itemLocation.Y + item.VerticalAlignmentOffset + newSize.Height;
            var grew = newSize.Height > oldSize.Height;
            // True when a collapsible area that is not collapsed grew from exactly
            // CollapsedAreaHeight.
            var justCollapsed = grew && isArea &&
                                !(item as ICollapsibleAreaControl)!.IsCollapsed &&
                                oldSize.Height.IsEqualTo(CollapsibleAreaViewModel.CollapsedAreaHeight);

            // Candidates are items whose top is at or below this item's top. On ordinary growth
            // they are further limited to those the item now overlaps, with infinite width for
            // page-wide items.
            var overlappingItems = WorksheetItems.Where(other =>
                WorksheetContent.GetItemLocation(other).Y.IsGreaterThanOrEqual(itemLocation.Y) &&
                other != item);
            if (grew && !justCollapsed)
                overlappingItems = overlappingItems.Intersect(GetOverlappingItems(item, true));

            var firstUnderPageWideItem =
                overlappingItems.OrderBy(other => WorksheetContent.GetItemLocation(other).Y).FirstOrDefault();
            if (firstUnderPageWideItem != null)
            {
                var firstItemLocation = WorksheetContent.GetItemLocation(firstUnderPageWideItem);
                // Uses the smallest rectangle top among the candidates, which can differ from the
                // topmost candidate's location.
                var firstItemTop = overlappingItems.Min(i => GetItemRect(i).Top);

                // On growth the shift is the overlap depth, itemBottom - firstItemTop; otherwise
                // it is the height change, which is negative on shrink. It is then snapped to the
                // grid while ignoring restricted areas.
                var relativeShift = grew && !justCollapsed ? itemBottom - firstItemTop : newSize.Height - oldSize.Height;
                relativeShift = _worksheetGrid.GetNearestInsertionPointIgnoringRestrictedAreas(new Point(
                    firstItemLocation.X, firstItemLocation.Y + relativeShift)).Y - firstItemLocation.Y;

                // just in case we snapped in a wrong direction
                var shift = relativeShift + firstItemTop - itemBottom;
                // Makes sure the candidates land strictly below the item's bottom. With a cell
                // height of 20, relativeShift 20, firstItemTop 400 and itemBottom 420, shift is 0,
                // so one row is added, giving 40 and a shift of 20.
                while (shift.IsLessThanOrEqual(0))
                {
                    relativeShift += PageLayout.GridCellSize.Height;
                    shift = relativeShift + firstItemTop - itemBottom;
                }

                // If a page-wide item would sit less than a row below, one more row is added.
                if (grew && firstUnderPageWideItem is IPageWideSizable)
                {
                    if (shift.IsLessThan(PageLayout.GridCellSize.Height))
                    {
                        // additional separation from page-wide text to treat texts as separated paragraphs
                        relativeShift += PageLayout.GridCellSize.Height;
                    }
                }

                // A shrink whose snapped shift is not negative moves nothing.
                if (!grew && relativeShift.IsGreaterThanOrEqual(0)) // may happen upon creation
                    return;

                // For an unloaded area starting at the insertion point's Y, the shift is at least
                // the height change.
                var isInVisual = !ItemManager.IsItemLoaded(item);
                if (isArea && isInVisual)
                {
                    if (itemLocation.Y.IsEqualTo(InsertionPoint.Y))
                    {
                        relativeShift =
                            Math.Max(relativeShift, newSize.Height - oldSize.Height + itemLocation.Y - InsertionPoint.Y);
                    }
                }

                // On shrink relativeShift is negative here, so negating the row count gives the
                // positive amount RemoveSpace expects with Direction.Up.
                var shiftInRows = (relativeShift / PageLayout.GridCellSize.Height).IntCeiling();
                if (!grew)
                    shiftInRows = -shiftInRows;

                // The reference point is the item's old bottom, so space is added or removed below
                // its previous extent.
                var shiftPoint = WorksheetContent.GetItemLocation(item) +
                                 new Vector(0, item.VerticalAlignmentOffset + oldSize.Height);

                WorksheetCommand command;
                if (grew)
                    command = new InsertSpaceCommandWithSideEffects(this, shiftInRows, false,
                        new InsertSpaceCommand.CreationInfo
                        {
                            ReferencePoint = shiftPoint,
                            IgnoreIfEncounteredPageBreakBeforeItem = false
                        });
                else
                    command = new RemoveSpaceCommandWithSideEffects(this, shiftInRows, Direction.Up, shiftPoint);

                // shift all items below if there are any
                if (isArea && !isInVisual)
                {
                    // For loaded areas the command runs via Do and is not attached to
                    // CommandBuffer.
                    command.Do();
                }
                else
                {
                    CommandBuffer.ExecuteAndAttach(
                        command);
                }
            }

            // Unselected areas that are collapsed or cannot be activated are navigated out of:
            // downward if they can be activated, otherwise upward. Every area then updates its
            // non-printable space indicator.
            if (isArea)
            {
                var area = item as ICollapsibleAreaControl;
                if (!SelectedItems.Contains(area))
                    if (area!.IsCollapsed || !ItemManager.GetCanActivate(area))
                        NavigateOutsideMovingAreaDownIfNeeded(area,
                            ItemManager.GetCanActivate(area) ? Direction.Down : Direction.Up, false);

                UpdateNonprintableSpaceIndicatorWhenAreaHeightChanged(area);
            }
        }

        /// <summary>
        /// Forwards every size change; width-only changes end at the height check inside.
        /// </summary>
        private void HandlePageWideSizableSizeChanged(IWhiteboardItem item, Size oldSize, Size newSize)
        {
            HandlePageWideSizableHeightChanged(item, oldSize, newSize);
        }


        #endregion

    }
}
