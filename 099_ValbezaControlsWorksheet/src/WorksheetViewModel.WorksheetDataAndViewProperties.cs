/*
 * Restores a worksheet's saved page, grid, display and language settings into the view model, and
 * exposes the view-mode, formatting, display-flag and calculation properties that the worksheet
 * view binds to. ApplyWorksheetData copies values into PageLayout and into the display flags
 * below. Most of those flag setters raise PropertyChanged and then FireChanged, so loading data
 * notifies the same way user edits do. Switching WorksheetPageLayoutMode recomputes the height and
 * pulls the insertion point back inside the page body. The calculatable helpers search visible
 * pages and items from last to first to find the last calculatable the user can see that is not
 * hidden from calculation.
 */
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Core;
using Valbeza.Wpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace Valbeza.Controls.Worksheet
{
    internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
    {
        public void ApplyWorksheetData(Valbeza.PersistentData.IWorksheetPersistentData worksheetData)
        {
            // Prevent unintentional update to grid sizes - saved grid size shouldn't override grid size matching printer
            PageLayout.WorksheetRecreateSuggested -= RecreateDocumentAfterPageSizeChange;

            // Scriptable controls are flagged only when the saved content's message id is the
            // equation message. Any other id clears the flag.
            HasScriptableControls = worksheetData.WorksheetContent.MsgId is Valbeza.PersistentDataObjects.worksheetMessageIdType.EQUATIONMSG;

            try
            {
                // Enum.IsDefined with a string checks for an exact, case-sensitive member name. A
                // null or unrecognised saved name leaves the current page size unchanged instead
                // of making Enum.Parse throw.
                if (worksheetData.LayoutSize != null && Enum.IsDefined(typeof(PageSize), worksheetData.LayoutSize))
                { PageLayout.SetPageSize((PageSize)Enum.Parse(typeof(PageSize), worksheetData.LayoutSize), false); }

                // Uses the same name check as page size: an unknown grid-size name keeps the
                // current grid size.
                if (worksheetData.GridSize != null && Enum.IsDefined(typeof(GridSize), worksheetData.GridSize))
                { PageLayout.GridSize = (GridSize)Enum.Parse(typeof(GridSize), worksheetData.GridSize); }

                // The false argument is passed to SetPageOrientation the same way as to
                // SetPageSize above.
                if (worksheetData.PageOrientation != null && Enum.IsDefined(typeof(PageOrientation), worksheetData.PageOrientation))
                { PageLayout.SetPageOrientation((PageOrientation)Enum.Parse(typeof(PageOrientation), worksheetData.PageOrientation), false); }

                // The var pattern always matches, so the saved background colour is always
                // assigned, whatever its value.
                if (worksheetData.PageBackgroundColor is var _)
                { PageLayout.PageBackgroundColor = worksheetData.PageBackgroundColor; }

                var pageMargin = worksheetData.PageMargin;

                PageMarginType? marginType = null;
                // A missing or unrecognised margin-type name leaves marginType null, and the whole
                // margin block below is skipped.
                if (worksheetData.MarginType != null && Enum.IsDefined(typeof(PageMarginType), worksheetData.MarginType))
                { marginType = (PageMarginType)Enum.Parse(typeof(PageMarginType), worksheetData.MarginType); }

                if (marginType.HasValue)
                {
                    // Decision table: Custom with a saved margin applies that margin. A non-Custom
                    // type applies the preset, whether or not a margin was saved. Custom without a
                    // saved margin changes nothing.
                    var isCustom = marginType.Value == PageMarginType.Custom;

                    if (isCustom && pageMargin.HasValue)
                    { PageLayout.SetCustomMargin(pageMargin.Value); }
                    else
                    {
                        if (!isCustom)
                        { PageLayout.SetMarginType(marginType.Value); }

                        // Records the expected pairing: a saved margin value is present only when
                        // the type is Custom. The two mismatched cases reach this assertion.
                        Valbeza.DebugTools.DevAssert(pageMargin.HasValue == isCustom);
                    }
                }

                // Each flag setter below returns early when the value is unchanged. Otherwise it
                // raises PropertyChanged, and most also raise FireChanged.
                DisplayGrid = worksheetData.DisplayGrid;
                DisplayHFGrid = worksheetData.DisplayHFGrid;
                DisplayFrame = worksheetData.DisplayFrame;
                DisplayHeaderFrame = worksheetData.DisplayHeaderFrame;
                DisplayFooterFrame = worksheetData.DisplayFooterFrame;
                UseMajorGridLines = worksheetData.UseMajorGridLines;
                UseHFMajorGridLines = worksheetData.UseHFMajorGridLines;
                OleObjectAutoResize = worksheetData.OleObjectAutoResize;
                IsSolveBlockLabelVisible = worksheetData.IsSolveBlockLabelVisible;

                StartingPageNumber = worksheetData.StartingPageNumber;
                TotalPagesOffset = worksheetData.TotalPagesOffset;
                IsFirstPageHeaderFooterDifferent = worksheetData.IsFirstPageHeaderFooterDifferent;
                // A null saved proofing language falls back to the helper's fallback XmlLanguage,
                // so CurrentProofingLanguage is not set to null here.
                CurrentProofingLanguage = worksheetData.ProofingLanguage ?? Text.XmlLanguageHelper.FallbackXmlLanguage;
            }
            finally
            { PageLayout.WorksheetRecreateSuggested += RecreateDocumentAfterPageSizeChange; }

            // Changes above to page size setting above are supposed to set up correct grid sizes, without clearing the items.
            foreach (var page in _pageManager.Pages)
            { page.PageBody.GridCellSize = PageLayout.GridCellSize; }
        }

        /// <summary>
        /// Traverses a collection of whiteboard items, executing the specified function against each.
        /// </summary>
        public void TraverseWhiteboardItems(IEnumerable<IWhiteboardItem> wbiCollection, Func<IWhiteboardItem, bool, bool> function, bool isWorksheetContentItems)
        {
            // The walk is depth-first pre-order. Each item is passed to the callback before any of
            // its children.
            foreach (var item in wbiCollection)
            {
                // The callback's return value decides whether to descend. Returning false skips
                // the item's nested items, but its siblings are still visited.
                if (function(item, isWorksheetContentItems))
                {
                    if (item is IWhiteboardItemContainer wbic)
                    {
                        // The same isWorksheetContentItems flag is passed unchanged at every
                        // depth.
                        TraverseWhiteboardItems(wbic.WhiteboardItems, function, isWorksheetContentItems);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the control should display the worksheet in 'pages' or 'continuous' mode.
        /// </summary>
        public PageLayoutMode WorksheetPageLayoutMode
        {
            get { return _viewMode; }
            set
            {
                // Setting the current mode again does nothing, so no height update or notification
                // happens.
                if (_viewMode == value)
                    return;

                _viewMode = value;
                // The height is recomputed first because the displayed height depends on the mode
                // (see WorksheetPageLayoutDisplayHeight).
                UpdateWorksheetHeight();

                if (WorksheetPageLayoutMode == PageLayoutMode.Pages)
                {
                    // Move any whiteboard items as necesasry so that they are not off of the page.
                    if (ActiveOrSelectedItems.Any() && ActiveOrSelectedItems.All(item => GetWorksheetSectionItemLocation(item).X.IsGreaterThan(PageLayout.PageBodyWidth)) || InsertionPoint.X.IsGreaterThan(PageLayout.PageBodyWidth))
                    {
                        InsertionPoint = new Point(PageLayout.PageBodyWidth, InsertionPoint.Y);
                        if (_viewMode == PageLayoutMode.PrintPreview)
                        { return; }
                    }

                    // A collapsible area keeps its own insertion point and selection, so the same
                    // clamp is applied inside it using area-relative item locations.
                    if (ActiveItem is ICollapsibleAreaControl area)
                    {
                        if (area.ActiveOrSelectedItems.Any() && area.ActiveOrSelectedItems.All(item => area.GetItemLocation(item).X.IsGreaterThan(PageLayout.PageBodyWidth)) || area.InsertionPoint.X.IsGreaterThan(PageLayout.PageBodyWidth))
                        { area.InsertionPoint = new Point(PageLayout.PageBodyWidth, area.InsertionPoint.Y); }

                        if (_viewMode == PageLayoutMode.PrintPreview)
                        { return; }
                    }

                    // Only in Pages mode are the non-printable space indicators refreshed on every
                    // page.
                    Pages.Each(UpdateNonprintableSpaceIndicator);

                    // Directional moves are bounded by content width only in Pages mode. The else
                    // branch turns this off.
                    WorksheetContent.BoundDirectionalMoveByContentWidth = true;
                }
                else
                {
                    // Header and footer editing applies only to Pages mode, so leaving it moves
                    // activation back to the content.
                    if (IsHeaderActive || IsFooterActive)
                    { ActivateContent(); }

                    WorksheetContent.BoundDirectionalMoveByContentWidth = false;
                }

                // The notification is raised only after all mode-dependent state has been updated,
                // so listeners see a consistent state.
                OnPropertyChanged(nameof(WorksheetPageLayoutMode));
            }
        }

        public WorksheetPageLayout PageLayout
        {
            get { return _pageManager.PageLayout; }
        }

        /// <summary>
        /// Gets the height which the control is displaying.
        /// </summary>
        public double WorksheetPageLayoutDisplayHeight
        {
            get
            {
                // Every mode other than Pages shows only the page body height. Pages mode uses the
                // layout's full display height.
                if (WorksheetPageLayoutMode != PageLayoutMode.Pages)
                { return PageLayout.PageBodyHeight; }
                else
                { return PageLayout.DisplayHeight; }
            }
        }

        /// <summary>
        /// This returns the content section's live collection, so changes to it change the content
        /// directly.
        /// </summary>
        public ObservableRangeCollection<IWhiteboardItem> WorksheetItems
        { get { return WorksheetContent.WhiteboardItems; } }

        /// <summary>
        /// Both of these read from whichever section is active, so their results change when the
        /// header, footer or content is activated.
        /// </summary>
        public INotifyCollectionRangeChanged<IWhiteboardItem> SelectedItems { get { return ActiveSection.SelectedItems; } }
        public IEnumerable<IWhiteboardItem> ActiveOrSelectedItems { get { return ActiveSection.ActiveOrSelectedItems; } }

        public bool CanDeleteVerticalSpace(Direction direction)
        {
            // Vertical space can be deleted only in the content section and only when nothing is
            // active or selected.
            if (!IsContentActive)
                return false;

            if (ActiveOrSelectedItems.Count() > 0)
                return false;

            double cellHeight = PageLayout.GridCellSize.Height;
            if (direction == Direction.Up)
            {
                // Moving up, the next grid intersection above the insertion point must not be
                // negative. When it falls within the first cell, the delete is refused if any item
                // sits exactly at Y equal to one cell height.
                double nextPoint = _worksheetGrid.GetNextIntersection(InsertionPoint, direction).Y;
                if (nextPoint.IsLessThan(0))
                    return false;

                if (nextPoint.IsLessThan(cellHeight) && WorksheetItems.Any(item => GetWorksheetSectionItemLocation(item).Y == cellHeight))
                    return false;
            }
            else
            {
                // Moving down, the next intersection, ignoring restricted areas, must be a valid
                // insertion point.
                if (!IsValidInsertionPoint(_worksheetGrid.GetNextIntersectionIgnoringRestrictedAreas(InsertionPoint, direction)))
                    return false;
            }

            bool deleteBlocked = false;

            // Check to see if there's anything at all on the same X-axis as the insertion point
            // If something is found that would be impacted by the deletion of space
            if (WorksheetItems.Any(item => GetWorksheetSectionItemLocation(item).Y == InsertionPoint.Y))
            {
                // A delete is blocked only when items occupy both the insertion row and the
                // adjacent row in the delete direction. For example, with cell height 20 and
                // insertion Y 100, deleting down is blocked when items exist at Y 100 and at Y
                // 120, and deleting up when they exist at Y 100 and at Y 80. Locations are
                // compared with exact double equality.
                deleteBlocked = direction == Direction.Down ? WorksheetItems.Any(item => GetWorksheetSectionItemLocation(item).Y == InsertionPoint.Y + cellHeight) : WorksheetItems.Any(item => GetWorksheetSectionItemLocation(item).Y == InsertionPoint.Y - cellHeight);
            }

            return !deleteBlocked;
        }

        public void DeleteActiveItem()
        {
            // The active item is captured before the command runs so the removed item is still
            // known for the page-wide follow-up afterwards.
            var activeItem = ActiveItem;

            var command = new RemoveActiveItemCommand(this);
            command.Execute();

            HandlePageWideSizableDeletion(new[] { activeItem });
        }

        public void CreateTextRegionFromEquationControl(IEquationControl sender)
        {
            // The equation's S-expression text, plus a trailing space, becomes the text box
            // content.
            string equationText = sender.CurrentNodeSExpression + " ";

            // Copy the IsRegionBorderVisible attached property from the equation control to the new text box control
            bool borderVisible = WhiteboardDependencyProperties.GetIsRegionBorderVisible(sender as DependencyObject);

            // The text box language comes from the culture of the current Windows Forms input
            // language, not from the worksheet's proofing language.
            var xml = XmlLanguage.GetLanguage(System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.Name);
            // The text box gets a clone of the current text format, the captured border
            // visibility, and the text-style change handler.
            var textbox = ControlCreator.CreateTextboxControl(GetCurrentTextFormatClone(GetCurrentTextFormat()), xml, equationText, DataFormats.Text, true, _textStylesManager.TextStyleChangedHandler, borderVisible);
            WorksheetCommand command = null;
            // The branches are tried in order: a direct equation; an equation inside a solve block
            // inside a collapsible area; an equation directly inside a collapsible area; then an
            // equation inside a bare solve block. The nested cases use the inner control's
            // DataContext as the mathboard view model.
            if (ActiveItem is EquationControl)
            {
                command = new CreateTextRegionFromEquationControlCommand(this, textbox, sender);
            }
            else if (ActiveItem is CollapsibleArea.CollapsibleAreaControl solveBlock && solveBlock.ActiveItem is SolveBlockControl internalSolveBlock && internalSolveBlock.ActiveItem is EquationControl)
            {
                command = new CreateTextRegionFromWhiteboardControlCommand((Valbeza.Controls.Mathboard.IMathboardViewModel)internalSolveBlock.DataContext, textbox, sender);
            }
            else if (ActiveItem is CollapsibleArea.CollapsibleAreaControl plot && plot.ActiveItem is EquationControl)
            {
                command = new CreateTextRegionFromWhiteboardControlCommand((Valbeza.Controls.Mathboard.IMathboardViewModel)plot.DataContext, textbox, sender);
            }
            else if (ActiveItem is SolveBlockControl eqnSb && eqnSb.ActiveItem is EquationControl)
            {
                command = new CreateTextRegionFromWhiteboardControlCommand((Valbeza.Controls.Mathboard.IMathboardViewModel)eqnSb.DataContext, textbox, sender);
            }
            // When no branch matches, command stays null and nothing is created.
            command?.Execute();
        }

        public double NonprintableSpaceButtonHeight
        {
            get { return _nonprintableSpaceButtonHeight; }
            private set
            {
                // The setter is private and skips notification when the value is unchanged.
                if (_nonprintableSpaceButtonHeight == value)
                    return;
                _nonprintableSpaceButtonHeight = value;
                OnPropertyChanged(nameof(NonprintableSpaceButtonHeight));
            }
        }

        public TextFormat ContentTextFormat
        {
            get { return _contentTextFormat; }
            // This is a plain field with no change notification, unlike the header and footer
            // formats below, which forward to their sections.
            set { _contentTextFormat = value; }
        }

        public TextFormat HeaderTextFormat
        {
            get { return Header.TextFormat; }
            set { Header.TextFormat = value; }
        }

        public TextFormat FooterTextFormat
        {
            get { return Footer.TextFormat; }
            set { Footer.TextFormat = value; }
        }

        public TextFormat FirstPageHeaderTextFormat
        {
            get { return FirstPageHeader.TextFormat; }
            set { FirstPageHeader.TextFormat = value; }
        }

        public TextFormat FirstPageFooterTextFormat
        {
            get { return FirstPageFooter.TextFormat; }
            set { FirstPageFooter.TextFormat = value; }
        }

        /// <summary>
        /// A plain auto-property with no change notification.
        /// </summary>
        public NumberFormat DisplayNumberFormat { get; set; }

        /// <summary>
        /// Gets or sets the format to display for results referenced by their id label.
        /// </summary>
        public IDictionary<IdLabels, ExtendedFont> LabeledIdFormat
        {
            // Forwards to the content section, so reads and writes use the content's dictionary.
            get { return WorksheetContent.LabeledIdFormat; }
            set { WorksheetContent.LabeledIdFormat = value; }
        }

        public MatrixFormat ResultMatrixFormat { get; set; }

        #region DisplayGrid NotifyPropertyChanged implementation
        public bool DisplayGrid
        {
            get { return _displayGrid; }
            set
            {
                if (_displayGrid == value)
                { return; }
                _displayGrid = value;
                OnPropertyChanged(nameof(DisplayGrid));
                // FireChanged follows PropertyChanged for this flag and for the other display
                // flags that use the same pattern.
                FireChanged();
            }
        }
        #endregion

        /// <summary>
        /// Displays grid in header footer region
        /// </summary>
        public bool DisplayHFGrid
        {
            get { return _displayHFGrid; }
            set
            {
                if (_displayHFGrid == value)
                { return; }
                _displayHFGrid = value;
                OnPropertyChanged(nameof(DisplayHFGrid));
                FireChanged();
            }
        }

        #region DisplayFrame NotifyPropertyChanged implementation
        public bool DisplayFrame
        {
            get { return _displayFrame; }
            set
            {
                if (_displayFrame == value)
                { return; }
                _displayFrame = value;
                OnPropertyChanged(nameof(DisplayFrame));
                FireChanged();
            }
        }
        #endregion

        /// <summary>
        /// sets header frame display
        /// </summary>
        public bool DisplayHeaderFrame
        {
            get { return _displayHeaderFrame; }
            set
            {
                if (_displayHeaderFrame == value)
                { return; }
                _displayHeaderFrame = value;
                OnPropertyChanged(nameof(DisplayHeaderFrame));
                FireChanged();
            }
        }

        /// <summary>
        /// Sets footer frame display
        /// </summary>
        public bool DisplayFooterFrame
        {
            get { return _displayFooterFrame; }
            set
            {
                if (_displayFooterFrame == value)
                { return; }
                _displayFooterFrame = value;
                OnPropertyChanged(nameof(DisplayFooterFrame));
                FireChanged();
            }
        }

        #region UseMajorGrid NotifyPropertyChanged implementation
        public bool UseMajorGridLines
        {
            get { return _useMajorGrid; }
            set
            {
                if (_useMajorGrid == value)
                { return; }
                _useMajorGrid = value;
                OnPropertyChanged(nameof(UseMajorGridLines));
                FireChanged();
            }
        }
        #endregion

        /// <summary>
        /// Sets whether or not to use Header Footer MajorGridLines
        /// </summary>
        public bool UseHFMajorGridLines
        {
            get { return _useHFMajorGridLines; }
            set
            {
                if (_useHFMajorGridLines == value)
                { return; }
                _useHFMajorGridLines = value;
                OnPropertyChanged(nameof(UseHFMajorGridLines));
                FireChanged();
            }
        }

        /// <summary>
        /// Sets or gets the location of the Nonprintable space button for the worksheet control
        /// </summary>
        public Thickness NonprintableSpaceButtonPosition
        {
            get { return _nonprintableSpaceButtonPosition; }
            set
            {
                // Thickness equality compares all four sides, so a change to any one side raises
                // the notification.
                if (_nonprintableSpaceButtonPosition == value)
                    return;
                _nonprintableSpaceButtonPosition = value;
                OnPropertyChanged(nameof(NonprintableSpaceButtonPosition));
            }
        }

        public double WidthWithNonprintableSpace
        {
            get { return _widthWithNonprintableSpace; }
            private set
            {
                // The private setter uses exact double comparison to skip redundant notifications.
                if (_widthWithNonprintableSpace == value)
                    return;
                _widthWithNonprintableSpace = value;
                OnPropertyChanged(nameof(WidthWithNonprintableSpace));
            }
        }

        #region HasSelection NotifyPropertyChanged implementation

        /// <summary>
        /// Gets or sets a value indicating whether there are currently one or more
        /// objects selected.
        /// </summary>
        public bool HasSelection
        {
            get { return _hasSelection; }
            set
            {
                if (_hasSelection == value)
                { return; }

                _hasSelection = value;
                OnPropertyChanged(nameof(HasSelection));
            }
        }

        #endregion

        #region IsInLimbo NotifyPropertyChanged implementation

        /// <summary>
        /// Gets or sets a value indicating whether there are currently one or more
        /// objects in a 'Limbo' state. (Between the contents and the footer)
        /// </summary>
        public bool IsInLimbo
        {
            get { return _isInLimbo; }
            set
            {
                if (_isInLimbo == value)
                { return; }

                _isInLimbo = value;
                OnPropertyChanged(nameof(IsInLimbo));
            }
        }

        #endregion

        #region HideFromCalculationButtonEnabled property

        /// <summary>
        /// Flag to indicate if the Hide From Calculation Button is enabled
        /// (Highlightable)
        /// </summary>
        public bool HideFromCalculationButtonEnabled
        {
            get { return _hideFromCalculationButtonEnabled; }
            set
            {
                // Unlike the flags above, this setter has no equality check, so every assignment
                // raises PropertyChanged.
                _hideFromCalculationButtonEnabled = value;
                OnPropertyChanged(nameof(HideFromCalculationButtonEnabled));
            }
        }

        #endregion

        public Printing.IPageSnapshot GetPageSnapshot(int pageIndex)
        {
            // The snapshot is built by VisualHelper from this view model and the page index.
            return VisualHelper.CreatePageSnapshot(this, pageIndex);
        }

        public Valbeza.Wpf.Printing.PageIndexRange GetPagesContaining(IWhiteboardItem item)
        {
            // Both of these delegate to the page manager, which tracks how items are split across
            // pages.
            return _pageManager.GetPagesContaining(item);
        }

        public IList<IWhiteboardItem> GetWorksheetItemParts(IWhiteboardItem item)
        {
            return _pageManager.GetWorksheetItemParts(item);
        }

        #region HideFromCalculationButtonChecked property

        public bool HideFromCalculationButtonChecked
        {
            get { return _hideFromCalculationButtonChecked; }
            set
            {
                // Like HideFromCalculationButtonEnabled, this raises PropertyChanged on every
                // assignment, even when the value is unchanged.
                _hideFromCalculationButtonChecked = value;
                OnPropertyChanged(nameof(HideFromCalculationButtonChecked));
            }
        }

        #endregion

        #region WorksheetDragHandler property

        public WorksheetDragger WorksheetDragHandler
        {
            get { return _worksheetDragHandler; }
            set
            {
                _worksheetDragHandler = value;
                OnPropertyChanged(nameof(WorksheetDragHandler));
            }
        }

        #endregion

        #region IsAutoCalcChecked property

        public bool IsAutoCalcChecked
        {
            // This mirrors IsAutoCalcOn, which is why the IsAutoCalcOn setter also raises a change
            // for this name.
            get
            { return IsAutoCalcOn; }
        }

        #endregion

        public bool IsCalculationsEnabled
        {
            // The value is stored in the model, and the view model only notifies when it actually
            // changes.
            get { return _model.IsCalculationsEnabled; }
            set
            {
                if (_model.IsCalculationsEnabled != value)
                {
                    _model.IsCalculationsEnabled = value;
                    OnPropertyChanged(nameof(IsCalculationsEnabled));
                }
            }
        }

        public bool IsAutoCalcOn
        {
            get { return _model.IsAutoCalcOn; }
            set
            {
                if (_model.IsAutoCalcOn != value)
                {
                    _model.IsAutoCalcOn = value;
                    OnPropertyChanged(nameof(IsAutoCalcOn));
                    // Listeners bound to the read-only mirror IsAutoCalcChecked are notified in
                    // the same step.
                    OnPropertyChanged(nameof(IsAutoCalcChecked));
                }
            }
        }

        public bool IsCalculating
        {
            // Read-only pass-through to the model, with no change notification raised here.
            get { return _model.IsCalculating; }
        }

        public ICalculatable GetLastVisibleCalculatable()
        {
            // Visible pages are scanned from last to first so the first match found is the
            // bottom-most visible calculatable. When nothing qualifies, the method returns null.
            for (int i = VisiblePages.Count - 1; i >= 0; i--)
            {
                var page = VisiblePages[i];
                var wc = VisualHelper.FindWorksheetControlAncestor(page);
                // Zombie items are excluded before the items are sorted by location. The sorted
                // list is then walked from its end, and only items in view inside the page's
                // worksheet control are considered.
                var wbItems = ItemManager.SortItemsByLocation(page.WhiteboardItems.Where(item => !(item is IWhiteboardItemZombie)), false).ToList();
                for (int itemIdx = wbItems.Count() - 1; itemIdx >= 0; itemIdx--)
                {
                    var item = wbItems.ElementAt(itemIdx);
                    if (item != null && VisualHelper.IsItemInView(item, wc))
                    {
                        var calculatable = GetCalculatableFromVisibleWhiteBoardItem(item, wc);
                        // Calculatables marked as hidden from the calculation context are skipped,
                        // and the search moves to the previous item.
                        if (calculatable != null && !IsCalculableHiddenFromCalculationContext(calculatable))
                        {
                            return calculatable;
                        }
                    }
                }
            }

            return null;
        }

        public ICalculatable GetCalculatableFromVisibleWhiteBoardItem(IWhiteboardItem item, IWorksheetControl wc)
        {
            // If the whiteboard item is calculatable, then return it
            var itemCalc = item as ICalculatable;
            // A calculatable item is returned as it is, before any container or embedded-text
            // checks, and without the hidden check that callers apply themselves.
            if (itemCalc != null)
            {
                return itemCalc;
            }
            // Otherwise, check if it is a calculatable container
            var containerCalc = item as ICalculatableContainer;
            // Aggregate containers are skipped here and fall through to the embedded-text check,
            // which returns null for them unless they also carry embedded objects.
            if (containerCalc != null && !(containerCalc is ICalculatableAggregate))
            {
                // Return last calculatable child if the container is a plot
                if (containerCalc is Valbeza.Controls.Plots.IPlotControl || containerCalc is Valbeza.Controls.Plots.IPlotControl<Valbeza.Controls.Plots.XyzEquation>)
                {
                    // For plots, the last calculatable child is returned without checking whether
                    // it is in view. A plot with no children falls through to the collapsible-area
                    // and text checks.
                    var child = containerCalc.CalculatableChildren.LastOrDefault();
                    if (child != null)
                    {
                        return child;
                    }
                }

                // Return last most visible calculatable child if the container is a solveblock
                if (containerCalc is ICollapsibleAreaControl collapsibleAreaControl)
                {
                    if (collapsibleAreaControl.IsCollapsed)
                    {
                        // A collapsed area returns its last calculatable child directly. This can
                        // be null, and it is not checked for hidden status.
                        return containerCalc.CalculatableChildren.LastOrDefault();
                    }
                    else
                    {
                        // An expanded area is searched from its last item backwards through the
                        // same method, so nested containers are handled the same way. The first
                        // in-view result that is not hidden is returned.
                        for (int i = collapsibleAreaControl.WhiteboardItems.Count - 1; i >= 0; i--)
                        {
                            if (VisualHelper.IsItemInView(collapsibleAreaControl.WhiteboardItems[i], wc))
                            {
                                var calculatable = GetCalculatableFromVisibleWhiteBoardItem(collapsibleAreaControl.WhiteboardItems[i], wc);
                                if (calculatable != null && !IsCalculableHiddenFromCalculationContext(calculatable))
                                {
                                    return calculatable;
                                }
                            }
                        }
                    }
                }
            }

            // If the whiteboard item is a text object with embedded items
            // then check if it has any calculatables and return the last one
            var rtFormatter = item as IRichTextWithEmbeddedItem;
            // For rich text, embedded objects are checked from last to first. The in-view test is
            // applied to the text item itself, not to each embedded object.
            if (rtFormatter != null && rtFormatter.EmbeddedObjects.Any())
            {
                foreach (var obj in rtFormatter.EmbeddedObjects.Reverse())
                {
                    var embCalc = obj as ICalculatable;
                    if (embCalc != null && VisualHelper.IsItemInView(item, wc))
                    {
                        return embCalc;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Check if the given calculatable is visible to the context
        /// </summary>
        public bool IsCalculableHiddenFromCalculationContext(ICalculatable calc)
        {
            ICalculationHideableChild hideableCalc = calc as ICalculationHideableChild;
            // Calculatables that do not implement the hideable interface are never treated as
            // hidden.
            return hideableCalc != null && hideableCalc.HideFromCalculationContext;
        }

        /// <summary>
        /// Recalculate all calculatable children before reading the buffer
        /// </summary>
        public bool PreRecalculateAll
        {
            get { return _preRecalculateAll; }
            set
            {
                // Every assignment raises PropertyChanged, even when the value is unchanged.
                _preRecalculateAll = value;
                OnPropertyChanged(nameof(PreRecalculateAll));
            }
        }

        #region Content math format property

        public StaticMathFormat ContentMathFormat
        {
            get { return WorksheetContent.MathFormat; }
            // Forwards to the content section's math format, with no notification raised here.
            set { WorksheetContent.MathFormat = value; }
        }

        #region Property - PageManager
        public IWorksheetPageManager PageManager
        {
            get { return _pageManager; }
        }
        #endregion Property - PageManager

        #endregion

        #region OleObjectAutoResize
        public bool OleObjectAutoResize
        {
            get { return _oleObjectAutoResize; }
            set
            {
                // A setting change raises both PropertyChanged and FireChanged, like the display
                // flags.
                if (_oleObjectAutoResize == value) return;

                _oleObjectAutoResize = value;
                OnPropertyChanged(nameof(OleObjectAutoResize));

                FireChanged();
            }
        }
        public string DisplayFilePath
        {
            get { return _displayFilePath; }
            set
            {
                // The path change only raises PropertyChanged, not FireChanged.
                if (_displayFilePath == value) return;

                _displayFilePath = value;
                OnPropertyChanged(nameof(DisplayFilePath));
            }
        }
        #endregion

        #region IsSolveBlockLabelVisible

        /// <summary>
        /// Value indicating if solveblock labels should be displayed on the worksheet.
        /// </summary>
        public bool IsSolveBlockLabelVisible
        {
            get { return _isSolveBlockLabelVisible; }
            set
            {
                if (_isSolveBlockLabelVisible == value) return;

                _isSolveBlockLabelVisible = value;
                OnPropertyChanged(nameof(IsSolveBlockLabelVisible));

                // Label visibility changes also raise FireChanged, like the other restored
                // worksheet settings.
                FireChanged();
            }
        }

        #endregion
    }
}
