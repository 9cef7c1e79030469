/*
 * Creates worksheet controls, places them at the insertion point of the active section, and moves
 * selected items by whole grid cells. Most creators ask ControlCreator for a control and pass it
 * to AddItemAtInsertionPointAndActivate with an undo label. Some creators wrap their setup in a
 * CommandScope so the setup steps are recorded together. GetCurrentTextFormat picks the text
 * format that matches the active section, and GetCurrentTextFormatClone copies it without layout
 * style keys. DirectionalMoveHandler runs a MoveItemsCommand and then inserts space when a
 * page-wide item that moved down overlaps another item. HandleTextInput turns typed text into a
 * new equation and buffers the text in _textCache while the input method is suspended.
 */
using Microsoft.Win32;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.PersistentData;
using Valbeza.Undo;
using Valbeza.Wpf;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.Worksheet;

internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel, INotifyPropertyChanged, IDisposable
{
    /// <inheritdoc />
    public void AddItemAtLocation(IWhiteboardItem item, Point location)
    {
        // When a header or footer is active, that section places the item itself, and none of the
        // content-only adjustments below apply.
        if (!IsContentActive)
        {
            ActiveSection.AddItemAtLocation(item, location);
            return;
        }

        var adjustedLocation = location;

        // Items that ignore horizontal movement and width are pinned to x = 0. They are pushed
        // below any item whose vertical span crosses the requested Y, so the new item never starts
        // inside another item.
        if (GetItemIgnoreForHorizontalMovementAndWidth(item))
        {
            adjustedLocation = new Point(0, adjustedLocation.Y);

            // Matches items whose top is at or above Y and whose bottom is at or below it, which
            // means items that straddle the requested line.
            var itemsAbove = WorksheetItems.Where(i =>
                GetWorksheetSectionItemLocation(i).Y.IsLessThanOrEqual(adjustedLocation.Y)
                && ItemManager.GetItemRect(i).Bottom.IsGreaterThanOrEqual(adjustedLocation.Y));

            if (itemsAbove.Any())
            {
                // Example: a request at Y 100 with an item spanning 80 to 130 moves Y to 130. That
                // point is then snapped downward to the grid.
                adjustedLocation.Y = itemsAbove.Max(i => ItemManager.GetItemRect(i).Bottom);

                // Snapping toward Down keeps the point at or below the straddling item's bottom
                // instead of pulling it back up into that item.
                adjustedLocation = _worksheetGrid.GetNearestIntersectionInDirection(adjustedLocation, Direction.Down);
            }
        }
        
        WorksheetContent.AddItemAtLocation(item, adjustedLocation);

        // Content placement may land the item lower than requested, so the actual location is read
        // back and compared with the request.
        var actualLocation = GetWorksheetSectionItemLocation(item);
        if (actualLocation.Y.IsGreaterThan(location.Y))
        {
            // Only items whose top lies strictly between the requested Y and the landed Y are
            // shifted. Items at either boundary stay where they are.
            var itemsBetween = WorksheetItems.Where(i =>
                    GetWorksheetSectionItemLocation(i).Y.IsGreaterThan(location.Y)
                && GetWorksheetSectionItemLocation(i).Y.IsLessThan(actualLocation.Y));

            if (itemsBetween.Any())
            {
                // The shift is the landing gap plus the new item's height. Example: requested 100,
                // landed 130, height 40 gives 70, so an item at 110 moves to 180, which is below
                // the new item's bottom at 170.
                OffsetItemsVertically(actualLocation.Y - location.Y + ItemManager.GetItemRect(item).Height,
                    itemsBetween);
            }
        }
    }

    /// <inheritdoc />
    public IEquationControl CreateNewEquation(string sExpression)
    {
        var equation = ControlCreator.CreateEquationControl(sExpression);
        // Lets the equation ask the worksheet to turn it into a text region.
        equation.ChangeToTextBox += CreateTextRegionFromEquationControl;

        AddItemAtInsertionPointAndActivate(equation, "Add EquationControl");
        return equation;
    }

    private IEquationControl CreateNewEquation(ICommand command, object parameter)
    {
        // The equation is built empty, and the command fills it in before the equation is added to
        // the worksheet.
        var equation = ControlCreator.CreateEquationControl();

        // Only the InsertValue equation command wires up conversion to a text region. Equations
        // created by other commands never raise it into this view model.
        if (command is EquationInsertCommand { Name: "InsertValue" })
        {
            equation.ChangeToTextBox += CreateTextRegionFromEquationControl;
        }

        // If the command cannot run on the new equation, the equation is dropped without being
        // added, and null is returned.
        if (!VisualHelper.ExecuteCommandOnItem(equation, command, parameter))
        {
            return null;
        }

        AddItemAtInsertionPointAndActivate(equation, "Add EquationControl and execute command");

        // Commit is called again only when the executed command already left the equation
        // committed.
        if (equation.IsCommitted)
        {
            equation.Commit();
        }

        return equation;
    }

    private void CreateNewEquationWithInputControl(ICommand command, InputControlTypes? parameter)
    {
        // A type no equation takes adds no equation.
        CreateNewEquation(command, parameter)?.InputControlOnEquationActivated(parameter);
    }

    /// <inheritdoc />
    public IImageControl CreateImageControl()
    {
        // ControlCreator may return null, for example when no image is chosen. Nothing is then
        // added, and null is passed back to the caller.
        var imageControl = ControlCreator.CreateImageControl(true);
        if (imageControl != null)
        {
            AddItemAtInsertionPointAndActivate(imageControl, "Add Image");
        }

        return imageControl;
    }

    /// <inheritdoc />
    public IImageControl CreateImageControl(string fileName)
    {
        var imageControl = new ImageControl();
        // The Uri constructor throws on a null fileName or on a string it cannot parse, before
        // anything is added to the worksheet.
        imageControl.OriginalImageUri = new Uri(fileName);

        if (imageControl.OriginalImageUri != null)
        {
            AddItemAtInsertionPointAndActivate(imageControl, "Add Image");
            return imageControl;
        }

        return null;
    }

    internal TextFormat GetCurrentTextFormat()
    {
        var format = ContentTextFormat;
        // The first-page header and footer are tested before IsHeaderActive and IsFooterActive, so
        // they keep their own formats. Content format is the fallback when no header or footer is
        // active.
        if (ActiveSection == FirstPageHeader)
        {
            format = FirstPageHeaderTextFormat;
        }
        else if (ActiveSection == FirstPageFooter)
        {
            format = FirstPageFooterTextFormat;
        }
        else if (IsHeaderActive)
        {
            format = HeaderTextFormat;
        }
        else if (IsFooterActive)
        {
            format = FooterTextFormat;
        }

        return format;
    }

    /// <summary>
    /// Returns a clone of <paramref name="inputTextFormat"/> and removes the possibly set
    /// layout specific style key from it.
    /// </summary>
    public TextFormat GetCurrentTextFormatClone(TextFormat inputTextFormat)
    {
        // Cloning keeps the section's own format unchanged when the new control's style key is
        // reset below.
        var textFormat = inputTextFormat.Clone();
        // These three layout style keys belong to section layouts. A control created from such a
        // format falls back to the Normal style instead.
        if (textFormat.StyleKey == "areaLayoutStyle" ||
            textFormat.StyleKey == "headerLayoutStyle" ||
            textFormat.StyleKey == "footerLayoutStyle")
        {
            textFormat.StyleKey = "Normal";
        }

        return textFormat;
    }

    /// <inheritdoc />
    public IRichTextBase CreateTextboxControl(string text = null)
    {
        // The textbox gets a cleaned clone of the active section's format, plus the shared
        // style-change handler so later style edits reach it.
        var textbox = ControlCreator.CreateTextboxControl(
            GetCurrentTextFormatClone(GetCurrentTextFormat()),
            CurrentProofingLanguage, text, DataFormats.Text, false,
            _textStylesManager.TextStyleChangedHandler);

        AddItemAtInsertionPointAndActivate(textbox, "Add Textbox");

        return textbox;
    }

    /// <inheritdoc />
    public IFileNameControl CreateFileNameControl()
    {
        // Unlike the textbox, the file name and file path regions receive the current format as
        // is, without cloning or resetting the style key.
        var control = ControlCreator.CreateFileNameControl(GetCurrentTextFormat());
        AddItemAtInsertionPointAndActivate(control, "Add FileName Region");

        return control;
    }

    /// <inheritdoc />
    public IFilePathControl CreateFilePathControl()
    {
        var control = ControlCreator.CreateFilePathControl(GetCurrentTextFormat());
        AddItemAtInsertionPointAndActivate(control, "Add FilePath Region");
        return control;
    }

    /// <inheritdoc />
    public IPageNumberControl CreatePageNumberControl(string template)
    {
        // An existing page number region is reused before a new one is made. The active item is
        // checked first, then the first selected region, and only its template is changed.
        var control = ActiveItem as IPageNumberControl;
        if (control == null)
        {
            var selected = SelectedItems.OfType<IPageNumberControl>();
            if (selected.Count() > 0)
            {
                control = selected.First();
            }
        }

        if (control != null)
        {
            control.TemplateFormat = template;
            return control;
        }

        control = ControlCreator.CreatePageNumberControl(template, GetCurrentTextFormat());
        AddItemAtInsertionPointAndActivate(control, "Add PageNumber Region");

        return control;
    }

    /// <inheritdoc />
    public ISavedDateControl CreateSavedDateControl(string template)
    {
        // The same reuse rule as for page numbers applies: the active saved-date region wins, then
        // the first selected one, and nothing new is added.
        var control = ActiveItem as ISavedDateControl;
        if (control == null)
        {
            var selected = SelectedItems.OfType<ISavedDateControl>();
            if (selected.Count() > 0)
            {
                control = selected.First();
            }
        }

        if (control != null)
        {
            control.TemplateFormat = template;
            return control;
        }

        control = ControlCreator.CreateSavedDateControl(template, GetCurrentTextFormat());
        AddItemAtInsertionPointAndActivate(control, "Add Saved Date Region");

        return control;
    }

    /// <summary>
    /// Removes all controls in <see cref="ActiveSection" />'s <see cref="IWhiteboardControl.WhiteboardItems" /> collection
    /// that can be cast to <see cref="T"/>.
    /// </summary>
    private void RemoveRegionOfType<T>()
    {
        // ToList takes a snapshot before removing, so the section's collection is not changed
        // while it is being enumerated.
        ActiveSection.WhiteboardItems.OfType<T>().ToList().Each(item => ActiveSection.RemoveItem(item as IWhiteboardItem));
    }

    /// <inheritdoc />
    public IPlotControl CreateXYPlotControl(string xSExpression, string ySExpression)
    {
        // The plot gets a cleaned clone of the current format. The text style handler is attached
        // only when the plot derives from PlotControlBase.
        var plot = ControlCreator.CreateXYPlotControl(GetCurrentTextFormatClone(GetCurrentTextFormat()));

        var plotControlBase = plot as PlotControlBase;
        if (plotControlBase != null)
        {
            plotControlBase.TextStyleChangedHandler = _textStylesManager.TextStyleChangedHandler;
        }

        //Plot controls should be left undoable
        using (new CommandScope(new CompoundCommand()))
        {
            // Initialization runs inside its own compound command, so its steps are recorded apart
            // from the later "Add XYPlot" step.
            InitializePlotControl(plot, xSExpression, ySExpression);
        }

        AddItemAtInsertionPointAndActivate(plot, "Add XYPlot");
        return plot;
    }

    /// <inheritdoc />
    public IPlotControl CreateXYPlotControl()
    {
        // Empty expressions produce an XY plot with no traces defined yet.
        return CreateXYPlotControl(string.Empty, string.Empty);
    }

    /// <inheritdoc />
    public IPlotControl CreatePolarPlotControl(string xSExpression, string ySExpression)
    {
        var plot = ControlCreator.CreatePolarPlotControl(GetCurrentTextFormatClone(GetCurrentTextFormat()));

        var plotControlBase = plot as PlotControlBase;
        if (plotControlBase != null)
        {
            plotControlBase.TextStyleChangedHandler = _textStylesManager.TextStyleChangedHandler;
        }

        //Plot controls should be left undoable
        using (new CommandScope(new CompoundCommand()))
        {
            // Same grouping as the XY plot: setting the expressions is recorded in its own
            // compound command before the plot is added.
            InitializePlotControl(plot, xSExpression, ySExpression);
        }

        AddItemAtInsertionPointAndActivate(plot, "Add PolarPlot");
        return plot;
    }

    /// <inheritdoc />
    public IPlotControl CreatePolarPlotControl()
    {
        return CreatePolarPlotControl(string.Empty, string.Empty);
    }

    /// <inheritdoc />
    public IPlotControl<XyzEquation> CreateContourPlotControl()
    {
        // Null expressions are passed instead of empty strings, as for the 3D plot.
        return CreateContourPlotControl(null, null, null);
    }

    /// <inheritdoc />
    public IPlotControl<XyzEquation> Create3DPlotControl()
    {
        return Create3DPlotControl(null, null, null);
    }

    /// <inheritdoc />
    public IPlotControl<XyzEquation> CreateContourPlotControl(string xSExpression, string ySExpression, string zSExpression)
    {
        var plot = ControlCreator.CreateContourPlotControl();

        // Unlike the 3D plot, contour initialization runs outside any command scope.
        InitializeXYZPlotControl(plot, xSExpression, ySExpression, zSExpression);

        AddItemAtInsertionPointAndActivate(plot, "Add ContourPlot.");

        return plot;
    }

    /// <inheritdoc />
    public IPlotControl<XyzEquation> Create3DPlotControl(string xSExpression, string ySExpression, string zSExpression)
    {
        IPlotControl<XyzEquation> plot;

        //Plot controls should be left undoable
        using (new CommandScope(new CompoundCommand()))
        {
            // Both creation and initialization happen inside the compound scope here, and adding
            // to the worksheet happens after the scope closes.
            plot = ControlCreator.Create3DPlotControl();
            InitializeXYZPlotControl(plot, xSExpression, ySExpression, zSExpression);
        }

        AddItemAtInsertionPointAndActivate(plot, "Add 3D plot.");

        return plot;
    }

    /// <inheritdoc />
    public ISpecTableControl CreateSpecTableControl(object dimensions)
    {
        // A boxed TableCoordinate is unwrapped directly. Any other value goes through the
        // TableCoordinate type converter, and a result that is not a TableCoordinate becomes null.
        var coordinate = dimensions as TableCoordinate?;
        return CreateSpecTableControl(coordinate ?? TypeDescriptor.GetConverter(typeof(TableCoordinate)).ConvertFrom(dimensions) as TableCoordinate?);
    }

    /// <inheritdoc />
    public ISpecTableControl CreateSpecTableControl(TableCoordinate? dimensions)
    {
        ISpecTableControl specTable;
        // Creation and insertion share one named scope, so they are recorded together.
        using (new CommandScope("CreateSpecTableControl"))
        {
            specTable = ControlCreator.CreateSpecTableControl(dimensions);
            AddItemAtInsertionPointAndActivate(specTable, "Add SpecTable");
        }

        return specTable;
    }

    /// <inheritdoc />
    public IAggregateMathboardControl CreateSolveBlockControl()
    {
        // The solve block is sized from the worksheet grid cell, so its contents line up with the
        // grid.
        var mathboardControl = ControlCreator.CreateSolveBlockControl(_worksheetGrid.GridCellSize);

        AddItemAtInsertionPointAndActivate(mathboardControl, "Add SolveBlock");
        return mathboardControl;
    }

    /// <inheritdoc />
    public IAggregateMathboardControl CreateExcelComponentControl()
    {
        try
        {
            var mathboardControl = ControlCreator.CreateExcelComponentControl(_worksheetGrid.GridCellSize);

            // The component is committed only after it has been placed. An ApplicationException
            // from creation, placement or commit shows a warning and returns null.
            AddItemAtInsertionPointAndActivate(mathboardControl, "Add ExcelComponent");
            mathboardControl.Commit();
            return mathboardControl;
        }
        catch (ApplicationException e)
        {
            VisualHelper.DisplayWarningMessage(e.Message);
            return null;
        }
    }

    /// <inheritdoc />
    public IOleObjectControl CreateOleObjectControl(OleObjectControlCreationMethod creationMethod)
    {
        // Without a supplied method, a dialog owned by the main window decides which object is
        // created.
        creationMethod ??= new OleObjectControl.CreationMethodWithDialog(Application.Current.MainWindow);
        try
        {
            var control = ControlCreator.CreateOleObjectControl(
                new OleObjectControlCreationOptions(creationMethod, OleObjectAutoResize), DisplayFilePath);
            // A null control, for example from a cancelled dialog, adds nothing and is returned as
            // null.
            if (control != null)
            {
                AddItemAtInsertionPointAndActivate(control, "Insert Object");
            }

            return control;
        }
        catch (ApplicationException e)
        {
            VisualHelper.DisplayWarningMessage(e.Message);
            return null;
        }
    }

    /// <inheritdoc />
    public IAggregateMathboardControl CreateChartComponentControl()
    {
        try
        {
            var aggregateMathboardControl = ControlCreator.CreateChartComponentControl(_worksheetGrid.GridCellSize);
            AddItemAtInsertionPointAndActivate(aggregateMathboardControl, "Add ChartComponent");
            aggregateMathboardControl.Commit();
            return aggregateMathboardControl;
        }
        catch (ApplicationException e)
        {
            VisualHelper.DisplayWarningMessage(e.Message);
            return null;
        }
    }

    private ICollapsibleAreaControl CreateCollapsibleAreaControl()
    {
        var area = ControlCreator.CreateCollapsibleAreaControl(_worksheetGrid.GridCellSize);

        //Don't let the desired height get getter than the greater-gridline height.
        var height = PageLayout.MajorGridLines;
        // The new area's height is set to the major gridline spacing.
        ItemManager.SetHeight(area, height);

        AddItemAtInsertionPointAndActivate(area, "Add CollapsibleArea");
        return area;
    }

    private bool CanCreateExcelComponent()
    {
        // An Excel component needs both permission for the control type and the ability to create
        // an Excel container.
        return CanCreateControlOfType<IExcelComponentControl>() && OleUtils.CanCreateExcelContainer();
    }

    private bool CanCreateOleObjectControl()
    {
        return CanCreateControlOfType<IOleObjectControl>();
    }

    private bool CanCreateChartComponent()
    {
        return CanCreateControlOfType<IChartComponentControl>();
    }

    /// <inheritdoc />
    public IParagraphControl CreateTextBlockControl(string text = null)
    {
        // Unlike CreateTextboxControl, the text block always starts from the content format,
        // whichever section is active.
        var plotblock = ControlCreator.CreateTextBlockControl(
            GetCurrentTextFormatClone(ContentTextFormat),
            CurrentProofingLanguage, text, DataFormats.Text, _textStylesManager.TextStyleChangedHandler);

        AddItemAtInsertionPointAndActivate(plotblock, "Add TextBlock");

        return plotblock;
    }

    /// <inheritdoc />
    public Valbeza.Controls.Include.IIncludeWorksheetControl CreateIncludeControl(string filePath)
    {
        Valbeza.Controls.Include.IIncludeWorksheetControl include;
        using (new CommandScope("CreateIncludeControl"))
        {
            include = ControlCreator.CreateIncludeControl();
            AddItemAtInsertionPointAndActivate(include, "Add IncludeControl");
            // The path is set after the control is placed but inside the same scope, so placing
            // and pointing it at a file are recorded together.
            include.IncludedFilePath = filePath;
        }

        return include;
    }

    /// <inheritdoc />
    public Valbeza.Controls.Include.IIncludeWorksheetControl CreateIncludeControl()
    {
        return CreateIncludeControl("");
    }

    /// <inheritdoc />
    public ISpecTableControl CreateSpecTableControl()
    {
        return CreateSpecTableControl(null);
    }

    /// <inheritdoc />
    public IWorksheetPageBreak CreatePageBreakControl()
    {
        // The page break is only created. Nothing is added to the worksheet here.
        return ControlCreator.CreatePageBreakControl();
    }

    /// <summary>
    /// Moves are always allowed outside content, with nothing selected, or horizontally. Otherwise
    /// the line one grid cell beyond the selection must not cross an unselected collapsible area.
    /// Example: selection bottom 200 and cell height 20 give 220, and an area spanning 210 to 300
    /// blocks moving down.
    /// </summary>
    private bool CanMoveInDirection(Direction direction)
    {
        if (!IsContentActive)
        {
            return true;
        }

        if (SelectedItems.Count() == 0)
        {
            return true;
        }

        if (!direction.IsVertical())
        {
            return true;
        }

        // The selected item with the greatest top Y decides this case. When it is a collapsible
        // area, moving down is always allowed.
        if (direction == Direction.Down && SelectedItems.OrderBy(item => GetWorksheetSectionItemLocation(item).Y).Last() is ICollapsibleAreaControl)
        {
            return true;
        }

        // Despite its name, this set holds every unselected collapsible area, whatever its Y
        // position.
        var otherItemsWithSameYPosition = WorksheetItems.Except(this.SelectedItems).Where(item => item is ICollapsibleAreaControl);

        var itemsEdge = 0.0;
        if (direction == Direction.Down)
        {
            itemsEdge = SelectedItems.Max(item => GetItemRect(item).Bottom);
            itemsEdge += _worksheetGrid.GridCellSize.Height;
        }

        if (direction == Direction.Up)
        {
            itemsEdge = SelectedItems.Min(item => GetItemRect(item).Top);
            itemsEdge -= _worksheetGrid.GridCellSize.Height;
        }

        return !otherItemsWithSameYPosition.Any(item => GetItemRect(item).Top.IsLessThanOrEqual(itemsEdge) && GetItemRect(item).Bottom.IsGreaterThanOrEqual(itemsEdge));
    }

    private void DirectionalMoveHandler(Direction direction)
    {
        // Any other direction keeps the zero vector, so the move has no offset.
        Vector moveVector = new();
        switch (direction)
        {
            case Direction.Up:
                moveVector = new Vector(0, -_worksheetGrid.GridCellSize.Height);
                break;
            case Direction.Down:
                moveVector = new Vector(0, _worksheetGrid.GridCellSize.Height);
                break;
            case Direction.Right:
                moveVector = new Vector(_worksheetGrid.GridCellSize.Width, 0);
                break;
            case Direction.Left:
                moveVector = new Vector(-_worksheetGrid.GridCellSize.Width, 0);
                break;
            default:
                break;
        }

        DirectionalMoveHandler(direction, moveVector);
    }

    /// <summary>
    /// Move selected items with possible direct settings. 
    /// </summary>
    /// <param name="direction">The move direction of selected items.</param>
    /// <param name="offset">The offset by which the selected items are moved.</param>
    private void DirectionalMoveHandler(Direction direction, Vector offset)
    {
        // Header and footer sections handle directional keys themselves.
        if (IsFooterActive || IsHeaderActive)
        {
            ActiveSection.HandleDirectionalMove(direction);
            return;
        }
        // With nothing selected, the direction goes to the content section rather than moving any
        // items.
        if (SelectedItems.Count() == 0)
        {
            WorksheetContent.HandleDirectionalMove(direction);
            return;
        }

        // Page-wide items other than include controls are checked against their neighbours, sorted
        // by top so the topmost is tested first.
        var wideItemsToMove = SelectedItems.Where(item => item is IPageWideSizable and not Valbeza.Controls.Include.IIncludeWorksheetControl).OrderBy(i => GetWorksheetSectionItemLocation(i).Y);

        var otherItems = WorksheetItems.Except(this.SelectedItems);

        if (wideItemsToMove.Any() && direction == Direction.Up)
        {
            foreach (var widesizeableItem in wideItemsToMove)
            {
                // Collapsed areas are not checked. Every other wide item is.
                if (widesizeableItem is ICollapsibleAreaControl { IsCollapsed: false } || widesizeableItem is not ICollapsibleAreaControl)
                {
                    var movedItemNewTop = GetItemRect(widesizeableItem).Top + offset.Y;
                    // TakeWhile stops at the first unselected item whose top lies below the new
                    // top. Example: top 200 with offset -20 gives 180, and an item spanning 150 to
                    // 185 cancels the whole move.
                    if (otherItems
                        .TakeWhile(item => GetWorksheetSectionItemLocation(item).Y.IsLessThanOrEqual(movedItemNewTop))
                        .Any(item => GetItemRect(item).Bottom.IsGreaterThanOrEqual(movedItemNewTop)))
                    {
                        return;
                    }
                }
            }
        }

        var moveCommand = new MoveItemsCommand(this, offset, SelectedItems.ToList(), true);
        // The move runs before the downward overlap check below, which measures the items at their
        // new positions.
        moveCommand.Execute();

        if (wideItemsToMove.Any() && direction == Direction.Down)
        {
            var movedItemOverlapsWithPageBreak = false;
            var pageBreakLocation = default(Point);
            foreach (var movedWideItem in wideItemsToMove)
            {
                var newRect = GetItemRect(movedWideItem);
                var movedItemNewBottom = newRect.Bottom;

                // The check looks at unselected items whose top is at or below the wide item's old
                // bottom (new bottom minus offset) and at or above its new bottom, which are the
                // items it now runs into.
                if (otherItems.Where(item => GetWorksheetSectionItemLocation(item).Y.IsGreaterThanOrEqual(movedItemNewBottom - offset.Y))
                    .FirstOrDefault(item => GetItemRect(item).Top.IsLessThanOrEqual(movedItemNewBottom)) != null)
                {
                    movedItemOverlapsWithPageBreak = true;
                    // Space is inserted from the old bottom, and only the first overlap found is
                    // used.
                    pageBreakLocation = new Point(0, movedItemNewBottom - offset.Y);
                    break;
                }
            }

            if (movedItemOverlapsWithPageBreak)
            {
                // Rows to insert = offset divided by cell height, rounded up. Example: offset 20
                // and cell 20 give 1 row. The selection is ignored so the moved items are not
                // pushed again.
                var spaceInsertionCommand = new InsertSpaceCommandWithSideEffects(this, (int)(offset.Y / _worksheetGrid.GridCellSize.Height).Ceiling(), false,
                    new InsertSpaceCommand.CreationInfo
                    {
                        ReferencePoint = pageBreakLocation,
                        IgnoreIfEncounteredPageBreakBeforeItem = false,
                        ItemsIgnored = this.SelectedItems
                    });

                CommandBuffer.ExecuteAndAttach(spaceInsertionCommand);
            }
        }
    }

    /// <inheritdoc />
    public bool HandleTextInput(string text)
    {
        if (WpfUtils.ShouldSuspendInputMethod())
        {
            // While the input method is suspended, text piles up in the cache. BlockUntilInput
            // then waits, and an empty cache afterwards counts as handled.
            _textCache += text;
            ItemManager.BlockUntilInput();
            if (string.IsNullOrEmpty(_textCache))
            {
                return true;
            }

            // All of the buffered text is processed as one input, and the cache is cleared for the
            // next round.
            text = _textCache;
            _textCache = string.Empty;
        }

        if (string.IsNullOrEmpty(text)) return false;

        // When equations cannot be created here, the text is reported as unhandled.
        if (!CanCreateControlOfType<IEquationControl>())
        {
            return false;
        }

        IEquationControl equation;
        using (new CommandScope("Create Equation Control Via Keypress"))
        {
            //Create the new equation when text is entered
            equation = ControlCreator.CreateEquationControlWithTextInput(text);
            // The control from CreateEquationControlWithTextInput only decides whether to proceed.
            // The added equation comes from CreateNewEquation(null), where a null argument selects
            // the string overload.
            if (equation != null)
            {
                equation = CreateNewEquation(null);
                // The equation must finish loading before it can take the first character.
                ItemManager.BlockUntilLoaded();
                equation.Keypress(text[0].ToString());
            }
        }

        //There are more keys in the queue that should be processed, do that now.
        if (equation != null && text.Length > 1)
        {
            // Only the first character is typed inside the creation scope. The rest of the text is
            // typed afterwards, outside it.
            equation.Keypress(text[1..]);
        }

        //Return true to indicate that the key has been handled and bubbling should stop.
        return equation != null;
    }
}
