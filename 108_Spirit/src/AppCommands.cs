/*
 * Declares the program's routed commands as static fields, each with display text, a name and
 * AppCommands as its owner type. GoToFind and GoToPage carry their keyboard gestures with them.
 * The two MRU commands are a subtype built with the MRU manager's extension comparer. Every field
 * is readonly and created once, when the class is first used, so all bindings and callers share
 * the same instances.
 */
using System.Windows.Input;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;

namespace Spirit
{
    /// <summary>
    /// The program's commands; the main window binds each to its handler, and the ribbon, the menus,
    /// their keys and the automation server raise them.
    /// </summary>
    public static class AppCommands
    {
        /// <summary>
        /// The first string is the text shown in the UI. The second string repeats the field name
        /// as the command's Name, so a renamed field should keep the two strings matching.
        /// </summary>
        public static readonly RoutedUICommand CloseEngineeringDocument = new RoutedUICommand("Close Engineering Document", "CloseEngineeringDocument", typeof(AppCommands));
        public static readonly RoutedUICommand CloseTabsCommand = new RoutedUICommand("Close Tabs", "CloseTabsCommand", typeof(AppCommands));
        public static readonly RoutedUICommand DisplayAbout = new RoutedUICommand("Display About", "DisplayAbout", typeof(AppCommands));
        public static readonly RoutedUICommand DisplayHelp = new RoutedUICommand("Display Help", "DisplayHelp", typeof(AppCommands));
        public static readonly RoutedUICommand DisplayHyperlink = new RoutedUICommand("Display Hyperlink", "DisplayHyperlink", typeof(AppCommands));
        public static readonly RoutedUICommand DisplayOptions = new RoutedUICommand("Display Options", "DisplayOptions", typeof(AppCommands));
        public static readonly RoutedUICommand DisplayTutorial = new RoutedUICommand("Display Tutorial", "DisplayTutorial", typeof(AppCommands));
        public static readonly RoutedUICommand Exit = new RoutedUICommand("Exit", "Exit", typeof(AppCommands));
        public static readonly RoutedUICommand FindNext = new RoutedUICommand("Find Next", "FindNext", typeof(AppCommands));
        public static readonly RoutedUICommand FindPrevious = new RoutedUICommand("Find Previous", "FindPrevious", typeof(AppCommands));
        /// <summary>
        /// The gesture belongs to the command itself, so any element that binds GoToFind also
        /// answers Ctrl+F without a separate key binding.
        /// </summary>
        public static readonly RoutedUICommand GoToFind = new RoutedUICommand("Go To Find", "GoToFind", typeof(AppCommands), new InputGestureCollection { new KeyGesture(Key.F, ModifierKeys.Control) });
        /// <summary>
        /// The Ctrl+Alt+G gesture comes from the shared Gestures class instead of being built here.
        /// </summary>
        public static readonly RoutedUICommand GoToPage = new RoutedUICommand("Go To Page", "GoToPage", typeof(AppCommands), new InputGestureCollection { Gestures.CtrlAltG });
        public static readonly RoutedUICommand ImportExcel = new RoutedUICommand("Import Excel", "ImportExcel", typeof(AppCommands));
        public static readonly RoutedUICommand LaunchConverter = new RoutedUICommand("Launch Converter", "LaunchConverter", typeof(AppCommands));
        public static readonly RoutedUICommand MoveTabCommand = new RoutedUICommand("Move Tab", "MoveTabCommand", typeof(AppCommands));
        /// <summary>
        /// These fields are typed as RoutedUICommand, but the instance is the subtype that carries
        /// the MRU extension comparer, which is passed in at construction. Callers see only the
        /// base type.
        /// </summary>
        public static readonly RoutedUICommand MruNewEngineeringDocWithoutCommandExtender = new RoutedUICommandWithFunctionalityParameterKey("Mru New Engineering Doc Without Command Extender", "MruNewEngineeringDocWithoutCommandExtender", typeof(AppCommands), MruFiles.MruFileManager.ExtensionComparer);
        public static readonly RoutedUICommand MruOpenEngineeringDocWithoutCommandExtender = new RoutedUICommandWithFunctionalityParameterKey("Mru Open Engineering Doc Without Command Extender", "MruOpenEngineeringDocWithoutCommandExtender", typeof(AppCommands), MruFiles.MruFileManager.ExtensionComparer);
        public static readonly RoutedUICommand NewEngineeringDocument = new RoutedUICommand("New Engineering Document", "NewEngineeringDocument", typeof(AppCommands));
        public static readonly RoutedUICommand NewEngineeringDocumentFromExisting = new RoutedUICommand("New Engineering Document From Existing", "NewEngineeringDocumentFromExisting", typeof(AppCommands));
        /// <summary>
        /// App.OnStartup executes this command with a path as the parameter to open every
        /// command-line file after the first once the main window has loaded, so its handler must
        /// accept a path parameter.
        /// </summary>
        public static readonly RoutedUICommand OpenEngineeringDocument = new RoutedUICommand("Open Engineering Document", "OpenEngineeringDocument", typeof(AppCommands));
        public static readonly RoutedUICommand OpenFunctionBrowser = new RoutedUICommand("Open Function Browser", "OpenFunctionBrowser", typeof(AppCommands));
        public static readonly RoutedUICommand OpenInputOutputDesignationWindow = new RoutedUICommand("Open Input Output Designation Window", "OpenInputOutputDesignationWindow", typeof(AppCommands));
        public static readonly RoutedUICommand OpenTemplateDocument = new RoutedUICommand("Open Template Document", "OpenTemplateDocument", typeof(AppCommands));
        public static readonly RoutedUICommand PrintEngineeringDocument = new RoutedUICommand("Print Engineering Document", "PrintEngineeringDocument", typeof(AppCommands));
        public static readonly RoutedUICommand ReplaceAndFindNext = new RoutedUICommand("Replace And Find Next", "ReplaceAndFindNext", typeof(AppCommands));
        public static readonly RoutedUICommand SaveEngineeringDocumentAs = new RoutedUICommand("Save Engineering Document As", "SaveEngineeringDocumentAs", typeof(AppCommands));
        /// <summary>
        /// Each save variant is a separate command so that the handler can tell from the command
        /// alone which format or mode was asked for.
        /// </summary>
        public static readonly RoutedUICommand SaveEngineeringDocumentAsMCDX = new RoutedUICommand("Save Engineering Document As MCDX", "SaveEngineeringDocumentAsMCDX", typeof(AppCommands));
        public static readonly RoutedUICommand SaveEngineeringDocumentAsMCTX = new RoutedUICommand("Save Engineering Document As MCTX", "SaveEngineeringDocumentAsMCTX", typeof(AppCommands));
        public static readonly RoutedUICommand SaveEngineeringDocumentAsPdf = new RoutedUICommand("Save Engineering Document As Pdf", "SaveEngineeringDocumentAsPdf", typeof(AppCommands));
        public static readonly RoutedUICommand SaveEngineeringDocumentAsRtf = new RoutedUICommand("Save Engineering Document As Rtf", "SaveEngineeringDocumentAsRtf", typeof(AppCommands));
        public static readonly RoutedUICommand SaveEngineeringDocumentAsXPS = new RoutedUICommand("Save Engineering Document As XPS", "SaveEngineeringDocumentAsXPS", typeof(AppCommands));
        public static readonly RoutedUICommand SaveEngineeringDocumentCopy = new RoutedUICommand("Save Engineering Document Copy", "SaveEngineeringDocumentCopy", typeof(AppCommands));
        /// <summary>
        /// These two differ only in whether inputs and outputs are saved along with the worksheet.
        /// Each needs its own binding.
        /// </summary>
        public static readonly RoutedUICommand SaveEngineeringDocumentWithInputsOutputs = new RoutedUICommand("Save Engineering Document With Inputs Outputs", "SaveEngineeringDocumentWithInputsOutputs", typeof(AppCommands));
        public static readonly RoutedUICommand SaveEngineeringDocumentWithoutInputsOutputs = new RoutedUICommand("Save Engineering Document Without Inputs Outputs", "SaveEngineeringDocumentWithoutInputsOutputs", typeof(AppCommands));
        public static readonly RoutedUICommand ShowSaveAsError = new RoutedUICommand("Show Save As Error", "ShowSaveAsError", typeof(AppCommands));

        /// <summary>
        /// The limited functionalities of the controls raise this command; the main window shows
        /// the freemium box for it.
        /// </summary>
        public static readonly RoutedUICommand DisplayFreemiumAboutBox = FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox;
    }
}
