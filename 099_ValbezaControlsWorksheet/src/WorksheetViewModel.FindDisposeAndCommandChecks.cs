using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Core.Serialization;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using Valbeza.Controls.Text;
using System;
using Valbeza.Wpf;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Plots;
using Valbeza.Controls.CollapsibleArea;
using System.Windows.Documents;
using System.Windows.Input;

namespace Valbeza.Controls.Worksheet
{
    internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
    {
        #region Methods
        /// <summary>
        /// Get the index of the page containing the specified item.
        /// </summary>
        /// <param name="item">Item to find</param>
        public int GetItemWorksheetPageIndex(IWhiteboardItem item)
        {
            return _pageManager.GetPageIndex(item);
        }

        /// <summary>
        /// Find a student-editable control that contains the first occurrence of text.
        /// </summary>
        /// <param name="text">Text to find</param>
        /// <param name="startFromCaret">Start searching at the specified caret position if true</param>
        /// <param name="direction">Direction of the search relative to the insertion point or caret position</param>
        /// <param name="options">Options for performing the search</param>
        /// <param name="subscriptPositions">Subscript positions relative to a student-editable control 
        /// that contains the found text, or null if
        /// the student-editable control that contains the found text is not specified or if no match found</param>
        /// <returns>True if found a first occurrence of the text; false otherwise</returns>
        public bool FindOnce(string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            IEnumerable<IFindRestrictor> findRestrictors;

            if (IsContentActive == false)
            {
                // Call the IFindRestrictor.FindOnce interface for Header/Footer
                IHeaderFooterControl firstRestrictor, lastRestrictor;
                // The first-page header and footer are searched only when they are enabled and
                // page 1 is active. Every other page uses the shared header and footer.
                if (IsFirstPageHeaderFooterDifferent && ActivePage?.PageNumber == 1)
                {
                    firstRestrictor = FirstPageHeader;
                    lastRestrictor = FirstPageFooter;
                }
                else
                {
                    firstRestrictor = Header;
                    lastRestrictor = Footer;
                }
                var header = HeaderFooterSearchRestrictor.CreateFindRestrictor(firstRestrictor);
                var footer = HeaderFooterSearchRestrictor.CreateFindRestrictor(lastRestrictor);
                // If neither restrictor can search, the header/footer search reports no match.
                // If only one can, only that one is searched.
                if (header.CanSearch == false && footer.CanSearch == false)
                {
                    // Not found
                    return false;
                }

                if (startFromCaret)
                {
                    // When the caret is already in the footer, a forward search cannot continue
                    // into the header without wrapping, so only the footer is searched. A backward
                    // search from the header is handled the same way.
                    if (direction == LogicalDirection.Forward && IsFooterActive)
                    {
                        return footer.FindOnce(text, startFromCaret, direction, options, subscriptPositions);
                    }
                    else if (direction == LogicalDirection.Backward && IsHeaderActive)
                    {
                        return header.FindOnce(text, startFromCaret, direction, options, subscriptPositions);
                    }
                }

                // Forward searches go header then footer, and backward searches go footer then
                // header. The second search always starts at its boundary, never at a caret.
                var firstSearch = direction == LogicalDirection.Forward ? header : footer;
                var nextSearch = (firstSearch == header) ? footer : header;
                return firstSearch.FindOnce(text, startFromCaret, direction, options, subscriptPositions) ||
                    nextSearch.FindOnce(text, false, direction, options, subscriptPositions);
            }

            if (LogicalDirection.Forward == direction)
            {
                // With no active item, the search starts at the first item to the right of the
                // insertion point. A false startFromCaret passes null, so the whole worksheet is
                // searched from the top.
                var startItem = startFromCaret ? (ActiveItem ?? _model.FirstItemInDirection(WorksheetItems, Direction.Right, InsertionPoint)) : null;
                findRestrictors = GetSearchableRegions(startItem, null);
            }
            else
            {
                var endItem = startFromCaret ? (ActiveItem ?? _model.FirstItemInDirection(WorksheetItems, Direction.Left, InsertionPoint)) : null;
                // The regions up to the end item come back in document order and are reversed so
                // the backward search visits the nearest region first.
                findRestrictors = GetSearchableRegions(null, endItem).Reverse();
            }

            // Starting from the caret only applies when the first region searched is the active
            // item. Otherwise that region is searched from its start or end, so a match before the
            // caret in a non-active region is not skipped.
            startFromCaret = startFromCaret && findRestrictors.IsNotEmpty() && findRestrictors.First().SearchableRegion == ActiveItem;

            foreach (var findRestrictor in findRestrictors)
            {
                if (findRestrictor.FindOnce(text, startFromCaret, direction, options, subscriptPositions))
                {
                    // Found a match
                    return true;
                }

                // Search continues after found match caret position - don't search start caret position in next search
                startFromCaret = false;
            }

            // Not found
            return false;
        }

        /// <summary>
        /// Get the position at which to insert new descendant whiteboard items
        /// </summary>
        /// <returns>Position in window coordinates</returns>
        public Point GetDescendantInsertionPoint()
        {
            // While items are selected, the default Point (0,0) is returned instead of a location.
            if (SelectedItems.Any())
            {
                return new Point();
            }

            var activeContainer = ActiveItem as IWhiteboardControl;

            if (activeContainer != null)
            {
                // Container items may impact the insertion point directly (for controls that
                // are templated but not content, e.g. ParagraphControl), or indirectly
                // (for controls that extend WhiteboardControl, e.g. CollapsibleAreaControl)
                var containerCaret = activeContainer.GetDescendantInsertionPoint();
                
                var itemCaret = ItemManager.GetItemWorksheetLocation(ActiveItem);
                // The container's caret is relative to the container, so the container's worksheet
                // location is added to it. Example: a container at (100,200) with a caret at
                // (10,20) gives (110,220).
                return new Point(itemCaret.X + containerCaret.X, itemCaret.Y + containerCaret.Y);
            }

            if (ActiveItem != null)
            {
                return ItemManager.GetItemWorksheetLocation(ActiveItem);
            }

            return InsertionPoint;
        }

        /// <summary>
        /// Moves the scroll position to an amount relative to the height of the current page.
        /// </summary>
        public void PageDown()
        {
            MoveByPage(Direction.Down);
        }

        /// <summary>
        /// Moves the scroll position to an amount relative to the height of the current page.
        /// </summary>
        public void PageUp()
        {
            MoveByPage(Direction.Up);
        }

        /// <summary>
        /// Toggles the selected regions between inputs (regions IsInput is true)
        /// and non-inputs (regions IsInput is false).
        /// </summary>
        public void ToggleInputRegions()
        {
            _model.InputOutputRegionManager.ToggleInputRegions(GetInputRegions());
        }

        /// <summary>
        /// Toggles the selected regions between outputs (regions IsOutput is true)
        /// and non-outputs (regions IsOutput is false).
        /// </summary>
        public void ToggleOutputRegions()
        {
            _model.InputOutputRegionManager.ToggleOutputRegions(GetOutputRegions());
        }

        public bool CanToggleRegionsAsInput()
        {
            if (!CanToggleIORegions<IInputRegion>())
            {
                return false;
            }

            var ioRegions = GetInputRegions();

            // An empty selection of input regions disables the toggle before the manager is asked.
            if (ioRegions.Count() == 0)
            {
                return false;
            }

            return _model.InputOutputRegionManager.CanToggleRegionsAsInput(ioRegions);
        }

        public bool CanToggleRegionsAsOutput()
        {
            if (!CanToggleIORegions<IOutputRegion>())
            {
                return false;
            }

            var ioRegions = GetOutputRegions();

            // An empty selection of output regions disables the toggle before the manager is
            // asked.
            if (ioRegions.Count() == 0)
            {
                return false;
            }

            return _model.InputOutputRegionManager.CanToggleRegionsAsOutput(ioRegions);
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        ///  Called when this is disposed.
        /// </summary>
        /// <remarks>
        ///  Only managed resources need to be cleaned up here.
        ///  The overriding method may ignore Dispose calls after the first.
        /// </remarks>
        protected override void OnDispose()
        {
            // A second Dispose call returns early, so each owned object is disposed at most once.
            // The finally block marks the view model Disposed even if one of the disposals throws.
            if (_disposeStatus == DisposeStatus.Disposed)
                return;

            _disposeStatus = DisposeStatus.Disposing;

            try
            {
                // Calculation is switched off before the model and items are disposed, so no
                // calculation runs against objects that are being torn down.
                IsCalculationsEnabled = false;

                _model.Dispose();
                // Conversion annotations are cleared on top-level items and on the direct children
                // of whiteboard controls. Deeper nesting is not visited here.
                WorksheetItems.OfType<UIElement>().Where(MC14ConversionAnnotation.HasConversionAnnotations)
                    .Each(MC14ConversionAnnotation.ClearConversionAnnotations);
                WorksheetItems.OfType<IWhiteboardControl>()
                    .SelectMany(wb => wb.WhiteboardItems.Cast<UIElement>().Where(MC14ConversionAnnotation.HasConversionAnnotations))
                    .Each(MC14ConversionAnnotation.ClearConversionAnnotations);
                WorksheetContent.Dispose();
                _pageManager.Dispose();
                Header.Dispose();
                Footer.Dispose();
                FirstPageHeader.Dispose();
                FirstPageFooter.Dispose();
                // Though the results manager is a singleton and the page model is disposed,
                // clear results to reset if a new worksheet model is initialized later
                ResultManager.Instance.Clear();
                _worksheetGrid.Dispose();
            }
            finally
            {
                _disposeStatus = DisposeStatus.Disposed;
            }
        }
        #endregion

        #region Commands
        #region Delete
        private bool CanToggleHideFromCalculationContext()
        {
            return HideFromCalculationButtonEnabled;
        }

        private bool CanDeleteSelectedItems()
        {
            return !SelectedItems.IsNullOrEmpty();
        }

        private bool DeleteSelectedItems()
        {
            // The selection is copied before HandleDelete runs, because the delete changes
            // SelectedItems and the page-wide handling needs the items that were removed.
            var deletedItems = new List<IWhiteboardItem>(SelectedItems);
            var result = ActiveSection.HandleDelete();

            if (result)
            {
                HandlePageWideSizableDeletion(deletedItems);
            }

            return result;
        }

        private bool CanDeleteActiveOrSelectedItems()
        {
            return !ActiveOrSelectedItems.IsNullOrEmpty();
        }

        private bool CanTogglePageLayout(object param)
        {
            // An explicit layout other than None can always be applied, whatever is active.
            if (param is PageLayoutMode &&
                (PageLayoutMode)param != PageLayoutMode.None)
            {
                return true;
            }

            if (ActiveItem != null)
            {
                if (ActiveItem is IParagraphControl)
                {
                    return true;
                }

                var item = ActiveItem;
                var width = PageLayout.PageBodyWidth + PageLayout.PageMargin.Right;
                double x = GetWorksheetSectionItemLocation(item).X;

                // Inside a collapsible area, the test uses the area's active child and its
                // location within the area. With no active child, the toggle is always allowed.
                if (ActiveItem is ICollapsibleAreaControl collapsibleArea)
                {
                    // Check if the specific item inside the CollapsibleArea is changing
                    if (collapsibleArea.ActiveItem == null)
                    {
                        return true;
                    }
                    item = collapsibleArea.ActiveItem;
                    x = collapsibleArea.GetItemLocation(item).X;
                }

                // Toggling is allowed only when the item lies wholly right of the
                // body-plus-right-margin edge or wholly left of it. Example: with a body width of
                // 600 and a right margin of 50 the edge is 650, so an item at x=620 that is 100
                // wide straddles it and toggling is refused.
                return x.IsGreaterThan(width) || (x + ItemManager.GetDesiredSize(item).Width).IsLessThan(width);
            }

            return true;
        }

        private void DeleteActiveOrSelectedItems()
        {
            // Deleting the active item takes precedence. The selection is deleted only when there
            // is no deletable active item.
            if (CanDeleteActiveItem())
            {
                DeleteActiveItem();
            }
            else if (CanDeleteSelectedItems())
            {
                DeleteSelectedItems();
            }
        }
        #endregion

        #region CreateControl
        private bool CanCreateInputControlOfType<T>(InputControlTypes? inputControlTypes)
        {
            // Every type but BatchRange is refused while a container other than the worksheet
            // content or a collapsible area is addable, or the active section is a header or
            // footer (where CanCreateInputControl keeps scriptable controls out too). BatchRange
            // is limited only by CanCreateControlOfType.
            if (inputControlTypes != InputControlTypes.BatchRange &&
                (GetAddableContainerControl(true) != null
                || ActiveSection is HeaderFooterControl))       // BatchRanges can be created anywhere
            {
                return false;
            }

            return CanCreateControlOfType<T>();
        }

        private bool CanCreateControlOfType<T>(IWhiteboardItemContainer containerControl = null)
        {
            if (containerControl == null)
            {
                containerControl = GetAddableContainerControl();
            }

            if (containerControl == null ||
                ForbidsCreatingControls(containerControl))
            {
                return false;
            }

            return CanCreateControlOfType(containerControl.GetType(), typeof(T));
        }

        /// <summary>
        /// Check if the active Whiteboard item allows new controls to be added on it
        /// </summary>
        /// <param name="containerControl">Container whiteboard control to check</param>
        /// <returns>TRUE if not allowed, FALSE otherwise</returns>
        private bool ForbidsCreatingControls(IWhiteboardItemContainer containerControl)
        {
            return containerControl is IWhiteboardControl whiteboardControl && !whiteboardControl.CanAddItems;
        }

        /// <summary>
        /// Get the container control to which new controls should be added
        /// </summary>
        /// <param name="isExcludeWorksheetControlContent">Indicate whether it should exclude found
        /// WorksheetControlContent as returned container control to solve controls can not add
        /// issue</param>
        /// <returns>Container control to add new controls to</returns>
        private IWhiteboardItemContainer GetAddableContainerControl(bool isExcludeWorksheetControlContent = false)
        {
            // With nothing active or selected, new controls go into the active section itself. The
            // exception is when a paragraph spans the insertion line in the content, which returns
            // null.
            if (ActiveItem == null && SelectedItems.Count() == 0)
            {
                // Make sure paragraph content is not on the insertion line
                if (IsContentActive && OverlapsVerticallyWithRegionOfType<IParagraphControl>(InsertionPoint))
                {
                    return null;
                }
                
                // Make sure not to return WorksheetControlContent instance
                if (isExcludeWorksheetControlContent &&
                    ActiveSection is WorksheetControlContent)
                {
                    return null;
                }
                return ActiveSection;
            }

            // When something is active or selected, only an active descendant that is a container
            // can receive new controls, and only if it accepts items.
            if (!(ActiveDescendant is IWhiteboardItemContainer container))
            {
                return null;
            }

            // Callers that exclude the worksheet content also get null for a collapsible area.
            // This keeps plot creation out of both.
            if (isExcludeWorksheetControlContent && container is CollapsibleAreaControl)
            {
                return null;
            }
            
            return container.CanAddItems ? container : null;
        }

        private static bool CanCreateControlOfType(Type containerType, Type controlType)
        {
            // Controlled by RichTextControl
            if (typeof(IRichTextWithEmbeddedItem).IsAssignableFrom(containerType))
            {
                return typeof(IWhiteboardItemInText).IsAssignableFrom(controlType);
            }

            // Check whiteboard exclusion map
            return !_whiteboardExclusionMap.Any(pair =>
                pair.Key.IsAssignableFrom(containerType) &&
                pair.Value.Any(type => type.IsAssignableFrom(controlType)));
        }

        private static bool CanCreateInputControl(Type containerType, IWhiteboardItem control)
        {
            // Scriptable equation controls can only be added to the worksheet content or collapsible areas
            if (control is EquationControl equation &&
                equation.IsScriptableControl &&
                containerType != typeof(WorksheetControlContent) &&
                containerType != typeof(CollapsibleAreaControl))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true if the specified type can be created in the container control.
        /// </summary>
        /// <typeparam name="T">Type of control</typeparam>
        /// <returns>True if creation is allowed, false otherwise</returns>
        private bool CanCreateFileSpecificRegion<T>()
        {
            if (!CanCreateControlOfType<T>())
            {
                return false;
            }

            // A file-specific region is allowed at most once per active section. The check looks
            // only at that section's direct items.
            if (ActiveSection.WhiteboardItems.Any(item => item is T))
            {
                return false;
            }

            return true;
        }

        private bool CanCreateSavedDateControl()
        {
            // An existing saved-date control that is active or selected keeps the command enabled,
            // so it can still be acted on even though a second one cannot be created.
            if (ActiveItem is ISavedDateControl)
            {
                return true;
            }

            if (SelectedItems.Any(item => item is ISavedDateControl))
            {
                return true;
            }

            return CanCreateFileSpecificRegion<ISavedDateControl>();
        }

        private bool CanCreatePageNumberControl()
        {
            if (ActiveItem is IPageNumberControl)
            {
                return true;
            }

            if (SelectedItems.Any(item => item is IPageNumberControl))
            {
                return true;
            }

            if (!CanCreateControlOfType<IPageNumberControl>())
            {
                return false;
            }

            // only one page number allowed per container
            if (ActiveSection.WhiteboardItems.Any(item => item is IPageNumberControl))
            {
                return false;
            }

            return true;
        }

        private bool CanRemoveRegionOfType<T>()
        {
            return ActiveSection.WhiteboardItems.Any(item => item is T);
        }

        private bool CanCreateParagraphControl()
        {
            if (!CanCreateControlOfType<IParagraphControl>())
            {
                return false;
            }

            // Determine if a possible insertion point is off the page body for the wider PageLayout right side page margin
            if (ActiveItem is IWhiteboardControl wbControl)
            {
                // Inside a whiteboard control its own insertion point is compared. A paragraph is
                // refused when the point sits in the right margin beyond the body width.
                return wbControl.InsertionPoint.X <= PageLayout.PageBodyWidth;
            }
            else
            {
                return InsertionPoint.X <= PageLayout.PageBodyWidth;
            }
        }

        private void InitializePlotControl(IPlotControl control, string xSExpression, string ySExpression)
        {
            control.AddEquations(new XyEquation(xSExpression, ySExpression));

            // Size the control to half the available page width
            control.Width = PageLayout.PageBodyWidth / 2;
            control.Height = control.Width;
        }

        private void InitializeXYZPlotControl(IPlotControl<XyzEquation> control, string xSExpression, string ySExpression, string zSExpression)
        {
            // A null z expression leaves the plot with no equation, rather than adding one with a
            // missing axis.
            if (zSExpression != null)
            {
                control.AddEquations(new XyzEquation(xSExpression, ySExpression, zSExpression));
            }
        }

        private IPlotControl CreateXYPlotControl(XyEquation xyEquation)
        {
            return xyEquation == null
                ? CreateXYPlotControl()
                : CreateXYPlotControl(xyEquation.XsExpression, xyEquation.YsExpression);
        }

        private IPlotControl CreatePolarPlotControl(XyEquation xyEquation)
        {
            return xyEquation == null
                ? CreatePolarPlotControl()
                : CreatePolarPlotControl(xyEquation.XsExpression, xyEquation.YsExpression);
        }

        private IPlotControl<XyzEquation> CreateContourPlotControl(XyzEquation xyzEquation)
        {
            return xyzEquation == null
                ? CreateContourPlotControl()
                : CreateContourPlotControl(xyzEquation.XsExpression, xyzEquation.YsExpression, xyzEquation.ZsExpression);
        }

        private IPlotControl<XyzEquation> Create3DPlotControl(XyzEquation xyzEquation)
        {
            return xyzEquation == null
                ? Create3DPlotControl()
                : Create3DPlotControl(xyzEquation.XsExpression, xyzEquation.YsExpression, xyzEquation.ZsExpression);
        }

        private bool OverlapsVerticallyWithRegionOfType<T>(Point point) where T:IWhiteboardItem
        {
            return WorksheetItems.OfType<T>().Any(item =>
                {
                    var itemRect = GetItemRect(item);
                    // The edges are inclusive, so a point lying exactly on an item's top or bottom
                    // edge counts as overlapping.
                    return itemRect.Top <= point.Y && itemRect.Bottom >= point.Y;
                });
        }
        #endregion
        #endregion
        
        private Rect GetItemRect(IWhiteboardItem item)
        {
            return ItemManager.GetItemRect(item);
        }

        private bool ItemsOverlapped(IEnumerable<IWhiteboardItem> items)
        {
            return ItemManager.ItemsOverlapped(items);
        }

        #region Copy Command
        private bool CanCopySelection()
        {
            return SelectedItems.Count() > 0;
        }

        private void CopySelection()
        {
            if (!CanCopySelection())
            { return; }

            try
            {
                // The wait cursor is always reset in finally, even if copying throws.
                Mouse.OverrideCursor = Cursors.Wait;
                ActiveSection.CopySelection();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        #region Cut Command
        private bool CanCutSelection()
        {
            return SelectedItems.Count() > 0;
}

        private void CutSelection()
        {
            if (!CanCutSelection())
            { return; }

            try
            {
                // The list is taken before CutSelection for the same reason: the cut empties the
                // selection that HandlePageWideSizableDeletion needs.
                var deletedItems = new List<IWhiteboardItem>(SelectedItems);
                Mouse.OverrideCursor = Cursors.Wait;

                ActiveSection.CutSelection();
                HandlePageWideSizableDeletion(deletedItems);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        #region Paste item command
        private bool CanPaste()
        {
            // The paste math format is applied only for the length of this check and is restored
            // when the using block ends.
            using (MathFormatForPaste.SetDefault())
            {
                if (ActiveSection.ActiveDescendant is IRichTextWithEmbeddedItem richTextContainer)
                {
                    return _pasteHandler.ClipboardContainsSingleEmbeddableItemForText &&
                        richTextContainer.CanAddItems;
                }

                // With items active or selected, paste is allowed only when the active descendant
                // is a whiteboard control that can take the pasted items.
                if (!ActiveOrSelectedItems.IsNullOrEmpty() &&
                    !(ActiveSection.ActiveDescendant is IWhiteboardControl))
                {
                    return false;
                }

                if (!_pasteHandler.ClipboardContainsRecognizedFormat)
                { return false; }

                // When there is no whiteboard container, the paste target is the section itself
                // and is always allowed. Otherwise the container must accept items.
                return !(ActiveSection.ActiveDescendant is IWhiteboardControl container) ||
                       container.CanAddItems;
            }
        }
        #endregion
    }
}
