/*
 * Connects the worksheet's routed commands to the view model's handlers and can-execute checks,
 * and holds a few small toggles that those bindings call. SetupCommandBindings registers the
 * editing, insert, layout, clipboard, calculation, error-tracing and formatting commands, mostly
 * through CreateCommandBinding, with Paste going through CreatePreviewCommandBinding. Format and
 * plot commands that must reach one or more regions go through CreateRegionCommandBinding instead.
 * That binding sends the command to the active region if there is one, and otherwise to the
 * selected regions. The calculation-option toggles write into the model's document calculation
 * options and then call FireChanged. The header and footer toggles switch activation between that
 * area and the content.
 */
using DevComponents.WpfRibbon;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.Include;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Text;
using Valbeza.Controls.Whiteboard;
using Valbeza.Wpf;
using Size = System.Windows.Size;

namespace Valbeza.Controls.Worksheet
{
    internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
    {
        /// <summary>
        /// Registers the worksheet's command bindings. In each call the first lambda runs the
        /// command and the optional second one decides whether it is enabled. The overloads whose
        /// handler takes (RoutedCommand, object) pass the raised command on, so one handler,
        /// CreateNewEquation, can serve many insert commands and still tell which one fired.
        /// </summary>
        private void SetupCommandBindings()
        {
            // Up and Down moves get a direction-specific can-execute test, while Right and Left
            // are bound with a handler only. All four go through the same DirectionalMoveHandler,
            // differing only in the Direction value.
            CreateCommandBinding(EditingCommands.MoveDownByLine, (object param) => DirectionalMoveHandler(Direction.Down),
                (object param) => CanMoveInDirection(Direction.Down));
            CreateCommandBinding(EditingCommands.MoveUpByLine, (object param) => DirectionalMoveHandler(Direction.Up),
                (object param) => CanMoveInDirection(Direction.Up));
            CreateCommandBinding(EditingCommands.MoveRightByCharacter, (object param) => DirectionalMoveHandler(Direction.Right));
            CreateCommandBinding(EditingCommands.MoveLeftByCharacter, (object param) => DirectionalMoveHandler(Direction.Left));
            // Delete, Backspace and Enter are each routed to a worksheet-level handler, so these
            // keys are handled by the view model when a binding here is reached.
            CreateCommandBinding(EditingCommands.Delete, (object param) => HandleDelete());
            CreateCommandBinding(EditingCommands.Backspace, (object param) => HandleBackspace());
            CreateCommandBinding(EditingCommands.EnterParagraphBreak, (object param) => HandleEnter());
            // Both Tab directions share HandleTab and differ only in the FocusNavigationDirection
            // passed: Next for forward, Previous for backward.
            CreateCommandBinding(EditingCommands.TabForward, (object param) => HandleTab(FocusNavigationDirection.Next));
            CreateCommandBinding(EditingCommands.TabBackward, (object param) => HandleTab(FocusNavigationDirection.Previous));
            
            // InsertOperator is enabled by CanInsertOperator, which takes the parameter. The other
            // insert commands below use the parameterless CanCreateControlOfType<IEquationControl>
            // check instead.
            CreateCommandBinding(EquationCommands.InsertOperator, (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param), CanInsertOperator);
            CreateCommandBinding(EquationCommands.InsertEvaluation,
                (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param),
                (object param) => CanCreateControlOfType<IEquationControl>());
            CreateCommandBinding(EquationCommands.InsertSymbolicEvaluation,
                (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param),
                (object param) => CanCreateControlOfType<IEquationControl>());
            CreateCommandBinding(EquationCommands.InsertValue,
                (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param),
                (object param) => CanCreateControlOfType<IEquationControl>());
            CreateCommandBinding(EquationCommands.InsertId,
                (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param),
                (object param) => CanCreateControlOfType<IEquationControl>());
            CreateCommandBinding(EquationCommands.InsertMatrix,
                (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param),
                (object param) => CanCreateControlOfType<IEquationControl>());
            // The parameter is read as a nullable InputControlTypes. The as-cast yields null when
            // the parameter is missing or of another type, and both the handler and the
            // can-execute check receive that same null.
            CreateCommandBinding(EquationCommands.InsertInputControl,
                (RoutedCommand cmd, object param) => CreateNewEquationWithInputControl(cmd, param as InputControlTypes?),
                (object param) => CanCreateInputControlOfType<IEquationControl>(param as InputControlTypes?));
            CreateCommandBinding(EquationCommands.InsertFunction,
                (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param),
                (object param) => CanCreateControlOfType<IEquationControl>());
            CreateCommandBinding(EquationCommands.InsertString,
                (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param),
                (object param) => CanCreateControlOfType<IEquationControl>());
            CreateCommandBinding(EquationCommands.InsertKeyword,
                (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param),
                (object param) => CanCreateControlOfType<IEquationControl>());
            CreateCommandBinding(EquationCommands.InsertModifier,
                (RoutedCommand cmd, object param) => CreateNewEquation(cmd, param),
                (object param) => CanCreateControlOfType<IEquationControl>());
            // Bound without a can-execute check, unlike NewMathRegion just below, which runs the
            // same CreateNewEquation(string) path but is gated by the equation-creation check.
            CreateCommandBinding(OleBaseComponentCommands.NewOleComponentExpression,
                (object param) => CreateNewEquation(param as string));
            CreateCommandBinding(WorksheetCommands.NewMathRegion,
                (object param) => CreateNewEquation(param as string),
                (object param) => CanCreateControlOfType<IEquationControl>());
            // Both image commands use the same IImageControl check. The plain one creates an image
            // with no argument, and the FromPath one passes its parameter as a string (null if it
            // is not one).
            CreateCommandBinding(WorksheetCommands.NewImageRegion,
                (object param) => CreateImageControl(),
                (object param) => CanCreateControlOfType<IImageControl>());
            CreateCommandBinding(WorksheetCommands.NewImageRegionFromPath,
                (object param) => CreateImageControl(param as string),
                (object param) => CanCreateControlOfType<IImageControl>());
            CreateCommandBinding(WorksheetCommands.NewTextRegion,
                (object param) => CreateTextboxControl(param as string),
                (object param) => CanCreateControlOfType<IRichTextBase>());
            // XY and polar plots expect an XyEquation parameter, while contour and 3D plots expect
            // an XyzEquation. An as-cast of any other parameter gives null, which is handed to the
            // creator. All four plot types share the IPlotControl check.
            CreateCommandBinding(WorksheetCommands.NewPlot,
                (object param) => CreateXYPlotControl(param as XyEquation),
                (object param) => CanCreateControlOfType<IPlotControl>());
            CreateCommandBinding(WorksheetCommands.NewPolarPlot,
                (object param) => CreatePolarPlotControl(param as XyEquation),
                (object param) => CanCreateControlOfType<IPlotControl>());
            CreateCommandBinding(WorksheetCommands.NewContourPlot,
                (object param) => CreateContourPlotControl(param as XyzEquation),
                (object param) => CanCreateControlOfType<IPlotControl>());
            CreateCommandBinding(WorksheetCommands.New3DPlot,
                (object param) => Create3DPlotControl(param as XyzEquation),
                (object param) => CanCreateControlOfType<IPlotControl>());
            // The spec table receives the raw parameter object, uncast, unlike the typed
            // parameters of the neighbouring commands.
            CreateCommandBinding(WorksheetCommands.NewSpecTable,
                (object param) => CreateSpecTableControl(param),
                (object param) => CanCreateControlOfType<ISpecTableControl>());
            CreateCommandBinding(WorksheetCommands.NewSolveBlock,
                (object param) => CreateSolveBlockControl(),
                (object param) => CanCreateControlOfType<ISolveBlockControl>());
            CreateCommandBinding(WorksheetCommands.NewExcelComponent,
                (object param) => CreateExcelComponentControl(),
                (object param) => CanCreateExcelComponent());
            CreateCommandBinding(WorksheetCommands.InsertOleObject,
                (object param) => CreateOleObjectControl(param as OleObjectControlCreationMethod),
                (object param) => CanCreateOleObjectControl());
            CreateCommandBinding(WorksheetCommands.NewChartComponent,
                (object param) => CreateChartComponentControl(),
                (object param) => CanCreateChartComponent());
            CreateCommandBinding(WorksheetCommands.NewCollapsibleArea,
                (object param) => CreateCollapsibleAreaControl(),
                (object param) => CanCreateControlOfType<ICollapsibleAreaControl>());
            CreateCommandBinding(WorksheetCommands.NewParagraph,
                (object param) => CreateTextBlockControl(param as string),
                (object param) => CanCreateParagraphControl());
            CreateCommandBinding(WorksheetCommands.NewIncludeRegion,
                (object param) => CreateIncludeControl(param as string),
                (object param) => CanCreateControlOfType<IIncludeWorksheetControl>());
            // File name and file path regions use CanCreateFileSpecificRegion rather than the
            // generic creation check. Saved date and page number regions below use their own
            // dedicated checks.
            CreateCommandBinding(WorksheetCommands.NewFileNameRegion,
                (object param) => CreateFileNameControl(),
                (object param) => CanCreateFileSpecificRegion<IFileNameControl>());
            CreateCommandBinding(WorksheetCommands.NewFilePathRegion,
                (object param) => CreateFilePathControl(),
                (object param) => CanCreateFileSpecificRegion<IFilePathControl>());
            CreateCommandBinding(WorksheetCommands.NewSavedDateRegion,
                (object param) => CreateSavedDateControl(param as string),
                (object param) => CanCreateSavedDateControl());
            CreateCommandBinding(WorksheetCommands.NewPageNumberRegion,
                (object param) => CreatePageNumberControl(param as string),
                (object param) => CanCreatePageNumberControl());
            CreateCommandBinding(WorksheetCommands.NewPageBreak,
                (object param) => InsertPageBreak(),
                (object param) => CanCreateControlOfType<IWorksheetPageBreak>());
            // Each remove command pairs RemoveRegionOfType<T> with CanRemoveRegionOfType<T> for
            // the same T. The four commands cover the file name, file path, saved date and page
            // number region types.
            CreateCommandBinding(WorksheetCommands.RemoveFileNameRegion,
                (object param) =>RemoveRegionOfType<IFileNameControl>(),
                (object param) => CanRemoveRegionOfType<IFileNameControl>());
            CreateCommandBinding(WorksheetCommands.RemoveFilePathRegion,
                (object param) => RemoveRegionOfType<IFilePathControl>(),
                (object param) => CanRemoveRegionOfType<IFilePathControl>());
            CreateCommandBinding(WorksheetCommands.RemoveSavedDateRegion,
                (object param) =>RemoveRegionOfType<ISavedDateControl>(),
                (object param) => CanRemoveRegionOfType<ISavedDateControl>());
            CreateCommandBinding(WorksheetCommands.RemovePageNumberRegion,
                (object param) => RemoveRegionOfType<IPageNumberControl>(),
                (object param) => CanRemoveRegionOfType<IPageNumberControl>());
            // The three whiteboard delete commands each pair a handler with its matching
            // can-execute method. The third acts on the active item or the selected items.
            CreateCommandBinding(WhiteboardCommands.DeleteActiveItem, param => DeleteActiveItem(), param => CanDeleteActiveItem());
            CreateCommandBinding(WhiteboardCommands.DeleteSelectedItems, param => DeleteSelectedItems(), param => CanDeleteSelectedItems());
            CreateCommandBinding(WhiteboardCommands.DeleteActiveOrSelectedItems, param => DeleteActiveOrSelectedItems(), param => CanDeleteActiveOrSelectedItems());
            // The parameter is unboxed straight into PageLayoutMode when executing, so it must be
            // a boxed PageLayoutMode. Enablement is left to CanTogglePageLayout, which receives
            // the same parameter.
            CreateCommandBinding(WorksheetCommands.TogglePageLayout, param => WorksheetPageLayoutMode = (PageLayoutMode)param, param => CanTogglePageLayout(param));
            CreateCommandBinding(WorksheetCommands.ControlEnterContextCommand, param => HandleControlEnter());
            CreateCommandBinding(WhiteboardCommands.SelectAllRegions, param => HandleSelectAll());
            CreateCommandBinding(WorksheetCommands.GotoPage, param => HandleGoToPage(param), param => CanGotopage(param));
            // Go-to-page by key or menu opens the current page number for editing.
            CreateCommandBinding(WorksheetCommands.EditCurrentGotoPage, param => EnableEditCurrentPageNumber = true);
            // The custom margins dialog and the automation API send the margins in DIPs as a Thickness.
            CreateCommandBinding(WorksheetCommands.SetCustomPageMarginInDipsCommand, param => PageLayout.SetPageMarginInDips((Thickness)param), param => param is Thickness);
            // The type test in the can-execute half guards the cast in the execute half. A null or
            // non-Color parameter keeps the command disabled, so the background is only ever set
            // from a real Color.
            CreateCommandBinding(WorksheetCommands.SetPageBackgroundColorCommand, param => PageLayout.PageBackgroundColor = (System.Windows.Media.Color)param, param => param is System.Windows.Media.Color);
            
            // Copy and Cut are ordinary bindings, but Paste is registered through
            // CreatePreviewCommandBinding instead.
            CreateCommandBinding(ApplicationCommands.Copy, param => CopySelection(), param => CanCopySelection());
            CreateCommandBinding(ApplicationCommands.Cut, param => CutSelection(), param => CanCutSelection());
            CreatePreviewCommandBinding(ApplicationCommands.Paste, param => Paste(), param => CanPaste());
            
            // The space commands read their parameter as a nullable int, which is null when none
            // is given. InsertPage reuses InsertSpace with LinesPerPage, so inserting a page
            // inserts one page's worth of lines. The two remove commands differ only in Direction.
            CreateCommandBinding(WorksheetCommands.InsertSpace, (object param) => InsertSpace(param as int?), (object param) => CanInsertSpace());
            CreateCommandBinding(WorksheetCommands.RemoveSpaceBelow, (object param) => RemoveSpace(param as int?, Direction.Down), (object param) => CanRemoveSpace(Direction.Down));
            CreateCommandBinding(WorksheetCommands.RemoveSpaceAbove, (object param) => RemoveSpace(param as int?, Direction.Up), (object param) => CanRemoveSpace(Direction.Up));
            CreateCommandBinding(WorksheetCommands.InsertPage, (object param) => InsertSpace(LinesPerPage), (object param) => CanInsertSpace());
            // Grid, solve-block label, major gridline and frame toggles are plain flips. Only the
            // solve-block label toggle has a can-execute check.
            CreateCommandBinding(WorksheetCommands.ToggleShowGrid, (object param) => ToggleShowGrid());
            CreateCommandBinding(WorksheetCommands.ToggleSolveBlockLabelsVisibilityCommand, (param) => ToggleIsSolveBlockLabelVisible(), (param) => CanToggleIsSolveBlockLabelVisible());
            CreateCommandBinding(WorksheetCommands.ShowMajorGridlinesCommand, (object param) => ToggleShowMajorGridlines());
            CreateCommandBinding(WorksheetCommands.ToggleShowFrame, (object param) => ToggleShowFrame());
            // Commit runs Evaluate with no enablement check.
            CreateCommandBinding(EquationCommands.Commit, (object param) => Evaluate());
            CreateCommandBinding(EquationCommands.ToggleHideFromCalculationContext, (object param) => ToggleHideFromCalculationContext(),
                (object param) => CanToggleHideFromCalculationContext());
            
            // Error tracing.
            CreateCommandBinding(WorksheetCommands.GoToFirstError, (param) => GoToFirstError(), (param) => ErrorCanTraceBackward());
            // First and previous share the backward check, while last and next (below) share the
            // forward check. Each pair is enabled or disabled together.
            CreateCommandBinding(WorksheetCommands.GoToPreviousError, (param) => GoToPreviousError(), (param) => ErrorCanTraceBackward());
            CreateCommandBinding(WorksheetCommands.GoToLastError, (param) => GoToLastError(), (param) => ErrorCanTraceForward());
            CreateCommandBinding(WorksheetCommands.GoToNextError, (param) => GoToNextError(), (param) => ErrorCanTraceForward());
            
            // Stop, recalculate-all and calculate-now are bound without can-execute checks.
            CreateCommandBinding(WorksheetCommands.StopRunningCalculations, (param) => HandleStopRunningCalculations());
            CreateCommandBinding(WorksheetCommands.RecalculateWorksheet, (param) => FireRecalculateAll());
            CreateCommandBinding(WorksheetCommands.CalculateNow, (param) => FireCalculateNow());
            // Both toggles unbox the parameter to bool, so the sender must supply the new state as
            // a bool rather than have it flipped here.
            CreateCommandBinding(WorksheetCommands.ToggleAutoCalculation, (param) => HandleToggleAutoCalculation((bool)param));
            CreateCommandBinding(WorksheetCommands.ToggleCalculationsEnabled, (param) => IsCalculationsEnabled = (bool)param);
            // The parameter is the CalculationOptions property to flip; only the options the command
            // keys to a functionality are flipped. The model hands the new value to the engine.
            CreateCommandBinding(WorksheetCommands.ToggleCalculationOptionsCommand, (param) => ToggleCalculationOption((DependencyProperty)param),
                (param) => ((Valbeza.Wpf.RoutedUICommandWithFunctionalityParameterKey)WorksheetCommands.ToggleCalculationOptionsCommand).TryGetFunctionalityKey(param, out _));
            // Bin/oct/hex mode has its own command and flips BinOctHexMode directly, instead of
            // going through ToggleCalculationOptionsCommand's DependencyProperty parameter.
            CreateCommandBinding(WorksheetCommands.ToggleBinOctHexModeCalculationOptionCommand, (param) => ToggleBinOctHexMode());
            CreateCommandBinding(WorksheetCommands.RemoveAnnotations, (param) => HandleRemoveAnnotations(), (param) => RemoveAnnotationsCanExecute());
            
            // Vertical separation passes Dimension.Height and horizontal passes Dimension.Width,
            // both to the same handler and to the matching can-execute check.
            CreateCommandBinding(WhiteboardCommands.SeparateOverlappedItemsVertically, (object param) => SeparateOverlappedItems(Dimension.Height), 
                (object param) => CanSeparateOverlappedItems(Dimension.Height));
            CreateCommandBinding(WhiteboardCommands.SeparateOverlappedItemsHorizontally, (object param) => SeparateOverlappedItems(Dimension.Width), 
                (object param) => CanSeparateOverlappedItems(Dimension.Width));
            
            // Input and output marking each use their own toggle and check. The command names live
            // on IORegionCommands, apart from the worksheet commands.
            CreateCommandBinding(IORegionCommands.ToggleInputRegion, (param) => ToggleInputRegions(), (param) => CanToggleRegionsAsInput());
            CreateCommandBinding(IORegionCommands.ToggleOutputRegion, (param) => ToggleOutputRegions(), (param) => CanToggleRegionsAsOutput());
            
            // Page up and down are bound without can-execute checks.
            CreateCommandBinding(EditingCommands.MoveUpByPage, (param) => PageUp());
            CreateCommandBinding(EditingCommands.MoveDownByPage, (param) => PageDown());
            
            // Dictionary, style-from and proofing language commands raised by rich text reach
            // these worksheet handlers.
            CreateCommandBinding(RichTextBase.AddToDictionaryCommand, (param) => HandleAddToDictionary(), (param) => CanAddToDictionary());

            CreateCommandBinding(RichTextBase.TextStyleCreateFromCommand, (param) => HandleCreateStyleFrom(), (param) => CanCreateStyleFrom());
            // The CultureInfo type test guards the cast in the handler, so a missing or
            // wrong-typed language leaves the command disabled.
            CreateCommandBinding(RichTextBase.SetCurrentProofingLanguageCommand, (param) => HandleSetCurrentProofingLanguage((CultureInfo)param), (param) => param is CultureInfo);
            
            // Adding and removing a bookmark tag each pair a handler with its own can-execute
            // method.
            CreateCommandBinding(RegionCommands.TagCommand, (param) => HandleBookmarkTag(), (param) => CanBookmarkTag());
            CreateCommandBinding(RegionCommands.RemoveTagCommand, (param) => HandleRemoveBookmarkTag(), (param) => CanRemoveBookmarkTag());

            // Plot and format commands raised at the worksheet (several regions selected, or the
            // automation) go to the active region or to the selected ones.
            CreateRegionCommandBinding(RegionCommands.ChangePlotBackgroundCommand, PropertiesForUpdate.PlotBackgroundType);
            // Each entry names the shared value that the selection reads back after dispatch: the
            // plot axis-expression flag, the number format and the matrix format.
            CreateRegionCommandBinding(RegionCommands.ShowAxisExpressionsCommand, PropertiesForUpdate.PlotShowAxisExpressions);
            CreateRegionCommandBinding(EquationCommands.SetNumberFormatFieldCommand, PropertiesForUpdate.NumberFormat);
            CreateRegionCommandBinding(EquationCommands.SetMatrixFormatFieldCommand, PropertiesForUpdate.MatrixFormat);
            // The five math format commands are bound in a loop with PropertiesForUpdate.None,
            // which names no shared value to read back after dispatch.
            foreach (var mathFormatCommand in new[] { MathFormat.ClearMathFormatCommand, MathFormat.ChangeFontColorCommand,
                         MathFormat.ChangeHighlightColorCommand, MathFormat.IncreaseFontSizeCommand, MathFormat.DecreaseFontSizeCommand })
                CreateRegionCommandBinding(mathFormatCommand, PropertiesForUpdate.None);
            
            // Header and footer editing are toggles, so raising the same command twice returns to
            // the content.
            CreateCommandBinding(WorksheetCommands.EditHeader, (param) => ToggleHeaderActivation());
            CreateCommandBinding(WorksheetCommands.EditFooter, (param) => ToggleFooterActivation());
            // The dialog's owner is the application's main window. The null-conditional gives a
            // null owner when Application.Current is null.
            CreateCommandBinding(WorksheetCommands.LaunchHeaderAndFooterOptionsDialogCommand,
                (param) => HeaderFooterOptionsDialog.ShowHeaderFooterOptionsDialog(Application.Current?.MainWindow, this));
        }

        /// <summary>
        /// A command raised at the worksheet and not from within a region (with several regions
        /// selected the focus is on the pages; the automation targets the worksheet) goes to the
        /// active region, else to the selected regions through their collection, which then reads
        /// back the shared value named by propertyForUpdate. What a region raises, or sends back up
        /// unhandled, is left alone.
        /// </summary>
        private void CreateRegionCommandBinding(RoutedCommand command, PropertiesForUpdate propertyForUpdate)
        {
            // The can-execute half turns the binding off whenever the event source has an
            // IWhiteboardItem ancestor or is one, so commands raised inside a region stay with
            // that region. Otherwise it asks the active region, or, with none active, needs at
            // least one selected region that can run the command. SelectedDescendants?.Count > 0
            // is false for both a null and an empty selection.
            CommandBindings.Add(new CommandBinding(command, (s, e) =>
            {
                // The active region takes precedence over the selection. For example, with region
                // A active and regions B and C selected, the command runs only on A. The selection
                // is used only when nothing is active.
                if (ActiveDescendant != null)
                    command.Execute(e.Parameter, ActiveDescendant as IInputElement);
                else
                    new RegionCollectionWithProperty(SelectedDescendants).DispatchCommand(command, e.Parameter, propertyForUpdate);
            }, (s, e) => e.CanExecute = (e.Source as DependencyObject)?.TryFindAncestorIncludingSelf<IWhiteboardItem>() == null
                && (ActiveDescendant != null
                    ? command.CanExecute(e.Parameter, ActiveDescendant as IInputElement)
                    : SelectedDescendants?.Count > 0 && new RegionCollectionWithProperty(SelectedDescendants).CanExecuteOnAnyRegion(command, e.Parameter))));
        }

        /// <summary>
        /// Flips the document's calculation option (a bool property of its CalculationOptions),
        /// which is saved with the worksheet.
        /// </summary>
        private void ToggleCalculationOption(DependencyProperty option)
        {
            // Reads the option's current value, casts it to bool and writes the negation. The
            // option therefore has to be a bool-typed property of DocCalculationOptions, or the
            // cast throws. For example, true becomes false and a second toggle gives true again.
            _model.DocCalculationOptions.SetValue(option, !(bool)_model.DocCalculationOptions.GetValue(option));
            // Called only after the write, so it follows the new option value.
            FireChanged();
        }

        /// <summary>
        /// Same flip as ToggleCalculationOption, but through the typed BinOctHexMode property,
        /// followed by the same FireChanged call.
        /// </summary>
        private void ToggleBinOctHexMode()
        {
            _model.DocCalculationOptions.BinOctHexMode = !_model.DocCalculationOptions.BinOctHexMode;
            FireChanged();
        }

        /// <summary>
        /// When the header is not active, it is activated and the method returns early. When it is
        /// already active, control goes back to the content. Starting from the content, two calls
        /// go header, then content.
        /// </summary>
        private void ToggleHeaderActivation()
        {
            if (!IsHeaderActive)
            {
                ActivateHeader();
                return;
            }

            ActivateContent();
        }

        /// <summary>
        /// Mirrors ToggleHeaderActivation for the footer: activate it when inactive, otherwise go
        /// back to the content.
        /// </summary>
        private void ToggleFooterActivation()
        {
            if (!IsFooterActive)
            {
                ActivateFooter();
                return;
            }

            ActivateContent();
        }

        /// <summary>
        /// The setter returns early when the value is unchanged, so OnPropertyChanged is raised
        /// only on a real change. For example, setting true twice notifies once.
        /// </summary>
        public bool IsRegionBorderShown
        {
            get => _isRegionBorderShown;
            set
            {
                if (_isRegionBorderShown == value)
                    return;
                _isRegionBorderShown = value;
                OnPropertyChanged();
            }
        }
    }
}
