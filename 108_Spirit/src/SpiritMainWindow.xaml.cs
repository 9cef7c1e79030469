using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;

using DevComponents.WpfDock;
using DevComponents.WpfRibbon;
using Microsoft.Win32;
using Valbeza;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Dialogs;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Help;
using Valbeza.Controls.IO;
using Valbeza.Controls.Text;
using Valbeza.Controls.Worksheet;
using Valbeza.Wpf.Text;
using Valbeza.Core.Serialization;
using Valbeza.EquationEditor.Tree;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.IO;
using Valbeza.License;
using Valbeza.Services;
using Valbeza.Undo;
using Valbeza.Wpf;
using PtcLicensePlpf;
using Spirit.Controls;
using Spirit.MessageBoxes;

using ButtonDropDown = DevComponents.WpfRibbon.ButtonDropDown;
using MessageBox = System.Windows.MessageBox;
using Binding = System.Windows.Data.Binding;
using Image = System.Windows.Controls.Image;
using MenuItem = System.Windows.Controls.MenuItem;
using ToolTip = System.Windows.Controls.ToolTip;
using Path = System.IO.Path;
using DragEventArgs = System.Windows.DragEventArgs;
using SaveAndSyncDialogResult = Valbeza.Controls.Core.Dialogs.SaveAndSyncDialogResult;

namespace Spirit
{
    public partial class SpiritMainWindow : RibbonWindow, INotifyPropertyChanged
    {
        #region Events and Event Handlers

        /// <summary>
        /// Each event starts with an empty handler so it can be raised without a null check. The
        /// sync events are raised by TrySaveFile and GenerateInputOutputStatesOnSave, and
        /// DocumentRenamed receives the old path, new path, old name and new name, in that order.
        /// </summary>
        public event Action<string, string, string, string> DocumentRenamed = (c, d, e, i) => {};
        public event Action<string, string> DocumentClosed = (c, d) => { };
        public event Action<IEngineeringDocument> DocumentSaved = c => { };
        public event Action<IEngineeringDocument> DocumentModified = c => { };
        public event Action<IEngineeringDocument, List<string>, List<string>> DocumentInputsOutputsSelected = (c, d, e) => { };
        public event Action<IEngineeringDocument, IInputOutputItemsStates, IInputOutputItemsConflicts> DocumentInputsOutputsStatesGeneratedWhenSave = (c, d, e) => { };
        public event Action<IEngineeringDocument, IInputOutputItemsStates, IInputOutputItemsConflicts> DocumentInputsOutputsStatesGeneratingBeforeSave = (c, d, e) => { };
        /// <summary>
        /// Unlike the other events this one has no default handler, so it is null until an outside
        /// subscriber attaches. UpdateInputs asserts that a subscriber exists and returns early
        /// when none does.
        /// </summary>
        public event Action<IEngineeringDocument, IValuesSetter> RequestToUpdateInputs;
        public event Action OptionsAboutDialogOpening = () => { };

        /// <summary>
        /// Holds every open document, in the same order as the tabs; HandleMoveTab reorders both
        /// together. Its RangeChanged event drives OpenDocumentsListChanged, which attaches and
        /// detaches a PropertyChanged handler for each document.
        /// </summary>
        private readonly ObservableRangeCollection<IEngineeringDocument> _openDocumentsList = new ObservableRangeCollection<IEngineeringDocument>();
        
        /// <summary>
        /// Its menu is refreshed when the ribbon application menu opens. Entries are added after a
        /// successful open, save or new-from-existing, and only when the document's
        /// FileLocationHistoryEnabled option is set.
        /// </summary>
        public MruFiles.MruFileManager MruFileManager { get; } = new MruFiles.MruFileManager();
        /// <summary>
        /// Maps the resource string found for each template location key to a folder path. It is
        /// created in InitializeTemplatesLocations during Loaded, so it is null before then, and
        /// GetTemplateFileName looks up command parameters in it.
        /// </summary>
        public Dictionary<string, string> TemplatesFolderLocations { get; private set; }
        /// <summary>
        /// When true each document gets its own tab. When false, NewDocument replaces the active
        /// tab's content, and the open commands first ask to save the current document because it
        /// is about to be replaced.
        /// </summary>
        private bool _useDocumentTabs = true;

        /// <summary>
        /// These constants are resource keys passed to TryFindResource to fetch localized text, not
        /// the text itself; a missing resource makes TryFindResource return null.
        /// </summary>
        public const string FileTypeNotSupportedKey = "Application.FileTypeNotSupported";
        public const string FileNotCompatibleKey = "Application.FileNotCompatibleKey";
        public const string LogFileIsLocatedAtKey = "Application.LogFileIsLocatedAt";
        public const string MathcadPrimeWorksheetSaveFilterKey = "Application.MathcadPrimeWorksheetSaveFilter";
        public const string MathcadPrimeTemplateSaveFilterKey = "Application.MathcadPrimeTemplateSaveFilter";
        public const string XPSDocumentSaveFilterKey = "Application.XPSDocumentSaveFilter";
        public const string RtfDocumentSaveFilterKey = "Application.RtfDocumentSaveFilter";
        public const string PdfDocumentSaveFilterKey = "Application.PdfDocumentSaveFilter";
        public const string MathcadPrimeWorksheetsOpenFilterKey = "Application.MathcadPrimeWorksheetsOpenFilter";
        public const string MathcadPrimeTemplatesOpenFilterKey = "Application.MathcadPrimeTemplatesOpenFilter";
        public const string AllMathcadPrimeFilesOpenFilterKey = "Application.AllMathcadPrimeFilesOpenFilter";
        public const string TabPrefixForTemplateFile = "Application.TabPrefixForTemplateFile";
        public const string FileOpenDialogForTemplatesTitleKey = "Application.FileOpenDialogForTemplatesTitle";
        public const string FileOpenDialogForOpenTemplatesTitleKey = "Application.FileOpenDialogForOpenTemplatesTitle";
        public const string UserTemplatesDefaultLocationKey = "Application.UserTemplatesDefaultLocation";
        public const string SharedTemplatesDefaultLocationKey = "Application.SharedTemplatesDefaultLocation";
        public const string BuiltInTemplatesDefaultLocationKey = "Application.BuiltInTemplatesDefaultLocation";
        public const string UserDefinedDefaultTemplateDoesNotExists = "Application.UserDefinedDefaultTemplateDoesNotExists";
        public const string DefaultTemplateFileOpenTitle = "Application.DefaultTemplateFileOpenTitle";        
        /// <summary>
        /// Holds property names raised through FirePropertyChanged so that binding code and this
        /// class use the same strings.
        /// </summary>
        public static class PropertyNames
        {
            public const string AnyDocumentRequestToUpdateInputsEnabled = "AnyDocumentRequestToUpdateInputsEnabled";
        }

        public const string ApplicationSaveChangesRequestKey = "Application.DoYouWantToSaveTheChanges";
        public const string ApplicationSynchronizationEnabledKey = "Application.SynchronizationEnabled";
        public const string ApplicationCalculationProgressKey = "Application.CalculationProgress";
        public const string ApplicationWaitForCalculationFinishedKey = "Application.WaitForCalculationFinished";
        public const string ApplicationValuesCouldNotBeSyncKey = "Application.ValuesCouldNotBeSync";
        public const string ApplicationSyncingInputOutputKey = "Application.SyncingInputOutput";
        public const string ApplicationInputsDoNotMatchKey = "Application.InputsDoNotMatch";
        public const string ApplicationInputAliasDuplicatedKey = "Application.InputAliasDuplicated";
        public const string ApplicationOutputAliasDuplicatedKey = "Application.OutputAliasDuplicated";
        public const string ApplicationSaveAndSyncCompletedKey = "Application.SaveAndSyncCompleted";
        public const string ApplicationSaveAndSyncCompletedWithConflictsKey = "Application.SaveAndSyncCompletedWithConflicts";
        public const string ApplicationSavedWithoutSyncKey = "Application.SavedWithoutSync";
        public const string ApplicationSaveAndSyncAbortedKey = "Application.SaveAndSyncAborted";
        public const string ApplicationSaveFailedButSyncComplete = "Application.SaveFailedButSyncComplete";
        /// <summary>
        /// The URL-error keys are enum values, not strings; TryFindResource accepts any object as a
        /// key and resolves them the same way.
        /// </summary>
        public const NavigateUrlErrorWarningKeys ApplicationFailedToOpenUrl = NavigateUrlErrorWarningKeys.FailedToOpenUrl;
        public const NavigateUrlErrorWarningKeys ApplicationDontOpenWhileSaveAs = NavigateUrlErrorWarningKeys.DontOpenWhileSaveAsStarted;

        public const string EngineeringNotebookOpenError = "Application.EngineeringNotebookOpenError";
        
        /// <summary>
        /// Used as the owner type when the dependency properties below are registered.
        /// </summary>
        private static readonly Type TypeOfThis = typeof(SpiritMainWindow);

        /// <summary>
        /// Combined with the built-in templates folder in the constructor to form
        /// DefaultPathToDefaultTemplateForNewDocument, the fallback template used for each new
        /// document.
        /// </summary>
        private const string DefaultTemplateName = "Default.mctx";
        private const string WorksheetExtension = ".mcdx";
        private const string TemplateExtension = ".mctx";
        private const string WorksheetConverterFileName = "WorksheetConverter.exe";
        /// <summary>
        /// Format for a single file-dialog filter; a description "Worksheets" with ".mcdx" yields
        /// "Worksheets (*.mcdx)|*.mcdx", the description before the bar and the pattern after it.
        /// </summary>
        private const string SingleExtensionFilterFormat = "{0} (*{1})|*{1}";
        /// <summary>
        /// Button keys for the save prompt in AskToSaveDocument; the index the message box returns
        /// is mapped back through the keys array, so these strings double as switch labels.
        /// </summary>
        private const string SaveButtonKey = "Save";
        private const string DoNotSaveButtonKey = "DoNotSave";
        private const string CancelButtonKey = "Cancel";
        /// <summary>
        /// The Win32 IME composition message, caught in WndProc so the input method window can be
        /// placed next to the focused editor.
        /// </summary>
        private const int WM_IME_COMPOSITION = 0x010F;

        /// <summary>
        /// Static, so it is shared by every instance and the static handlers; each construction
        /// replaces it. OnCWDChanged reaches it with a null-conditional call because it may run
        /// before any window exists.
        /// </summary>
        public static AddonsCollection Addons;

        public IntegrationCommands IntegrationCommands { get; set; }

        /// <summary>
        /// Created with the install folder in the constructor; its report is sent during OnClosing
        /// once shutdown is confirmed.
        /// </summary>
        public readonly Valbeza.QualityAgentManager.IQualityAgentManager QualityAgentManagerInstance;

        public bool IsComInstance { get; set; }
        public static bool IsFeLinesInstance { get; set; }
        /// <summary>
        /// Set once by the static constructor; CanLaunchConverter returns it, so the converter
        /// command stays disabled when the executable is absent.
        /// </summary>
        public static bool IsWorksheetConverterInstalled { get; }
        public readonly OptOutQualityAgentHandler OptOutQualityAgentHandler;

        /// <summary>
        /// Used by HandleLaunchConverter to bring an already running converter process to the front
        /// instead of starting another.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once per process, before any instance, and checks whether the converter executable
        /// sits next to this assembly.
        /// </summary>
        static SpiritMainWindow()
        {
            if (DebugTools.IsDebug)
            {
                DebugTools.DevAssert(Assembly.GetExecutingAssembly().GetName().Name == "MathcadPrime");
            }

            try
            {
                // A null install folder becomes an empty string, so Path.Combine yields just the
                // bare executable name and File.Exists resolves it against the current directory.
                IsWorksheetConverterInstalled = File.Exists(Path.Combine(GetMathcadPrimeInstallDirectoryLocalPath() ?? string.Empty, WorksheetConverterFileName));
            }
            catch (Exception e)
            {
                // Any failure here only raises an assertion, and IsWorksheetConverterInstalled
                // keeps its default of false.
                DebugTools.FailAssertion(e.Message);
            }
        }

        /// <summary>
        /// The order of steps matters: settings are reloaded and upgraded before the window size is
        /// read from them, the license manager exists before InitializeComponent builds ribbon
        /// content that may query it, and HelpCommandBinding is created before BindCommands adds
        /// it.
        /// </summary>
        public SpiritMainWindow(bool isEmbedding = false, bool handleExceptions = false)
        {
            // Windows Forms allows this call only before its first window is created; it precedes
            // the Windows Forms dialogs this class shows later.
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(true);
            // Lets the exception logger list the paths of all open documents in its reports;
            // GetOpenFilesList is evaluated whenever the logger asks.
            AppServiceRegistry.GetService<IPrimeExceptionLogger>().OpenFilesListGetter = GetOpenFilesList;
            // Only the instance created with handleExceptions subscribes to the app-domain and
            // dispatcher exception events, so embedded instances can leave crash handling to their
            // host.
            if (handleExceptions)
            {
                AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
                System.Windows.Application.Current.Dispatcher.UnhandledException += UnhandledDispatcherExceptionHandler;
            }

            InitializeSettings();
            SetupWindowDimensions();

            // Copies the persisted Getting Started flag into the shared options object;
            // SpiritOptionPropertyChanged writes later changes back.
            SpiritOptions.Instance.EnableGettingStartedTab = Spirit.Properties.Settings.Default.EnableGettingstartedTab;

            EnsureLicenseManagerInstance();
            InitializeComponent();

            IntegrationCommands = Spirit.IntegrationCommands.Instance;

            // Kept as a property because the About, Options and input/output designation windows
            // add this same binding so F1-style help works inside them.
            HelpCommandBinding = new CommandBinding(AppCommands.DisplayHelp, DisplayHelp);
            BindCommands();
            // Subscribed before any document exists, so the first NewDocument in
            // HandleWindowLoaded already goes through OpenDocumentsListChanged.
            _openDocumentsList.RangeChanged += OpenDocumentsListChanged;

            var commands = new ExtendedCommands();
            commands.RegisterCommands();

            // A class handler fires for every ToolTip in the application, not just this window's;
            // ToolTipOpened records which tooltip is showing so help can target it.
            EventManager.RegisterClassHandler(typeof(ToolTip), System.Windows.Controls.ToolTip.OpenedEvent, new RoutedEventHandler(ToolTipOpened));

            // isEmbedding is captured for the Loaded handler, which skips the startup license
            // wizard for embedded instances.
            Loaded += (s, a) => HandleWindowLoaded(isEmbedding);
            Unloaded += (s, a) => HandleWindowUnloaded();

            IsComInstance = isEmbedding;
            // Both menu-open handlers refresh the application menu content (recent files and
            // add-in items) each time the menu pops up.
            RibbonControl.ApplicationMenu.PopupOpened += MruFileManager.Menu_Opened;
            Addons = new AddonsCollection(this);
            RibbonControl.ApplicationMenu.PopupOpened += Addons.UpdateRibbonMenuItems;
            RibbonControl.ContextMenuOpening += ContextMenuOpeningEventHandler;
            IsVisibleChanged += IsVisibleChangedEventHandler;
            SpiritOptions.Instance.PropertyChanged += SpiritOptionPropertyChanged;

            // Defaults for the failure callbacks; their setters are public so a host can replace
            // how open and save failures are reported.
            OpenFileExceptionHandler = HandleOpenFileFailure;
            SaveFileExceptionHandler = HandleSaveFileFailure;

            QualityAgentManagerInstance = new Valbeza.QualityAgentManager.QualityAgentManager(GetMathcadPrimeInstallDirectoryLocalPath());
            OptOutQualityAgentHandler = new OptOutQualityAgentHandler(QualityAgentManagerInstance);

            // Default template folders are computed here, before Loaded, because
            // InitializeTemplatesLocations replaces the stored DEFAULT sentinel with these values.
            DefaultMyTemplatesLocation = GetFullPathForTemplatesLocationByKey(UserTemplatesDefaultLocationKey);
            DefaultSharedTemplatesLocation = GetFullPathForTemplatesLocationByKey(SharedTemplatesDefaultLocationKey);
            DefaultBuiltInTemplatesLocation = GetDefaultTemplatesLocation();
            DefaultPathToDefaultTemplateForNewDocument = Path.Combine(GetDefaultTemplatesLocation(), DefaultTemplateName);

            // The help root depends on the application variant: the engineering-notebook variant
            // reads its install folder from the registry, every other variant uses this assembly's
            // folder.
            _helpManager = new HelpManager(ApplicationVariant.CurrentApplicationType, Properties.Settings.Default, ApplicationVariant.CurrentApplicationType == ApplicationVariant.ApplicationType.EngineeringNotebook ? GetEngNbInstallDirectoryLocalPath() : GetMathcadPrimeInstallDirectoryLocalPath());
            _helpManager.PropertyChanged += HelpManagerPropertyChanged;
            
            // The license manager may be null here only if creation failed, since
            // EnsureLicenseManagerInstance ran above; the guard keeps construction going in that
            // case.
            if (Valbeza.License.LicenseManager.Instance != null)
            {
                Valbeza.License.LicenseManager.Instance.EngNotebookConnectionStatusChanged += OnEngNotebookConnectionStatusChanged;
            }            
        }

        /// <summary>
        /// Any change in the connection status runs the Exit command, which closes the window
        /// through ExitApplication, so OnClosing still prompts for unsaved documents.
        /// </summary>
        private void OnEngNotebookConnectionStatusChanged()
        {
            AppCommands.Exit.Execute(null, this);
        }

        /// <summary>
        /// Creates the license manager once per process and registers an encryptor built on it;
        /// further calls do nothing, which lets other entry points call it before a window exists.
        /// </summary>
        internal static void EnsureLicenseManagerInstance()
        {
            if (Valbeza.License.LicenseManager.Instance == null)
            {
                Valbeza.License.LicenseManager.CreateInstance(new LicenseImpl(), new License.LicenseMessageDictionary());

                AppServiceRegistry.AddService<IEncryptor>(new Encryptor(Valbeza.License.LicenseManager.Instance), true);
            }
        }

        #endregion

        #region Setup functions

        /// <summary>
        /// True while at least one open document allows inputs to be updated by request; the setter
        /// raises PropertyChanged only on a real change so bindings are not refreshed needlessly.
        /// </summary>
        public bool AnyDocumentRequestToUpdateInputsEnabled
        {
            get
            {
                return _anyDocumentRequestToUpdateInputsEnabled;
            }
            private set
            {
                if (_anyDocumentRequestToUpdateInputsEnabled == value)
                {
                    return;
                }

                _anyDocumentRequestToUpdateInputsEnabled = value;
                FirePropertyChanged(PropertyNames.AnyDocumentRequestToUpdateInputsEnabled);
            }
        }

        /// <summary>
        /// Opens a culture-specific start page in the browser, and only for trial licenses; if the
        /// browser cannot open it, OpenUrl shows an error.
        /// </summary>
        public void OpenStartPage()
        {
            if (Valbeza.License.LicenseManager.Instance.LicenseType == LicenseType.Trial)
            {
                var activeCulture = LanguageUtils.GetCultureLanguage(false);
                var urlAddress = string.Format("www.vendor.example/{0}/mathcad/start-page", activeCulture);
                OpenUrl(urlAddress, true);
            }
        }

        /// <summary>
        /// Recomputed whenever the document list changes or a document's ReadonlyOptions change;
        /// with no open documents Any yields false.
        /// </summary>
        private void AnyDocumentRequestToUpdateInputsEnabledCheck()
        {
            AnyDocumentRequestToUpdateInputsEnabled = OpenDocumentsList.Any(engineeringDocument => engineeringDocument.ReadonlyOptions.RequestToUpdateInputsEnabled);
        }

        /// <summary>
        /// Keeps PropertyChanged subscriptions in step with list membership so that removed
        /// documents stop raising DocumentPropertyChanged on this window.
        /// </summary>
        private void OpenDocumentsListChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // A move only changes order, so subscriptions and the any-enabled flag stay as they
            // are.
            if (eventArgs.Action == NotifyCollectionChangedAction.Move)
            {
                return;
            }

            if (eventArgs.OldItems != null)
            {
                foreach (var oldItem in eventArgs.OldItems)
                {
                    ((INotifyPropertyChanged)oldItem).PropertyChanged -= DocumentPropertyChanged;
                }
            }

            if (eventArgs.NewItems != null)
            {
                foreach (var newItem in eventArgs.NewItems)
                {
                    ((INotifyPropertyChanged)newItem).PropertyChanged += DocumentPropertyChanged;
                }
            }

            AnyDocumentRequestToUpdateInputsEnabledCheck();

            DebugTools.DevAssert(eventArgs.OldItems != null || eventArgs.NewItems != null);
        }

        /// <summary>
        /// Only a ReadonlyOptions change can flip a document's RequestToUpdateInputsEnabled, so
        /// other property changes are ignored.
        /// </summary>
        private void DocumentPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.PropertyName == "ReadonlyOptions")
            {
                AnyDocumentRequestToUpdateInputsEnabledCheck();
            }
        }

        /// <summary>
        /// Built from the built-in templates folder plus the default template name; used as the
        /// fallback when the user-set template is missing or the custom-path option is off.
        /// </summary>
        public string DefaultPathToDefaultTemplateForNewDocument { get; private set; }

        /// <summary>
        /// Returns the persisted user choice, which can still be the literal DEFAULT until
        /// InitializeTemplatesLocations replaces it with a real path.
        /// </summary>
        public string GetPathToDefaultTemplateForNewDocument()
        {
            return Properties.Settings.Default.PathToDefaultTemplateForNewDocument;
        }

        /// <summary>
        /// Writes the setting and saves the settings store at once, so the choice survives a crash.
        /// </summary>
        public void SetPathToDefaultTemplateForNewDocument(string filePath)
        {
            Spirit.Properties.Settings.Default.PathToDefaultTemplateForNewDocument = filePath;
            Spirit.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Joins the install folder, the built-in templates folder name from resources and a
        /// culture folder; with a de-DE UI culture the last part is "de", with en-US it stays
        /// "en-US". GetFullPath then normalizes the result.
        /// </summary>
        public string GetDefaultTemplatesLocation()
        {
            return Path.GetFullPath(Path.Combine(GetMathcadPrimeInstallDirectoryLocalPath(), (string)TryFindResource(BuiltInTemplatesDefaultLocationKey), GetCultureForDefaultTemplatesAndSplashScreen()));
        }

        public bool GetEnableCustomPathToDefaultTemplate()
        {
            return Properties.Settings.Default.EnableCustomPathToDefaultTemplate;
        }

        public string DefaultMyTemplatesLocation { get; private set; }
        
        public string DefaultSharedTemplatesLocation { get; private set; }
        
        public string DefaultBuiltInTemplatesLocation { get; private set; }

        public const string InUseByAnotherResourceKey = "Application.InUseByAnother";
        public const string FileIsReadonlyResourceKey = "Application.FileIsReadOnly";

        /// <summary>
        /// Created on the first request and reused afterwards; HandleOpenFuncitonBrowser only docks
        /// it once.
        /// </summary>
        private FunctionBrowserWindow _functionBrowserWindow;
        /// <summary>
        /// Remembers the converter process so a second launch request focuses the running instance
        /// or restarts it once it has exited.
        /// </summary>
        private Process _converterProcess;
        /// <summary>
        /// Reentrancy guard shared by both unhandled-exception handlers, so an exception thrown
        /// while one crash is being handled does not start a second crash sequence.
        /// </summary>
        private bool _handlingException = false;
        /// <summary>
        /// Cultures whose full name is kept when choosing the template and splash-screen folder;
        /// every other culture is cut to its two-letter language code.
        /// </summary>
        private static readonly string[] ListOfNotNeutralCultures = { "en-US", "zh-CN", "zh-TW" };

        /// <summary>
        /// Checks the user-chosen default template path; InitializeTemplatesLocations uses it to
        /// decide whether a copied configuration still points at an existing file.
        /// </summary>
        private bool IsDefaultTemplateNewDocExists
        {
            get { return File.Exists(GetPathToDefaultTemplateForNewDocument()); }
        }

        public string GetDefaultBuiltInTemplatesLocation()
        {
            return DefaultBuiltInTemplatesLocation;
        }

        public string GetMyTemplatesLocation()
        {
            return Properties.Settings.Default.MyTemplatesLocation;
        }

        /// <summary>
        /// First refreshes the dictionary entry for the user templates key from the location stored
        /// before this call, then persists folderPath and saves, but only when it differs ignoring
        /// case.
        /// </summary>
        public void SetMyTemplatesLocation(string folderPath)
        {
            UpdateTemplatesFolderLocationForKey(UserTemplatesDefaultLocationKey, GetMyTemplatesLocation());
            if (string.Equals(GetMyTemplatesLocation(), folderPath, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            Spirit.Properties.Settings.Default.MyTemplatesLocation = folderPath;
            Spirit.Properties.Settings.Default.Save();
        }

        public string GetSharedTemplatesLocation()
        {
            return Properties.Settings.Default.SharedTemplatesLocation;
        }

        /// <summary>
        /// Same sequence as SetMyTemplatesLocation, applied to the shared templates key and
        /// setting.
        /// </summary>
        public void SetSharedTemplatesLocation(string folderPath)
        {
            UpdateTemplatesFolderLocationForKey(SharedTemplatesDefaultLocationKey, GetSharedTemplatesLocation());
            if (string.Equals(GetSharedTemplatesLocation(), folderPath, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            Spirit.Properties.Settings.Default.SharedTemplatesLocation = folderPath;
            Spirit.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Joins the base folder for the key with the folder name found in resources, then
        /// normalizes; if the resource is missing, Path.Combine receives null for the second part.
        /// </summary>
        private string GetFullPathForTemplatesLocationByKey(string templateKey)
        {
            var templateFolderPathInLocalStore = GetPathToTemplatesFolderByKey(templateKey);
            var defaultTemplateFolderStringFromSettings = TryFindResource(templateKey) as string;

            return Path.GetFullPath(Path.Combine(templateFolderPathInLocalStore, defaultTemplateFolderStringFromSettings));
        }

        /// <summary>
        /// Only the user templates key maps to the per-user local application data folder; the
        /// shared key and any other key map to the common configuration folder.
        /// </summary>
        private string GetPathToTemplatesFolderByKey(string templateKey)
        {
            if (!IsGivenKeyMyTemplatesKey(templateKey))
            {
                return FileUtils.GetCommonConfigFolderPath(false);
            }
            return FileUtils.GetLocalApplicationDataPath(false);
        }        

        /// <summary>
        /// The resource value for the key becomes the dictionary key, and the indexer overwrites an
        /// existing entry; when the resource is missing nothing is stored.
        /// </summary>
        private void UpdateTemplatesFolderLocationForKey(string userTemplatesDefaultLocationKey, string templatesLocation)
        {
            if(TryFindResource(userTemplatesDefaultLocationKey) != null)
                TemplatesFolderLocations[(string)TryFindResource(userTemplatesDefaultLocationKey)] = templatesLocation;
        }

        /// <summary>
        /// Plain ordinal comparison, so only the exact UserTemplatesDefaultLocationKey string
        /// matches.
        /// </summary>
        public bool IsGivenKeyMyTemplatesKey(string templateKey)
        {
            return UserTemplatesDefaultLocationKey.Equals(templateKey);
        }
        
        public void SetPythonDirectoryPath(string pythonDirectoryPath)
        {
            Properties.Settings.Default.PythonDirectoryPath = pythonDirectoryPath;
            Properties.Settings.Default.Save();
        }       

        /// <summary>
        /// Runs on Loaded and must come before the first NewDocument, because
        /// ChooseDefaultTemplateIfAnyForNewDocument reads the default template path that this
        /// method may reset.
        /// </summary>
        private void InitializeTemplatesLocations()
        {
            TemplatesFolderLocations = new Dictionary<string, string>();

            // DEFAULT is the sentinel stored in fresh settings; it is replaced by the computed
            // default folders, which also refreshes the dictionary entries.
            if (string.Equals(GetMyTemplatesLocation(), "DEFAULT"))
                SetMyTemplatesLocation(DefaultMyTemplatesLocation);
            if (string.Equals(GetSharedTemplatesLocation(), "DEFAULT"))
                SetSharedTemplatesLocation(DefaultSharedTemplatesLocation);

            //MOR care
            if (UserSettingsProvider.IsConfigCopiedForMOR && !IsDefaultTemplateNewDocExists)
            {
                Spirit.Properties.Settings.Default.EnableCustomPathToDefaultTemplate = false;
            }

            // With the custom-path option off, the stored path is overwritten with the built-in
            // default even when a user path is stored.
            if (!GetEnableCustomPathToDefaultTemplate() || string.Equals(GetPathToDefaultTemplateForNewDocument(), "DEFAULT"))
            {
                SetPathToDefaultTemplateForNewDocument(DefaultPathToDefaultTemplateForNewDocument);
            }

            // Records all three folders in TemplatesFolderLocations so template commands can look
            // them up by resource string.
            UpdateTemplatesFolderLocationForKey(UserTemplatesDefaultLocationKey, GetMyTemplatesLocation());
            UpdateTemplatesFolderLocationForKey(SharedTemplatesDefaultLocationKey, GetSharedTemplatesLocation());
            UpdateTemplatesFolderLocationForKey(BuiltInTemplatesDefaultLocationKey, GetDefaultBuiltInTemplatesLocation());
        }

        /// <summary>
        /// Returns the full culture name only for specific cultures in the list; zh-TW stays
        /// "zh-TW", while fr-CA becomes "fr" and a neutral culture such as "zh-Hans" becomes "zh".
        /// </summary>
        internal static string GetCultureForDefaultTemplatesAndSplashScreen()
        {
            if (!CultureInfo.CurrentUICulture.IsNeutralCulture && ListOfNotNeutralCultures.Contains(CultureInfo.CurrentUICulture.Name))
            {
                return CultureInfo.CurrentUICulture.Name;
            }

            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        private void SetupWindowDimensions()
        {
            SetupMainWindowDimensions(this);            
        }

        /// <summary>
        /// Applies saved size first so the visibility checks for position can add the restored
        /// width and height.
        /// </summary>
        internal static void SetupMainWindowDimensions(Window win)
        {
            var settings = Properties.Settings.Default;

            if (settings.WinHeight.IsValid())
            {
                win.Height = settings.WinHeight;
            }

            if (settings.WinWidth.IsValid())
            {
                win.Width = settings.WinWidth;
            }

            // The position is restored only if the saved left edge plus the width leaves more than
            // 10 units to the right of zero; with left at -900 and width 800 the sum is -100, so
            // the default position is kept.
            if (settings.WinLeft.IsValid() && ((settings.WinLeft + win.Width) > 10))
            {
                win.Left = settings.WinLeft;
                // A left edge beyond the virtual screen width would put the window off every
                // monitor, so startup falls back to centering; Left itself is still assigned.
                if (win.Left > SystemParameters.VirtualScreenWidth)
                {
                    win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }

            if (settings.WinTop.IsValid() && ((settings.WinTop + win.Height) > 10))
            {
                win.Top = settings.WinTop;
            }

            // Maximized is applied last so the restored normal bounds above remain available for
            // later un-maximizing.
            if (settings.WinMaximized)
            {
                win.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// The selection is lazy and reads the list at enumeration time, so the logger sees the
        /// documents open when it writes a report.
        /// </summary>
        private IEnumerable<string> GetOpenFilesList()
        {
            return OpenDocumentsList.Select(item => item.FilePath);
        }

        /// <summary>
        /// Crash path for exceptions on the UI thread: log and inform, try to save a copy of the
        /// active document, then close the window.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void UnhandledDispatcherExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // A nested exception while the guard is set is simply marked handled, so the first
            // crash sequence can finish.
            if (_handlingException)
            {
                e.Handled = true;
                return;
            }
            _handlingException = true;

            // Joined with new lines; the {0} line receives the log identifier that HandleException
            // gets back from the logger.
            var args = new[]
            {
                "An Unhandled exception occurred on the dispatcher thread. See",
                "{0}",
                "for more information. Prime will attempt to save any modified files and close.",
                "Please restart the application."
            };

            // Another handler may already have set Handled; in that case the save attempt is
            // skipped but the window still closes.
            if (!e.Handled)
            {
                try
                {
                    HandleException(e.Exception, string.Join(Environment.NewLine, args));

                    // Only the active document gets a crash copy; if the copy is written it is
                    // force-closed so no save prompt appears for it.
                    var doc = ActiveDocument;
                    if (AttemptToSaveWorksheetCopy(doc))
                    {
                        CloseDocument(doc, true);
                    }
                }
                catch (Exception exc)
                {
                    DebugTools.FailAssertion(exc.Message);
                }
            }

            // Below added to prevent UI thread deadlock
            e.Handled = true;

            // Close runs OnClosing, which still prompts for the remaining modified documents.
            Close();

            _handlingException = false;
        }

        /// <summary>
        /// Logs first, so the log identifier exists even if the UI calls below fail.
        /// </summary>
        private void HandleException(Exception exception, string message)
        {
            if (exception == null)
            {
                return;
            }

            // First try to log
            var exceptionId = ExLogger.LogException(exception);

            // Second make sure UI is available
            try
            {
                // Pumps pending dispatcher work so the message box below can show; a failure here
                // only raises an assertion.
                WpfUtils.DoEvents();
            }
            catch (Exception exc)
            {
                DebugTools.FailAssertion(exc.Message);
            }

            // Third engage UI with the user
            MessageBoxManager.ShowExceptionMessage(string.Format(message, exceptionId));
        }

        /// <summary>
        /// Saves a copy next to the document with a time stamp before the extension, for example
        /// plan.mcdx becomes plan-&lt;yyyyMMdd_HHmmss&gt;.mcdx. It returns true only when the copy
        /// was written.
        /// </summary>
        private bool AttemptToSaveWorksheetCopy(IEngineeringDocument doc)
        {
            //should mitigate potential loss of changes to worksheet caused by crash
            if (doc.IsNew || !doc.IsDirty)
                return false;

            var fileName = doc.FilePath;
            // GetDirectoryName can return null for a root or empty path; the empty fallback makes
            // Path.Combine produce a relative name.
            var filePath = Path.GetDirectoryName(fileName) ?? string.Empty;
            var fileBase = Path.GetFileNameWithoutExtension(fileName);
            var fileExt = Path.GetExtension(fileName);

            var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");

            fileName = Path.Combine(filePath, $"{fileBase}-{timestamp}{fileExt}");
            // With the exception-handling options, TrySaveFile skips add-in name resolution and
            // asserts that the target file does not already exist.
            if (TrySaveFile(doc, fileName, DetachedCopyOptions.HandlingException))
            {
                ShowMessage((window, title) =>
                {
                    return MessageBoxManager.ShowInfo(window,
                        string.Format((string)TryFindResource("Application.OnSaveSuccess"),
                            new object[] {fileName}),
                        title);
                });

                return true;
            }

            return false;
        }

        /// <summary>
        /// Crash path for exceptions from any thread: log and inform, then close the window on the
        /// UI thread.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            if (this._handlingException)
            {
                return;
            }

            // Unlike the dispatcher handler, this one makes no attempt to save a copy.
            this._handlingException = true;

            var args1 = new[]
            {
                "An Unhandled exception occurred. See",
                "{0}",
                "for more information. Prime will attempt to save any modified files and close.",
                "Please restart the application."
            };

            var exception = args.ExceptionObject as Exception;

            HandleException(exception, string.Join(Environment.NewLine, args1));

            //prevent application hangup
            if (Dispatcher.CheckAccess())
            {
                Close();
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(Close), DispatcherPriority.Send);
            }

            this._handlingException = false;
        }

        /// <summary>
        /// Static handler: any option change saves the settings store, while only the Getting
        /// Started flag is copied into it here.
        /// </summary>
        private static void SpiritOptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("EnableGettingStartedTab"))
            {
                Spirit.Properties.Settings.Default.EnableGettingstartedTab = SpiritOptions.Instance.EnableGettingStartedTab;
            }
            Spirit.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Pushes a new help server path into every open document; new documents get the current
        /// value in NewDocument.
        /// </summary>
        private void HelpManagerPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if(args.PropertyName == nameof(HelpManager.HelpServerPath))
                foreach (var doc in OpenDocumentsList)
                    doc.HelpServerPath = _helpManager.HelpServerPath;
        }

        /// <summary>
        /// Remembers each owned window's visibility while the main window is hidden so it can be
        /// restored exactly.
        /// </summary>
        private readonly Dictionary<Window, Visibility> _visibilityDictionary = new Dictionary<Window, Visibility>();
        private void IsVisibleChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On becoming visible, each remembered window gets its old visibility back, so windows
            // that were hidden before stay hidden.
            if ((bool)e.NewValue)
            {
                foreach (var item in _visibilityDictionary)
                {
                    item.Key.Visibility = item.Value;
                }
            }
            else
            {
                // On hiding, the map is rebuilt from scratch and every owned window is hidden, so
                // tool windows do not linger over other applications.
                _visibilityDictionary.Clear();
                foreach (var item in OwnedWindows.Cast<Window>())
                {
                    _visibilityDictionary[item] = item.Visibility;
                    item.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Removes the standard customize item from the ribbon's own Quick Access Toolbar context
        /// menu; other context menus are left untouched.
        /// </summary>
        private void ContextMenuOpeningEventHandler(object sender, ContextMenuEventArgs e)
        {
            if (!(e.Source is FrameworkElement source))
            {
                return;
            }

            var contextMenu = source.ContextMenu;

            if (contextMenu == null || contextMenu.Name != "SystemQatCustomizeContextMenu")
            {
                return;
            }

            // Only the first matching item is removed; the loop stops after the removal so the
            // shifted indexes are never read.
            for (int index = 0; index < contextMenu.Items.Count; index++)
            {
                var element = contextMenu.Items.GetItemAt(index);
                var sourceMenuItem = element as MenuItem;

                if (sourceMenuItem == null || sourceMenuItem.Name != "SystemCustomizeQatMenuItem")
                    continue;

                //Remove the standard "customize Quick Access Toolbar" context menu item
                contextMenu.Items.RemoveAt(index);
                ContextMenuOpening -= ContextMenuOpeningEventHandler;
                break;
            }
        }

        /// <summary>
        /// Subscribes to license changes before computing ShowLicenseError, so a change during the
        /// startup wizard is not missed.
        /// </summary>
        private void HookupLicense(bool isEmbedding)
        {
            Valbeza.License.LicenseManager.Instance.LicenseTypeChanged += OnLicenseStatusChanged;
            Valbeza.License.LicenseManager.Instance.PropertyChanged += OnLicensePropertyChanged;
            // Embedded instances never launch the license wizard at startup.
            if (!isEmbedding)
            {
                Valbeza.License.LicenseManager.Instance.LaunchLicenseWizardAtStartupIfNeeded();
            }
            UpdateShowLicenseErrorProperty();
        }
        /// <summary>
        /// Called from OnClosing so the long-lived license manager stops holding this window.
        /// </summary>
        private void UnhookLicense()
        {
            Valbeza.License.LicenseManager.Instance.LicenseTypeChanged -= OnLicenseStatusChanged;
            Valbeza.License.LicenseManager.Instance.PropertyChanged -= OnLicensePropertyChanged;
        }
        /// <summary>
        /// Only DaysLeft affects the banner among property changes; license type changes arrive
        /// through LicenseTypeChanged.
        /// </summary>
        private void OnLicensePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(Valbeza.License.LicenseManager.Instance.DaysLeft))
            {
                UpdateShowLicenseErrorProperty();
            }
        }
        /// <summary>
        /// Bound from the window's XAML to show a license warning.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ShowLicenseErrorProperty =
            System.Windows.DependencyProperty.Register(nameof(ShowLicenseError), typeof(bool), typeof(SpiritMainWindow));

        public bool ShowLicenseError
        {
            get { return (bool)GetValue(ShowLicenseErrorProperty); }
            set { SetValue(ShowLicenseErrorProperty, value); }
        }
        private void OnLicenseStatusChanged(object sender, EventArgs eventArgs)
        {
            UpdateShowLicenseErrorProperty();
        }

        /// <summary>
        /// True for Trial or Expired licenses, or when 0 to 29 days remain. A null DaysLeft becomes
        /// -1, which fails the range check; 12 days left gives true, 45 days on a normal license
        /// gives false.
        /// </summary>
        private void UpdateShowLicenseErrorProperty()
        {
            var licenseType = Valbeza.License.LicenseManager.Instance.LicenseType;
            var daysLeft = Valbeza.License.LicenseManager.Instance.DaysLeft ?? -1;
            SetValue(ShowLicenseErrorProperty, 
                (licenseType == LicenseType.Trial) 
                || (licenseType == LicenseType.Expired)
                || (daysLeft >= 0) && (daysLeft < 30));
        }

        /// <summary>
        /// Holds the ribbon's default toolbar layout, taken before the saved layout is applied, so
        /// OnFunctionalityServiceLicenseTypeChanged can switch back and forth to refresh items.
        /// </summary>
        private string _defaultQuickAccessToolbarLayoutValue;
        /// <summary>
        /// Startup sequence that needs a loaded window: license hooks, template folders, the first
        /// document, warning filters, working folder, a command-line file, toolbar layout and the
        /// window hook.
        /// </summary>
        private void HandleWindowLoaded(bool isEmbedding)
        {
            HookupLicense(isEmbedding);

            InitializeTemplatesLocations();

            IEngineeringDocument doc = null;
            if (!string.IsNullOrEmpty(App.OpenFileName))
            {
                // When a file was passed at start, the first document is created without bumping
                // the untitled counter and is flagged as a template when the file's extension is
                // the template extension, ignoring case.
                doc = NewDocument(false, null, Path.GetExtension(App.OpenFileName).Equals(TemplateExtension, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // Otherwise the normal path runs, which may clone the default template into the
                // new document.
                doc = NewDocument();
            }
            
            // Subscribed after the first document exists, so its tab creation does not run
            // ActiveTabChanged.
            MainDockWindowGroup.SelectionChanged += ActiveTabChanged;

            // Parses the saved filter ignoring case; on failure it asserts and filter keeps its
            // default value.
            var settings = new EnumHelper.EnumHelperSettings { IgnoreCase = true, AssertOnParseFailure = true };
            EnumHelper.TryParse(Spirit.Properties.Settings.Default.DisplayWarningsFilter, out WarningsTypesToShow filter, settings);

            DisplayWarningsFilter = filter;
            // Warnings show only when the license enables redefinition warnings and the saved
            // setting is on; the setter saves the combined value back.
            IsShowWarningsEnabled = FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.RedefinitionWarnings) && Spirit.Properties.Settings.Default.IsShowWarningsEnabled;

            // DEFAULT is replaced by the user's personal documents folder from the registry; the
            // first document gets it too, because InitializeDocument already copied the old value
            // into it.
            if (Spirit.Properties.Settings.Default.CWD == "DEFAULT")
            {
                var personalFolder = Registry.GetValue(
                    "HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal", null) as string;
                Spirit.Properties.Settings.Default.CWD = personalFolder;
                Spirit.Properties.Settings.Default.Save();
                doc.DocCalculationVariables.CurrentWorkingDirectory = personalFolder;
            }

            var openFileName = App.OpenFileName;
            if (!string.IsNullOrEmpty(openFileName))
            {
                // Add-ins may rewrite or clear the start-up path; an empty result skips opening.
                openFileName = Addons.CallAddonsToGetResolvedFileNameForOpen(openFileName);
                if (!string.IsNullOrEmpty(openFileName))
                {
                    if (File.Exists(openFileName))
                    {
                        TryOpenFileInDocument(doc, openFileName, "");
                    }
                    else
                    {
                        // A missing file goes through the configurable open-failure handler, which
                        // by default shows a not-found warning.
                        OpenFileExceptionHandler(openFileName, new FileNotFoundException(string.Empty, openFileName));
                    }
                }
            }

            try
            {
                // The default layout is read before assignment so it can be reused later; any
                // system exception leaves both layouts as they were.
                _defaultQuickAccessToolbarLayoutValue = RibbonControl.QuickAccessToolbarLayout;
                RibbonControl.QuickAccessToolbarLayout = Spirit.Properties.Settings.Default.QuickAccessToolbarLayout;
            }
            catch (SystemException)
            {
                //nothing to do
            }

            RibbonControl.BeforeAddToQat += OnRibbonControlBeforeAddToQat;

            FunctionalityServiceWrapper.Instance.FunctionalityServiceLicenseTypeChanged += OnFunctionalityServiceLicenseTypeChanged;

            // TryOpenFileInDocument closes the document on failure, so the clean flag is only
            // reset when the document is still open.
            if (OpenDocumentsList.Contains(doc))
            {
                doc.IsDirty = false;
            }
            
            // The window handle exists only after loading, so the message hook is added here
            // rather than in the constructor.
            HookupWndProc();

            // Runs the toolbar refresh once at startup as if the license type had just changed.
            OnFunctionalityServiceLicenseTypeChanged();
        }

        /// <summary>
        /// An item copied to the Quick Access Toolbar gets its own wrapper built from the original
        /// wrapper and the copy, so the copy does not share the original's command wrapper.
        /// </summary>
        private static void OnRibbonControlBeforeAddToQat(object sender, QatOperationAddEventArgs e)
        {
            if (e.ItemCopy is ButtonDropDown item && item.Command is UIFunctionalityCommandWrapper wrapper)
            {
                item.Command = new UIFunctionalityCommandWrapper(wrapper, item);
            }
        }

        private void OnFunctionalityServiceLicenseTypeChanged()
        {
            OnFunctionalityServiceLicenseTypeChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Setting the default layout and then the current one rebuilds the toolbar items so they
        /// reflect what the new license enables; both steps are queued at Background priority after
        /// pending UI work.
        /// </summary>
        private void OnFunctionalityServiceLicenseTypeChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.BeginInvoke(
                    DispatcherPriority.Background,
                    new Action(() =>
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(_defaultQuickAccessToolbarLayoutValue))
                            {
                                var currentLayout = RibbonControl.QuickAccessToolbarLayout;
                                if (!string.IsNullOrEmpty(currentLayout))
                                {
                                    //Refreshes RibbonControl.QuickAccessToolbar.Items
                                    RibbonControl.QuickAccessToolbarLayout = _defaultQuickAccessToolbarLayoutValue;
                                    RibbonControl.QuickAccessToolbarLayout = currentLayout;
                                }
                            }
                        }
                        catch (SystemException)
                        {
                            //nothing to do
                        }
                   }));
            }
            catch (Exception)
            {
                // Ignore any exceptions on main window lifecycle
                //nothing to do
            }
        }

        /// <summary>
        /// Removes the message hook; UnhookWndProc tolerates a window whose handle is already gone.
        /// </summary>
        private void HandleWindowUnloaded()
        {
            UnhookWndProc();
        }

        private void HookupWndProc()
        {
            // FromHwnd returns null when no WPF source wraps the handle, and then no hook is
            // added.
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }

        private void UnhookWndProc()
        {
            var handle = new WindowInteropHelper(this).Handle;
            if (handle != IntPtr.Zero)
            {
                var source = HwndSource.FromHwnd(handle);
                if (source != null)
                {
                    source.RemoveHook(WndProc);
                }
            }
        }

        /// <summary>
        /// Leaves handled untouched and returns zero, so the IME message still reaches normal
        /// processing after the window is repositioned.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            if (msg == WM_IME_COMPOSITION)
            {
                // Finds the nearest IImeClient from the focused element upwards and lets
                // ImeHandler place the composition window next to it.
                var element = WpfUtils.GetFocusedElementInSameScope(this) as DependencyObject;
                var ime = element.TryFindAncestorIncludingSelf<IImeClient>(false);
                if (ime != null)
                {
                    ImeHandler.PositioningIme(ime);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Static and called first in the constructor: reloads the settings store, copies the
        /// previous user configuration, and upgrades settings once.
        /// </summary>
        private static void InitializeSettings()
        {
            var assemblyVersioninfo = Assembly.GetExecutingAssembly().GetName().Version;
            if (assemblyVersioninfo == null)
            {
                return;
            }
            var compareVersion = new Version(assemblyVersioninfo.Major, 0, 0, 0);
            Spirit.Properties.Settings.Default.Reload();

            if (!IsFeLinesInstance && assemblyVersioninfo > compareVersion)
            {
                UserSettingsProvider.CopyPrevUserConfig(assemblyVersioninfo);
            }

            // UpgradeSettings starts true in a fresh store; after Upgrade pulls values from an
            // older version it is cleared and saved, so this runs once per settings version.
            if (Spirit.Properties.Settings.Default.UpgradeSettings)
            {
                Spirit.Properties.Settings.Default.Upgrade();
                Spirit.Properties.Settings.Default.UpgradeSettings = false;
                Spirit.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Parses a XAML file into an object graph; any failure, including a missing file or bad
        /// markup, returns null instead of throwing.
        /// </summary>
        public object GetXamlObject(string fileName)
        {
            object xamlObject;
            try
            {
                using (var xmlReader = XmlReader.Create(fileName))
                {
                    xamlObject = XamlReader.Load(xmlReader);
                }
            }
            catch (Exception)
            {
                xamlObject = null;
            }

            return xamlObject;
        }

        /// <summary>
        /// For in-use or read-only targets this shows the reason and reopens the save dialog by
        /// passing a null file name, keeping the extension of the failed name; it returns whether
        /// it took charge of the failure.
        /// </summary>
        private bool HandleMissingWriteRightsOnSaveException(IEngineeringDocument doc, Exception exception,
            string fileName, IDocumentSaveOptions options)
        {
            var result = ClassifyWriteFailure(exception, fileName, out var displayedMessage);
            if (result)
            {
                DisplayWarning(displayedMessage);
                SaveDocumentWithFilenameAndExtension(doc, null, Path.GetExtension(fileName), options);
            }
            return result;
        }

        /// <summary>
        /// Recognizes two write failures: a file used by another process, reported with the inner
        /// exception's message or a resource text when that is empty, and access denied on a file
        /// whose read-only attribute is set. IsReadonly returning null counts as not read-only.
        /// </summary>
        private bool ClassifyWriteFailure(Exception exception, string fileName, out string displayedMessage)
        {
            displayedMessage = null;

            if (exception is FileIsUsedByAnotherProcessException)
            {
                displayedMessage = exception.InnerException?.Message;
            
                if (displayedMessage.IsNullOrEmpty())
                {
                    displayedMessage = TryFindResource(InUseByAnotherResourceKey) as string;
                }
                return true;
            }

            if (exception is UnauthorizedAccessException)
            {
                if (IsReadonly(fileName) == true)
                {
                    displayedMessage = TryFindResource(FileIsReadonlyResourceKey) as string;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both display helpers go through ShowMessage, so the window is activated unless message
        /// boxes are disabled.
        /// </summary>
        private void DisplayWarning(string displayedMessage)
        {
            ShowMessage((window, title) => MessageBoxManager.ShowOkDialog(window, displayedMessage, title, MessageBoxImage.Warning));
        }

        private void DisplayCriticalWarning(string displayedMessage)
        {
            ShowMessage((window, title) => MessageBoxManager.ShowCriticalWarningMessage(window, displayedMessage, title));
        }

        #endregion Setup functions

        #region Properties

        /// <summary>
        /// Changing this property runs OnActiveDocumentChanged, which moves worksheet hooks,
        /// selects the document's tab and switches the command buffer.
        /// </summary>
        public static DependencyProperty ActiveDocumentProperty =
            DependencyProperty.Register("ActiveDocument", typeof(IEngineeringDocument), TypeOfThis, new FrameworkPropertyMetadata(OnActiveDocumentChanged));

        public IEngineeringDocument ActiveDocument
        {
            get { return (IEngineeringDocument)GetValue(ActiveDocumentProperty); }
            set { SetValue(ActiveDocumentProperty, value); }
        }

        /// <summary>
        /// Null when no document is active or the active one is not an EngineeringDocument; callers
        /// such as DisplayHelp and the print handler dereference it.
        /// </summary>
        internal EngineeringDocument ActiveEngineeringDoc => ActiveDocument as EngineeringDocument;

        internal Zoom ZoomControl => _zoomControl;

        private IDockWindowGroup MainDockWindowGroup => _mainDockWindowGroup;

        /// <summary>
        /// The handlers have a private getter and public setter: outside code can replace them but
        /// only this class invokes them.
        /// </summary>
        public Action<string, Exception> OpenFileExceptionHandler { private get; set; }
        public Action<IEngineeringDocument, string, Exception, IDocumentSaveOptions> SaveFileExceptionHandler { private get; set; }

        /// <summary>
        /// Looked up from the service registry on each access, so a replaced service takes effect
        /// without restarting the window.
        /// </summary>
        public IMessageBoxManager MessageBoxManager => AppServiceRegistry.GetService<IMessageBoxManager>();

        private readonly HelpManager _helpManager;
        protected IDialogManager DialogManager => AppServiceRegistry.GetService<IDialogManager>();

        #endregion Properties

        #region Commands setup

        public CommandBinding HelpCommandBinding { get; private set; }
        
        public static readonly DependencyProperty PageMarginSelectorTypeProperty =
            System.Windows.DependencyProperty.Register("PageMarginSelectorType", typeof(Spirit.PageMarginSelectorType), TypeOfThis);

        public Spirit.PageMarginSelectorType PageMarginSelectorType
        { 
            get 
            { 
                return (Spirit.PageMarginSelectorType)GetValue(PageMarginSelectorTypeProperty); 
            } 
            set
            {
                SetValue(PageMarginSelectorTypeProperty, value);
            }
        }

        private bool _anyDocumentRequestToUpdateInputsEnabled;

        /// <summary>
        /// Backing field for LastCustomMarginValueSetting; null means no custom margin has been
        /// chosen yet.
        /// </summary>
        private Thickness? _lastCustomMarginValueSetting;

        private static IExceptionLogger ExLogger => AppServiceRegistry.GetService<IPrimeExceptionLogger>();
        
        /// <summary>
        /// The document raises these two events around snapshot preparation; the wait cursor is
        /// cleared by the end event.
        /// </summary>
        private void HandlePrepareSnapshotStart(EngineeringDocument c)
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        private void HandlePrepareSnapshotEnd(EngineeringDocument c)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Activates the window first so the message appears over it, unless message boxes are
        /// disabled; the delegate gets this window as owner and the full application name as title.
        /// </summary>
        private T ShowMessage<T>(Func<Window, string, T> messageDisplayDelegate)
        {
            if (!MessageBoxManager.IsDisabled)
            {
                Activate();
            }

            return messageDisplayDelegate(this, WpfUtils.ApplicationFullName);
        }

        /// <summary>
        /// Exposes the live collection, so adding or removing through it still raises RangeChanged
        /// and keeps subscriptions in step.
        /// </summary>
        public IList<IEngineeringDocument> OpenDocumentsList => _openDocumentsList;

        /// <summary>
        /// Tracks one save attempt in TrySaveFile: OK is true only when no exception was recorded
        /// and the user did not cancel the sync dialog.
        /// </summary>
        private struct SaveStatus
        {
            public bool OK => Exception == null && !CancelSave;

            public Exception Exception;
            public bool CancelSave;
        }

        /// <summary>
        /// Decides what summary TrySaveFile shows after saving: none, an information box or a
        /// warning box.
        /// </summary>
        private enum SaveAndSyncFinalMessage
        {
            NoMessage = 0,
            InfoMessage = 1,
            WarningMessage = 2,
        }

        /// <summary>
        /// A change is published only when the new value differs and, if both values exist,
        /// IsEqualTo does not report them equal.
        /// </summary>
        public Thickness? LastCustomMarginValueSetting { 
            get => _lastCustomMarginValueSetting;
            set
            {
                if (_lastCustomMarginValueSetting != value
                    && (!(value.HasValue && _lastCustomMarginValueSetting.HasValue && _lastCustomMarginValueSetting.Value.IsEqualTo(value.Value))))
                {
                    _lastCustomMarginValueSetting = value;
                    FirePropertyChanged(nameof(LastCustomMarginValueSetting));
                }
            } 
        }

        /// <summary>
        /// Registers every application command on this window; commands raised from inside
        /// documents bubble up to these bindings. Several commands share one handler, such as the
        /// four open variants on HandleOpenDocument.
        /// </summary>
        private void BindCommands()
        {
            CommandBindings.Add(HelpCommandBinding);
            CommandBindings.Add(new CommandBinding(AppCommands.DisplayTutorial, DisplayTutorial));
            CommandBindings.Add(new CommandBinding(AppCommands.DisplayAbout, DisplayAboutDialog));
            CommandBindings.Add(new CommandBinding(AppCommands.DisplayOptions, DisplayOptionsDialog));
            CommandBindings.Add(new CommandBinding(AppCommands.DisplayHyperlink, DisplayHyperlink));
            CommandBindings.Add(new CommandBinding(AppCommands.NewEngineeringDocument, HandleNewDocument));
            CommandBindings.Add(new CommandBinding(AppCommands.OpenEngineeringDocument, HandleOpenDocument));
            CommandBindings.Add(new CommandBinding(Valbeza.Controls.Text.RichTextWithEmbeddedItem.OpenFileCommand, HandleOpenDocument));
            CommandBindings.Add(new CommandBinding(Valbeza.Controls.Include.IncludeWorksheetControl.OpenFileCommand, HandleOpenDocument));
            CommandBindings.Add(new CommandBinding(ControlsWindow.DisplayHelpCommand, DisplayHelp));
            CommandBindings.Add(new CommandBinding(AppCommands.Exit, ExitApplication));
            CommandBindings.Add(new CommandBinding(AppCommands.DisplayFreemiumAboutBox, DisplayFreemiumAboutBox));
            CommandBindings.Add(new CommandBinding(AppCommands.NewEngineeringDocumentFromExisting, HandleNewDocumentFromExisting));
            CommandBindings.Add(new CommandBinding(AppCommands.OpenTemplateDocument, HandleOpenTemplateDocument));
            CommandBindings.Add(new CommandBinding(AppCommands.MruOpenEngineeringDocWithoutCommandExtender, HandleOpenDocument));
            CommandBindings.Add(new CommandBinding(AppCommands.MruNewEngineeringDocWithoutCommandExtender, HandleNewDocumentFromExisting));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentWithoutInputsOutputs, HandleSaveDocumentWithoutInputsOutputsStates));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentWithInputsOutputs, HandleSaveDocumentWithInputsOutputsStates));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAs, HandleSaveDocumentAs));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentCopy, HandleSaveDocumentCopy));
            // Each export command shares one handler that differs only in the extension, which
            // picks the save dialog filter.
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAsXPS, (s, e) => HandleSaveDocumentWithExtension(".xps")));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAsRtf, (s, e) => HandleSaveDocumentWithExtension(".rtf")));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAsMCDX, (s, e) => HandleSaveDocumentWithExtension(WorksheetExtension)));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAsMCTX, (s, e) => HandleSaveDocumentWithExtension(TemplateExtension)));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAsPdf, (s, e) => HandleSaveDocumentWithExtension(".pdf")));
            CommandBindings.Add(new CommandBinding(AppCommands.PrintEngineeringDocument, HandlePrintDocument));
            CommandBindings.Add(new CommandBinding(EquationCommands.ShowDebugPropertyWindow, HandleShowPropertyGrid));
            CommandBindings.Add(new CommandBinding(AppCommands.FindNext, HandleFindNext, CanFind));
            CommandBindings.Add(new CommandBinding(AppCommands.FindPrevious, HandleFindPrev, CanFind));
            CommandBindings.Add(new CommandBinding(AppCommands.ReplaceAndFindNext, HandleReplaceAndFindNext, CanReplaceAndFindNext));
            CommandBindings.Add(new CommandBinding(AppCommands.GoToFind, HandleGoToFind));
            CommandBindings.Add(new CommandBinding(AppCommands.GoToPage, HandleGoToPage));
            CommandBindings.Add(new CommandBinding(AppCommands.ImportExcel, LaunchImportExcel, CanImportExcel));
            CommandBindings.Add(new CommandBinding(AppCommands.OpenInputOutputDesignationWindow, HandleOpenInputOutputDesignationWindow));
            CommandBindings.Add(new CommandBinding(AppCommands.CloseEngineeringDocument, HandleCloseEngineeringDocument));
            CommandBindings.Add(new CommandBinding(AppCommands.CloseTabsCommand, HandleCloseTabs));
            CommandBindings.Add(new CommandBinding(AppCommands.MoveTabCommand, HandleMoveTab, CanExecuteMoveTabCommand));
            CommandBindings.Add(new CommandBinding(EngineeringDocCommands.ZoomIn, HandleDocumentZoomIn));
            CommandBindings.Add(new CommandBinding(AppCommands.ShowSaveAsError, HandleShowSaveAsError));
            CommandBindings.Add(new CommandBinding(AppCommands.OpenFunctionBrowser, HandleOpenFuncitonBrowser));
            CommandBindings.Add(new CommandBinding(Spirit.IntegrationCommands.OpenFromWC, HandleOpenDocument));
            CommandBindings.Add(new CommandBinding(AppCommands.LaunchConverter, HandleLaunchConverter, CanLaunchConverter));
            CommandBindings.Add(new CommandBinding(WorksheetCommands.ToggleMultithreadingCalculationOptionCommand, HandleToggleMultithreadingCalculationOption));
            CommandBindings.Add(new CommandBinding(WorksheetCommands.UpdateWarningsDisplayFilterCommand, UpdateWarningsDisplayFilterHandler));
            CommandBindings.Add(new CommandBinding(WorksheetCommands.ToggleRedefinitionWarningsCommand, ToggleShowWarningsHandler));
            CommandBindings.Add(new CommandBinding(IORegionCommands.UpdateInputs, UpdateInputs, CanUpdateInputs));
            CommandBindings.Add(new CommandBinding(WorksheetCommands.LaunchCustomMarginsDialogCommand, LaunchCustomMarginsDialog));
            CommandBindings.Add(new CommandBinding(WorksheetCommands.LaunchSystemUnitDialogCommand, LaunchSystemUnitDialog));
        }

        /// <summary>
        /// The command parameter is unboxed as an int number of steps and passed to the zoom
        /// control.
        /// </summary>
        private void HandleDocumentZoomIn(object sender, ExecutedRoutedEventArgs e)
        {
            var steps = (int)e.Parameter;
            ZoomControl.ChangeZoomBySteps(steps);
        }

        /// <summary>
        /// Import is allowed exactly when inserting a function is allowed at the focused element,
        /// since the import ends by inserting a function.
        /// </summary>
        private void CanImportExcel(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = EquationCommands.InsertFunction.CanExecute(null, WpfUtils.GetFocusedElementInSameScope(this));
        }

        private void DisplayTutorial(object sender, ExecutedRoutedEventArgs e)
        {
            OpenUrl(_helpManager.GetTutorialPath(), true);
        }

        /// <summary>
        /// With no active document CanExecute is left at its default of false.
        /// </summary>
        private void CanUpdateInputs(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ActiveDocument != null)
            {
                e.CanExecute = ActiveDocument.ReadonlyOptions.RequestToUpdateInputsEnabled;
            }
        }

        /// <summary>
        /// Every alias the subscriber supplied must match an input of the document, with case
        /// sensitivity taken from the document's options; an empty alias list passes.
        /// </summary>
        private bool AreAliasesValidForUpdateInputs(IEngineeringDocument doc, IEnumerable<string> aliases)
        {
            return aliases
                .Select(alias => doc.InputOutputRegionManager.Inputs.GetItem(alias, doc.ReadonlyOptions.CaseInsensitiveAliasComparisonEnabled))
                .All(ioItem => ioItem != null);
        }

        /// <summary>
        /// Entry point for external callers; the null routed-event arguments are not read by
        /// UpdateInputs.
        /// </summary>
        internal void UpdateInputsEngNote(object sender)
        {
            UpdateInputs(sender, null);
        }

        /// <summary>
        /// Creates a value-setter collection for the active document, lets the external subscriber
        /// fill it, then checks every alias against the document's inputs.
        /// </summary>
        private void UpdateInputs(object sender, ExecutedRoutedEventArgs e)
        {
            if (DebugTools.AssertNotNull(RequestToUpdateInputs).Failed)
            {
                return;
            }

            var doc = ActiveDocument;
            var valuesSetter = doc.InputOutputRegionManager.CreateScaledValueSettersCollection();
            RequestToUpdateInputs(doc, valuesSetter);

            // On success the application of values is checked by a development assertion over the
            // results of SetValues(0).
            if (AreAliasesValidForUpdateInputs(doc, valuesSetter.Aliases))
            {
                DebugTools.DevAssert(!valuesSetter.SetValues(0).AllResults.Contains(IOManagerErrorCode.AliasNotFound));
                return;
            }

            // When any alias is unknown, an error message is shown and nothing further happens.
            var msg = (string)TryFindResource(ApplicationInputsDoNotMatchKey);
            ShowMessage((window, title) => MessageBoxManager.ShowError(window, msg, title));
        }

        /// <summary>
        /// Docks the function browser on the right once, then opens and activates it on each
        /// request; the wait cursor is restored afterwards.
        /// </summary>
        private void HandleOpenFuncitonBrowser(object sender, ExecutedRoutedEventArgs e)
        {
            // Local handler attached only for the single DockWindow call so that only the
            // browser's group gets the 260-unit width.
            void SetDockControlSizeBeforeDocking(object source, BeforeDockedRoutedEventArgs args)
            {
                if (args?.DockControl is DockWindowGroup dockWindowGroup)
                {
                    DockSite.SetDockSize(dockWindowGroup, 260d);
                    return;
                }

                DebugTools.FailAssertion(args?.DockControl?.GetType().Name ?? "");
            }

            var previousCursor = Cursor;
            Cursor = Cursors.Wait;
            if (_functionBrowserWindow == null)
            {
                _functionBrowserWindow = new FunctionBrowserWindow();
                appDock.BeforeDocked += SetDockControlSizeBeforeDocking;
                appDock.DockWindow(_functionBrowserWindow, eDockSide.Right);
                appDock.BeforeDocked -= SetDockControlSizeBeforeDocking;
            }

            _functionBrowserWindow.OpenAndActivate();
            Cursor = previousCursor;
        }

        /// <summary>
        /// Starts the converter with the current UI culture as an argument on first use, restarts
        /// it after it has exited, and otherwise brings its main window to the front.
        /// </summary>
        private void HandleLaunchConverter(object sender, ExecutedRoutedEventArgs e)
        {
            var previousCursor = Cursor;
            try
            {
                Cursor = Cursors.Wait;
                if (_converterProcess == null)
                {
                    _converterProcess = new Process();
                    _converterProcess.StartInfo.FileName = Path.Combine(GetMathcadPrimeInstallDirectoryLocalPath() ?? string.Empty, WorksheetConverterFileName);
                    _converterProcess.StartInfo.Arguments = string.Format("/culture:{0}", CultureInfo.CurrentUICulture.Name);
                    _converterProcess.Start();
                    _converterProcess.WaitForInputIdle();
                }
                else if (_converterProcess.HasExited)
                {
                    _converterProcess.Start();
                    _converterProcess.WaitForInputIdle();
                }
                else
                {
                    SetForegroundWindow(_converterProcess.MainWindowHandle);
                }
            }
            catch (Exception)
            {
                Cursor = previousCursor;
                ShowMessage((window, title) => MessageBoxManager.ShowError(window, TryFindResource("Application.Error.CannotStartConverterApp") as string, title));
                // On failure the process is dropped, so the next request creates a new process
                // object instead of reusing a broken one.
                _converterProcess = null;
            }
            finally
            {
                Cursor = previousCursor;
            }
        }

        private static void CanLaunchConverter(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsWorksheetConverterInstalled;
        }

        /// <summary>
        /// Closes the document given as parameter, or the active one when the parameter is not a
        /// document.
        /// </summary>
        private void HandleCloseEngineeringDocument(object sender, ExecutedRoutedEventArgs e)
        {
            var doc = e.Parameter as IEngineeringDocument ?? ActiveDocument;
            HandleCloseEngineeringDocument(doc);
        }

        /// <summary>
        /// Closes the tabs selected by the enum parameter; documents come from the tab order, and a
        /// non-enum parameter or an unknown enum value closes nothing.
        /// </summary>
        private void HandleCloseTabs(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(e.Parameter is CloseTabCommandEnum commandEnum))
            {
                return;
            }

            var closeTabsFilter = GetFilterForCloseTabsEnum(commandEnum);
            var documents = MainDockWindowGroup.WindowItems.Select(window => window.DataContext).OfType<IEngineeringDocument>();

            if (documents.IsNotEmpty() && closeTabsFilter != null)
            {
                // ToList takes a snapshot first, because each close removes a tab and would change
                // the sequence while it is read; a declined save prompt skips only that document.
                documents.Where(doc => closeTabsFilter(doc)).ToList().Each(doc => HandleCloseEngineeringDocument(doc));
            }
        }

        /// <summary>
        /// Returns the predicate for each close mode; left and right compare tab indexes with the
        /// active tab's, so with tabs A, B, C and B active, CloseToTheRight selects only C.
        /// </summary>
        private Predicate<IEngineeringDocument> GetFilterForCloseTabsEnum(CloseTabCommandEnum commandEnum)
        {
            Predicate<IEngineeringDocument> filter = null;
            switch (commandEnum)
            {
                case CloseTabCommandEnum.CloseAll:
                    filter = doc => true;
                    break;
                case CloseTabCommandEnum.CloseOther:
                    filter = doc => doc != ActiveDocument;
                    break;
                case CloseTabCommandEnum.CloseToTheRight:
                    filter = doc => GetIndexOfTabForDocument(doc) > GetIndexOfTabForDocument(ActiveDocument);
                    break;
                case CloseTabCommandEnum.CloseToTheLeft:
                    filter = doc => GetIndexOfTabForDocument(doc) < GetIndexOfTabForDocument(ActiveDocument);
                    break;
                case CloseTabCommandEnum.CloseUnchanged:
                    filter = doc => !doc.IsDirty;
                    break;
                default:
                    DebugTools.FailAssertion();
                    break;
            }
            return filter;
        }

        /// <summary>
        /// Moves the active tab to the first position for Left or the last for Right, then moves
        /// the document in OpenDocumentsList to the same index so both orders match.
        /// </summary>
        private void HandleMoveTab(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(e.Parameter is Valbeza.Direction direction))
            {
                return;
            }

            if (direction == Valbeza.Direction.Left || direction == Valbeza.Direction.Right)
            {
                var dockWindow = GetTabForDocument(ActiveDocument);
                // With four tabs Right gives index 3 and Left gives 0; any other direction only
                // raises an assertion.
                var newIndex = direction == Valbeza.Direction.Left ? 0 : MainDockWindowGroup.WindowsCount - 1;
                var doc = GetDocumentForTab(dockWindow);
                if (DebugTools.DevAssert(dockWindow != null && newIndex >= 0 && doc != null).Failed)
                {
                    return;
                }

                MainDockWindowGroup.MoveCurrentTabToIndex(newIndex);
                DebugTools.DevAssert(OpenDocumentsList.Remove(doc));
                OpenDocumentsList.Insert(newIndex, doc);
                return;
            }

            DebugTools.FailAssertion();
        }

        /// <summary>
        /// Moving needs at least two tabs.
        /// </summary>
        private void CanExecuteMoveTabCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MainDockWindowGroup.WindowsCount > 1;
        }

        /// <summary>
        /// Non-forced close, so modified documents are prompted; returns false when the user
        /// cancels.
        /// </summary>
        internal bool HandleCloseEngineeringDocument(IEngineeringDocument doc)
        {
            return CloseDocument(doc, false);
        }

        /// <summary>
        /// Shows the import dialog owned by this window; on OK the chosen file and range become a
        /// function call inserted at the command's original source.
        /// </summary>
        private void LaunchImportExcel(object sender, ExecutedRoutedEventArgs e)
        {
            var importDialog = new ImportExcel { Owner = this };
            if (importDialog.ShowDialog() == true)
            {
                InsertReadExcel(ActiveDocument, importDialog.FileName, importDialog.SelectedRange, e.OriginalSource as IInputElement);
            }
        }

        public InputOutputDesignationWindow WorksheetInputOutputWindow { get; set; }

        /// <summary>
        /// Static because the binding is shared; the sender is the window whose binding ran, so the
        /// instance method is reached through it.
        /// </summary>
        private static void HandleOpenInputOutputDesignationWindow(object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is SpiritMainWindow mainWindow)
            {
                mainWindow.OpenWorksheetInputOutputWindow();
            }
        }

        /// <summary>
        /// Creates the designation window once with its binding and handlers, then either opens its
        /// auto-hide panel, floats it when not loaded, or focuses it.
        /// </summary>
        private void OpenWorksheetInputOutputWindow()
        {
            if (WorksheetInputOutputWindow == null)
            {
                WorksheetInputOutputWindow = new InputOutputDesignationWindow();
                SetBindingForWorksheetInputOutputWindowProperties();
                AddHandlersForWorksheetInputOutputWindowEvents();
            }

            if (WorksheetInputOutputWindow.IsAutoHide)
            {
                if (!WorksheetInputOutputWindow.AutoHideOpen)
                {
                    WorksheetInputOutputWindow.AutoHideOpen = true;
                }
            }
            else if (!WorksheetInputOutputWindow.IsLoaded)
            {
                appDock.FloatWindow(WorksheetInputOutputWindow);
                WorksheetInputOutputWindow.OpenWindow(HelpCommandBinding);
            }
            else if (!WorksheetInputOutputWindow.IsFocused)
            {
                WorksheetInputOutputWindow.SetFocus();
            }
        }

        /// <summary>
        /// Detaching a closed window from the dock lets the next request float it again.
        /// </summary>
        private void HandleDockWindowClosedEvent(object sender, EventArgs args)
        {
            if (sender is DockWindow dockWindow)
            {
                appDock.Detach(dockWindow);
            }
        }

        private void AddHandlersForWorksheetInputOutputWindowEvents()
        {
            WorksheetInputOutputWindow.Closed += HandleDockWindowClosedEvent;
            appDock.AfterDocked += WorksheetInputOutputWindow.HandleAfterDockedEvent;
        }

        /// <summary>
        /// Binding to ActiveDocument keeps the designation window showing whichever document is
        /// active as tabs change.
        /// </summary>
        private void SetBindingForWorksheetInputOutputWindowProperties()
        {
            BindingOperations.SetBinding(WorksheetInputOutputWindow, InputOutputDesignationWindow.EngineeringDocumentProperty,
                new Binding
                {
                    Source = this,
                    Path = new PropertyPath(ActiveDocumentProperty)
                });
        }

        /// <summary>
        /// The file path is made relative to the document's working folder before it is passed,
        /// together with the range, as arguments of an inserted READEXCEL call.
        /// </summary>
        private static void InsertReadExcel(IEngineeringDocument doc, string fileName, string range, IInputElement originalSource)
        {
            var relativePath = FileUtils.EvaluateRelativePath(doc.DocCalculationVariables.CurrentWorkingDirectory, fileName, false);
            var functionArguments = new[] { relativePath, range };
            EquationCommands.InsertFunction.Execute(new InsertFunctionCommandParameter("READEXCEL", functionArguments), originalSource);
        }

        /// <summary>
        /// Builds the help topic from the command parameter, the active worksheet item and the
        /// command source, then opens it in the browser.
        /// </summary>
        private void DisplayHelp(object sender, ExecutedRoutedEventArgs args)
        {
            var topic = GetStringParameter(args);
            var source = args.Source as UIElement;
            var activeItem = ActiveEngineeringDoc.Worksheet.ActiveItem;
            var topicPath = _helpManager.ConstructTopicPath(topic, activeItem, source);
            OpenUrl(topicPath, true);
        }

        /// <summary>
        /// Class handler for every tooltip: remembers the open tooltip's Uid for context help and
        /// watches its visibility to forget it.
        /// </summary>
        private void ToolTipOpened(object sender, RoutedEventArgs e)
        {
            var toolTip = e.Source as ToolTip;
            if (DebugTools.AssertNotNull(toolTip).Failed)
            {
                return;
            }

            _helpManager.ActiveToolTipUid = toolTip.Uid;
            DependencyPropertyChangeManager.AddPropertyChangedHandler(UIElement.IsVisibleProperty, toolTip, HandleTooltipIsVisibleChanged);
        }

        /// <summary>
        /// Clears the remembered Uid only if it still belongs to this tooltip, so a newer tooltip's
        /// Uid is not erased, then stops watching.
        /// </summary>
        private void HandleTooltipIsVisibleChanged(object obj, DependencyPropertyChangedEventArgs args)
        {
            var toolTip = obj as ToolTip;
            if (DebugTools.AssertNotNull(toolTip).Failed)
            {
                return;
            }

            if (_helpManager.ActiveToolTipUid == toolTip.Uid)
            {
                _helpManager.ActiveToolTipUid = null;
            }
            DependencyPropertyChangeManager.RemovePropertyChangedHandler(UIElement.IsVisibleProperty, toolTip, HandleTooltipIsVisibleChanged);
        }

        private static void HandleShowPropertyGrid(object sender, ExecutedRoutedEventArgs e)
        {
            new DebugPropertyWindow().Show();
        }

        /// <summary>
        /// The resource for the enum key is shown through string.Format with no arguments.
        /// </summary>
        private void HandleShowSaveAsError(object sender, ExecutedRoutedEventArgs e)
        {
            ShowMessage((window, title) => MessageBoxManager.ShowError(window, string.Format((string)TryFindResource(ApplicationDontOpenWhileSaveAs)), title));
        }

        /// <summary>
        /// Unless forced, the user is asked to save first and a cancel aborts. Add-ins are told
        /// about the close, then the window keeps at least one document: it switches away from the
        /// closing tab or creates a fresh document when this is the last one.
        /// </summary>
        private bool CloseDocument(IEngineeringDocument doc, bool forceClose = false)
        {
            if (!forceClose && !AskToSaveDocument(doc))
            {
                return false;
            }

            // Path and name are read before disposal so the DocumentClosed event still gets them.
            var filePath = doc.FilePath;
            var documentName = doc.DocumentName;
            Addons.CallAddonsWhenDocumentClosing(filePath);

            var dockWindow = GetTabForDocument(doc);
            if (OpenDocumentsList.Count > 1)
            {
                // Switching tabs first makes another document active before this one is disposed.
                if (dockWindow == MainDockWindowGroup.SelectedWindow)
                {
                    MainDockWindowGroup.SelectDifferentTab();
                }
            }
            else
            {
                // Closing the only document opens a new one; without tabs that call replaces the
                // tab content and disposes the old document itself.
                NewDocument();
            }

            // Without tabs there is no separate tab to remove, because the replacement above
            // already disposed the closed document.
            if (UseDocumentTabs)
            {
                RemoveTabAndDocument(dockWindow);
            }

            DocumentClosed(filePath, documentName);
            return true;
        }

        /// <summary>
        /// Stops grid updates, disposes the document, removes its tab and finally drops it from the
        /// list, in that order.
        /// </summary>
        private void RemoveTabAndDocument(DockWindow dockWindow)
        {
            if (dockWindow.Content is ScrollViewerGrid grid)
            {
                grid.StopUpdates();
            }
            else
            {
                DebugTools.FailAssertion("ScrollViewerGrid is null.");
            }

            var doc = GetDocumentForTab(dockWindow);
            doc.Dispose();
            MainDockWindowGroup.RemoveDockWindow(dockWindow);
            DebugTools.DevAssert(OpenDocumentsList.Remove(doc));
        }

        private void HandleNewDocument(object sender, ExecutedRoutedEventArgs e)
        {
            NewDocument(e.Parameter as DocumentReadonlyOptions);
        }

        /// <summary>
        /// Shared by Save As, export, copy and API saves. A null or empty name opens the save
        /// dialog with the given extension preselected, the template flag follows the final
        /// extension, and TrySaveFile does the rest.
        /// </summary>
        private bool SaveDocumentWithFilenameAndExtension(IEngineeringDocument doc, string fileName, string extension, IDocumentSaveOptions options)
        {
            // Add-ins are told about an upcoming save except while handling a crash, where the
            // name is expected to be preset.
            if (!options.IsHandlingException)
            {
                Addons.CallAddonsWhenDocumentSaving(doc.FilePath);
            }
            else
            {
                DebugTools.DevAssert(fileName.IsNotEmpty());
            }

            if (string.IsNullOrEmpty(fileName))
            {
                fileName = AskForSaveDefaultFileName(doc, extension);
            }

            // GetExtension returns null only for a null path, so after a cancelled dialog the
            // requested extension is used; a name ending in .MCTX sets the template flag because
            // the comparison ignores case.
            extension = Path.GetExtension(fileName) ?? extension ?? WorksheetExtension;
            doc.IsDocumentATemplate = extension.Equals(TemplateExtension, StringComparison.OrdinalIgnoreCase);
            return TrySaveFile(doc, fileName, options);
        }

        /// <summary>
        /// While the document prints, the user may be asked to cancel printing; declining aborts
        /// the export.
        /// </summary>
        private void HandleSaveDocumentWithExtension(string extension)
        {
            var doc = ActiveDocument;
            if (doc.IsPrinting && !AskCancelPrintInProgressDialog())
            {
                return;
            }

            SaveDocumentWithFilenameAndExtension(doc, null, extension, RegularSaveOptions.Empty);
        }

        private void HandleSaveDocumentAs(object sender, ExecutedRoutedEventArgs e)
        {
            SaveDocumentWithFilename(ActiveDocument, e.Parameter as string);
        }

        internal bool SaveDocumentWithFilename(IEngineeringDocument doc, string fileName)
        {
            return SaveDocumentWithFilenameAndExtension(doc, fileName, null, RegularSaveOptions.Empty);
        }

        internal bool SaveDocumentAsNonPrimeFormat_ForApiOnly(IEngineeringDocument doc, string fileName)
        {
            return SaveDocumentWithFilenameAndExtension(doc, fileName, null, RegularSaveOptions.NonPrimeFormatForApi);
        }

        private void HandleSaveDocumentCopy(object sender, ExecutedRoutedEventArgs e)
        {
            SaveDocumentWithFilenameAndExtension(ActiveDocument, e.Parameter as string, null, DetachedCopyOptions.Empty);
        }

        /// <summary>
        /// Returns 1 to ask for a name, 0 to save in place, or -1 to cancel. New documents always
        /// prompt; an existing document that cannot be saved under its name, while its network
        /// drive is still reachable, prompts only after the user confirms a read-only warning with
        /// OK.
        /// </summary>
        private int ShouldPromptForFileNameOnSave(IEngineeringDocument doc)
        {
            var promptForFileName = doc.IsNew ? 1 : 0;
            if (promptForFileName == 0 && !doc.IsNetworkDriveDisconnected && !doc.CanBeSavedWithOriginalName)
            {
                promptForFileName = 1;
                var answer = ShowMessage((window, title) => MessageBoxManager.ShowQuestion(window, (string)TryFindResource(FileIsReadonlyResourceKey), title, MessageBoxButton.OKCancel));
                if (answer != MessageBoxResult.OK)
                {
                    promptForFileName = -1;
                }
            }
            return promptForFileName;
        }

        public bool SaveDocumentAsPdf_ForApiOnly(IEngineeringDocument doc, string pdfFileName)
        {
            return doc.SaveAsPdf_ForApiOnly(pdfFileName);
        }

        internal bool SaveAndPushEngNote(IEngineeringDocument engineeringDocument)
        {
            return SaveDocument(engineeringDocument, RegularSaveOptions.WithStatesGeneration);
        }

        /// <summary>
        /// Saves in place or asks for a name according to ShouldPromptForFileNameOnSave; returns
        /// true only when TrySaveFile succeeded, so a cancelled dialog yields false.
        /// </summary>
        private bool SaveDocument(IEngineeringDocument doc, RegularSaveOptions options)
        {
            var saved = false;
            var fileName = doc.FilePath;
            if (DebugTools.DevAssert(!options.IsHandlingException).Passed)
            {
                Addons.CallAddonsWhenDocumentSaving(fileName);
            }

            var promptForFileName = ShouldPromptForFileNameOnSave(doc);
            if (promptForFileName != -1)
            {
                // A disconnected network drive keeps the existing name even for the prompt case,
                // and TrySaveFile then reports the failure.
                if (promptForFileName == 1 && !doc.IsNetworkDriveDisconnected)
                {
                    fileName = AskForSaveDefaultFileName(doc, null);
                }

                if (!string.IsNullOrEmpty(fileName))
                {
                    saved = TrySaveFile(doc, fileName, options);
                }
            }
            return saved;
        }

        private void HandleSaveDocumentWithInputsOutputsStates(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            SaveDocument(ActiveDocument, RegularSaveOptions.WithStatesGeneration);
        }

        private void HandleSaveDocumentWithoutInputsOutputsStates(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            SaveDocumentWithoutInputsOutputsStates(ActiveDocument);
        }

        internal bool SaveDocumentWithoutInputsOutputsStates(IEngineeringDocument doc)
        {
            return SaveDocument(doc, RegularSaveOptions.Empty);
        }

        /// <summary>
        /// With no extension requested, the dialog preselects the worksheet filter unless the
        /// document's file name has the template extension. The filter list is always the full save
        /// list.
        /// </summary>
        private string AskForSaveDefaultFileName(IEngineeringDocument doc, string defaultFileExtensionForDialog)
        {
            if (defaultFileExtensionForDialog == null)
            {
                defaultFileExtensionForDialog = WorksheetExtension;
                if (!string.IsNullOrEmpty(doc.FileName))
                {
                    var extension = Path.GetExtension(doc.FileName);
                    if (!string.IsNullOrEmpty(extension) && extension.Equals(TemplateExtension, StringComparison.OrdinalIgnoreCase))
                    {
                        defaultFileExtensionForDialog = TemplateExtension;
                    }
                }
            }

            return AskForSaveFileName(doc, GetFileSaveOpenFilters(null, true), defaultFileExtensionForDialog);
        }

        /// <summary>
        /// Instance wrapper that supplies resource lookup, the functionality service and the
        /// settings flag to the static builder.
        /// </summary>
        internal IList<FileDialogFilterPair> GetFileSaveOpenFilters(string extension, bool save)
        {
            return GetFileSaveOpenFilters(extension, TryFindResource, FunctionalityService.Instance, Properties.Settings.Default.DocOptionsEnabled, save);
        }

        /// <summary>
        /// Builds dialog filters, restricted to one extension or all allowed ones when extension is
        /// null. For saves with null and every feature enabled the list is worksheet, template,
        /// RTF, PDF, XPS, plus DITA when doc options are on; for opens the worksheet, template and
        /// combined filters.
        /// </summary>
        internal static IList<FileDialogFilterPair> GetFileSaveOpenFilters(string extension, Func<object, object> tryFindResource, IFunctionalityService functionalityService, bool docOptionsEnabled, bool save)
        {
            var filters = new List<FileDialogFilterPair>();

            if (extension == WorksheetExtension || extension == null)
            {
                filters.Add(CreateFilterPair(tryFindResource(save ? MathcadPrimeWorksheetSaveFilterKey : MathcadPrimeWorksheetsOpenFilterKey), WorksheetExtension));
            }

            if (save)
            {
                // && binds tighter than ||, so an explicit extension always adds its filter, while
                // null adds it only when the feature is enabled.
                if (extension == TemplateExtension || extension == null && functionalityService.IsFunctionalityEnabled(EnumFunctionalityKey.SaveAsMctx))
                {
                    filters.Add(CreateFilterPair(tryFindResource(MathcadPrimeTemplateSaveFilterKey), TemplateExtension));
                }

                if (extension == ".rtf" || extension == null && functionalityService.IsFunctionalityEnabled(EnumFunctionalityKey.SaveAsRtf))
                {
                    filters.Add(CreateFilterPair(tryFindResource(RtfDocumentSaveFilterKey), ".rtf"));
                }

                if (extension == ".pdf" || extension == null && functionalityService.IsFunctionalityEnabled(EnumFunctionalityKey.SaveAsPdf))
                {
                    filters.Add(CreateFilterPair(tryFindResource(PdfDocumentSaveFilterKey), ".pdf"));
                }

                if (extension == ".xps" || extension == null)
                {
                    filters.Add(CreateFilterPair(tryFindResource(XPSDocumentSaveFilterKey), ".xps"));
                }

                if (extension == ".dita" || extension == null && docOptionsEnabled)
                {
                    filters.Add(CreateFilterPair("Dita files", ".dita"));
                }
            }
            else if (extension == TemplateExtension || extension == null && functionalityService.IsFunctionalityEnabled(EnumFunctionalityKey.OpenMctx))
            {
                filters.Add(CreateFilterPair(tryFindResource(MathcadPrimeTemplatesOpenFilterKey), TemplateExtension));

                if (extension == null)
                {
                    // The combined filter lists both native extensions; its Extension ".*" matches
                    // no single extension in the index lookup.
                    filters.Add(new FileDialogFilterPair
                    {
                        FilterString = string.Format("{0} (*{1};*{2})|*{1};*{2}", tryFindResource(AllMathcadPrimeFilesOpenFilterKey), WorksheetExtension, TemplateExtension),
                        Extension = ".*"
                    });
                }
            }

            return filters;
        }

        private static FileDialogFilterPair CreateFilterPair(object description, string extension)
        {
            return new FileDialogFilterPair
            {
                FilterString = string.Format(SingleExtensionFilterFormat, description, extension),
                Extension = extension
            };
        }

        /// <summary>
        /// Returns the one-based FilterIndex the Windows Forms dialog expects. With filters [.mcdx,
        /// .mctx, .rtf, .pdf, .xps], ".pdf" gives 4 and an unknown extension falls back to the
        /// worksheet filter, giving 1; with neither present the result is 0.
        /// </summary>
        private int GetFilterIdxForExtensionOrDefault(IList<FileDialogFilterPair> filterArray, string fileExtension)
        {
            var foundIndex = -1;
            var defaultIndex = -1;
            for (int index = 0; index < filterArray.Count; index++)
            {
                if (filterArray[index].Extension == fileExtension)
                {
                    foundIndex = index;
                    break;
                }

                if (filterArray[index].Extension == WorksheetExtension)
                {
                    defaultIndex = index;
                }
            }

            return foundIndex >= 0 ? foundIndex + 1 : defaultIndex + 1;
        }

        /// <summary>
        /// Returns the chosen path, or null when message boxes are disabled, the template folder
        /// cannot be used, the filter list is null or the user cancels.
        /// </summary>
        private string AskForSaveFileName(IEngineeringDocument doc, IList<FileDialogFilterPair> filterList, string defaultFileExtension)
        {
            if (MessageBoxManager.IsDisabled)
            {
                return null;
            }

            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            // Template saves start in the user templates folder; a missing folder is created only
            // when it is one of the default locations, otherwise a warning is shown and the save
            // stops.
            if (defaultFileExtension.Equals(TemplateExtension, StringComparison.OrdinalIgnoreCase))
            {
                var templatesLocation = GetMyTemplatesLocation();
                if (!Directory.Exists(templatesLocation))
                {
                    if (!IsDirectoryOneOfDefaultTemplateLocations(templatesLocation))
                    {
                        SetAndDisplayWarning(TryFindResource("Application.DirectoryDoesNotExist") as string, templatesLocation);
                        return null;
                    }

                    if (AppServiceRegistry.GetService<IFileOperationsProvider>().CreateDirectory(templatesLocation) != null)
                    {
                        SetAndDisplayWarning(TryFindResource("Application.UnableCreateDirectory") as string, templatesLocation);
                        return null;
                    }
                }
                saveFileDialog.InitialDirectory = templatesLocation;
            }
            else if (Directory.Exists(doc.CWD))
            {
                saveFileDialog.InitialDirectory = doc.CWD;
            }
            else if (Directory.Exists(Spirit.Properties.Settings.Default.CWD))
            {
                saveFileDialog.InitialDirectory = Spirit.Properties.Settings.Default.CWD;
            }

            // Add-ins may change the dialog before filters and name are set, and those assignments
            // then override what they set for those fields.
            Addons.CallAddonsOnSaveDialogOpening(ref saveFileDialog);

            if (filterList == null)
            {
                return null;
            }

            saveFileDialog.Filter = filterList.ToFilterString();
            saveFileDialog.FilterIndex = GetFilterIdxForExtensionOrDefault(filterList, defaultFileExtension);
            saveFileDialog.FileName = FilePathToNameConverter.Convert(doc.DisplayFilePath, doc.DocumentName);

            try
            {
                if (DialogManager.ShowDialog(saveFileDialog) == System.Windows.Forms.DialogResult.OK)
                {
                    // FilterIndex is one-based, so the chosen filter is filterList[FilterIndex -
                    // 1] and its extension is enforced on the returned name.
                    return ReviseFileExtension(saveFileDialog.FileName, filterList[saveFileDialog.FilterIndex - 1].Extension);
                }
            }
            catch (PathTooLongException exception)
            {
                MessageBox.Show(this, exception.Message, exception.Source, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.None);
            }

            return null;
        }

        /// <summary>
        /// Keeps the name when its extension already equals the target after lower-casing;
        /// otherwise the target is appended. "report" becomes "report.mcdx", "report.MCDX" is
        /// unchanged, and "report.txt" becomes "report.txt.mcdx".
        /// </summary>
        public static string ReviseFileExtension(string fileName, string extension)
        {
            var currentExtension = Path.GetExtension(fileName);
            if (!string.IsNullOrEmpty(currentExtension) && currentExtension.ToLower() == extension)
            {
                return fileName;
            }

            return Path.ChangeExtension(fileName, currentExtension + extension);
        }

        /// <summary>
        /// Groups items by alias with the comparer built with true; any alias appearing more than
        /// once is dropped entirely and reported once in upper case. "Len", "LEN" and "w" give
        /// duplicates ["LEN"] and unique items ["w"].
        /// </summary>
        private static IList<T> ExtractCaseInsensitiveDuplicates<T>(IEnumerable<T> allItems, out IList<string> duplicates) where T : IItemAlias
        {
            var comparer = new IOManager.ItemAliasComparer(true);
            var groups = allItems.GroupBy(item => item, comparer);

            duplicates = new List<string>();
            var uniqueItems = new List<T>();
            foreach (var group in groups)
            {
                if (group.Count() > 1)
                {
                    duplicates.Add(group.Key.Alias.ToUpperInvariant());
                }
                else
                {
                    uniqueItems.Add(group.First());
                }
            }

            return uniqueItems;
        }

        /// <summary>
        /// Collects input and output states for a save-and-sync and reports how the user answered.
        /// It returns null states when nothing should be synced, sets cancelSave when the user
        /// chose Cancel, and picks the summary TrySaveFile shows.
        /// </summary>
        private IInputOutputItemsStates GenerateInputOutputStatesOnSave(IEngineeringDocument doc, string dlgTitle, out bool cancelSave, out SaveAndSyncFinalMessage needsFinalMessage)
        {
            // Starts as SaveAndSync so that, when no dialog is shown, collection continues and
            // cancelSave ends false.
            var saveAndSyncDialogResult = SaveAndSyncDialogResult.SaveAndSync;
            var hasInputsOrOutputs = doc.InputOutputRegionManager.Inputs.Any() || doc.InputOutputRegionManager.Outputs.Any();
            // A document without inputs or outputs needs no summary after saving.
            needsFinalMessage = hasInputsOrOutputs ? SaveAndSyncFinalMessage.InfoMessage : SaveAndSyncFinalMessage.NoMessage;

            IInputOutputItemsStates states;
            // With auto-calc off no states are collected. The user is told values cannot be synced
            // and may save without sync or cancel; SaveAndSync is not an expected answer there.
            if (doc.IsAutoCalcOn)
            {
                var waitForCalculationFinishedPrompt = (string)TryFindResource(ApplicationWaitForCalculationFinishedKey);
                var progressFormat = (string)TryFindResource(ApplicationCalculationProgressKey);

                // Passed to CollectScalarInputsOutputsStates as the wait step. A timeout or
                // tracking still in progress falls back to a progress dialog. Only SaveAndSync there
                // lets collection go on; any other answer yields null states.
                Func<INotifyProgress, bool> waitForCalculation = notifier =>
                {
                    // Tracking starts before waiting so the notifier can report calculation
                    // progress to the dialog if waiting falls back to it.
                    notifier.StartProgressTracking();
                    bool calculationFinished;
                    try
                    {
                        doc.FireWaitForCalculationIdle(1, CalcResultsProcessingPriorities.ShadowResultsProcessingPriority_Send);
                        if (notifier.IsTrackingInProgress)
                        {
                            calculationFinished = false;
                            DebugTools.FailAssertion("Tracking hasn't finished!");
                        }
                        else
                        {
                            calculationFinished = true;
                        }
                    }
                    catch (Exception e)
                    {
                        calculationFinished = false;
                        // A timeout is the expected failure here; any other exception still counts
                        // as unfinished but also raises an assertion.
                        DebugTools.DevAssert(e is TimeoutException, e.Message);
                    }

                    if (!calculationFinished)
                    {
                        // The answer is stored in the captured variable, so the code after
                        // collection sees what the user picked in this dialog.
                        saveAndSyncDialogResult = MessageDialogWithProgressBar.Show(this, waitForCalculationFinishedPrompt, dlgTitle, new ProgressBarData(progressFormat, notifier));
                        calculationFinished = saveAndSyncDialogResult == SaveAndSyncDialogResult.SaveAndSync;
                    }

                    return calculationFinished;
                };

                // Inputs are collected with original and overridden values, outputs with
                // overridden values; the lambda above is the wait step, and a false return yields
                // null states.
                states = doc.InputOutputRegionManager.CollectScalarInputsOutputsStates(GetInputValueTypes.OriginalAndOverriddenValues, GetOutputValueTypes.OverriddenValues, waitForCalculation);
                DebugTools.DevAssert((states != null) == (saveAndSyncDialogResult == SaveAndSyncDialogResult.SaveAndSync));

                if (states != null)
                {
                    // Without case-insensitive aliases the collected states are synced unchanged
                    // and no duplicate check runs.
                    var statesToSync = states;
                    var conflicts = new InputOutputItemsConflicts();
                    if (doc.ReadonlyOptions.CaseInsensitiveAliasComparisonEnabled)
                    {
                        // With case-insensitive aliases, inputs or outputs whose aliases differ
                        // only by case are removed from the synced set and reported as item
                        // errors.
                        statesToSync = new IOManager.InputOutputItemsStates(
                            ExtractCaseInsensitiveDuplicates<IScalarItemWithOriginalState>(states.InputItems, out var inputDuplicates),
                            ExtractCaseInsensitiveDuplicates<IScalarItem>(states.OutputItems, out var outputDuplicates));

                        if (inputDuplicates.Any() || outputDuplicates.Any())
                        {
                            var inputMessage = (string)TryFindResource(ApplicationInputAliasDuplicatedKey);
                            var outputMessage = (string)TryFindResource(ApplicationOutputAliasDuplicatedKey);
                            inputDuplicates.Each(duplicate => conflicts.AddItemError(duplicate, inputMessage));
                            outputDuplicates.Each(duplicate => conflicts.AddItemError(duplicate, outputMessage));
                        }
                    }

                    // Subscribers get the states before saving only when there are no item errors;
                    // they may add their own errors and warnings to the conflicts.
                    if (conflicts.ItemErrors.IsNullOrEmpty())
                    {
                        DocumentInputsOutputsStatesGeneratingBeforeSave(doc, statesToSync, conflicts);
                    }

                    // Any error or warning, including those added by subscribers, leads to the
                    // conflicts dialog.
                    var hasErrors = conflicts.GeneralErrors.Any() || conflicts.ItemErrors.Any();
                    var hasWarnings = conflicts.GeneralWarnings.Any() || conflicts.ItemWarnings.Any();
                    if (hasErrors || hasWarnings)
                    {
                        var dialogData = new List<ErrorWarningTabData>();
                        if (hasErrors)
                        {
                            dialogData.Add(new ErrorWarningTabData(true, conflicts.GeneralErrors, conflicts.ItemErrors));
                        }
                        if (hasWarnings)
                        {
                            dialogData.Add(new ErrorWarningTabData(false, conflicts.GeneralWarnings, conflicts.ItemWarnings));
                        }

                        // The conflicts dialog replaces the final summary. SaveAndSync with errors
                        // present is not expected; any other answer than SaveAndSync discards the
                        // states.
                        saveAndSyncDialogResult = ShowMessage((window, title) => SaveAndSyncErrorWarningDialog.Show(this, dlgTitle, dialogData));
                        // The dialog answer replaces any summary, so TrySaveFile shows no final
                        // message for this save.
                        needsFinalMessage = SaveAndSyncFinalMessage.NoMessage;
                        if (saveAndSyncDialogResult != SaveAndSyncDialogResult.SaveAndSync)
                        {
                            states = null;
                        }
                        else
                        {
                            DebugTools.DevAssert(!hasErrors);
                        }
                    }
                }
            }
            else
            {
                // With automatic calculation off no states are collected; the dialog's answer only
                // decides between saving without sync and cancelling.
                var valuesCouldNotBeSent = (string)TryFindResource(ApplicationValuesCouldNotBeSyncKey);
                saveAndSyncDialogResult = ShowMessage((window, title) => MessageDialogWithProgressBar.Show(this, valuesCouldNotBeSent, dlgTitle, null));
                states = null;
                DebugTools.DevAssert(saveAndSyncDialogResult != SaveAndSyncDialogResult.SaveAndSync);
                needsFinalMessage = SaveAndSyncFinalMessage.NoMessage;
            }

            // Only Cancel aborts the save; any other non-sync answer still saves, just without
            // states.
            cancelSave = saveAndSyncDialogResult == SaveAndSyncDialogResult.Cancel;
            return states;
        }

        /// <summary>
        /// Saves one document and optionally syncs its inputs and outputs. In order: resolve the
        /// name through add-ins, run PreSave, collect states when the target is the same or a new
        /// native file, write with automatic calculation paused, raise events, report failures,
        /// then show the summary. Returns whether the save succeeded.
        /// </summary>
        private bool TrySaveFile(IEngineeringDocument doc, string fileName, IDocumentSaveOptions options)
        {
            if (options.IsHandlingException)
            {
                DebugTools.DevAssert(fileName.IsNotEmpty() && !File.Exists(fileName));
            }
            else
            {
                // Add-ins may redirect or clear the target name; an empty result ends the save
                // with false and no message.
                fileName = Addons.CallAddonsToGetResolvedFileNameForSave(fileName);
            }

            if (fileName.IsNullOrEmpty())
            {
                return false;
            }

            var needsFinalMessage = SaveAndSyncFinalMessage.NoMessage;
            var finalMessageKeys = new List<string>();
            var dlgTitle = (string)TryFindResource(ApplicationSyncingInputOutputKey);
            // A PreSave exception skips the write but still goes through SaveFileExceptionHandler
            // below.
            var status = new SaveStatus { Exception = doc.PreSave(options) };

            if (status.OK)
            {
                var oldFilePath = doc.FilePath;
                var oldDocumentName = doc.DocumentName;
                IInputOutputItemsStates states = null;

                if (!options.IsDetachedCopy)
                {
                    // States are collected only when saving over the current file or saving a new
                    // document to a native extension; saving c:\w\a.mcdx to c:\w\b.mcdx skips the
                    // sync.
                    var isSameOrNewPrimeFile = oldFilePath.IsNotEmpty() && Path.GetFullPath(oldFilePath) == Path.GetFullPath(fileName)
                        || oldFilePath.IsNullOrEmpty() && FileManager.IsPrimeExtension(Path.GetExtension(fileName));

                    if (isSameOrNewPrimeFile && options.TryGeneratingInputOutputStates && doc.ReadonlyOptions.GenerateInputsOutputsStatesOnSave)
                    {
                        states = GenerateInputOutputStatesOnSave(doc, dlgTitle, out status.CancelSave, out needsFinalMessage);
                    }
                }

                if (status.CancelSave)
                {
                    DebugTools.DevAssert(!status.OK);
                    // A cancelled sync writes nothing; the aborted key is recorded, but the
                    // summary is shown only if needsFinalMessage still asks for one.
                    finalMessageKeys.Add(ApplicationSaveAndSyncAbortedKey);
                }
                else
                {
                    DebugTools.DevAssert(status.OK);
                    // The current automatic-calculation state is stored in the options so the file
                    // records it, calculation is paused during the write and restored in the
                    // finally block.
                    var isAutoCalcOn = doc.IsAutoCalcOn;
                    try
                    {
                        doc.DocCalculationOptions.IsAutoCalcOn = isAutoCalcOn;
                        doc.SetAutoCalculationEnabledWithoutTriggeringIsDirty(false);
                        Mouse.OverrideCursor = Cursors.Wait;

                        // The save reports through its return value rather than throwing, and
                        // tells whether the document took a new path.
                        status.Exception = doc.SaveFileAndUpdateCWDState(fileName, options, out var isRenamed);
                        if (status.OK && !options.IsDetachedCopy)
                        {
                            // Detached copies leave the recent-files list and rename events
                            // untouched because the document keeps its current path.
                            if (doc.ReadonlyOptions.FileLocationHistoryEnabled)
                            {
                                MruFileManager.AddMRUFileItemIfNeeded(fileName);
                            }

                            if (isRenamed)
                            {
                                DocumentRenamed(oldFilePath, doc.FilePath, oldDocumentName, doc.DocumentName);
                            }
                        }

                        // Without states, a pending information summary becomes "saved without
                        // sync" on success; on failure the summary is dropped because the failure
                        // handler reports it.
                        if (states == null)
                        {
                            if (needsFinalMessage != SaveAndSyncFinalMessage.NoMessage)
                            {
                                if (status.OK)
                                {
                                    finalMessageKeys.Add(ApplicationSavedWithoutSyncKey);
                                }
                                else if (DebugTools.DevAssert(needsFinalMessage == SaveAndSyncFinalMessage.InfoMessage).Passed)
                                {
                                    needsFinalMessage = SaveAndSyncFinalMessage.NoMessage;
                                }
                            }
                        }
                        else
                        {
                            // Subscribers get the collected states after the write and may record
                            // conflicts that turn the summary into a warning.
                            var conflicts = new InputOutputItemsConflicts();
                            DocumentInputsOutputsStatesGeneratedWhenSave(doc, states, conflicts);
                            var hasConflicts = conflicts.GeneralErrors.Any() || conflicts.ItemErrors.Any()
                                || conflicts.GeneralWarnings.Any() || conflicts.ItemWarnings.Any();

                            if (status.OK)
                            {
                                if (hasConflicts)
                                {
                                    needsFinalMessage = SaveAndSyncFinalMessage.WarningMessage;
                                    finalMessageKeys.Add(ApplicationSaveAndSyncCompletedWithConflictsKey);
                                }
                                else
                                {
                                    finalMessageKeys.Add(ApplicationSaveAndSyncCompletedKey);
                                }
                            }
                            else
                            {
                                // A failed write after a completed sync is reported as a warning,
                                // alongside the failure handler's own message.
                                needsFinalMessage = SaveAndSyncFinalMessage.WarningMessage;
                                finalMessageKeys.Add(ApplicationSaveFailedButSyncComplete);
                            }
                        }

                        // With no summary pending the keys are discarded and the title reset, so
                        // the final check below shows nothing.
                        if (needsFinalMessage == SaveAndSyncFinalMessage.NoMessage)
                        {
                            finalMessageKeys.Clear();
                            dlgTitle = WpfUtils.ApplicationFullName;
                        }
                        else
                        {
                            DebugTools.DevAssert(needsFinalMessage == SaveAndSyncFinalMessage.InfoMessage || needsFinalMessage == SaveAndSyncFinalMessage.WarningMessage);
                        }

                        // Add-ins hear about every successful save, including detached copies, but
                        // DocumentSaved is raised only for saves that keep the document's path.
                        if (status.OK)
                        {
                            Addons.CallAddonsWhenDocumentSaved(fileName);
                            if (!options.IsDetachedCopy)
                            {
                                DocumentSaved(doc);
                            }
                        }
                    }
                    finally
                    {
                        // Runs even if the save throws, so the cursor never stays busy and
                        // calculation is resumed.
                        Mouse.OverrideCursor = null;
                        doc.SetAutoCalculationEnabledWithoutTriggeringIsDirty(isAutoCalcOn);
                    }
                }
            }

            if (status.Exception != null)
            {
                // Every recorded exception, from PreSave or the write, reaches the configurable
                // failure handler; a write-rights failure may reopen the save dialog from there.
                SaveFileExceptionHandler(doc, fileName, status.Exception, options);
            }

            if (needsFinalMessage != SaveAndSyncFinalMessage.NoMessage && DebugTools.DevAssert(finalMessageKeys.IsNotEmpty()).Passed)
            {
                // Keys are resolved through TryFindResource and joined one per line; the box uses
                // the syncing title unless it was reset above.
                var finalMsg = string.Join(Environment.NewLine, finalMessageKeys.Select<string, object>(TryFindResource));
                var messageImage = needsFinalMessage == SaveAndSyncFinalMessage.InfoMessage ? MessageBoxImage.None : MessageBoxImage.Warning;
                ShowMessage((window, title) => MessageBoxManager.ShowOkDialog(window, finalMsg, dlgTitle, messageImage));
            }

            return status.OK;
        }

        /// <summary>
        /// Persists a document's new working folder as the global default unless an add-in objects;
        /// with no add-ins loaded the update goes ahead.
        /// </summary>
        private static void OnCWDChanged(string directory)
        {
            if (Addons?.CallAddonsToCheckIfCwdShouldBeUpdated(directory) ?? true)
            {
                Spirit.Properties.Settings.Default.CWD = directory;
                Spirit.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Each document's zoom change becomes the default for documents created later.
        /// </summary>
        private static void OnZoomChanged(double zoom)
        {
            Spirit.Properties.Settings.Default.Zoom = zoom;
            Spirit.Properties.Settings.Default.Save();
        }

        #endregion Commands setup

        #region LoadFiles

        /// <summary>
        /// Add-ins are notified only when a named document becomes dirty; the DocumentModified
        /// event is raised for every IsDirtyChanged callback.
        /// </summary>
        private void OnDocumentModified(IEngineeringDocument engineeringDocument)
        {
            if ((Addons != null) && (engineeringDocument.IsDirty && (!string.IsNullOrEmpty(engineeringDocument.FileName))))
            {
                Addons.CallAddonsOnDocumentModified(engineeringDocument.FilePath);
            }

            DocumentModified(engineeringDocument);
        }

        /// <summary>
        /// Returns true or false from the file's read-only attribute, or null when the attributes
        /// cannot be read, for example when the file does not exist.
        /// </summary>
        private static bool? IsReadonly(string fileName)
        {
            try
            {
                return (File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts a parameter object with path and read-only options, a plain path, or nothing, in
        /// which case a file dialog is shown. A tag after the path is split off and later used to
        /// scroll to that item.
        /// </summary>
        private void HandleOpenDocument(object sender, ExecutedRoutedEventArgs args)
        {
            string fileName;
            string tag = string.Empty;
            var readonlyOptions = default(DocumentReadonlyOptions);
            var parameter = args.Parameter as OpenEngineeringDocumentParameter;
            if (parameter != null)
            {
                fileName = parameter.FilePath;
                readonlyOptions = parameter.ReadonlyOptions;
            }
            else
            {
                fileName = args.Parameter as string;
            }
            string filePath, tagId;
            if (UrlUtils.HasTag(fileName, out filePath, out tagId))
            {
                tag = tagId;
                fileName = filePath;
            }

            // Without tabs the current document will be replaced, so the user is asked to save it
            // first and may cancel.
            if (!UseDocumentTabs && !AskToSaveDocument(ActiveDocument))
            {
                return;
            }
            if (string.IsNullOrEmpty(fileName))
            {
                // The command name selects between the normal open dialog and the add-in source;
                // add-ins are told the dialog closed either way.
                fileName = LaunchOpenFileDialogAndGetFileName(((RoutedCommand)args.Command).Name);
                Addons.CallAddonsOnOpenDialogClosing();
            }
            // Add-ins may rewrite the chosen name; an empty result, such as a cancelled dialog,
            // ends the command silently.
            fileName = Addons.CallAddonsToGetResolvedFileNameForOpen(fileName);
            if (!string.IsNullOrEmpty(fileName))
            {
                if (File.Exists(fileName))
                {
                    OpenFile(fileName, readonlyOptions, tag);
                }
                else
                {
                    OpenFileExceptionHandler(fileName, new FileNotFoundException(string.Empty, fileName));
                }
            }
        }

        /// <summary>
        /// Creates a new untitled document whose content is cloned from a template or worksheet;
        /// the source is added to recent files only if the clone succeeded and history is enabled.
        /// </summary>
        private void HandleNewDocumentFromExisting(object sender, ExecutedRoutedEventArgs args)
        {
            var fileName = GetTemplateFileName(args, isNewFromTemplate: true);
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            if (!File.Exists(fileName))
            {
                OpenFileExceptionHandler(fileName, new FileNotFoundException(string.Empty, fileName));
                return;
            }

            if (HandleClonningAndOpenningWorksheetInNewDocument(fileName, null, out var newDocument) && newDocument.ReadonlyOptions.FileLocationHistoryEnabled)
            {
                MruFileManager.AddMRUFileItemIfNeeded(fileName);
            }
        }

        /// <summary>
        /// Creates a counted untitled document and clones the file into it; on failure the new
        /// document is closed again and the failure reported, and the out parameter still refers to
        /// the closed document.
        /// </summary>
        private bool HandleClonningAndOpenningWorksheetInNewDocument(string fileName, DocumentReadonlyOptions readonlyOptions, out IEngineeringDocument engineeringDocument)
        {
            var success = true;

            engineeringDocument = NewDocument(true, readonlyOptions, false);
            var exception = CloneWorksheetAndOpenInDocument(engineeringDocument, fileName);
            if (exception != null)
            {
                CloseDocument(engineeringDocument);
                success = false;
                OpenFileExceptionHandler(fileName, exception);
            }

            return success;
        }
        
        /// <summary>
        /// A parameter matching a TemplatesFolderLocations key opens a dialog in that folder; any
        /// other non-empty parameter is taken as a file path, and no parameter gives an empty
        /// string.
        /// </summary>
        private string GetTemplateFileName(ExecutedRoutedEventArgs args, bool isNewFromTemplate = false)
        {
            var templateName = args.Parameter as string;
            string fileName = string.Empty;

            if (!string.IsNullOrEmpty(templateName))
            {
                fileName = TemplatesFolderLocations.ContainsKey(templateName) ? LaunchOpenFileDialogAndGetFileNameForTemplates(TemplatesFolderLocations[templateName], isNewFromTemplate) : templateName;
            }

            return fileName;
        }
        
        /// <summary>
        /// Opens a template file for editing, unlike new-from-existing which clones it.
        /// </summary>
        private void HandleOpenTemplateDocument(object sender, ExecutedRoutedEventArgs args)
        {
            if (!UseDocumentTabs && !AskToSaveDocument(ActiveDocument))
            {
                return;
            }

            var fileName = GetTemplateFileName(args);
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                if (File.Exists(fileName))
                {
                    OpenFile(fileName, null);
                }
                else
                {
                    OpenFileExceptionHandler(fileName, new FileNotFoundException(string.Empty, fileName));
                }
            }
        }

        /// <summary>
        /// Only the two default folders may be created on demand; a user-chosen folder that is
        /// missing is reported instead.
        /// </summary>
        private bool IsDirectoryOneOfDefaultTemplateLocations(string location)
        {
            return string.Equals(location, DefaultMyTemplatesLocation, StringComparison.OrdinalIgnoreCase) || string.Equals(location, DefaultSharedTemplatesLocation, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the chosen template path, an empty string on cancel, or null when the folder is
        /// missing and cannot be created. The title is caller-given, or picked by
        /// overrideDialogTitle between the new-from-template and open-template titles.
        /// </summary>
        public string LaunchOpenFileDialogAndGetFileNameForTemplates(string templatesFolderLocation, bool overrideDialogTitle, string title = null)
        {
            string fileName = string.Empty;
            title = title ?? (overrideDialogTitle ? TryFindResource(FileOpenDialogForTemplatesTitleKey) as string :
                TryFindResource(FileOpenDialogForOpenTemplatesTitleKey) as string);
            // Asking for open filters with the template extension yields only the template filter,
            // so index 0 is that filter.
            var filterString = this.GetFileSaveOpenFilters(TemplateExtension, false)[0].FilterString;

            if (!Directory.Exists(templatesFolderLocation))
            {
                    if (!IsDirectoryOneOfDefaultTemplateLocations(templatesFolderLocation))
                    {
                        SetAndDisplayWarning(TryFindResource("Application.DirectoryDoesNotExist") as string, templatesFolderLocation);
                        return null;
                    }

                    if (AppServiceRegistry.GetService<IFileOperationsProvider>().CreateDirectory(templatesFolderLocation) != null)
                    {
                        SetAndDisplayWarning(TryFindResource("Application.UnableCreateDirectory") as string, templatesFolderLocation);
                        return null;
                    }
            }

            // Older systems use the WPF dialog, which returns a nullable bool; otherwise the
            // Windows Forms dialog is used, and RestoreDirectory restores the process's current
            // folder after it closes.
            if (SystemInfo.OsBeforeXp())
            {
                var openFileDialog = new Microsoft.Win32.OpenFileDialog {Filter = filterString, Title = title, InitialDirectory = templatesFolderLocation};
                if (DialogManager.ShowDialog(openFileDialog) == true)
                {
                    fileName = openFileDialog.FileName;
                }
            }
            else
            {
                var openFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = filterString,
                    Title = title,
                    InitialDirectory = templatesFolderLocation,
                    RestoreDirectory   = true
                };

                if (DialogManager.ShowDialog(openFileDialog) == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = openFileDialog.FileName;
                }
            }

            return fileName;
        }

        /// <summary>
        /// Puts the message and the offending path on separate lines.
        /// </summary>
        private void SetAndDisplayWarning(string warningMessage, string problematicEntity)
        {
            var message = $@"{warningMessage}{Environment.NewLine}{problematicEntity}";
            DisplayWarning(message);
        }

        /// <summary>
        /// Loads the file's content into a fresh document with calculation off during the load,
        /// then restores calculation from the loaded options. Corrupted regions are logged and
        /// reported but do not fail the clone; the load exception is returned.
        /// </summary>
        private Exception CloneWorksheetAndOpenInDocument(IEngineeringDocument doc, string fileName)
        {
            FileLoadResult result;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                doc.IsCalculationsEnabled = false;
                doc.IsAutoCalcOn = false;
                result = doc.NewFromDocument(fileName);
                doc.IsCalculationsEnabled = true;
                doc.IsAutoCalcOn = doc.DocCalculationOptions.IsAutoCalcOn;

                if (result.ErrorsOccurredWhenLoadingRegions)
                {
                    string logFile = ExLogger.LogExceptions(result.DeserializationExceptions);
                    DisplayCriticalWarningWithLogFile((string)TryFindResource("Application.SomeRegionsCorrupted"), logFile);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            return result.LoadException;
        }

        /// <summary>
        /// The open-from-server command name delegates file choice to add-ins; otherwise a Windows
        /// Forms dialog with all native filters is shown after add-ins may adjust it.
        /// </summary>
        private string LaunchOpenFileDialogAndGetFileName(string cmdName)
        {
            if(cmdName.Equals("OpenFromWC"))
            {
                return Addons.CallAddonsToOpenFromWindchill();
            }

            string fileName = string.Empty;
            var filterString = GetFileSaveOpenFilters(null, false).ToFilterString();
            var openFileDialog = new System.Windows.Forms.OpenFileDialog();

            Addons.CallAddonsOnOpenDialogOpening(ref openFileDialog);

            openFileDialog.Filter = filterString;
            if (DialogManager.ShowDialog(openFileDialog) == System.Windows.Forms.DialogResult.OK)
            {
                fileName = openFileDialog.FileName;
            }
            return fileName;
        }

        /// <summary>
        /// A drop of exactly one file runs the open command with that path; a drop of several files
        /// does nothing, and non-file drops go to the base handler.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                
                if (e.Data.GetData(DataFormats.FileDrop) is string[] files && files.Length == 1)
                {
                    AppCommands.OpenEngineeringDocument.Execute(files[0], ActiveDocument as IInputElement);
                }
            }
            else
            {
                base.OnDrop(e);
            }
        }

        /// <summary>
        /// With tabs, a file already open, compared by full path ignoring case, is activated and
        /// scrolled to the tag instead of opening twice; otherwise a new document is created and
        /// the file loaded into it.
        /// </summary>
        private void OpenFile(string fileName, DocumentReadonlyOptions readonlyOptions, string tag = "")
        {
            var extension = Path.GetExtension(fileName);
            if (UseDocumentTabs)
            {
                foreach (var doc in OpenDocumentsList)
                {
                    if (doc.FilePath != null && Path.GetFullPath(doc.FilePath).Equals(Path.GetFullPath(fileName), StringComparison.InvariantCultureIgnoreCase))
                    {
                        ActiveDocument = doc;
                        ScrollToTagInDoc(doc, tag);
                        return;
                    }
                }
            }

            var engineeringdocument = NewDocument(false, readonlyOptions, string.Equals(extension, TemplateExtension, StringComparison.OrdinalIgnoreCase));
            TryOpenFileInDocument(engineeringdocument, fileName, tag);
        }

        /// <summary>
        /// Brings the first item with this tag into view; an empty tag or a non-WorksheetControl
        /// worksheet does nothing.
        /// </summary>
        private void ScrollToTagInDoc(IEngineeringDocument doc, string tag)
        {
            if (!tag.IsNullOrEmpty())
            {
                (doc.Worksheet as WorksheetControl)?.BringFirstTagItemIntoView(tag);
            }
        }

        /// <summary>
        /// On failure the half-loaded document is closed, with a save prompt if it became dirty,
        /// before the failure is reported.
        /// </summary>
        private bool TryOpenFileInDocument(IEngineeringDocument doc, string fileName, string tag = "")
        {
            var exception = OpenFileInDocument(doc, fileName, tag);

            if (exception == null)
            {
                return true;
            }

            CloseDocument(doc);
            OpenFileExceptionHandler(fileName, exception);
            return false;
        }

        /// <summary>
        /// Maps an open failure to a message: not found shows the path, incompatible and
        /// previous-version files show their own text, while format errors and anything unknown are
        /// logged with the file name and show the log location.
        /// </summary>
        private void HandleOpenFileFailure(string fileName, Exception result)
        {
            bool addExceptionId = false;
            string displayMessage;
            if (result is FileNotFoundException)
            {
                displayMessage = (string)TryFindResource("Application.FileDoesNotExist") + "\n" + fileName;
            }
            else if (result is FormatException)
            {
                addExceptionId = true;
                displayMessage = (string)TryFindResource(FileTypeNotSupportedKey);
            }
            else if (result is IncompatibleFormatWorksheetException)
            {
                displayMessage = TryFindResource(FileNotCompatibleKey) as string ?? result.Message;
            }
            else if (result is PreviousVersionWorksheetException)
            {
                displayMessage = (string)TryFindResource("Application.OpenPreviousVersionWorksheet");
            }
            else
            {
                addExceptionId = true;
                displayMessage = (string)TryFindResource(FileTypeNotSupportedKey);
            }

            if (addExceptionId)
            {
                result.Data.Add("File being opened", fileName);
                var logFile = ExLogger.LogException(result);
                DisplayCriticalWarningWithLogFile(displayMessage, logFile);
            }
            else
            {
                DisplayWarning(displayMessage);
            }
        }

        /// <summary>
        /// Reports a save failure unless message boxes are disabled. Write-rights failures are
        /// handled first, then print-to-file errors, the blocked-format case, application
        /// exceptions as plain warnings, and anything else is logged with the file name.
        /// </summary>
        private void HandleSaveFileFailure(IEngineeringDocument doc, string fileName, Exception result, IDocumentSaveOptions options)
        {
            if (MessageBoxManager.IsDisabled)
            {
                return;
            }

            if (HandleMissingWriteRightsOnSaveException(doc, result, fileName, options))
            {
                return;
            }

            if (result is PrintToFileException error)
            {
                // Report the stored error.
                string message;
                if (error.ErrorCode == PrintFileErrorCode.PaperPrintFailed)
                {
                    // A failed paper print shows the inner exception's text; other codes look up a
                    // resource keyed by the error code.
                    message = error.InnerException?.Message;
                }
                else
                {
                    message = TryFindResource(error.ErrorCode) as string;

                    if (message.IsNotEmpty())
                    {
                        string formattedMessage = null;
                        try
                        {
                            // A template whose placeholders do not match MessageArgs raises an
                            // assertion and is shown unformatted.
                            formattedMessage = string.Format(message, error.MessageArgs);
                        }
                        catch
                        {
                            DebugTools.FailAssertion();
                        }

                        message = formattedMessage ?? message;
                    }
                }

                // An empty message falls back to the exception's own text.
                var displayedMessage = DebugTools.DevAssert(message.IsNotEmpty()).Passed
                    ? message
                    : result.Message ?? string.Empty;

                DisplayWarning(displayedMessage);
            }
            else if (result is FileFormatBlockedByFreemiumException)
            {
                if (!MessageBoxManager.IsDisabled)
                {
                    // We should never get this exception, because we have control file formats list
                    DebugTools.FailAssertionDoNotThrow();
                }
            }
            else if (result is ApplicationException)
            {                
                DisplayWarning(result.Message);
            }
            else
            {
                result.Data.Add("File being saved", fileName);
                var logFile = ExLogger.LogException(result);
                DisplayCriticalWarningWithLogFile(TryFindResource(FileTypeNotSupportedKey) as string, logFile);
            }
        }

        /// <summary>
        /// Adds the log-location text and the log path on separate lines below the message.
        /// </summary>
        private void DisplayCriticalWarningWithLogFile(string displayedMessage, string logFile)
        {
            DisplayCriticalWarning($"{displayedMessage}{Environment.NewLine}{FindResource(LogFileIsLocatedAtKey)}{Environment.NewLine}{logFile}");
        }

        /// <summary>
        /// Loads the file with calculation off, registers it in recent files and with add-ins only
        /// on success, restores calculation from the loaded options and clears the dirty flag. The
        /// finally block resets the cursor and scrolls to the tag even when loading throws.
        /// </summary>
        private Exception OpenFileInDocument(IEngineeringDocument doc, string fileName, string tag)
        {
            FileLoadResult loadResult;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                doc.IsCalculationsEnabled = false;
                doc.IsAutoCalcOn = false;
                loadResult = doc.OpenFileAndUpdateCWDState(fileName);

                if (loadResult.LoadException == null)
                {
                    if (doc.ReadonlyOptions.FileLocationHistoryEnabled)
                    {
                        MruFileManager.AddMRUFileItemIfNeeded(fileName);
                    }
                    Addons.CallAddonsWhenDocumentOpened(doc, fileName);
                }

                doc.IsAutoCalcOn = doc.DocCalculationOptions.IsAutoCalcOn;
                doc.IsCalculationsEnabled = true;
                doc.IsDirty = false;

                if (loadResult.ErrorsOccurredWhenLoadingRegions)
                {
                    string logFile = ExLogger.LogExceptions(loadResult.DeserializationExceptions);
                    DisplayCriticalWarningWithLogFile((string)TryFindResource("Application.SomeRegionsCorrupted"), logFile);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
                ScrollToTagInDoc(doc, tag);
            }

            return loadResult.LoadException;
        }

        #endregion LoadFiles

        /// <summary>
        /// Next number for untitled documents; GetUntitledHeader reads and advances it, and
        /// ResetUntitledIndex sets it back to 0.
        /// </summary>
        private int _nextUntitledIndex;
        private bool _isShowWarningsEnabled;
        private WarningsTypesToShow _displayWarningsFilter;

        internal void ResetUntitledIndex()
        {
            _nextUntitledIndex = 0;
        }

        internal bool UseDocumentTabs
        {
            get { return _useDocumentTabs; }
            set { _useDocumentTabs = value; }
        }

        /// <summary>
        /// Stored as an attached property on the window so document content can read the effective
        /// filter; the setter skips unchanged values.
        /// </summary>
        internal WarningsTypesToShow CurrentShowWarningsFilter
        {
            get
            {
                return AttachedProperties.GetWarningDisplayFilter(this);
            }

            set
            {
                if (CurrentShowWarningsFilter == value)
                {
                    return;
                }
                AttachedProperties.SetWarningDisplayFilter(this, value);
            }
        }

        /// <summary>
        /// Persisted and published on change; UpdateCurrentShowWarningsFilter then applies the
        /// effective filter.
        /// </summary>
        public bool IsShowWarningsEnabled
        {
            get
            {
                return _isShowWarningsEnabled; 
            }
            private set
            {
                if (IsShowWarningsEnabled == value)
                {
                    return;
                }

                _isShowWarningsEnabled = value;
                Properties.Settings.Default.IsShowWarningsEnabled = value;
                Properties.Settings.Default.Save();
                FirePropertyChanged(nameof(IsShowWarningsEnabled));
                UpdateCurrentShowWarningsFilter();
            }
        }

        /// <summary>
        /// Persisted as the enum name so HandleWindowLoaded can parse it back ignoring case.
        /// </summary>
        public WarningsTypesToShow DisplayWarningsFilter
        {
            get
            {
                return _displayWarningsFilter; 
            }
            private set
            {
                if (DisplayWarningsFilter == value)
                {
                    return;
                }

                _displayWarningsFilter = value;
                Properties.Settings.Default.DisplayWarningsFilter = value.ToString();
                Properties.Settings.Default.Save();
                FirePropertyChanged(nameof(DisplayWarningsFilter));
                UpdateCurrentShowWarningsFilter();
            }
        }

        /// <summary>
        /// Turning warnings off forces the effective filter to None while the chosen filter is kept
        /// for when they are turned back on.
        /// </summary>
        private void UpdateCurrentShowWarningsFilter()
        {
            CurrentShowWarningsFilter = IsShowWarningsEnabled ? DisplayWarningsFilter : WarningsTypesToShow.None;
        }
        
        /// <summary>
        /// Creates a document from the default template when one exists, or a blank counted
        /// document otherwise.
        /// </summary>
        private IEngineeringDocument NewDocument(DocumentReadonlyOptions readonlyOptions = null)
        {
            var fileName = ChooseDefaultTemplateIfAnyForNewDocument();

            IEngineeringDocument doc;
            if (string.IsNullOrEmpty(fileName))
            {
                doc = NewDocument(true, readonlyOptions);
            }
            else
            {
                // A failed clone is closed again inside the helper, and this method still returns
                // that document.
                HandleClonningAndOpenningWorksheetInNewDocument(fileName, readonlyOptions, out doc);
            }

            return doc;
        }

        private bool CanGetDefaultBuiltInTemplateIfPossible(out string templateName)
        {
            templateName = GetPathToDefaultTemplateForNewDocument();
            return (DoesTemplateFileExists(templateName));
        }

        private bool CanGetDefaultBuildInTemplateFromDefaultLocationIfPossible(out string templateName)
        {
            templateName = DefaultPathToDefaultTemplateForNewDocument;
            return (DoesTemplateFileExists(templateName));
        }

        private bool DoesTemplateFileExists(string templateName)
        {
           return (!string.IsNullOrEmpty(templateName) && AppServiceRegistry.GetService<IFileOperationsProvider>().FileExists(templateName));
        }

        /// <summary>
        /// Tries the user's default template first; if it is missing and differs from the built-in
        /// path, a warning is shown, then the built-in template is tried, and null means start
        /// blank.
        /// </summary>
        private string ChooseDefaultTemplateIfAnyForNewDocument()
        {
            string templateName = string.Empty;
            if (CanGetDefaultBuiltInTemplateIfPossible(out templateName))
            {
                return templateName;
            }
            else if(!string.IsNullOrEmpty(templateName) && !templateName.Equals(DefaultPathToDefaultTemplateForNewDocument))
            {
                SetAndDisplayWarning(TryFindResource(UserDefinedDefaultTemplateDoesNotExists) as string, templateName);
            }

            if (CanGetDefaultBuildInTemplateFromDefaultLocationIfPossible(out templateName))
            {
                return templateName;
            }

            return null;
        }

        /// <summary>
        /// Creates the document with the saved default zoom and the current help path, gives it a
        /// tab or the active tab's slot, adds it to the list, makes it active, hooks it up and
        /// clears its dirty flag.
        /// </summary>
        private IEngineeringDocument NewDocument(bool incrementCounter, DocumentReadonlyOptions readonlyOptions, bool isTemplate = false)
        {
            // Create new document
            var document = new EngineeringDocument(readonlyOptions)
            {
                Zoom = Spirit.Properties.Settings.Default.Zoom,
                IsDocumentATemplate = isTemplate
            };
            document.HelpServerPath = _helpManager.HelpServerPath;

            // The first document always gets a new tab; later ones replace the active tab's
            // content when tabs are off.
            if (MainDockWindowGroup.WindowsCount == 0 || UseDocumentTabs)
            {
                CreateNewTabWithDocument(document, incrementCounter);
            }
            else
            {
                ReplaceActiveTabWithDocument(document, incrementCounter);
            }
            // The document is added to the list and placed in a tab before it becomes active,
            // because the active-document change looks up its tab and ActiveTabChanged expects it
            // in the list.
            OpenDocumentsList.Add(document);
            ActiveDocument = document;
            InitializeDocument(document);
            // Setup may mark the document dirty, so the flag is cleared last.
            document.IsDirty = false;

            return document;
        }

        /// <summary>
        /// Drops and disposes the active document, then puts the new one into the same tab and
        /// rebinds the header; any failure only raises an assertion.
        /// </summary>
        private void ReplaceActiveTabWithDocument(EngineeringDocument newDoc, bool incrementCounter)
        {
            var currentDoc = ActiveDocument;
            DebugTools.DevAssert(OpenDocumentsList.Remove(currentDoc));
            try
            {
                currentDoc.Dispose();
                var dockWin = MainDockWindowGroup.SelectedWindow;
                (dockWin.Content as ScrollViewerGrid).UpdateEngineeringDocument(newDoc);
                SetTabHeaderBindingForNewDocument(dockWin, newDoc, incrementCounter);

            }
            catch (Exception e)
            {
                DebugTools.DevAssert(false, e.Message);
            }
        }

        /// <summary>
        /// Follows the user's tab selection: makes the document of the newly selected tab active
        /// and applies its number-mode option to the shared numeric descriptor.
        /// </summary>
        private void ActiveTabChanged(object sender, SelectionChangedEventArgs args)
        {
            // Don't care about those
            if (args.OriginalSource != MainDockWindowGroup)
            {
                return;
            }

            // Assert only one item added/removed to/from selected tabs
            DebugTools.DevAssert(args.RemovedItems.Count == 1);
            DebugTools.DevAssert(args.AddedItems.Count == 1);

            // Assert proper dock window type
            DockWindow prevWindow = args.RemovedItems[0] as DockWindow;
            DebugTools.DevAssert(prevWindow != null);

            // Update active document
            var doc = GetDocumentForTab(args.AddedItems[0] as DockWindow);
            DebugTools.DevAssert(doc != null);

            if (ActiveDocument != doc)
            {
                DebugTools.DevAssert(GetDocumentForTab(prevWindow).Equals(ActiveDocument));
                DebugTools.DevAssert(OpenDocumentsList.Contains(doc));
                ActiveDocument = doc;
            }
            // The descriptor table is global, so the active document's bin/oct/hex option is
            // applied on every tab switch.
            bool binOctHexMode = ActiveDocument.DocCalculationOptions.BinOctHexMode;
            DefaultDescriptorTable.Default["NUMERIC"].BinOctHexModeOn = binOctHexMode;
        }

        /// <summary>
        /// Tab order index of the document's dock window; used by the close-left and close-right
        /// filters.
        /// </summary>
        internal int GetIndexOfTabForDocument(IEngineeringDocument doc)
        {
            return MainDockWindowGroup.GetTabIndexForWindow(GetTabForDocument(doc));
        }

        /// <summary>
        /// Finds the dock window by walking up the document's logical tree; null when the document
        /// is not hosted in a tab.
        /// </summary>
        internal static DockWindow GetTabForDocument(IEngineeringDocument doc)
        {
            return (doc as DependencyObject).FindLogicalAncestor<DockWindow>();
        }

        /// <summary>
        /// Reads the document from the tab's grid; null for a null tab or one whose content is not
        /// the expected grid.
        /// </summary>
        public static IEngineeringDocument GetDocumentForTab(DockWindow dockWindow)
        {
            if (dockWindow != null)
            {
                var grid = dockWindow.Content as ScrollViewerGrid;
                if (grid != null)
                {
                    return grid.EngineeringDocumentInstance;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds "&lt;full name&gt; - &lt;text&gt;", for example "App - plan" for the name App and
        /// text plan; an empty name gives null and empty text gives the name alone.
        /// </summary>
        public static string GetApplicationFullWindowTitle(LicenseType licenseType, FrameworkElement resourcesElement, string titleText)
        {
            string fulltitle = WpfUtils.GetApplicationFullName(licenseType, resourcesElement);
            if (string.IsNullOrEmpty(fulltitle))
            {
                return null;
            }
            if (!string.IsNullOrEmpty(titleText))
            {
                return string.Format("{0} - {1}", fulltitle, titleText);
            }
            else
            {
                return fulltitle;
            }
        }

        /// <summary>
        /// Wraps the document in a grid inside a dock window that can only dock as a document,
        /// neither floating nor torn off, styled from resources and bound to the document's name.
        /// </summary>
        private void CreateNewTabWithDocument(EngineeringDocument content, bool incrementCounter)
        {
            var wrapperContent = new ScrollViewerGrid(content);
            DockWindow dockWin = new DockWindow 
            { 
                Content = wrapperContent,
                CanDockAsDocument = true,
                CanFloat = false, 
                CanTearOff = false
            };
            dockWin.SetResourceReference(DockWindow.StyleProperty, "DockWindowStyle");   
            SetTabHeaderBindingForNewDocument(dockWin, content, incrementCounter);

            if (!content.DocumentTabIcon.IsNullOrEmpty())
            {
                dockWin.ImageSource = content.DocumentTabIcon;
            }
            MainDockWindowGroup.AddDockWindow(dockWin);
        }

        /// <summary>
        /// The parameter must be the element the dialog anchors to; the active worksheet's page
        /// layout is what gets edited.
        /// </summary>
        private void LaunchCustomMarginsDialog(object sender, ExecutedRoutedEventArgs args)
        {
            if (DebugTools.DevAssert(args.Parameter is FrameworkElement).Failed)
            {
                return;
            }
            CustomMarginsDialog.ShowDialog(this, (FrameworkElement)args.Parameter, ((IWorksheetPageLayoutSize)ActiveEngineeringDoc.Worksheet).PageLayout);
        }

        private void LaunchSystemUnitDialog(object sender, ExecutedRoutedEventArgs args)
        {
            SystemUnitEditDialog.ShowDialog(this, args.Parameter as ICollectionView, VisualCGSUnitDescriptorTable.Instance, DefaultUnitDescriptorTable.Instance);
        }

        private void HandleWorksheetControlDebuggerModeChange(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Assigns an untitled name and binds the tab header one-way to the display name through a
        /// converter that also receives the document; the document becomes the tab's DataContext,
        /// which HandleCloseTabs reads.
        /// </summary>
        private void SetTabHeaderBindingForNewDocument(DockWindow dockWin, IEngineeringDocument newDoc, bool incrementCounter)
        {
            newDoc.DocumentName = GetUntitledHeader(incrementCounter);

            var binding = new Binding()
            {
                Source = newDoc,
                Mode = BindingMode.OneWay,
                Path = new PropertyPath("DisplayDocumentName"),
                Converter = new DocNameToTabHeaderConverter(),
                ConverterParameter = newDoc
            };
            BindingOperations.SetBinding(dockWin, DockWindow.HeaderProperty, binding);
            dockWin.DataContext = newDoc;
        }

        /// <summary>
        /// Uses the counter value before incrementing: with tabs the first call gives the plain
        /// untitled text and moves to 1, the next gives the indexed text with 1. Without tabs the
        /// index shown is 0 and the counter only goes from 0 to 1.
        /// </summary>
        private string GetUntitledHeader(bool incrementIndex)
        {
            var currentIndex = UseDocumentTabs ? _nextUntitledIndex : 0;
            if (incrementIndex)
            {
                if (UseDocumentTabs || _nextUntitledIndex == 0)
                {
                    _nextUntitledIndex++;
                }
                DebugTools.DevAssert(_nextUntitledIndex > -1);
            }
            return currentIndex == 0 ? (string)TryFindResource("Application.Untitled")
                : string.Format((string)TryFindResource("Application.UntitledWithIndex"), currentIndex);
        }

        /// <summary>
        /// Wires a new document to this window: snapshot cursor events, file and package providers,
        /// bindings to calculation and scripting settings, the global working folder, and change
        /// handlers that UnhookFromDocument removes on dispose.
        /// </summary>
        private void InitializeDocument(EngineeringDocument document)
        {
            document.OnPrepareSnapshotStart += HandlePrepareSnapshotStart;
            document.OnPrepareSnapshotEnd += HandlePrepareSnapshotEnd;

            document.FileOpsProvider = new FileOperationsProvider();
            document.PackageOpsProvider = PackageOperationsProvider.Instance;
            document.MetadataModel = new MetadataModel();

            //Calculation
            BindingOperations.SetBinding(document.DocCalculationOptions, CalculationOptions.NumberOfWorkerThreadsProperty,
                new Binding
                {
                    Source = Properties.Settings.Default,
                    Path = new PropertyPath("NumberOfThreads"),
                    Mode = BindingMode.OneWay
                });

            // The worker thread count and symbolic result size follow the settings one-way, so a
            // settings change reaches every open document.
            BindingOperations.SetBinding(document.DocCalculationOptions, CalculationOptions.SymbolicResultMaximumSizeProperty,
                new Binding
                {
                    Source = Properties.Settings.Default,
                    Path = new PropertyPath("SymbolicResultMaximumSize"),
                    Mode = BindingMode.OneWay
                });

            var worksheet = document.Worksheet;

            //Scripting
            BindingOperations.SetBinding(worksheet, WorksheetControl.ShowScriptableControlsWarningDialogProperty,
                new Binding
                {
                    Source = Properties.Settings.Default,
                    Path = new PropertyPath("ShowScriptableControlsWarningDialog")
                });

            BindingOperations.SetBinding(worksheet, WorksheetControl.DisableScriptableControlsProperty,
                new Binding
                {
                    Source = Properties.Settings.Default,
                    Path = new PropertyPath("DisableScriptableControls")
                });

            BindingOperations.SetBinding(worksheet, WorksheetControl.IsScriptingRunWorksheetOpenProperty,
                new Binding
                {
                    Source = Properties.Settings.Default,
                    Path = new PropertyPath("IsScriptingRunWorksheetOpen"),
                });

            BindingOperations.SetBinding(worksheet, WorksheetControl.IsScriptingRunWorksheetRecalculateProperty,
                     new Binding
                     {
                         Source = Properties.Settings.Default,
                         Path = new PropertyPath("IsScriptingRunWorksheetRecalculate"),
                     });

            BindingOperations.SetBinding(worksheet, WorksheetControl.CustomPathToPythonDirProperty,
                     new Binding
                     {
                         Source = Properties.Settings.Default,
                         Path = new PropertyPath("PythonDirectoryPath"),
                     });

            // Each new document starts in the last saved working folder.
            document.CWD = Spirit.Properties.Settings.Default.CWD;

            // Modification tracking starts only once the document has loaded, so changes made
            // during setup do not reach add-ins.
            AppServiceRegistry.GetService<IFrameworkElementFacade>().ExecuteOnLoad(document, () =>OnDocumentLoaded(document));

            document.PropertyChanged += HandleDocumentPropertyChanged;

            document.FilePathChanged += OnDocumentFilePathChanged;
            document.CwdUpdated += OnCWDChanged;
            document.InputOutputRegionManager.IORegionsSelected += HandleDocumentInputsOutputsSelected;
            document.ActivateWorksheet();
            // Disposal removes these handlers again, so disposed documents do not call back into
            // the window.
            document.OnDispose += UnhookFromDocument;
        }

        /// <summary>
        /// If the document is already dirty at load, the modification is reported once before later
        /// changes start arriving through IsDirtyChanged.
        /// </summary>
        private void OnDocumentLoaded(IEngineeringDocument document)
        {
            if (DebugTools.AssertNotNull(document).Failed)
                return;
            
            if (document.IsDirty)
            {
                OnDocumentModified(document);
            }
            document.IsDirtyChanged += OnDocumentModified;
        }

        /// <summary>
        /// Tab icon changes reload the tab image; zoom changes become the default for new
        /// documents.
        /// </summary>
        private void HandleDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is IEngineeringDocument document))
            {
                return;
            }
            
            switch (e.PropertyName)
            {
                case nameof(document.DocumentTabIcon):
                    OnDocumentTabIconChanged(document);
                    break;
                case nameof(document.Zoom):
                    OnZoomChanged(document.Zoom);
                    break;
            }
        }

        private void HandleDocumentInputsOutputsSelected(IEngineeringDocument doc, List<string> selectedInputs, List<string> selectedOutputs)
        {
            DocumentInputsOutputsSelected(doc, selectedInputs, selectedOutputs);
        }

        /// <summary>
        /// Loads the icon path as a frozen 16 by 16 image for the document's tab; an empty path or
        /// a load failure leaves the tab without an image.
        /// </summary>
        private static void OnDocumentTabIconChanged(IEngineeringDocument document)
        {
            DockWindow dockWin = GetTabForDocument(document);
            Image newImage = null;
            if (!string.IsNullOrEmpty(document.DocumentTabIcon))
            {
                try
                {
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.UriSource = new Uri(document.DocumentTabIcon);
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                    newImage = new Image
                    {
                        Source = bitmapImage,
                        Width = 16,
                        Height = 16,
                        Stretch = Stretch.Uniform
                    };
                }
                catch (Exception e)
                {
                    DebugTools.FailAssertion(e.Message);
                }
            }
            dockWin.Image = newImage;
        }

        /// <summary>
        /// Mirrors the subscriptions made in InitializeDocument and OnDocumentLoaded, including its
        /// own OnDispose handler.
        /// </summary>
        private void UnhookFromDocument(EngineeringDocument document)
        {
            document.OnPrepareSnapshotStart -= HandlePrepareSnapshotStart;
            document.OnPrepareSnapshotEnd -= HandlePrepareSnapshotEnd;

            document.IsDirtyChanged -= OnDocumentModified;
            document.PropertyChanged -= HandleDocumentPropertyChanged;
            document.FilePathChanged -= OnDocumentFilePathChanged;
            document.CwdUpdated -= OnCWDChanged;
            document.InputOutputRegionManager.IORegionsSelected -= HandleDocumentInputsOutputsSelected;
            document.OnDispose -= UnhookFromDocument;
        }

        /// <summary>
        /// Lets add-ins supply a display name and window title for the new path; empty answers keep
        /// the current values.
        /// </summary>
        private void OnDocumentFilePathChanged(IEngineeringDocument doc)
        {
            if (Addons != null)
            {
                var fileName = doc.FilePath;
                var displayNameForDocName = Addons.GetDisplayNameForDocName(fileName);
                if (displayNameForDocName.IsNotEmpty())
                {
                    doc.CustomizedDocumentName = displayNameForDocName;
                }
                var titleText = Addons.GetDisplayTitle(fileName);
                if (titleText.IsNotEmpty())
                {
                    doc.CustomizedWindowTitle = titleText;
                }
            }
        }
        
        private void ExitApplication(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Subscribers are told before the About or Options window opens; both dialogs get the
        /// shared help binding.
        /// </summary>
        private void DisplayAboutDialog(object sender, ExecutedRoutedEventArgs e)
        {
            OptionsAboutDialogOpening();
            var win = new AboutWindow(this);
            win.CommandBindings.Add(HelpCommandBinding);
            win.ShowDialog();
        }

        private void DisplayOptionsDialog(object sender, ExecutedRoutedEventArgs e)
        {
            OptionsAboutDialogOpening();
            var win = new OptionsWindow(this);
            win.CommandBindings.Add(HelpCommandBinding);
            // Without a valid license the Options window opens on the license status tab.
            win.ShowDialog(Valbeza.License.LicenseManager.Instance.HasValidLicense ? OptionsWindow.DialogTabIndex.OptionsTab : OptionsWindow.DialogTabIndex.LicenseStatusTab);
            UpdateTemplateLocationsIfNeeded();
        }

        /// <summary>
        /// Re-applies the stored template folders after the Options dialog, since it may have
        /// changed them.
        /// </summary>
        internal void UpdateTemplateLocationsIfNeeded()
        {
            SetMyTemplatesLocation(Spirit.Properties.Settings.Default.MyTemplatesLocation);
            SetSharedTemplatesLocation(Spirit.Properties.Settings.Default.SharedTemplatesLocation);
        }

        /// <summary>
        /// The parameter is a path relative to the install folder, opened without forcing the
        /// browser; a missing or invalid path only raises an assertion.
        /// </summary>
        private void DisplayHyperlink(object sender, ExecutedRoutedEventArgs e)
        {
            var relativeAddress = GetStringParameter(e);
            if (relativeAddress != null)
            {
                if (UrlUtils.TryCreateAbsoluteUri(GetMathcadPrimeInstallDirectoryLocalPath(), relativeAddress, out var uri))
                {
                    OpenUrl(uri.AbsoluteUri, false);
                    return;
                }
            }

            DebugTools.FailAssertion();
        }

        /// <summary>
        /// Shows an error with the URL when opening fails.
        /// </summary>
        private void OpenUrl(string url, bool useBrowser)
        {
            if (UrlUtils.TryOpenUrl(url, useBrowser, true))
            {
                return;
            }
            ShowFailedToOpenUrlMessage(url);
        }

        private void ShowFailedToOpenUrlMessage(string url)
        {
            ShowMessage(
                (window, title) => MessageBoxManager.ShowError(window,
                                    string.Format((string)TryFindResource(ApplicationFailedToOpenUrl), url), title));
        }

        private void DisplayFreemiumAboutBox(object sender, ExecutedRoutedEventArgs e)
        {
            Freemium.FreemiumAboutBox.Instance.Show(e.Parameter, this);
        }

        /// <summary>
        /// Returns true to go ahead and cancel printing. Unless the user chose not to be asked
        /// again, a dialog decides; that choice and its answer are then stored in application
        /// properties and returned on later calls without asking.
        /// </summary>
        private bool AskCancelPrintInProgressDialog()
        {
            if ((bool)System.Windows.Application.Current.Properties["ShowPrintInProgressDialog"])
            {
                var dialog = new PrintInProgressDialog {Owner = this};
                dialog.ShowDialog();
                var result = dialog.DialogResult.GetValueOrDefault();

                if (dialog.DontBotherMeAgain)
                {
                    System.Windows.Application.Current.Properties["ShowPrintInProgressDialog"] = !dialog.DontBotherMeAgain;
                    System.Windows.Application.Current.Properties["CancelPrintInProgress"] = result;
                }
                return result;
            }

            return  (bool)System.Windows.Application.Current.Properties["CancelPrintInProgress"];
        }

        /// <summary>
        /// Flips between single and multi-threaded calculation by converting the thread count to a
        /// bool, negating it and converting back; open documents follow through their setting
        /// binding.
        /// </summary>
        private static void HandleToggleMultithreadingCalculationOption(object sender, ExecutedRoutedEventArgs args)
        {
            Spirit.Properties.Settings.Default.NumberOfThreads = BooleanToMultiThreadingValueConverter.Convert(
                                !MultiThreadingValueToBooleanConverter.Convert(Spirit.Properties.Settings.Default.NumberOfThreads));
            Spirit.Properties.Settings.Default.Save();
        }

        private void UpdateWarningsDisplayFilterHandler(object sender, ExecutedRoutedEventArgs args)
        {
            if (args.Parameter is WarningsTypesToShow displayWarningsFilter)
            {
                DisplayWarningsFilter = displayWarningsFilter;
            }
            else
            {
                DebugTools.FailAssertion();
            }
        }

        /// <summary>
        /// The setter persists the value and recomputes the effective warnings filter.
        /// </summary>
        private void ToggleShowWarningsHandler(object sender, ExecutedRoutedEventArgs args)
        {
            IsShowWarningsEnabled = !IsShowWarningsEnabled;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SpiritMainWindowAutomationPeer(this);
        }

        /// <summary>
        /// Closes all but one document through CloseDocument, each with a save prompt, then prompts
        /// for the last one; any cancel stops shutdown. The last one is only prompted, because
        /// closing it would create a new document.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            int docCount = OpenDocumentsList.Count;
            for (int i = 1; !e.Cancel && i < docCount; i++)
            {
                e.Cancel = !CloseDocument(ActiveDocument);                    
            }

            if (!e.Cancel)
            {
                e.Cancel = !AskToSaveDocument(ActiveDocument);
            }
            
            // Other Closing handlers see the decision, and may still cancel, before cleanup runs.
            base.OnClosing(e);

            if (!e.Cancel)
            {
                // Cleanup runs only when shutdown is confirmed: add-ins are told, window state
                // saved, documents and shared calculation, command and OLE resources disposed, the
                // quality report sent and license handlers removed.
                Addons.CallAddonsAtQuit();

                SaveWindowState();
                foreach (var doc in OpenDocumentsList)
                {
                    doc.Dispose();
                }
                CommandBuffer.Reset();
                CalculationController.Dispose();                
                Valbeza.Controls.ExcelComponent.Model.OleSiteManager.DisposeOleSiteInstances();
                QualityAgentManagerInstance.SendReport();

                UnhookLicense();
            }
        }

        /// <summary>
        /// Uses RestoreBounds when maximized or minimized so the normal size and position are
        /// saved, not the maximized ones; a failure to save is ignored.
        /// </summary>
        private void SaveWindowState()
        { 
            var settings = Spirit.Properties.Settings.Default;
            try
            {
                Rect restoreBounds = WindowState == WindowState.Normal
                    ? new Rect(Left, Top, Width, Height)
                    : RestoreBounds;

                settings.WinTop = restoreBounds.Top;
                settings.WinLeft = restoreBounds.Left;
                settings.WinHeight = restoreBounds.Height;
                settings.WinWidth = restoreBounds.Width;
                settings.WinMaximized = WindowState == WindowState.Maximized;
                settings.QuickAccessToolbarLayout = RibbonControl.QuickAccessToolbarLayout;
                settings.Save();
            }
            catch (SystemException)
            {
                //important to not trouble the user if it's not possible to save the window positioning 
            }
        }

        /// <summary>
        /// Returns true to go ahead with closing or replacing the document and false to stop. A
        /// null or clean document passes, printing may be cancelled first, and a dirty one is
        /// prompted with Save, Don't Save and Cancel.
        /// </summary>
        private bool AskToSaveDocument(IEngineeringDocument doc)
        {
            if (doc == null)
            {
                return true;
            }

            if (doc.IsPrinting && !AskCancelPrintInProgressDialog())
                return false;

            if (!doc.IsDirty)
            {
                return true;
            }

            var documentName = doc.DisplayDocumentName;
            string prompt = doc.CustomizedClosePrompt.IsNullOrEmpty() ? string.Format((string)TryFindResource(ApplicationSaveChangesRequestKey), documentName) : doc.CustomizedClosePrompt;

            var isWorksheetEmbedding = doc.InputOutputRegionManager.Inputs.Any() || doc.InputOutputRegionManager.Outputs.Any();

            // The sync check box appears only for documents with inputs or outputs whose options
            // allow generating states on save; it starts unchecked.
            var checkBoxesData = isWorksheetEmbedding && doc.ReadonlyOptions.GenerateInputsOutputsStatesOnSave ? new CheckBoxData[]
            {
                new CheckBoxData((string) TryFindResource(ApplicationSynchronizationEnabledKey), false)
            } : null;

            var keys = new[] { SaveButtonKey, DoNotSaveButtonKey, CancelButtonKey };
            var cancelButtonKey = CancelButtonKey;
            // The IsEngNb and IsEngNbPlus variants drop Cancel, leaving only Save and Don't Save,
            // and pass no cancel key to the message box.
            if (ApplicationVariant.IsEngNbPlus == true || ApplicationVariant.IsEngNb == true)
            {
                var keyList = keys.ToList();
                keyList.RemoveAt(2);
                keys = keyList.ToArray();
                cancelButtonKey = null;
            }

            var result = ShowMessage((window, title) => MessageBoxManager.ShowQuestionWithOptions(window, prompt, title, MessageBoxImage.Warning, checkBoxesData, keys, SaveButtonKey, cancelButtonKey));
            // The result indexes the keys array: Save runs SaveDocument, syncing if the box was
            // checked, Don't Save and a dismissed dialog (-1) go ahead, Cancel stops.
            if (result >= 0 && result < keys.Length)
            {
                switch (keys[result])
                {
                    case SaveButtonKey: 
                        var syncWithIOBrowser = checkBoxesData?[0].IsChecked ?? false;
                        return SaveDocument(doc,  syncWithIOBrowser ? RegularSaveOptions.WithStatesGeneration : RegularSaveOptions.Empty);
                    case DoNotSaveButtonKey: 
                        return true;
                    case CancelButtonKey:
                        return false;
                    default:
                        DebugTools.FailAssertion();
                        return true;
                }
            }
            else if (result == -1)
            {
                return true;    //User has closed the dialog without choosing one of the options.
            }
            else
            {
                DebugTools.FailAssertion();
                return true;
            }
        }

        /// <summary>
        /// Find settings and the last search status shared by the find bar and the find and replace
        /// commands.
        /// </summary>
        public FindUserProperties FindProperties => _findProperties;
        private readonly FindUserProperties _findProperties = new FindUserProperties();

        private bool HandleFindNext()
        {
            return Find(LogicalDirection.Forward);
        }

        private void HandleFindNext(object sender, ExecutedRoutedEventArgs e)
        {
            HandleFindNext();
        }

        private void HandleFindPrev(object sender, ExecutedRoutedEventArgs e)
        {
            Find(LogicalDirection.Backward);
        }

        /// <summary>
        /// Finding with subscript positions needs the matching functionality; without it Find Next
        /// and Find Previous stay disabled.
        /// </summary>
        private bool FindIsNotAllowedInFreemiumMode()
        {
            return FindProperties.FindTextSubscriptPositions.IsNotEmpty()
                   && !FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.FindAndReplaceSubscripts);
        }

        private void CanFind(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !FindIsNotAllowedInFreemiumMode() && !FindProperties.FindText.IsNullOrEmpty();
        }

        /// <summary>
        /// Replaces the current match through RegionCommands.Replace and keeps the resulting status
        /// unless it is empty while the previous status sat at a document boundary. It then finds
        /// the next match when the replace left an empty status and the parameter is not false.
        /// </summary>
        private void HandleReplaceAndFindNext(object sender, ExecutedRoutedEventArgs e)
        {
            var query = new FindReplaceQuery(FindProperties.FindText, FindProperties.ReplaceText, FindProperties.Options, FindProperties.FindTextSubscriptPositions, FindProperties.ReplaceTextSubscriptPositions) { Status = null };
            RegionCommands.Replace.Execute(query, null);
            FindReplaceStatus queryStatus;
            DebugTools.DevAssert(query.Status.GetValueOrDefault(out queryStatus));

            if (!FindProperties.Status.IsAtDocumentBoundary() || !queryStatus.IsEmpty())
            {
                FindProperties.Status = queryStatus;
            }

            var success = false;
            // A null parameter counts as true here, so only an explicit false suppresses the
            // follow-up search.
            if(queryStatus.IsEmpty() && e.Parameter as bool? != false)
            {          
                success = HandleFindNext();
            }

            // The query's callback gets whether the follow-up search found something.
            query.PostReplaceAndFindNext?.Invoke(success);
        }

        private bool ReplaceIsNotAllowedInFreemiumMode()
        {
            return (FindProperties.FindTextSubscriptPositions.IsNotEmpty() || FindProperties.ReplaceTextSubscriptPositions.IsNotEmpty())
                 && !FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.FindAndReplaceSubscripts);
        }

        /// <summary>
        /// Runs the replace command's CanExecute with a probe query; the query's callback sets
        /// Status only when every check passed, and that status then drives the replace button's
        /// tooltip.
        /// </summary>
        private void CanReplaceAndFindNext(object sender, CanExecuteRoutedEventArgs e)
        {
            var query = new FindReplaceQuery(FindProperties.FindText, FindProperties.ReplaceText, FindProperties.Options, null, null) { Status = null };
            e.CanExecute =  !ReplaceIsNotAllowedInFreemiumMode() && RegionCommands.Replace.CanExecute(query, null);
            if (query.Status != null)// Set the status only if we passed all tests in the FindReplaceQuery::Callback
            {
                ToolTipService.SetShowOnDisabled(FindBar.ReplaceButton, !query.Status.Value.IsEmpty());
                FindBar.ReplaceButtonTooltipTextBlock.Tag = query.Status;
            }   
        }

        /// <summary>
        /// Searches the active document from the current position and returns whether text was
        /// found. The previous status decides whether the search may wrap: a first forward search
        /// passes cycle true and on failure records FoundTextAtTheEnd, so the next forward search
        /// passes false and a second failure records FoundNothing.
        /// </summary>
        private bool Find(LogicalDirection direction)
        {
            var status = FindProperties.Status;
            // The status is reset before searching, so a successful search leaves NothingSelected.
            FindProperties.Status = FindReplaceStatus.NothingSelected;
            var findTextFound = false;
            if (!string.IsNullOrEmpty(FindProperties.FindText))
            {
                //pass cycle if we are at the beginning or at the end of content and a user select direction related to this document boundary
                var cycle = (direction == LogicalDirection.Forward && status != FindReplaceStatus.FoundTextAtTheEnd
                    || direction == LogicalDirection.Backward && status != FindReplaceStatus.FoundTextAtTheBeginning);
                findTextFound = ActiveDocument.Find(FindProperties.FindText, direction, cycle, FindProperties.Options, FindProperties.FindTextSubscriptPositions);
                if (!findTextFound)
                {
                    FindProperties.Status = cycle ? (LogicalDirection.Forward == direction ? FindReplaceStatus.FoundTextAtTheEnd : FindReplaceStatus.FoundTextAtTheBeginning) : FindReplaceStatus.FoundNothing;
                }
            }
            return findTextFound;
        }

        /// <summary>
        /// Focuses the find bar's search box of the window that hosts the active document.
        /// </summary>
        private void HandleGoToFind(object sender, ExecutedRoutedEventArgs e)
        {
            var primeWindow = (ActiveDocument as DependencyObject).TryFindVisualAncestor<SpiritMainWindow>(false);
            primeWindow?.FindBar.FindRichBox.Focus();
        }

        /// <summary>
        /// Runs the go-to-page command on the active worksheet of the window hosting the active
        /// document.
        /// </summary>
        private void HandleGoToPage(object sender, ExecutedRoutedEventArgs e)
        {
            var primeWindow = (ActiveDocument as DependencyObject).TryFindVisualAncestor<SpiritMainWindow>(false);
            new InputBindingFunctionalityCommandWrapper(WorksheetCommands.EditCurrentGotoPage).Execute(null, (WorksheetControl)primeWindow.ActiveDocument.Worksheet);
        }        

        /// <summary>
        /// A dictionary change marks every other document for a refresh, done lazily in
        /// OnActiveDocumentChanged when that document becomes active.
        /// </summary>
        private void OnDictionaryUpdated()
        {
            _openDocumentsList.Each(doc => doc.NeedsDictionaryRefresh = doc != ActiveDocument);
        }

        /// <summary>
        /// Entering or leaving header or footer editing moves the search context, so the find
        /// status is reset.
        /// </summary>
        private void WorksheetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsHeaderActive" || e.PropertyName == "IsFooterActive")
            {
                FindProperties.Status = FindReplaceStatus.NothingSelected;
            }
        }

        /// <summary>
        /// Moves the worksheet and dictionary handlers from the old document to the new one, closes
        /// any open combo-box edit in the old one, selects the new document's tab, switches the
        /// command buffer and runs a pending dictionary refresh.
        /// </summary>
        private void OnActiveDocumentChanged(DependencyPropertyChangedEventArgs args)
        {
            FindProperties.Status = FindReplaceStatus.NothingSelected;

            if (args.OldValue is EngineeringDocument oldDoc)
            {
                ((INotifyPropertyChanged)oldDoc.Worksheet).PropertyChanged -= WorksheetPropertyChanged;
                oldDoc.Worksheet.DictionaryUpdated -= OnDictionaryUpdated;
                oldDoc.CloseOpenedComboBoxEditingMode();
            }

            if (args.NewValue is EngineeringDocument newDoc)
            {
                ((INotifyPropertyChanged)newDoc.Worksheet).PropertyChanged += WorksheetPropertyChanged;
                newDoc.Worksheet.DictionaryUpdated += OnDictionaryUpdated;
                MainDockWindowGroup.SelectedWindow = GetTabForDocument(newDoc);
                CommandBuffer.SwitchBuffer(newDoc);
                if (newDoc.NeedsDictionaryRefresh)
                {
                    newDoc.NeedsDictionaryRefresh = false;
                    newDoc.Worksheet.RefreshDictionary();
                }
            }
        }

        /// <summary>
        /// Static callback registered with ActiveDocumentProperty that forwards to the instance
        /// handler.
        /// </summary>
        private static void OnActiveDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SpiritMainWindow appWin = d as SpiritMainWindow;
            DebugTools.DevAssert(appWin != null);
            appWin.OnActiveDocumentChanged(e);
        }

        /// <summary>
        /// Returns a string parameter or the value of a ResourceString parameter; anything else
        /// gives null, with an assertion unless the parameter is null or a ribbon button parameter.
        /// </summary>
        private static string GetStringParameter(ExecutedRoutedEventArgs args)
        {
            string argument = null;
            if (args != null)
            {
                argument = args.Parameter as string;
                if (argument == null)
                {
                    var resourceString = args.Parameter as ResourceString;
                    if (null != resourceString)
                    {
                        argument = resourceString.Value;
                    }
                }
            }

            if (argument == null)
            {
                // When left with no arguments we should assert on unexpected parameter type
                // We expect either string instance or {x:Null} exactly which results in DevComponents.WpfRibbon.ButtonCommandParameter 
                DebugTools.DevAssert(args != null
                    && (args.Parameter == null || args.Parameter is IButtonCommandParameter));
            }

            return argument;
        }

        /// <summary>
        /// When keyboard focus enters the window and lands in the ribbon, focus is cleared so the
        /// ribbon does not keep it.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);

            if (IsKeyboardFocusWithin && RibbonControl.IsKeyboardFocusWithin)
            {
                try
                {
                    Keyboard.Focus(null);
                }
                catch ( Exception)
                {
                    DebugTools.FailAssertion();
                }
            }
        }

        /// <summary>
        /// Printing passes AskCancelPrintInProgressDialog as the callback the document uses to ask
        /// whether to cancel a print in progress.
        /// </summary>
        private void HandlePrintDocument(object sender, ExecutedRoutedEventArgs e)
        {

            ActiveEngineeringDoc.Print(AskCancelPrintInProgressDialog);
        }

        /// <summary>
        /// Empty when no document is active.
        /// </summary>
        public string GetEngineVersion()
        {
            return ActiveDocument == null ? string.Empty : ActiveDocument.GetEngineVersion();
        }

        /// <summary>
        /// Marks the active document as active or inactive as the application window gains or loses
        /// activation.
        /// </summary>
        private void PrimeActivated(object sender, EventArgs e)
        {
            if (ActiveEngineeringDoc != null)
            {
                DocumentAttachedProperties.SetDocumentIsActive(ActiveEngineeringDoc, true);
            }
        }

        private void PrimeDeactivated(object sender, EventArgs e)
        {
            if (ActiveEngineeringDoc != null)
            {
                DocumentAttachedProperties.SetDocumentIsActive(ActiveEngineeringDoc, false);
            }
        }

        /// <summary>
        /// The folder of this assembly, used as the install folder for converter, templates,
        /// hyperlinks and the quality agent.
        /// </summary>
        private static string GetMathcadPrimeInstallDirectoryLocalPath()
        {
            return FileUtils.GetAssemblyFolder(Assembly.GetExecutingAssembly());       
        }

        /// <summary>
        /// Reads InstallLocation from a version-specific key under the local machine hive; a
        /// missing version, key or value, or any exception, gives an empty string.
        /// </summary>
        private static string GetEngNbInstallDirectoryLocalPath()
        {
            try
            {
                var verStr = Assembly.GetExecutingAssembly().GetName().Version?.ToString();
                if (string.IsNullOrEmpty(verStr))
                {
                    return string.Empty;
                }
                var regKey = @"SOFTWARE\PTC\EngineeringNotebookHelp\" + verStr;
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(regKey))
                {
                    var instDir = rk?.GetValue("InstallLocation") as string;
                    return string.IsNullOrEmpty(instDir) ? string.Empty : instDir;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private void HideEngineNotification(object sender, RoutedEventArgs e)
        {
            ActiveDocument.ShowEngineChangesBanner = false;
        }

        private void SymbolicEngineChangeslinkClick(object sender, RoutedEventArgs e)
        {
            AppCommands.DisplayHelp.Execute("Ribbon.SymbolicEngineChangesBar.HyperlinkEngineChanges", this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the window's plain properties; dependency properties notify
        /// through their own mechanism.
        /// </summary>
        private void FirePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
