/*
 * Translates worksheet user input (key presses, Delete, Backspace, Enter, Tab, mouse events,
 * resize and drag requests, a caret leaving a text region) into edits on the worksheet view model.
 * It also exposes commands for space, grid, frame, calculation and error navigation. Most
 * selection and location calls forward to ActiveSection, so they act on whichever of the content,
 * header or footer is active at that moment. Layout edits go through command objects such as
 * InsertSpaceCommand, RemoveSpaceCommand, MoveItemsCommand and ResizeItemCommand, which are
 * executed at once. Setting ActiveSection deactivates the old section, activates the new one and
 * starts a cascade of property notifications through the OnPropertyChanged override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using static Valbeza.Controls.Core.CommonRoutedEvents;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Text;
using Valbeza.IO;
using Valbeza.Services;
using Valbeza.Undo;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
    {
        /// <summary>
        /// Returns true only when the key gesture matched an enabled operator or constant
        /// descriptor and a new equation was created for it; false leaves the key for other
        /// handlers. Operators are searched before constants, so a gesture bound in both tables
        /// resolves to the operator.
        /// </summary>
        public bool HandleKeyDown(KeyEventArgs args)
        {
            if (!CanCreateControlOfType<IEquationControl>())
                return false;

            // Keys are left alone while the active descendant is rich text with embedded items, so
            // typing there does not start a new equation.
            if (ActiveDescendant is IRichTextWithEmbeddedItem)
                return false;

            IEquationControl newEquation = null;

            var operatorSymbol = SearchSymbolDescriptorsForKeygesture(args, VisualOperatorDescriptorTable.Default.Values.OfType<SymbolDescriptor>()) ??
                                 SearchSymbolDescriptorsForKeygesture(args, VisualConstantDescriptorTable.Default.Values.OfType<SymbolDescriptor>());
            if (operatorSymbol != null && FunctionalityServiceWrapper.Instance.IsFunctionalityEnabled(operatorSymbol.FunctionalityKey))
            {
                var operatorDescriptor = operatorSymbol as VisualOperatorDescriptor;
                // Only operators are checked against CanInsertOperator; a matched constant skips
                // this check.
                if (operatorDescriptor != null && !CanInsertOperator(operatorDescriptor.CanonicalName))
                    return false;

                // If CreateNewEquation returns null, the key is reported as unhandled.
                newEquation = this.CreateNewEquation(operatorSymbol.Command, operatorSymbol.CommandParameter);
            }

            return newEquation != null;
        }

        private static SymbolDescriptor SearchSymbolDescriptorsForKeygesture(KeyEventArgs e, IEnumerable<SymbolDescriptor> symbols)
        {
            // Takes the first descriptor, in enumeration order, whose key binding matches;
            // descriptors without a binding are skipped, and null comes back when nothing matches.
            return symbols.FirstOrDefault(descriptor => descriptor.Keybinding != null && descriptor.Keybinding.Matches(e));
        }

        /// <summary>
        /// Deleting the selection comes first; only when nothing was deleted does Delete remove one
        /// line of vertical space in the Down direction, mirroring HandleBackspace, which removes
        /// upward.
        /// </summary>
        public void HandleDelete()
        {
            if (DeleteSelectedItems())
                return;

            if (!CanDeleteVerticalSpace(Direction.Down))
                return;

            var removeSpaceCommand = new RemoveSpaceCommand(this, 1, Direction.Down, null);
            removeSpaceCommand.Execute();
        }

        /// <summary>
        /// Same order as HandleDelete: selected items first, otherwise one line of vertical space
        /// in the Up direction.
        /// </summary>
        public void HandleBackspace()
        {
            if (DeleteSelectedItems())
                return;

            if (!CanDeleteVerticalSpace(Direction.Up))
                return;

            var removeSpaceCommand = new RemoveSpaceCommand(this, 1, Direction.Up, null);
            removeSpaceCommand.Execute();
        }

        /// <summary>
        /// With nothing active or selected, Enter inserts one line of space; otherwise it moves the
        /// insertion point below the lowest of those items, aligned with the leftmost one.
        /// </summary>
        public void HandleEnter()
        {
            if (ActiveOrSelectedItems.Count() == 0)
            {
                var insertSpaceCommand = new InsertSpaceCommand(this, 1, true);
                insertSpaceCommand.Execute();
            }
            else
            {
                var first = ActiveOrSelectedItems.First();
                double minX = GetWorksheetSectionItemLocation(first).X;
                // An item's bottom edge is location Y plus rendered height plus its vertical
                // alignment offset; seeding with the first item and then visiting it again in the
                // loop leaves the result unchanged.
                double maxY = ItemManager.GetRenderSize(first).Height + GetWorksheetSectionItemLocation(first).Y + first.VerticalAlignmentOffset;
                foreach (IWhiteboardItem item in ActiveOrSelectedItems)
                {
                    var location = GetWorksheetSectionItemLocation(item);
                    minX = Math.Min(minX, location.X);
                    maxY = Math.Max(maxY, location.Y + ItemManager.GetRenderSize(item).Height + item.VerticalAlignmentOffset);
                }
                // One grid cell of gap is added below the bottom edge. For example, items at X 40
                // and 100 with bottoms at 120 and 180 and a 20-unit cell give the point (40, 200).
                InsertionPoint = new Point(minX, maxY + PageLayout.GridCellSize.Height);
            }
        }

        public void HandleTab(FocusNavigationDirection direction)
        {
            // When there is no candidate item, Tab does nothing.
            var tabToItem = FindNextItemForTabNavigation(direction);
            if (tabToItem == null)
                return;
            ItemManager.TabInto(tabToItem, direction);
        }

        /// <summary>
        /// Ctrl+Enter inserts a page break when nothing is active or selected. Otherwise it toggles
        /// selection of the active item, or of the last selected item when none is active, with
        /// true so the active item is included.
        /// </summary>
        public void HandleControlEnter()
        {
            if (ActiveOrSelectedItems.Count() == 0)
                InsertPageBreak();
            else
                if (ActiveItem != null)
                    ToggleItemSelection(ActiveItem, true);
                else
                    ToggleItemSelection(SelectedItems.Last(), true);
        }

        public void HandleSelectAll()
        {
            // Selects every item of the active section only, not of the other sections.
            ActiveSection.SelectAllItems();
        }

        /// <summary>
        /// Accepts any object whose string form parses as a 1-based page number within the page
        /// count. For example, "3" with 5 pages goes to Pages[2], while "0", "6" or "abc" are
        /// ignored; CanGotopage applies the same test.
        /// </summary>
        public void HandleGoToPage(object pageNumber)
        {
            int pageNoIntegerValue=1;
            if (int.TryParse(pageNumber.ToString(), out pageNoIntegerValue) && pageNoIntegerValue > 0 
                && pageNoIntegerValue<= PageManager.Pages.Count)
            {
                PageManager.GoToPage(PageManager.Pages[pageNoIntegerValue - 1]);
            }
        }

        /// <summary>
        /// These selection and location members forward to ActiveSection, so their effect depends
        /// on which section is active when they are called.
        /// </summary>
        public void ToggleItemSelection(IWhiteboardItem item, bool includeActiveItem)
        {
            ActiveSection.ToggleItemSelection(item, includeActiveItem);
        }

        public void SelectContiguous(IWhiteboardItem item)
        {
            ActiveSection.SelectContiguous(item);
        }

        public void SelectItem(IWhiteboardItem item)
        {
            ActiveSection.SelectItem(item);
        }

        public void SelectItems(IEnumerable<IWhiteboardItem> items)
        {
            ActiveSection.SelectItems(items);
        }

        public void ClearSelection()
        {
            ActiveSection.ClearSelection();
        }

        public void SetWorksheetSectionItemLocation(IWhiteboardItem item, Point worksheetLocation)
        {
            ActiveSection.SetItemLocation(item, worksheetLocation);
        }

        public Point GetWorksheetSectionItemLocation(IWhiteboardItem item)
        {
            return ActiveSection.GetItemLocation(item);
        }

        /// <summary>
        /// OnRequestMoveAndResize sets this to the mode of the request in progress and restores the
        /// previous value if setup throws.
        /// </summary>
        public DragMode CurrentDragMode { get; set; }

        public IWorksheetSection ActiveSection
        {
            get { return _activeSection; }
            // Assigning the current section again does nothing. When the old section is the
            // worksheet content and a page is active, the page is deactivated instead of the
            // section's whiteboard.
            private set
            {
                var oldSection = ActiveSection;
                if (oldSection == value)
                    return;

                if (oldSection != null)
                {
                    if (oldSection == WorksheetContent && ActivePage != null)
                        ActivePage.Activate(false);
                    else
                        oldSection.ActivateWhiteboard(false);
                }
                // The field is assigned before IsContentActive is computed and the whiteboard
                // activated, since both must see the new section.
                _activeSection = value;
                IsContentActive = _activeSection == WorksheetContent;
                _activeSection.ActivateWhiteboard(true);

                // Border state and calculation buttons are refreshed for the new section before
                // listeners are notified.
                UpdateIsRegionBorderShownState();

                UpdateCalculationButtonStatus();
                OnPropertyChanged("ActiveSection");
            }
        }

        /// <summary>
        /// Chains derived notifications: ActiveSection raises ActiveItem, SelectedItems and the
        /// header and footer flags; ActiveItem raises ActiveDescendant and SelectedDescendants;
        /// SelectedItems raises SelectedDescendants. Each raise re-enters this method, so one
        /// ActiveSection change updates the limbo and has-selection states and calls
        /// CurrentElementChanged, with SelectedDescendants reached twice by two paths.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "ActiveSection")
            {
                OnPropertyChanged("ActiveItem");
                OnPropertyChanged("SelectedItems");
                OnPropertyChanged("IsHeaderActive");
                OnPropertyChanged("IsFooterActive");
            }
            else
            if (propertyName == "ActiveItem")
            {
                OnPropertyChanged("ActiveDescendant");
                OnPropertyChanged("SelectedDescendants");
            }
            else
                if (propertyName == "SelectedItems")
                {
                    OnPropertyChanged("SelectedDescendants");
                }
            else
                    if (propertyName == "ActiveDescendant")
                    {
                        UpdateIsInLimboProperty();
                        CurrentElementChanged();
                    }
            else
                        if (propertyName == "SelectedDescendants")
                        {
                            UpdateHasSelectionProperty();
                            CurrentElementChanged();
                        }
        }

        public int CurrentPageNumber
        {
            get { return _currentPageNumber; }
            private set
            {
                // An unchanged page number is ignored; a new one repositions the header and footer
                // before listeners are notified.
                if (_currentPageNumber == value)
                    return;

                _currentPageNumber = value;
                UpdateHeaderFooterTops();
                OnPropertyChanged("CurrentPageNumber");
            }
        }

        public bool EnableEditCurrentPageNumber
        {
            get { return _enableEditCurrentPageNumber; }
            set
            {
                // Raises the notification even when the value does not change.
                _enableEditCurrentPageNumber = value;
                OnPropertyChanged("EnableEditCurrentPageNumber");
            }
        }

        public bool HandlePreviewMouseDown(object originalSource, Point position, bool mouseDoubleClicked, bool rightButton)
        {
            bool processed;
            // The out flag tells the caller whether the shared mouse-down handler consumed the
            // preview press.
            _worksheetMouseDownHandler.HandlePreviewMouseDown(originalSource, position, mouseDoubleClicked, rightButton, out processed);
            return processed;
        }

        public bool HandleMouseDown(object originalSource, bool alreadyHandled)
        {
            return _worksheetMouseDownHandler.HandleMouseDown(originalSource, alreadyHandled);
        }

        public void HandleBlockedPreviewMouseButton(object originalSource)
        {
            _worksheetMouseDownHandler.HandleBlockedPreviewMouseButton(originalSource);
        }

        public bool HandlePreviewMouseUp(object originalSource)
        {
            return _worksheetMouseDownHandler.HandlePreviewMouseUp(originalSource);
        }

        public bool HandleMouseUp(object originalSource, Point position, bool rightButton)
        {
            return _worksheetMouseDownHandler.HandleMouseUp(originalSource, rightButton);
        }

        /// <summary>
        /// Sets up an edge resize or a drag move for an item in WorksheetItems; a request from any
        /// other source returns early without being marked handled. Other drag modes do nothing
        /// here, but the request is still marked handled.
        /// </summary>
        public void OnRequestMoveAndResize(IWorksheetControl worksheetControl, ResizeEventMouseArgs args)
        {
            var sourceElement = args.SourceElement as IWhiteboardItem;
            if (sourceElement == null || !WorksheetItems.Contains(sourceElement))
                return;

            var originalDragMode = CurrentDragMode;
            CurrentDragMode = args.DragMode;
            try
            {
                switch (args.DragMode)
                {
                    case DragMode.LeftEdgeResize:
                    case DragMode.RightEdgeResize:
                    case DragMode.TopEdgeResize:
                    case DragMode.BottomEdgeResize:
                        // Edge resizes need a concrete WorksheetControl; the start point is
                        // translated into its coordinates for the resizer.
                        var worksheetControlInstance = worksheetControl as WorksheetControl;
                        if (worksheetControlInstance != null)
                        {
                            bool isRegion;
                            // GetResizableElement reports through isRegion whether the resized
                            // element is a region, and the resizer is given that flag.
                            var resizableElement = args.SourceElement.GetResizableElement(args.DragMode, out isRegion);
                            var startPoint = VisualHelper.TranslatePoint(args.StartPoint, args.SourceElement, worksheetControlInstance);
                            var dragResizer = new WorksheetDragResizer(worksheetControlInstance, startPoint, CurrentDragMode, resizableElement, isRegion,args.Automation);
                            var regionRelatedToDragging = args.SourceElement as IWhiteboardControl;
                            // A region's size limit is refreshed before the drag starts and again
                            // after a size change.
                            if (regionRelatedToDragging != null)
                                UpdateSizeLimit(regionRelatedToDragging);

                            // While the drag runs, the worksheet grows to include the pointer
                            // position.
                            dragResizer.DragProgress += ExpandToIncludePoint;
                            dragResizer.DragDone += (oldSize, newSize, dragMode) =>
                                                        {
                                                            // A ResizeItemCommand is recorded only when the size
                                                            // actually changed; either way, the item is then
                                                            // removed from and re-added to the page that should
                                                            // show it.
                                                            if (oldSize != newSize)
                                                            {
                                                                var resizeCommand = new WorksheetControlContent.ResizeItemCommand(WorksheetContent, sourceElement, oldSize, newSize, dragMode);
                                                                resizeCommand.Execute();
                                                                if (regionRelatedToDragging != null)
                                                                    UpdateSizeLimit(regionRelatedToDragging);
                                                            }

                                                            //move this item to right page if current page does not display it 
                                                            _pageManager.RemoveItemFromAppropriatePage(sourceElement);
                                                            _pageManager.AddItemToAppropriatePage(sourceElement);
                                                        };
                            _pageManager.HideZombies(sourceElement, true);
                            // The configured resizer is handed back to the caller through
                            // args.Resizer.
                            args.Resizer = dragResizer;

                        }
                        break;
                    case DragMode.DragMove:
                        // Selection state is captured before an activated item is switched to
                        // selected, so onNoDrag can tell whether it was already selected.
                        var wasSelected = ItemManager.IsItemSelected(sourceElement);
                        if (ItemManager.IsItemActivated(sourceElement))
                            SelectItem(sourceElement);

                        WorksheetDragHandler.MouseDown(worksheetControl, args.OriginalEventSource);
                        Action onNoDrag = null;
                        // If the press ends without a drag, an item that was already selected and
                        // can be activated is activated instead, so clicking a selected item
                        // enters it. The handler unsubscribes itself when it runs, so it fires
                        // once.
                        onNoDrag = () =>
                                       {
                                           if (wasSelected && _itemManager.GetCanActivate(sourceElement))
                                           {
                                               this.ClearSelection();
                                               sourceElement.Activate(true);
                                           }
                                           WorksheetDragHandler.OnNoDrag -= onNoDrag;
                                       };
                        WorksheetDragHandler.OnNoDrag += onNoDrag;
                        break;
                }
            }
            catch (Exception)
            {
                // If setup throws, the previous drag mode is restored and the exception is not
                // rethrown.
                CurrentDragMode = originalDragMode;
            }
            finally
            {
                args.Handled = true;
            }
        }

        /// <summary>
        /// Maps the caret's leaving direction onto Direction and moves that way; a direction not
        /// listed falls back to Down.
        /// </summary>
        public void HandleCaretLeavesTextArea(IWorksheetControl worksheetControl, CaretLeavesTextRegionEventArgs args)
        {
            var relDirection = Direction.Down;
            switch (args.LeavingDirection)
            {
                case CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Left:
                    relDirection = Direction.Left;
                    break;
                case CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Right:
                    relDirection = Direction.Right;
                    break;
                case CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Above:
                    relDirection = Direction.Up;
                    break;
                case CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Below:
                    relDirection = Direction.Down;
                    break;
            }
            this.DirectionalMoveHandler(relDirection);
        }

        public bool GetItemIgnoreForHorizontalMovementAndWidth(IWhiteboardItem item)
        {
            return ItemManager.GetIgnoreForHorizontalMovementAndWidth(item);
        }

        /// <summary>
        /// Switches to active page layout and activates the active page's header. The first-page
        /// header is used when first-page headers differ and page 1 is active; with no active page,
        /// PageNumber is null and the ordinary Header is chosen.
        /// </summary>
        public void ActivateHeader()
        {
            WorksheetPageLayoutMode = PageLayoutMode.Active;
            var header = (IsFirstPageHeaderFooterDifferent && ActivePage?.PageNumber == 1) ? FirstPageHeader : Header;
            ActivateSection(header, ActivePage, null);
            header.RestoreVisualState();
        }

        public void ActivateFooter()
        {
            WorksheetPageLayoutMode = PageLayoutMode.Active;
            var footer = (IsFirstPageHeaderFooterDifferent && ActivePage?.PageNumber == 1) ? FirstPageFooter : Footer;
            ActivateSection(footer, ActivePage, null);
            footer.RestoreVisualState();
        }

        public void ActivateContent()
        {
            MakeContentActive();
            WorksheetContent.RestoreVisualState();
        }

        /// <summary>
        /// Unlike the parameterless overload, this one leaves WorksheetPageLayoutMode unchanged and
        /// passes the point on to ActivateSection.
        /// </summary>
        public void ActivateHeader(Point pt)
        {
            var header = (IsFirstPageHeaderFooterDifferent && ActivePage?.PageNumber == 1) ? FirstPageHeader : Header;
            ActivateSection(header, ActivePage, pt);
            header.RestoreVisualState();
        }

        public void ActivateFooter(Point pt)
        {
            var footer = (IsFirstPageHeaderFooterDifferent && ActivePage?.PageNumber == 1) ? FirstPageFooter : Footer;
            ActivateSection(footer, ActivePage, pt);
            footer.RestoreVisualState();
        }

        /// <summary>
        /// Unlike ActivateContent(), this sets the insertion point and places it on its page
        /// instead of restoring the saved visual state.
        /// </summary>
        public void ActivateContent(Point insertionPoint)
        {
            MakeContentActive();
            WorksheetContent.InsertionPoint = insertionPoint;
            SetInsertionPointOnAppropriatePage(WorksheetContent.InsertionPoint);
        }

        public void InsertPageBreak()
        {
            InsertPageBreak(InsertionPoint);
        }

        /// <summary>
        /// Grows the worksheet so that a point given in item-canvas coordinates falls inside it.
        /// Pages are appended according to the page index of the point's Y, and the content width
        /// is set from its X.
        /// </summary>
        public void ExpandToIncludePoint(Point pointToInclude)
        {
            var transformed = VisualHelper.TranslateWorksheetItemsCanvasPointToWorksheet(pointToInclude, this, Direction.Down);
            if (_worksheetGrid.GridArea.Contains(transformed))
                return; //this point is already in the grid;

            // Points at or above the top (Y of zero or less) add no pages, but can still change
            // the width.
            if (transformed.Y > 0)//do nothing with Y if point is above top of the worksheet.
            {
                var pageNumber = GetPageIndex(transformed.Y);
                Pages.Count.UpTo(pageNumber, i => _pageManager.AppendNewPage());
            }
            WorksheetContent.SetWidthWithNonprintableSpace(transformed.X);

            ItemManager.BlockUntilLoaded();
        }

        /// <summary>
        /// Only asserts that every page has header and footer zombies; it creates nothing itself.
        /// </summary>
        public void PopulateZombies()
        {
            foreach (var page in Pages)
            {
                DebugTools.AssertNotNull(page.HeaderZombie);
                DebugTools.AssertNotNull(page.FooterZombie);
            }
        }

        /// <summary>
        /// With the crosshair visible, scrolls to the insertion point: a page section scrolls
        /// itself, while the content scrolls the active page's body. Otherwise it brings the first
        /// active or selected item into view.
        /// </summary>
        public void ScrollToActiveArea()
        {
            if (ActiveSection.IsCrosshairVisible)
            {
                IWorksheetPageSection scrollTo; IWhiteboardControl matchToGetY;
                if(ActiveSection is IWorksheetPageSection)
                {
                    scrollTo = ActiveSection as IWorksheetPageSection;
                    matchToGetY = ActiveSection;
                }
                else
                {
                    // Any active section that is not a page section is expected to be the content.
                    DebugTools.DevAssert(IsContentActive);
                    scrollTo = ActivePage.PageBody;
                    matchToGetY = ActivePage.PageBody;
                }
                scrollTo.BringIntoView(matchToGetY.GetInsertionPointRect());
                return;
            }

            VisualHelper.BringIntoView(ActiveOrSelectedItems.First());
        }

        /// <summary>
        /// Turns an absolute target into an offset from the current location; moving from (10, 20)
        /// to (50, 20) becomes an offset of (40, 0).
        /// </summary>
        public void MoveItem(IWhiteboardItem item, Point point)
        {
            var oldLocation = GetWorksheetSectionItemLocation(item);
            var offset = point - oldLocation;
            MoveItemsBy(new[] { item }, offset);
        }

        /// <summary>
        /// In the content, moves go through MoveItemsCommand; in any other section, the active
        /// section moves the items directly.
        /// </summary>
        public void MoveItemsBy(IEnumerable<IWhiteboardItem> items, Vector offset)
        {
            if (IsContentActive)
            {
                var command = new MoveItemsCommand(this, offset, items, true);
                command.Execute();
            }
            else
            {
                ActiveSection.MoveItemsBy(items, offset);
            }
        }

        /// <summary>
        /// Space can only be inserted into the content, and only with nothing active or selected.
        /// </summary>
        public bool CanInsertSpace()
        {
            if (!IsContentActive)
                return false;
            return ActiveOrSelectedItems.Count() == 0;
        }

        public bool CanGotopage(object pageNumber)
        {
            int pageNoIntegerValue = 1;
            if (int.TryParse(pageNumber.ToString(), out pageNoIntegerValue) && pageNoIntegerValue > 0
                && pageNoIntegerValue <= PageManager.Pages.Count)
            {
                return true;
            }

            return false;

        }

        public void InsertSpace(int? numberOfLines)
        {
            // A null count means one line.
            var numLines = numberOfLines ?? 1;
            var insertSpaceCommand = new InsertSpaceCommand(this, numLines, false);
            insertSpaceCommand.Execute();
        }

        public bool CanRemoveSpace(Direction direction)
        {
            return CanDeleteVerticalSpace(direction);
        }

        public void RemoveSpace(int? numberOfLines, Direction direction)
        {
            // A null count falls back to the whiteboard's default delete line count.
            var numLines = numberOfLines ?? Valbeza.Controls.Whiteboard.WhiteboardControl.DeleteEmptySpaceDefaultLinesCount;
            var removeSpaceCommand = new RemoveSpaceCommand(this, numLines, direction, null);
            removeSpaceCommand.Execute();
        }

        /// <summary>
        /// The content has its own grid flag and the header and footer share one; with none of them
        /// active, the assertion fails and nothing changes.
        /// </summary>
        public void ToggleShowGrid()
        {
            if (IsContentActive)
            {
                DisplayGrid = !DisplayGrid;
                return;
            }
            if (IsHeaderActive || IsFooterActive)
            {
                DisplayHFGrid = !DisplayHFGrid;
                return;
            }
            DebugTools.FailAssertion();
        }

        /// <summary>
        /// Wrapped in an UndoableCommand whose redo and undo both flip the flag, since flipping
        /// twice restores the original value; redo reports success with true.
        /// </summary>
        public void ToggleIsSolveBlockLabelVisible()
        {
            Action toggleIsSolveBlockLabelVisible = () =>
            {
                IsSolveBlockLabelVisible = !IsSolveBlockLabelVisible;
            };
            DelegateFunction0<bool> redoAction = () =>
            {
                toggleIsSolveBlockLabelVisible();
                return true;
            };
            Delegate0 undoAction = () =>
            {
                toggleIsSolveBlockLabelVisible();
            };
            CommandBuffer.Execute(new UndoableCommand("Toggle IsSolveBlockLabelVisible visibility", redoAction, undoAction));
        }

        private bool CanToggleIsSolveBlockLabelVisible()
        {
            // We can only toggle it if there is no selection.
            return !SelectedDescendants.Any();
        }

        /// <summary>
        /// Unlike the grid, the header and footer each have their own frame flag.
        /// </summary>
        public void ToggleShowFrame()
        {
            if (IsContentActive)
            {
                DisplayFrame = !DisplayFrame;
                return;
            }
            if (IsHeaderActive)
            {
                DisplayHeaderFrame = !DisplayHeaderFrame;
                return;
            }
            if (IsFooterActive)
            {
                DisplayFooterFrame = !DisplayFooterFrame;
                return;
            }
            DebugTools.FailAssertion();
        }

        /// <summary>
        /// Any section other than the content toggles the shared header and footer major-gridline
        /// setting.
        /// </summary>
        private void ToggleShowMajorGridlines()
        {
            if (IsContentActive)
            {
                UseMajorGridLines = !UseMajorGridLines;
                return;
            }
            UseHFMajorGridLines = !UseHFMajorGridLines;
        }

        /// <summary>
        /// If any selected hideable item is still visible to calculation, those items are hidden;
        /// only when every one is already hidden are they all unhidden. The filter is lazy, so it
        /// is evaluated by FirstOrDefault and again by Each, and an InvalidOperationException
        /// during the change is ignored.
        /// </summary>
        public void ToggleHideFromCalculationContext()
        {
            var unhidden = SelectedItems.OfType<ICalculationHideableChild>()
                .Where(hideable => !hideable.HideFromCalculationContext);

            using (new CommandScope("Changing HideFromCalculationContext"))
            {
                try
                {
                    if (unhidden.FirstOrDefault() != null)
                    {
                        unhidden.Each(hideable => hideable.HideFromCalculationContext = true);
                    }
                    else
                    {
                        SelectedItems.OfType<ICalculationHideableChild>()
                            .Each(hideable => hideable.HideFromCalculationContext = false);
                    }
                }
                catch (InvalidOperationException)
                {
                    //ignore
                }
            }

            UpdateCalculationButtonStatus();
        }

        /// <summary>
        /// Disables calculation just long enough to turn automatic calculation off, raising Changed
        /// before and after, then enables it again.
        /// </summary>
        public void HandleStopRunningCalculations()
        {
            IsCalculationsEnabled = false;
            FireChanged();
            if (IsAutoCalcOn)
                IsAutoCalcOn = false;
            IsCalculationsEnabled = true;
            FireChanged();
        }

        /// <summary>
        /// Offered only while calculations are enabled, which HandleStopRunningCalculations clears
        /// for a moment.
        /// </summary>
        public bool CanReCalculateAll()
        {
            return IsCalculationsEnabled;
        }

        /// <summary>
        /// The active item is committed first, and PreRecalculateAll stays set while the model
        /// recalculates through WpfUtils.DoWork.
        /// </summary>
        public void FireRecalculateAll()
        {
            PreRecalculateAll = true;
            CommitActive(ActiveItem);
            WpfUtils.DoWork(() => _model.FireRecalculateAll());
            PreRecalculateAll = false;
        }

        /// <summary>
        /// Does nothing while automatic calculation is on or a calculation is running. An active
        /// item that is in view is calculated first, then the model calculates up to the last
        /// visible calculatable.
        /// </summary>
        public void FireCalculateNow()
        {
            if (IsAutoCalcOn || IsCalculating) // no matter what we are doing, if we are doing it
                return; // nothing to see here, move along, or something, yes?
            var activeItem = ActiveItem;
            if (activeItem != null)
            {
                var document = VisualHelper.FindWorksheetControlAncestor(activeItem);
                if (document != null && VisualHelper.IsItemInView(activeItem, document))
                {
                    _model.FireCalculateRegionNow(activeItem);
                }
            }
            _model.LastVisibleCalculatable = GetLastVisibleCalculatable();
            _model.FireCalculateNow();
        }

        public void HandleToggleAutoCalculation(bool newState)
        {
            IsAutoCalcOn = newState;
            FireChanged();
        }

        /// <summary>
        /// Commits pending edits: a calculatable commits itself, a whiteboard control recurses into
        /// its active descendant, and a container commits each calculatable child. The checks run
        /// in that order, so an item that is both a control and a container is treated as a
        /// control.
        /// </summary>
        private static void CommitActive(IWhiteboardItem activeItem)
        {
            if (activeItem == null)
                return;

            if (activeItem is ICalculatable)
            {
                (activeItem as ICalculatable).Commit();
                return;
            }

            var activeControl = activeItem as IWhiteboardControl;
            if (activeControl != null)
            {
                CommitActive(activeControl.ActiveDescendant);
                return;
            }

            var container = activeItem as ICalculatableContainer;
            if (container != null)
            {
                foreach (var calculatable in container.CalculatableChildren)
                    calculatable.Commit();
            }
        }

        /// <summary>
        /// Raised after calculation settings change and after annotations are removed.
        /// </summary>
        protected void FireChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void GoToLastError()
        {
            // CurrentErrorChain holds the error from which backward tracing started, so this jumps
            // back to that end of the chain.
            if (ErrorCanTraceForward() && CurrentErrorChain != null)//CurrentErrorChain should never be null when ErrorCanTraceForward is true, but just in case...
                _model.ShowError(CurrentErrorChain);
        }

        public void GoToNextError()
        {
            if (ErrorCanTraceForward())
            {
                // Walks forward along the chain from the current error, skipping errors the model
                // no longer contains, and shows the first one found.
                var highlightError = CurrentErrorChain.FindNextError(CurrentError);
                while (highlightError != null)
                {
                    if (_model.ContainsError(highlightError))
                    {
                        _model.ShowError(highlightError);
                        return;
                    }
                    highlightError = CurrentErrorChain.FindNextError(highlightError);
                }
            }
        }

        public void GoToFirstError()
        {
            if (ErrorCanTraceBackward())
            {
                if (CurrentErrorChain == null || !CurrentErrorChain.IsAncestorOf(CurrentError)) //a new chain has started or it is our first time to GoToError
                    CurrentErrorChain = CurrentError;

                // Follows OriginalError links to the root error, which is shown without checking
                // whether the model still contains it.
                var highlightError = CurrentError;
                while (highlightError.OriginalError != null)
                {
                    highlightError = highlightError.OriginalError;
                }
                _model.ShowError(highlightError);
            }
        }

        public void GoToPreviousError()
        {
            if (ErrorCanTraceBackward())
            {
                if (CurrentErrorChain == null || !CurrentErrorChain.IsAncestorOf(CurrentError)) //a new chain has started or it is our first time to GoToError
                    CurrentErrorChain = CurrentError;

                // Steps back one OriginalError at a time, skipping errors the model no longer
                // contains; nothing is shown if none remain.
                var highlightError = CurrentError.OriginalError;

                while (highlightError != null)
                {
                    if (_model.ContainsError(highlightError))
                    {
                        _model.ShowError(highlightError);
                        return;
                    }
                    highlightError = highlightError.OriginalError;
                }
            }
        }

        public void HandleRemoveAnnotations()
        {
            // Annotations are removed through a command, and Changed is raised afterwards.
            var command = new RemoveAnnotationCommand(this);
            command.Execute();
            FireChanged();
        }

        /// <summary>
        /// The file name is made relative to the document's working directory; with no document
        /// variables, nothing is inserted. With nothing active or selected, it becomes a new
        /// equation; otherwise it goes into the active descendant, and a selection with no active
        /// descendant gets nothing.
        /// </summary>
        public void InsertFileName(string fileName)
        {
            var docVars = _model.DocCalculationVariables;
            if (docVars != null)
            {
                var relativePath = FileUtils.EvaluateRelativePath(docVars.CurrentWorkingDirectory, fileName, false);

                if (ActiveOrSelectedItems.Count() == 0)
                {
                    this.CreateNewEquation(EquationCommands.InsertString, relativePath);
                }
                else
                {
                    if (ActiveDescendant != null)
                    {
                        EquationCommands.InsertString.Execute(relativePath, ActiveDescendant as IInputElement);
                    }
                }
            }
        }
    }
}
