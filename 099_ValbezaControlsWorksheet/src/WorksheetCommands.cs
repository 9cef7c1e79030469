using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Text;
using Valbeza.Controls.Whiteboard;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;
using System;
using System.Windows.Input;

namespace Valbeza.Controls.Worksheet
{
    public class WorksheetCommands
    {
        #region Constructor
        
        #region Static Constructor

        /// <summary>
        /// Runs once per process, before first use of any member. Static field initializers such as
        /// _typeOfWorksheetControl run before this body even though they are declared below it, so
        /// the owner types are set when the commands are built. Class input bindings registered
        /// here stay in force for every WorksheetControl for the life of the process.
        /// </summary>
        static WorksheetCommands()
        {
            #region CommandsDefinition

            #region New region insertion Menu

            // Commands built with RoutedUICommandWithFunctionalityKey carry an
            // EnumFunctionalityKey next to the usual text, name and owner type. Plain
            // RoutedUICommand instances carry no key.
            NewMathRegion = new RoutedUICommandWithFunctionalityKey
                ("New Math Region", 
                 "NewMathRegion", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.NewMathRegion);

            NewTextRegion = new RoutedUICommandWithFunctionalityKey
                ("New Text Region", 
                 "NewTextRegion", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.NewTextRegion);

            NewParagraph = new RoutedUICommandWithFunctionalityKey
                ("New Paragraph", 
                 "NewParagraph", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.NewParagraphRegion);

            NewImageRegion = new RoutedUICommandWithFunctionalityKey
                ("New Image Region", 
                 "NewImageRegion", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.NewImageRegion);

            // Carries no functionality key, unlike NewImageRegion, which imports from a dialog.
            NewImageRegionFromPath = new RoutedUICommand
                ("New Image Region From Path", 
                 "NewImageRegionFromPath", 
                 _typeOfWorksheetControl);

            NewSpecTable = new RoutedUICommandWithFunctionalityKey
                ("New Spec Table",
                 "NewSpecTable",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.NewSpecTable);

            NewPlot = new RoutedUICommandWithFunctionalityKey
                ("New Plot", 
                 "NewPlot", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.NewPlot);

            NewPolarPlot = new RoutedUICommandWithFunctionalityKey
                ("New Polar Plot", 
                 "NewPolarPlot", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.NewPolarPlot);

            NewContourPlot = new RoutedUICommandWithFunctionalityKey
                ("New Contour Plot",
                 "NewContourPlot",
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.NewContourPlot);

            New3DPlot = new RoutedUICommandWithFunctionalityKey
                ("New 3D Plot", 
                 "New3DPlot", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.New3DPlot);

            NewSolveBlock = new RoutedUICommandWithFunctionalityKey
                ("New Solve Block",
                 "NewSolveBlock",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.NewSolveBlock);

            // Gesture: Ctrl+Shift+E, registered below.
            NewExcelComponent = new RoutedUICommandWithFunctionalityKey
                ("New Excel Component", 
                 "NewExcelComponent", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.NewExcelComponent);

            InsertOleObject = new RoutedUICommandWithFunctionalityKey
                ("Insert Object",
                 "InsertOleObject",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.InsertOleObject);

            NewChartComponent = new RoutedUICommandWithFunctionalityKey
                ("New Chart Component",
                 "NewChartComponent",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.NewChartComponent);

            NewCollapsibleArea = new RoutedUICommandWithFunctionalityKey
                ("New Collapsible Area",
                "NewCollapsibleArea",
                _typeOfWorksheetControl,
                EnumFunctionalityKey.NewCollapsibleArea);

            ImportData = new RoutedUICommand
                ("ImportData",
                "Import Data",
                _typeOfWorksheetControl);

            NewIncludeRegion = new RoutedUICommandWithFunctionalityKey
                ("New Include Region", 
                 "NewIncludeRegion", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.NewIncludeRegion);

            NewPageNumberRegion = new RoutedUICommand
                ("New PageNumber Region",
                 "NewPageNumberRegion",
                 _typeOfWorksheetControl);

            RemovePageNumberRegion = new RoutedUICommand
                ("RemovePageNumberRegion",
                "Delete PageNumber Region", 
                _typeOfWorksheetControl);

            NewSavedDateRegion = new RoutedUICommand
                ("NewSavedDateRegion",
                 "New SavedDate Region",
                 _typeOfWorksheetControl);

            RemoveSavedDateRegion = new RoutedUICommand
                ("RemoveSavedDateRegion",
                "Delete SavedDate Region",
                _typeOfWorksheetControl);

            NewFileNameRegion = new RoutedUICommand
                ("NewFileNameRegion",
                 "New FileName Region",
                 _typeOfWorksheetControl);

            RemoveFileNameRegion = new RoutedUICommand
                ("RemoveFileNameRegion", 
                "Delete FileName Region",
                _typeOfWorksheetControl);

            NewFilePathRegion = new RoutedUICommand
                ("NewFilePathRegion",
                "New FilePath Region",
                _typeOfWorksheetControl);

            RemoveFilePathRegion = new RoutedUICommand
                ("RemoveFilePathRegion",
                "Delete FilePath Region",
                _typeOfWorksheetControl);

            #endregion New region insertion command

            #region Header And Footer

            EditHeader = new RoutedUICommand
                ("EditHeader",
                "Edit Header",
                _typeOfWorksheetControl);

            EditFooter = new RoutedUICommand
                 ("EditFooter", 
                 "Edit Footer", 
                 _typeOfWorksheetControl);

            LaunchHeaderAndFooterOptionsDialogCommand = new RoutedUICommandWithFunctionalityKey
                ("LaunchHeaderAndFooterOptionsDialog", 
                 "LaunchHeaderAndFooterOptionsDialog", 
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.LaunchHeaderAndFooterOptionsDialog);

            #endregion Header And Footer

            #region Page Break Resources

            // The owner type here is the interface, unlike most commands in this class.
            NewPageBreak = new RoutedUICommandWithFunctionalityKey
                ("New PageBreak Region", 
                "NewPageBreak",
                _typeOfIWorksheetControl,
                EnumFunctionalityKey.NewPageBreak);

            // The functionality key is looked up by the command parameter rather than fixed.
            // PageMode maps to TogglePageModeLayout and DraftMode to ToggleDraftModeLayout. A
            // parameter that is not in this dictionary has no key. The owner is the
            // IWorksheetControl interface, not the concrete control.
            TogglePageLayout = new RoutedUICommandWithFunctionalityParameterKey
                ("Toggle between PageMode and DraftMode",
                 "TogglePageLayout",
                 _typeOfIWorksheetControl,
                 new System.Collections.Generic.Dictionary<object, EnumFunctionalityKey>
                 {
                     { PageLayoutMode.PageMode, EnumFunctionalityKey.TogglePageModeLayout },
                     { PageLayoutMode.DraftMode, EnumFunctionalityKey.ToggleDraftModeLayout }
                 });

            // These three fields point at the same command instances as WhiteboardCommands rather
            // than new ones. Handlers and bindings registered for either name react to both.
            // Replacing one with a new command would split them.
            InsertSpace = WhiteboardCommands.InsertVerticalSpace;
            RemoveSpaceBelow = WhiteboardCommands.DeleteVerticalSpaceBelow;
            RemoveSpaceAbove = WhiteboardCommands.DeleteVerticalSpaceAbove;

            InsertPage = new RoutedUICommand("InsertPage",
                "Insert page",
                _typeOfWorksheetControl);

            #endregion Page Break Resources

            #region Show Frame/Grid Resources

            ToggleShowGrid = new RoutedUICommand("ToggleShowGrid",
                "Toggle Show Grid",
                _typeOfWorksheetControl);

            ShowMajorGridlinesCommand = new RoutedUICommandWithFunctionalityKey
                ("Show Major Gridlines",
                 "ShowMajorGridlines",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.ShowMajorGridlines);

            ToggleShowFrame = new RoutedUICommandWithFunctionalityKey
                ("Toggle Show Frame",
                 "ToggleShowFrame",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.ShowInsertionFrame);

            #endregion Show Frame/Grid Resources
                        
            SetPageMarginsTypeCommand = new RoutedUICommand("Set Page Margins Type",
                "SetPageMarginsType",
                _typeOfWorksheetControl);

            // LaunchCustomMarginsDialogCommand and SetCustomPageMarginInDipsCommand share
            // EnumFunctionalityKey.SetPageMargins, so that one key covers both.
            LaunchCustomMarginsDialogCommand = new RoutedUICommandWithFunctionalityKey
                ("Launch Custom Margins Dialog",
                 "LaunchCustomMarginsDialog",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.SetPageMargins);

            LaunchSystemUnitDialogCommand = new RoutedUICommandWithFunctionalityKey
                ("Launch System Unit Dialog",
                 "LaunchSystemUnitDialog",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.LaunchSystemUnitDialog);

            // Shares the SetPageMargins key with LaunchCustomMarginsDialogCommand.
            SetCustomPageMarginInDipsCommand = new RoutedUICommandWithFunctionalityKey
                ("Set Custom Page Margin In Dips",
                 "SetCustomPageMarginInDips",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.SetPageMargins);

            SetPageOrientationCommand = new RoutedUICommand("Set Page Orientation",
                "SetPageOrientation",
                _typeOfWorksheetControl);

            SetPageSizeCommand = new RoutedUICommandWithFunctionalityKey
                ("Set Page Size",
                 "SetPageSize",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.SetPageSize);
                        
            CopyFilePathToClipboardCommand = new RoutedUICommandWithFunctionalityKey
                ("Copy Full File Path",
                 "CopyFilePathToClipboard",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.CopyFilePathToClipboard);

            OpenContainingFolderCommand = new RoutedUICommandWithFunctionalityKey
                ("Open Containing Folder",
                 "HandleOpenContainingFolder",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.OpenContainingFolder);

            SetPageBackgroundColorCommand = new RoutedUICommandWithFunctionalityKey
                ("Set Page Background color",
                 "SetPageBackgroundColor",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.SetShow);

            GotoPage = new RoutedUICommandWithFunctionalityKey
                ("goto page by user selection.", 
                 "GotoPage", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.GotoPage);

            EditCurrentGotoPage = new RoutedUICommandWithFunctionalityKey
                     ("edit current page in goto page.", 
                      "EditCurrentGotoPage", 
                      _typeOfWorksheetControl, 
                      EnumFunctionalityKey.EditCurrentGotoPage);

            #region Worksheet document errors navigation

            GoToFirstError = new RoutedUICommandWithFunctionalityKey
                ("Go to first error",
                 "GoToFirstError",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.GoToFirstError);

            GoToPreviousError = new RoutedUICommandWithFunctionalityKey
               ("Go to previous error",
                "GoToPreviousError",
                _typeOfWorksheetControl,
                EnumFunctionalityKey.GoToPreviousError);

            GoToNextError = new RoutedUICommandWithFunctionalityKey
               ("Go to next error",
                "GoToNextError",
                _typeOfWorksheetControl,
                EnumFunctionalityKey.GoToNextError);

            GoToLastError = new RoutedUICommandWithFunctionalityKey
               ("Go to last error",
                "GoToLastError",
                _typeOfWorksheetControl,
                EnumFunctionalityKey.GoToLastError);
            
            #endregion Worksheet document errors navigation

            #region Update

            StopRunningCalculations = new RoutedUICommand("StopRunningCalculations",
                "Stop Running Calculations",
                _typeOfWorksheetControl);

            ToggleAutoCalculation = new RoutedUICommand("ToggleAutoCalculation",
                "Toggle Auto Calculation enabled stauts",
                _typeOfWorksheetControl);

            ToggleCalculationsEnabled = new RoutedUICommand("ToggleCalculationsEnabled",
                "ToggleCalculationsEnabled",
                _typeOfWorksheetControl);

            RecalculateWorksheet = new RoutedUICommandWithFunctionalityKey
                ("Recalculate Document",
                 "RecalculateWorksheet",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.RecalculateWorksheet);

            // Keyed to CalculateAll. RecalculateWorksheet has its own key.
            CalculateNow = new RoutedUICommandWithFunctionalityKey
                ("CalculateNow",
                 "CalculateNow", 
                 _typeOfWorksheetControl, 
                 EnumFunctionalityKey.CalculateAll);

            RestoreDefaultLabeledIdFormat = new RoutedUICommand("Restore the specific labeled identifier format to default", 
                "RestoreDefaultLabeledIdFormat",
                _typeOfWorksheetControl);

            ClearAllResultFormats = new RoutedUICommand("ClearAllResultFormats",
                "Clear all result Nnumber format",
                _typeOfWorksheetControl);

            #endregion Update

            #region Default Formatting

            // Owned by the IWorksheetControl interface. Its gesture is added to the command's own
            // InputGestures, not through a class input binding. Ctrl+Enter therefore applies
            // wherever this command is bound, not only inside WorksheetControl.
            ControlEnterContextCommand = new RoutedUICommand("Insert page break or toggle selection",
                "CtrlEnterCommand", 
                _typeOfIWorksheetControl);

            //adding the bindings to the input gestures
            ControlEnterContextCommand.InputGestures.Add(Gestures.CtrlEnter);

            RemoveAnnotations = new RoutedUICommand("RemoveAnnotations",
                "Remove Annotations",
                _typeOfWorksheetControl);

            ChangeForegroundColorCommand = new RoutedUICommand("ChangeForegroundColor",
                "Change Foreground Color",
                _typeOfWorksheetControl);

            ChangeBackgroundColorCommand = new RoutedUICommand("ChangeBackgroundColor",
                "Change Background Color",
                _typeOfWorksheetControl);

            ClearTextFormatCommand = new RoutedUICommandWithFunctionalityKey
               ("OverrideTextFormat",
                "Clear Text Format",
                _typeOfWorksheetControl,
                EnumFunctionalityKey.ClearTextFormat);
            
            #endregion Default Formatting

            #region Developer mode

            // Keyed to CacheWorksheetOnUI, which is listed under developer mode.
            ToggleCacheWorksheet = new RoutedUICommandWithFunctionalityKey
                ("Toggle Cache Worksheet",
                 "ToggleCacheWorksheet",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.CacheWorksheetOnUI);

            #endregion Developer mode
            
            #region SpellCheck

            ToggleSpellCheckEnabledCommand = new RoutedUICommandWithFunctionalityKey
                ("Toggle Spell Check Enabled",
                 "ToggleSpellCheckEnabled",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.ToggleSpellCheckEnabled);

            #endregion SpellCheck

            #region Calculation options 

            // The parameter is the CalculationOptions property identifier, and each option maps to
            // its own functionality key. A new option added to the menu needs an entry here, or it
            // gets no key.
            ToggleCalculationOptionsCommand = new RoutedUICommandWithFunctionalityParameterKey
                ("Toggle calculation options",
                 "ToggleCalculationOptions",
                 _typeOfWorksheetControl,
                 new System.Collections.Generic.Dictionary<object, EnumFunctionalityKey>
                 {
                     { CalculationOptions.StrictComparisionsProperty, EnumFunctionalityKey.ExactArithmetics },
                     { CalculationOptions.StringsIndexedFromOriginProperty, EnumFunctionalityKey.ToggleZeroBasedIndexing },
                     { CalculationOptions.StrictSingularityCheckingProperty, EnumFunctionalityKey.StrictMatrixDeterminantCheck },
                     { CalculationOptions.UnitsAndConstantsInSymbolicsProperty, EnumFunctionalityKey.UnitsAndConstantsInSymbolics }
                 });

            UpdateWarningsDisplayFilterCommand = new RoutedUICommandWithFunctionalityKey
                ("Update Redefinition Warnings filter",
                 "UpdateWarningsDisplayFilter",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.UpdateWarningsDisplayFilter);

            ToggleRedefinitionWarningsCommand = new RoutedUICommandWithFunctionalityKey
                ("Toggle Redefinition Warnings Command on/off and toggle its options",
                 "ToggleRedefinitionWarnings",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.RedefinitionWarnings);

            ToggleMultithreadingCalculationOptionCommand = new RoutedUICommandWithFunctionalityKey
                ("Toggle calculation multi-threading on/off",
                 "ToggleMultithreadingCalculationOption",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.ToggleMultithreadingOption);

            ToggleBinOctHexModeCalculationOptionCommand = new RoutedUICommandWithFunctionalityKey
                ("Toggle calculation bin/oct/hex mode on/off",
                 "ToggleBinOctHexModeCalculationOption",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.ToggleBinOctHexCalcOption);

            ToggleSolveBlockLabelsVisibilityCommand = new RoutedUICommandWithFunctionalityKey
                ("Toggle visibility of Solve Block Labels",
                 "ToggleSolveBlockLabelsVisibility",
                 _typeOfWorksheetControl,
                 EnumFunctionalityKey.ToggleSolveBlockLabelsVisibility);

            #endregion Calculation options

            #endregion CommandsDefinition

            #region CommandWithFunctionalityRegistration

            // Every gesture below is registered for the WorksheetControl class and reaches the
            // command through an InputBindingFunctionalityCommandWrapper, not the command itself.
            // Each gesture works only while focus is within a WorksheetControl. Two of these that
            // share one gesture would conflict.
            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(NewMathRegion), Gestures.CtrlShiftM));

            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(NewTextRegion), Gestures.CtrlT));

            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(NewParagraph), Gestures.CtrlShiftT));

            // The number gestures are not in menu order. Ctrl+1 is the chart, Ctrl+2 to Ctrl+5 are
            // the plots, and Ctrl+6 and Ctrl+7 are the spec table and solve block.
            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(NewSpecTable), Gestures.Ctrl6));

            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(NewSolveBlock), Gestures.Ctrl7));

            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(NewChartComponent), Gestures.Ctrl1));

            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(NewPlot), Gestures.Ctrl2));

            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(NewPolarPlot), Gestures.Ctrl4));

            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(NewContourPlot), Gestures.Ctrl5));

            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                 new InputBinding(new InputBindingFunctionalityCommandWrapper(New3DPlot), Gestures.Ctrl3));

            CommandManager.RegisterClassInputBinding
                            (_typeOfWorksheetControl, new InputBinding
                                (new InputBindingFunctionalityCommandWrapper(NewIncludeRegion),
                                Gestures.CtrlShiftW));

            CommandManager.RegisterClassInputBinding
                            (_typeOfWorksheetControl, new InputBinding
                                (new InputBindingFunctionalityCommandWrapper(NewExcelComponent),
                                Gestures.CtrlShiftE));

            CommandManager.RegisterClassInputBinding
                (_typeOfWorksheetControl,
                    new InputBinding(new InputBindingFunctionalityCommandWrapper(InsertOleObject), Gestures.CtrlShiftO));

            CommandManager.RegisterClassInputBinding
                            (_typeOfWorksheetControl, new InputBinding
                                (new InputBindingFunctionalityCommandWrapper(NewCollapsibleArea),
                                Gestures.CtrlShiftA));

            #region Update

            // CalculateNow has two gestures, F5 and F9. Removing one leaves the other working.
            CommandManager.RegisterClassInputBinding(_typeOfWorksheetControl, new InputBinding(new InputBindingFunctionalityCommandWrapper(CalculateNow), Gestures.F5));

            CommandManager.RegisterClassInputBinding(_typeOfWorksheetControl, new InputBinding(new InputBindingFunctionalityCommandWrapper(CalculateNow), Gestures.F9));

            // The Ctrl variants of the same keys (Ctrl+F5 and Ctrl+F9) go to RecalculateWorksheet
            // rather than CalculateNow, so Ctrl picks the full recalculation.
            CommandManager.RegisterClassInputBinding(_typeOfWorksheetControl, new InputBinding(new InputBindingFunctionalityCommandWrapper(RecalculateWorksheet), Gestures.CtrlF5));
            CommandManager.RegisterClassInputBinding(_typeOfWorksheetControl, new InputBinding(new InputBindingFunctionalityCommandWrapper(RecalculateWorksheet), Gestures.CtrlF9));

            #region GotoPage

            // Ctrl+Alt+G goes to EditCurrentGotoPage. GotoPage has no gesture here.
            CommandManager.RegisterClassInputBinding(_typeOfWorksheetControl, new InputBinding(new InputBindingFunctionalityCommandWrapper(EditCurrentGotoPage), Gestures.CtrlAltG));

            #endregion GotoPage

            #endregion Update

            #endregion CommandWithFunctionalityRegistration
        }

        #endregion Static Constructor

        #endregion Constructor
        /// <summary>
        /// These are read by the static constructor. That works because static field initializers
        /// run before the static constructor body, whatever their place in the file.
        /// </summary>
        private static readonly Type _typeOfWorksheetControl = typeof(WorksheetControl);
        /// <summary>
        /// Owner type for the commands that belong to the interface rather than the concrete
        /// control: NewPageBreak, TogglePageLayout and ControlEnterContextCommand.
        /// </summary>
        private static readonly Type _typeOfIWorksheetControl = typeof(IWorksheetControl);

        #region New region insertion Menu commands
        
        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new MathRegion.
        /// </summary>
        public static readonly RoutedUICommand NewMathRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new TextRegion.
        /// </summary>
        public static readonly RoutedUICommand NewTextRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new Paragraph.
        /// </summary>
        public static readonly RoutedUICommand NewParagraph;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new ImageRegion.
        /// </summary>
        /// Image Import from file dialog/File.
        public static readonly RoutedUICommand NewImageRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new ImageRegion.
        /// </summary>
        /// Image Import from file path.
        public static readonly RoutedUICommand NewImageRegionFromPath;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new SpecTable.
        /// </summary>
        public static readonly RoutedUICommand NewSpecTable;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new x/y plot.
        /// </summary>
        public static readonly RoutedUICommand NewPlot;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new polar plot.
        /// </summary>
        public static readonly RoutedUICommand NewPolarPlot;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new contour plot.
        /// </summary>
        public static readonly RoutedUICommand NewContourPlot;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new 3d plot.
        /// </summary>
        public static readonly RoutedUICommand New3DPlot;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new solve block.
        /// </summary>
        public static readonly RoutedUICommand NewSolveBlock;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new excel sheet.
        /// </summary>
        public static readonly RoutedUICommand NewExcelComponent;

        /// <summary>
        /// Command to insert OLE objects into the worksheet.
        /// </summary>
        public static readonly RoutedUICommand InsertOleObject;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new Chart.
        /// </summary>
        public static readonly RoutedUICommand NewChartComponent;

        /// <summary>
        /// Command to insert Collapsible Area into the wokrksheet.
        /// </summary>
        public static readonly RoutedUICommand NewCollapsibleArea;

        /// <summary>
        /// Command to import csv/excel sheet data
        /// </summary>
        public static readonly RoutedUICommand ImportData;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add include region 
        /// </summary>
        public static readonly RoutedUICommand NewIncludeRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new PageNumberRegion 
        /// </summary>
        public static readonly RoutedUICommand NewPageNumberRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to remove PageNumberRegion 
        /// </summary>
        public static readonly RoutedUICommand RemovePageNumberRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new SavedDateRegion 
        /// </summary>
        public static readonly RoutedUICommand NewSavedDateRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to remove SavedDateRegion 
        /// </summary>
        public static readonly RoutedUICommand RemoveSavedDateRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new FileNameRegion 
        /// </summary>
        public static readonly RoutedUICommand NewFileNameRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to remove FileNameRegion 
        /// </summary>
        public static readonly RoutedUICommand RemoveFileNameRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to add a new FilePath 
        /// </summary>
        public static readonly RoutedUICommand NewFilePathRegion;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to remove FilePath
        /// </summary>
        public static readonly RoutedUICommand RemoveFilePathRegion;


        #endregion New region insertion Menu commands

        #region Header And Footer

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to show header edit dialog.
        /// </summary>
        public static readonly RoutedUICommand EditHeader;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to show footer edit dialog.
        /// </summary>
        public static readonly RoutedUICommand EditFooter;

        /// <summary>
        /// The <see cref="RoutedUICommand"/> to launch the header and footer options dialog.
        /// </summary>
        public static readonly RoutedUICommand LaunchHeaderAndFooterOptionsDialogCommand;

        #endregion Header And Footer

        #region Band page

        #region Page Break Resources

        /// <summary>
        /// Command for New PageBreak RegionUID
        /// </summary>
        public static readonly RoutedUICommand NewPageBreak;

        /// <summary>
        /// Command for Changing Layout Mode
        /// </summary>
        public static readonly RoutedUICommand TogglePageLayout;

        /// <summary>
        /// Command for Tasks that need to toggle insert Space 
        /// </summary>
        public static readonly RoutedUICommand InsertSpace;

        /// <summary>
        /// Command for Tasks that need to remove space below 
        /// </summary>
        public static readonly RoutedUICommand RemoveSpaceBelow;

        /// <summary>
        /// Command for Tasks that need to remove space above
        /// </summary>
        public static readonly RoutedUICommand RemoveSpaceAbove;

        /// <summary>
        /// Command for Tasks that need to insert a page
        /// </summary>
        public static readonly RoutedUICommand InsertPage;

        #endregion Page Break Resource

        #region Show Frame/Grid Resources

        /// <summary>
        /// Command for Events raised by ShowGrid menu item
        /// </summary>
        public static readonly RoutedUICommand ToggleShowGrid;

        /// <summary>
        /// Command for Events raised by ShowMajorGridlines menu item
        /// </summary>
        public static readonly RoutedUICommand ShowMajorGridlinesCommand;

        /// <summary>
        /// Command for Events raised by ToggleShowFrame menu item
        /// </summary>
        public static readonly RoutedUICommand ToggleShowFrame;

        #endregion Show Frame/Grid Resources

        /// <summary>
        /// Command for Events raised by SetPageMargins submenu
        /// </summary>
        public static readonly RoutedUICommand SetPageMarginsTypeCommand;

        /// <summary>
        /// Command for Events raised by LaunchCustomMarginsDialog menu item
        /// </summary>
        public static readonly RoutedUICommand LaunchCustomMarginsDialogCommand;

        /// <summary>
        /// Command for Events raised by LaunchSystemUnitDialog menu item
        /// </summary>
        public static readonly RoutedUICommand LaunchSystemUnitDialogCommand;

        /// <summary>
        /// Command for Events raised by SetCustomPageMarginInDips menu item
        /// </summary>
        public static readonly RoutedUICommand SetCustomPageMarginInDipsCommand;

        /// <summary>
        /// Command for Events raised by SetPageOrientation submenu
        /// </summary>
        public static readonly RoutedUICommand SetPageOrientationCommand;

        /// <summary>
        /// Command for Events raised by SetPageSize menu item
        /// </summary>
        public static readonly RoutedUICommand SetPageSizeCommand;

        /// <summary>
        /// Command for Events raised by CopyFilePathToClipboardd submenu
        /// </summary>
        public static readonly RoutedUICommand CopyFilePathToClipboardCommand;

        /// <summary>
        /// Command for HandleOpenContainingFolder submenu
        /// </summary>
        public static readonly RoutedUICommand OpenContainingFolderCommand;

        /// <summary>
        /// Command for Events raised by SetPageBackgroundColor menu item
        /// </summary>
        public static readonly RoutedUICommand SetPageBackgroundColorCommand;

        /// <summary>
        /// Command for Events Raised by GotTopage menu item
        /// </summary>
        public static readonly RoutedUICommand GotoPage;

        /// <summary>
        /// Command for Events Raised by EditCurrentGotoPage MenuItem
        /// </summary>
        public static readonly RoutedUICommand EditCurrentGotoPage;

        #region Navigate errors in whiteboards

        /// <summary>
        /// Command that brings the view in the first error found in worksheet document.
        /// </summary>
        public static readonly RoutedUICommand GoToFirstError;

        /// <summary>
        /// Command that brings the view in the previous error, relative to current
        /// view cursor position in worksheet document.
        /// </summary>
        public static readonly RoutedUICommand GoToPreviousError;

        /// <summary>
        /// Command that brings the view in the next error, relative to current
        /// view cursor position in worksheet document.
        /// </summary>
        public static readonly RoutedUICommand GoToNextError;

        /// <summary>
        /// Command that brings the view in the last error in whiteboard page.
        /// </summary>
        public static readonly RoutedUICommand GoToLastError;

        #endregion Navigate errors in worksheet document

        #endregion Band page

        #region Update

        /// <summary>
        /// <see cref="RoutedUICommand"/> to trigger the event to stop running calculations 
        /// in the selected calculation context.
        /// </summary>
        public static readonly RoutedUICommand StopRunningCalculations;

        /// <summary>
        /// <see cref="RoutedUICommand"/> to trigger the event to toggle auto calculation enabled 
        /// state. 
        /// </summary>
        public static readonly RoutedUICommand ToggleAutoCalculation;

        /// <summary>
        /// <see cref="RoutedUICommand"/> to enable (parameter true) or disable (false) the
        /// worksheet's calculations.
        /// </summary>
        public static readonly RoutedUICommand ToggleCalculationsEnabled;

        /// <summary>
        /// <see cref="RoutedUICommand"/> to triggger clear session and recalculate worksheet.
        /// </summary>
        public static readonly RoutedUICommand RecalculateWorksheet;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to calculate all calculation sets in the worksheet.
        /// </summary>
        public static readonly RoutedUICommand CalculateNow;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to restore the specific labeled identifier format to default.
        /// </summary>
        public static readonly RoutedUICommand RestoreDefaultLabeledIdFormat;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to clear all result formate in worksheet document.
        /// </summary>
        public static readonly RoutedUICommand ClearAllResultFormats;

        #endregion Update

        #region Default Formatting

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event for the ctrl enter key gesture.
        /// </summary>
        public static readonly RoutedUICommand ControlEnterContextCommand;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event for remove annotations.
        /// </summary>
        public static readonly RoutedUICommand RemoveAnnotations;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event for edit format.
        /// </summary>
        public static readonly RoutedUICommand ChangeForegroundColorCommand;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event for edit format.
        /// </summary>
        public static readonly RoutedUICommand ChangeBackgroundColorCommand;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to clear the format.
        /// </summary>
        public static readonly RoutedUICommand ClearTextFormatCommand;

        #endregion Default Formatting

        /// <summary>
        /// <see cref="RoutedUICommand"/> to trigger the cache of worksheet content.
        /// </summary>
        public static readonly RoutedUICommand ToggleCacheWorksheet;

        #region SpellCkeck

        /// <summary>
        /// <see cref="RoutedUICommand"/> to triggger enable and disable SpellCheck.
        /// </summary>
        public static readonly RoutedUICommand ToggleSpellCheckEnabledCommand;

        #endregion SpellCheck

        #region Calculation options

        /// <summary>
        /// <see cref="RoutedUICommand"/> to trigger a calculation option change.
        /// </summary>
        public static readonly RoutedUICommand ToggleCalculationOptionsCommand;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to change the warnings display level.
        /// </summary>
        public static readonly RoutedUICommand UpdateWarningsDisplayFilterCommand;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to toggle redefinition warnings display.
        /// </summary>
        public static readonly RoutedUICommand ToggleRedefinitionWarningsCommand;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to toggle Multithreading Calculation.
        /// </summary>
        public static readonly RoutedUICommand ToggleMultithreadingCalculationOptionCommand;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to toggle BinOctHexMode Calculation Option.
        /// </summary>
        public static readonly RoutedUICommand ToggleBinOctHexModeCalculationOptionCommand;

        /// <summary>
        /// Holds the <see cref="RoutedUICommand"/> to trigger the event to toggle solve block labels display.
        /// </summary>
        public static readonly RoutedUICommand ToggleSolveBlockLabelsVisibilityCommand;

        #endregion Calculation options
    }
}
