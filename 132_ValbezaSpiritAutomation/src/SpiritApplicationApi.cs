using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using DevComponents.WpfDock;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using JetBrains.Annotations;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.IO;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Text;
using Valbeza.Controls.Worksheet;
using Valbeza.Core;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.License;
using Valbeza.QualityAgentManager;
using Valbeza.Services;
using Valbeza.Wpf;
using Spirit;
using MindTouch.IO;
using Spirit.Properties;
using DebugTools = Valbeza.DebugTools;
using MruFileManager = Spirit.MruFiles.MruFileManager;

namespace Valbeza.SpiritAutomation
{

    public class SpiritApplicationApi : WorksheetControlApi
    {
        private const string LicenseDateFormat = "dd-MMM-yyyy";
        private const string LicenseTimeFormat = "HH:mm";
        /// <summary>
        /// Combined format is the date, a colon, then the 24-hour time.
        /// </summary>
        private const string LicenseDateTimeFormat = LicenseDateFormat + ":" + LicenseTimeFormat;

        /// <summary>
        /// Converts between the document's zoom factor and a percentage: factor 1.05 reads as 105,
        /// and 105 is stored as 1.05.
        /// </summary>
        private const double ZoomMultiplier = 100;

        private const string Contour = "contour";
        private const string Plot3D = "3D-plot";

        private readonly SpiritMainWindow _spiritMainWindow;
        private readonly SpiritApplicationEventListenerApi _eventListener;

        /// <summary>
        /// Clears all text formatting when in edit text mode
        /// </summary>
        public void ClearTextFormat()
        {
            // The command is expected to be available, meaning text edit mode; the assertion only
            // reports when it is not.
            DebugTools.DevAssert(CanExecuteClearTextFormat());

            var functionality = new InputBindingFunctionalityCommandWrapper(RichTextBase.ClearTextFormatCommand);
            // Runs against the focused element so the formatting of the current text selection is
            // cleared.
            functionality.Execute(Worksheet.TextFormat, WorksheetFocusedElement);
        }

        public bool CanExecuteClearTextFormat()
        {
            var functionality = new InputBindingFunctionalityCommandWrapper(RichTextBase.ClearTextFormatCommand);
            return functionality.CanExecute(null);
        }
        private EngineeringDocument ActiveDocument => _spiritMainWindow.ActiveDocument as EngineeringDocument;
        private Valbeza.Controls.Worksheet.WorksheetControl Worksheet=>ActiveDocument.WorksheetControl;
        private IInputElement WorksheetFocusedElement => Worksheet.GetFocusedElementInSameScope();
        private IEnumerable<UIElement> ActiveAreaRegions => ActiveDocument.ActiveSectionRegions;
        /// <summary>
        /// The base class gets a delegate rather than a document, so it reads the active document
        /// again on each use and follows tab switches.
        /// </summary>
        public SpiritApplicationApi(SpiritMainWindow mainWindow) : base(() => mainWindow.GetValue(SpiritMainWindow.ActiveDocumentProperty) as EngineeringDocument)
        {
            _spiritMainWindow = mainWindow;
            _eventListener = new SpiritApplicationEventListenerApi(_spiritMainWindow);

            //It seems that turning off MDI is something that some users want to do before loading a file
            //so we cannot simply do UseDocumentTabs = false early in the initialization phase because this 
            //would potentially overwrite the users preferences.
            //The next best place we can put it is right after main window has been created, to avoid
            //all the extra work that would be required when turning off MDI after the contents are loaded.
            mainWindow.UseDocumentTabs = false;
            // Open and save dialogs start in the test folder, and relative file names below are
            // resolved against it through TestFolderAsDefault.
            SetTestFolderAsDefault(true);	//For Testing Purpose : set the testFolder as default always for 'open and save dialog boxes'

            // Quality agent reporting is disabled for the whole automated session.
            _spiritMainWindow.OptOutQualityAgentHandler.DisableQualityAgentManager = true;

            // Loads the recent-file list at startup so the MRU getters start from persisted state.
            _spiritMainWindow.MruFileManager.LoadMruItemsAndRegisterToPinChanged();
        }

        public bool IsDebug
        {
            get
            {
                return DebugTools.IsDebug;
            }
        }

        public override string WindowTitle
        {
            get
            {
                var mainWinHeaderText = _spiritMainWindow.Title;
                
                var activeDocument = ActiveDocument;
                // The title is checked against the one the application would build from the
                // license type and the first non-empty of the document's window title, file path
                // and name; the actual window title is returned either way.
                var mainWinHeaderTextExpected = SpiritMainWindow.GetApplicationFullWindowTitle(
                    LicenseManager.Instance.LicenseType,
                    _spiritMainWindow,
                    EngineeringDocument.GetFirstNonEmptyString(activeDocument.DisplayWindowTitle,
                        activeDocument.DisplayFilePath,
                        activeDocument.DisplayDocumentName));
                // A mismatch only raises a development assertion; it does not change the returned
                // value.
                DebugTools.DevAssert(mainWinHeaderText == mainWinHeaderTextExpected);

                return mainWinHeaderText;
            }
        }

        public bool UseDocumentTabs
        {
            get
            {
                return _spiritMainWindow.UseDocumentTabs;
            }
        }

        public FindReplaceStatus FindBarStatus
        {
            get
            {
                return _spiritMainWindow.FindProperties.Status;
            }
        }

        public IList<WorksheetTabApi> Worksheets
        {
            get
            {
                IList<WorksheetTabApi> tabs = new List<WorksheetTabApi>();
                foreach (var doc in _spiritMainWindow.OpenDocumentsList)
                {
                    var tab = SpiritMainWindow.GetTabForDocument(doc);
                    // Every open document is expected to own a tab; the assertion only reports a
                    // document without one, and WorksheetTabApi is still built from it.
                    DebugTools.DevAssert(tab != null);
                    tabs.Add(new WorksheetTabApi(tab));
                }
                return tabs;
            }
        }

        public WorksheetTabApi ActiveWorksheet
        {
            get
            {
                var tab = SpiritMainWindow.GetTabForDocument(ActiveDocument);
                DebugTools.DevAssert(tab != null);
                return new WorksheetTabApi(tab);
            }
        }

        public IList<object> Inputs
        {
            get
            {
                // Each input region is wrapped in its own API object, so the list is a fresh
                // snapshot on every read.
                return Worksheet.Inputs.Cast<IOItem>().Select<IOItem, IOItemApi>(region => new IOItemApi(region)).Cast<object>().ToList();
            }
        }

        public int InputsCount => Worksheet.Inputs.Count;

        public IList<object> Outputs
        {
            get
            {
                return Worksheet.Outputs.Cast<IOItem>().Select<IOItem, IOItemApi>(region => new IOItemApi(region)).Cast<object>().ToList();
            }
        }

        public int OutputsCount => Worksheet.Outputs.Count;

        /// <summary>
        /// This method gets all MruFiles. Only 15 files are displayed so this limits the number of items returned to 15
        /// </summary>
        /// <returns>a list of 15 MruFileApi</returns>
        public IList<MruFileApi> MruFiles => GetMruFilesForType(MruFileTypes.Documents).Take(15).ToList();

        /// <summary>
        /// This method gets mru Templates. Only 9 files are displayed so this limits the number of items returned to 9
        /// </summary>
        /// <returns>a list of 9 MruTemplateApi</returns>
        public IList<MruFileApi> MruTemplates => GetMruFilesForType(MruFileTypes.Templates).Take(9).ToList();

        /// <summary>
        /// This method gets mru Documents. Only MruFileManager.MixedDocumentsToDisplay files are displayed so this limits the number of items returned to MruFileManager.MixedDocumentsToDisplay
        /// </summary>
        /// <returns>a list of MruFileManager.MixedDocumentsToDisplay MruDocumentApi</returns>
        public IList<MruFileApi> MruDocuments =>
            GetMruFilesForType(MruFileTypes.MixedDocuments).Take(MruFileManager.MixedDocumentsToDisplay).ToList();

        public SpiritApplicationEventListenerApi EventListener
        {
            get
            {
                return _eventListener;
            }
        }

        private IList<MruFileApi> GetMruFilesForType(MruFileTypes type)
        {
            //Make sure the information is up to date
            _spiritMainWindow.MruFileManager.LoadMruItemsAndRegisterToPinChanged();

            //Spirit Buisness Logic to correcly display MRU items
            IEnumerable<Spirit.MruFiles.MruFileItem> mruItems = _spiritMainWindow.MruFileManager.MruList;
            // MruFileType is a flag set, so an item matches when it shares any bit with the
            // requested type; MixedDocuments can therefore match several kinds of item.
            // The menu's MruFileTypes (Valbeza.Controls) and the manager's (Spirit.MruFiles) share
            // their bits.
            mruItems = mruItems.Where(mruItem => (mruItem.MruFileType & (Spirit.MruFiles.MruFileTypes)type) != 0);
            // Access keys are assigned over the filtered set only, so they follow the order of the
            // list being returned.
            _spiritMainWindow.MruFileManager.FixAccessKey(mruItems);

            return mruItems.Select(item => new MruFileApi(item)).ToList();
        }
        private DependencyObject CurrentWorksheetElement=>Worksheet.CurrentElement;

        public bool CanReplace
        {
            get { return AppCommands.ReplaceAndFindNext.CanExecute(null, _spiritMainWindow); }
        }

        public bool AutoLabelIds
        {
            get { return MathcadSettings.Instance.AutoLabelIds; }
        }

        /// <summary>
        /// Gets the Zoom value as a percentage, i.e. a zoom value of 1.05 will return 105
        /// </summary>
        public double Zoom
        {
            get
            {
                // Reads the active document's zoom, not the zoom control, so it reflects what the
                // document actually applied.
                return ActiveDocument.Zoom * ZoomMultiplier;
            }
        }

        public Size PixelScale
        {
            get
            {
                var screenPixels = ImageUtils.DpiScaleForApplication();
                var docZoom = ActiveDocument.Zoom;
                // Device scale multiplied by document zoom, e.g. a DPI scale of 1.5 at zoom 2
                // gives 3 screen pixels per unit on each axis.
                return new Size(screenPixels.Width * docZoom, screenPixels.Height * docZoom);
            }
        }

        private string LicenseDateTimeToString(DateTime? dateTime, string format)
        {
            // The invariant culture keeps month abbreviations stable whatever the machine locale,
            // so tests can compare strings; a missing date becomes an empty string.
            return dateTime.HasValue
                ? dateTime.Value.ToString(format, CultureInfo.InvariantCulture)
                : string.Empty;
        }

        private DateTime? StringToLicenseDateTime(string dateTimeStr, string format)
        {
            // Empty or null text maps to null instead of throwing; any other text must match the
            // format exactly.
            return !string.IsNullOrEmpty(dateTimeStr)
                ? DateTime.ParseExact(dateTimeStr, format, CultureInfo.InvariantCulture)
                : default(DateTime?);
        }

        public bool IsLicenseValid
        {
            get { return LicenseManager.Instance.HasValidLicense; }
        }

        public LicenseType LicenseType
        {
            get { return LicenseManager.Instance.LicenseType; }
        }

        public string LicenseIssueDate
        {
            get { return LicenseDateTimeToString(LicenseManager.Instance.IssueDate, LicenseDateTimeFormat); }
        }

        public string LicenseExpirationDate
        {
            get
            {
                return LicenseDateTimeToString(LicenseManager.Instance.ExpirationDate,
                    LicenseDateTimeFormat);
            }
        }

        public string LicenseFile
        {
            get { return LicenseManager.Instance.LicenseSourceInfo.FilePath; }
        }

        public string LicenseURLServer
        {
            get { return LicenseManager.Instance.LicenseSourceInfo.Host; }
        }

        public int LicenseURLPort
        {
            // A missing port is reported as 0 rather than null.
            get { return (int?)LicenseManager.Instance.LicenseSourceInfo.Port ?? 0; }
        }

        public string LicenseHostId
        {
            get { return LicenseManager.Instance.HostId; }
        }

        public bool IsLicenseBorrowed
        {
            get { return LicenseManager.Instance.LicenseBorrowStatus == LicenseBorrowStatus.BorrowedFromLicenseServer; }
        }

        public bool CanBorrowLicense
        {
            get { return LicenseManager.Instance.LicenseBorrowStatus == LicenseBorrowStatus.CanBeBorrowed; }
        }

        public int LicenseBorrowedDays
        {
            get
            {
                // Casting BorrowedUntil throws when no borrow date is set. The result counts whole
                // days from midnight today, so a return at noon in 3 days gives 3.
                return ((DateTime)LicenseManager.Instance.BorrowedUntil - DateTime.Today).Days;
            }
        }

        public string LicenseBorrowedUntil
        {
            get
            {
                return LicenseDateTimeToString(LicenseManager.Instance.BorrowedUntil,
                    LicenseDateFormat);
            }
        }

        public string ProductCode
        {
            get { return LicenseManager.Instance.ProductCode ?? string.Empty; }
        }

        public string SalesOrderNumber
        {
            get { return LicenseManager.Instance.SalesOrderNumber ?? string.Empty; }
        }

        public string CustomerNumber
        {
            get { return LicenseManager.Instance.CustomerNumber ?? string.Empty; }
        }

        public string ServiceContractNumber
        {
            get { return LicenseManager.Instance.ServiceContractNumber ?? string.Empty; }
        }

        public bool IsEditingEnabled
        {
            get { return ActiveDocument.IsEnabled; }
        }

        public bool CanClearAnnotations
        {
            get { return WorksheetCommands.RemoveAnnotations.CanExecute(null, WorksheetFocusedElement); }
        }

        public string UserTemplatesDefaultLocation
        {
            get { return _spiritMainWindow.GetMyTemplatesLocation(); }
        }

        public string SharedTemplatesDefaultLocation
        {
            get { return _spiritMainWindow.GetSharedTemplatesLocation(); }
        }

        public bool UserTemplatesAlternateLocationCheckbox
        {
            get { return Settings.Default.EnableCustomMyTemplatesLocation; }
        }

        public bool SharedTemplatesAlternateLocationCheckbox
        {
            get { return Settings.Default.EnableCustomSharedTemplatesLocation; }
        }

        public string BuiltInTemplatesDefaultLocation
        {
            get
            {
                return _spiritMainWindow.TemplatesFolderLocations[
                    _spiritMainWindow.TryFindResource("Application.BuiltInTemplatesDefaultLocation") as string];
            }
        }

        public string PathToDefaultTemplateForNewDocument
        {
            get { return _spiritMainWindow.GetPathToDefaultTemplateForNewDocument(); }
        }

        public bool PathToDefaultTemplateForNewDocumentCheckbox
        {
            get { return Settings.Default.EnableCustomPathToDefaultTemplate; }
        }

        public Thickness? LastCustomMarginValueSetting
        {
            get { return _spiritMainWindow.LastCustomMarginValueSetting; }
        }

        public PageMarginSelectorType PageMarginSelectorType
        {
            get { return _spiritMainWindow.PageMarginSelectorType; }
        }

        public void CloseAllTabs()
        {
            var commandWrapper = new InputBindingFunctionalityCommandWrapper(AppCommands.CloseTabsCommand);
            commandWrapper.Execute(CloseTabCommandEnum.CloseAll, _spiritMainWindow);
        }

        public void CloseOtherTabs()
        {
            var commandWrapper = new InputBindingFunctionalityCommandWrapper(AppCommands.CloseTabsCommand);
            commandWrapper.Execute(CloseTabCommandEnum.CloseOther, _spiritMainWindow);
        }

        public void CloseTabsToTheRight()
        {
            var commandWrapper = new InputBindingFunctionalityCommandWrapper(AppCommands.CloseTabsCommand);
            commandWrapper.Execute(CloseTabCommandEnum.CloseToTheRight, _spiritMainWindow);
        }

        public void CloseTabsToTheLeft()
        {
            var commandWrapper = new InputBindingFunctionalityCommandWrapper(AppCommands.CloseTabsCommand);
            commandWrapper.Execute(CloseTabCommandEnum.CloseToTheLeft, _spiritMainWindow);
        }

        public void CloseUnchangedTabs()
        {
            var commandWrapper = new InputBindingFunctionalityCommandWrapper(AppCommands.CloseTabsCommand);
            commandWrapper.Execute(CloseTabCommandEnum.CloseUnchanged, _spiritMainWindow);
        }

        public void CloseWorksheet()
        {
            AppCommands.CloseEngineeringDocument.Execute(null, _spiritMainWindow);
        }

        public void MoveTabToStart()
        {
            var commandWrapper = new InputBindingFunctionalityCommandWrapper(AppCommands.MoveTabCommand);
            commandWrapper.Execute(Direction.ToTheStart, _spiritMainWindow);
        }

        public void MoveTabToEnd()
        {
            var commandWrapper = new InputBindingFunctionalityCommandWrapper(AppCommands.MoveTabCommand);
            commandWrapper.Execute(Direction.ToTheEnd, _spiritMainWindow);
        }

        public void CloseWorksheetWithoutSave()
        {
            // Clearing the dirty flag first stops the close command from asking whether to save.
            _spiritMainWindow.ActiveDocument.IsDirty = false;
            CloseWorksheet();
        }

        public void ClearMruFiles(MruFileTypes type = MruFileTypes.Documents)
        {
            _spiritMainWindow.MruFileManager.ClearPersistence((Spirit.MruFiles.MruFileTypes)type);
        }

        public void ClearMruDocuments()
        {
            ClearMruFiles(MruFileTypes.MixedDocuments);
        }

        public void ClearMruTemplates()
        {
            ClearMruFiles(MruFileTypes.Templates);
        }

        public void FocusHeader()
        {
            ActiveDocument.ActivateHeader();
        }

        public void FocusFooter()
        {
            ActiveDocument.ActivateFooter();
        }

        public void FocusMain()
        {
            ActiveDocument.ActivateMain();
        }

        public void SetGridSize(string szStr)
        {
            SetGridSize(StringToSizeConverter.Convert(szStr));
        }


        public void SetGridSize(Size size)
        {
            // Only square cells are accepted; one side is then used as the cell size.
            if (size.Height != size.Width)
            {
                throw new ArgumentException(
                    "Grid height and width have to be the same until we allow non-square grid cells");
            }
            PageLayout.GridCellSize = size.Height;
        }

        public void SetCustomMarginInInches(double left, double top, double right, double bottom)
        {
            PageLayout.SetCustomMarginInInches(left, top, right, bottom);
            UpdateLastCustomMarginValueSettingIfNeeded();
        }

        public void SetCustomMarginInMillimeters(double left, double top, double right, double bottom)
        {
            PageLayout.SetCustomMarginInMillimeters(left, top, right, bottom);
            UpdateLastCustomMarginValueSettingIfNeeded();
        }

        private void UpdateLastCustomMarginValueSettingIfNeeded()
        {
            // The margin is remembered only when the layout really uses a custom margin type, so a
            // preset margin never replaces the stored custom one.
            if (PageLayout.MarginType == PageMarginType.Custom)
            {
                _spiritMainWindow.LastCustomMarginValueSetting = PageLayout.PageMargin;
            }
        }

        public void SetPageMarginToLastCustomMarginValueSetting()
        {
            SetCustomPageMarginInDips(_spiritMainWindow.LastCustomMarginValueSetting);
        }

        [Obsolete("Use NewWorksheet instead. The two commands are now identical, despite the different command parameter being passed in")]
        public void NewWorksheetWithEngine()
        {
            // Marked clean so that replacing or leaving the current document does not raise a save
            // prompt during tests.
            _spiritMainWindow.ActiveDocument.IsDirty = false;
            AppCommands.NewEngineeringDocument.Execute(true, _spiritMainWindow);
        }

        public void NewWorksheet()
        {
            _spiritMainWindow.ActiveDocument.IsDirty = false;

            AppCommands.NewEngineeringDocument.Execute(false, _spiritMainWindow);
        }

        public void CreateWorksheetFromDocument(string fileName)
        {
			var filePathWithDefaultPath = ApiHelper.GetFileNameAndPath(fileName, TestFolderAsDefault);

            AppCommands.NewEngineeringDocumentFromExisting.Execute(filePathWithDefaultPath, _spiritMainWindow);
        }

        public void SaveDocument()
        {
            SaveDocument(null);
        }

        public void SaveDocument(string fileName)
        {
            SaveWorksheet(fileName);
        }
        public void SaveDocumentCopy(string fileName)
        {
            AppCommands.SaveEngineeringDocumentCopy.Execute(fileName, _spiritMainWindow);
        }
        public override void OpenWorksheet(string fileName)
        {
            OpenWorksheetWithOptions(fileName, fileLocationHistoryDisabled: false, generateInputsOutputsStatesOnSave: false,
                requestToUpdateInputsEnabled: false, compareAliasesCaseInSensitively:false);
        }

        /// <summary>
        /// This method is to remove from the test later and use OpenWorksheet instead
        /// </summary>
        /// <param name="fileName"></param>
        public void OpenWorksheetWithEngine(string fileName)
        {
            OpenWorksheet(fileName);
        }

        public bool FileExists(string fileName)
        {
            return File.Exists(fileName);
        }

        public bool IsReadonlyFile(string fileName)
        {
			var filePathWithDefaultPath = ApiHelper.GetFileNameAndPath(fileName, TestFolderAsDefault);
            return (File.GetAttributes(filePathWithDefaultPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }

        public EquationControlApi CreateRegion(string sExpression, string label)
        {
            return CreateEquationControl(sExpression);
        }

        public void CreateTextRegion()
        {
            CreateTextRegion(null);
        }

        public void CreateTextRegion(string text)
        {
            CreateTextboxControl(text);
        }

        public void SetLimbo(string ptStr)
        {
            SetLimbo(StringToPointConverter.Convert(ptStr));
        }

        public void SetLimbo(Point pt)
        {
            SetInsertionPoint(pt);
        }

        public void SetInsertionPointXy(string ptStr)
        {
            SetLimbo(ptStr);
        }

        public void SetInsertionPointXy(Point pt)
        {
            SetLimbo(pt);
        }

        public void SetLimboX(double x)
        {
            Point currentLimboPosition = InsertionPoint;
            currentLimboPosition.X = x;
            SetLimbo(currentLimboPosition);
        }

        public void SetLimboY(double y)
        {
            Point currentLimboPosition = InsertionPoint;
            currentLimboPosition.Y = y;
            SetLimbo(currentLimboPosition);
        }

        public void SetUseDocumentTabs(bool value)
        {
            // Turning tabs off is expected only with one open document; turning them on is always
            // allowed.
            DebugTools.DevAssert(value || _spiritMainWindow.OpenDocumentsList.Count() == 1, 
                "Can not turn off MDI when more than a single tab is open");
            _spiritMainWindow.UseDocumentTabs = value;
        }

        //All warning types should be activated by default.
        public void ActivateAllWarningTypes()
        {
            var redefWarningsFunctionalityWrapper =
                new InputBindingFunctionalityCommandWrapper(WorksheetCommands.UpdateWarningsDisplayFilterCommand);

            // Turns on every filter this class knows about in one command, replacing the current
            // filter rather than adding to it.
            redefWarningsFunctionalityWrapper.Execute(WarningsTypesToShow.All, _spiritMainWindow);
        }

        public void DeactivateAllWarningTypes()
        {
            var redefWarningsFunctionalityWrapper =
               new InputBindingFunctionalityCommandWrapper(WorksheetCommands.UpdateWarningsDisplayFilterCommand);
            redefWarningsFunctionalityWrapper.Execute(WarningsTypesToShow.None, _spiritMainWindow);
        }

        public void ToggleRedefinitionWarningType(WarningsTypesToShow warningType)
        {
            // Flips one flag: clear it when set, else set it, keeping the other flags as they are.
            // HasFlag with None is always true, so None takes the clearing branch and changes
            // nothing.
            if (_spiritMainWindow.DisplayWarningsFilter.HasFlag(warningType))
            {
                var unselectRedefWarningFilter =
                    new InputBindingFunctionalityCommandWrapper(WorksheetCommands.UpdateWarningsDisplayFilterCommand);
                unselectRedefWarningFilter.Execute(_spiritMainWindow.DisplayWarningsFilter & ~warningType, _spiritMainWindow);
            }
            else
            {
                var unselectRedefWarningFilter =
                    new InputBindingFunctionalityCommandWrapper(WorksheetCommands.UpdateWarningsDisplayFilterCommand);
                unselectRedefWarningFilter.Execute(_spiritMainWindow.DisplayWarningsFilter | warningType, _spiritMainWindow);

            }
        }

        public bool IsWarningTypeActive(WarningsTypesToShow warningType)
        {
            return _spiritMainWindow.DisplayWarningsFilter.HasFlag(warningType);
        }

        public void ToggleRedefinitionWarnings()
        {
            var redefWarningsFunctionalityWrapper =
                new InputBindingFunctionalityCommandWrapper(WorksheetCommands.ToggleRedefinitionWarningsCommand);
            redefWarningsFunctionalityWrapper.Execute(null, _spiritMainWindow);
        }

        public bool areRedefinitionWarningsToggledOn()
        {
            return _spiritMainWindow.IsShowWarningsEnabled;
        }

		public int SetSExprValue(string alias, string sExpression)
		{
			return (int)Worksheet.InputOutputRegionManager.SetSExprValue(alias, sExpression);
		}

        public string InputGetSExprValue(string alias)
        {
            return Worksheet.InputOutputRegionManager.InputGetSExprValue(alias);
        }

        public int SetStringValue(string alias, string stringValue)
        {
            return (int)Worksheet.InputOutputRegionManager.SetStringValue(alias, stringValue);
        }

		public int SetValue(string alias, double value, string units)
		{
			return (int)Worksheet.InputOutputRegionManager.SetValue(alias, value, units);
		}

		public int SetValue(string alias, string units, int rows, int columns, params double[] value)
		{
			// A length that does not equal rows*columns returns InputInvalid without touching the
			// worksheet, so a caller gets a status code rather than an exception.
			if (value.Length != rows * columns)
			{
				return (int)IOManagerErrorCode.InputInvalid;
			}
			else
			{
				// Values arrive row-major: for rows=2, columns=3 the flat array {a,b,c,d,e,f}
				// becomes {{a,b,c},{d,e,f}}, with element [i][j] taken from index i*columns+j.
				double[][] matrix = new double[rows][];
				for (int i = 0; i < rows; ++i)
				{
					matrix[i] = new double[columns];
					for (int j = 0; j < columns; ++j)
					{
						matrix[i][j] = value[i * columns + j];
					}
				}

				return (int)Worksheet.InputOutputRegionManager.SetValue(alias, matrix, units);
			}
		}

        public AutomationSpiritInputResult InputGetRealValue(string alias)
        {
            var realValue = Worksheet.InputOutputRegionManager.InputOutputGetRealValue(alias, true);
            // A missing alias gives null, not an empty result.
            return realValue != null ? new AutomationSpiritInputResult(realValue.ScalarState) : null;
        }

        public AutomationSpiritOutputResult OutputGetRealValue(string alias)
        {
            var realValue = Worksheet.InputOutputRegionManager.InputOutputGetRealValue(alias, false);
            return realValue != null ? new AutomationSpiritOutputResult(realValue.ScalarState) : null;
        }

        public AutomationSpiritOutputResultAs OutputGetRealValueAs(string alias, string units)
        {
            var realValue = Worksheet.InputOutputRegionManager.InputOutputGetRealValueAs(alias, false, units);
            return realValue != null ? new AutomationSpiritOutputResultAs(realValue.ScalarState) : null;
        }

        public AutomationSpiritInputMatrixResult InputGetMatrixValue(string alias)
        {
            var matrix = Worksheet.InputOutputRegionManager.InputOutputGetMatrixValue(alias, true);
            return matrix == null ? null : new AutomationSpiritInputMatrixResult(matrix.MatrixState);
        }

        public AutomationSpiritOutputMatrixResult OutputGetMatrixValue(string alias)
        {
            var matrix = Worksheet.InputOutputRegionManager.InputOutputGetMatrixValue(alias, false);
            return matrix == null ? null: new AutomationSpiritOutputMatrixResult(matrix.MatrixState);
        }

        public string InputGetStringValue(string alias)
        {
            return DoGetStringValue(alias, true);
        }
        public string OutputGetStringValue(string alias)
        {
            return DoGetStringValue(alias, false);
        }
        private string DoGetStringValue(string alias, bool isInput)
        {
            var stringItem = Worksheet.InputOutputRegionManager.InputOutputGetStringValue(alias, isInput);
            // Null when the alias matches nothing or the item has no string state.
            return stringItem?.StringState?.Value;
        }

        public AutomationGetValueResult InputGetValue(string alias)
        {
            var commonValue = Worksheet.InputOutputRegionManager.InputOutputGetCalculatedValue(alias, true);
            return commonValue != null ? new AutomationGetValueResult(commonValue) : null;
        }

        public AutomationGetValueResult OutputGetValue(string alias)
        {
            var commonValue = Worksheet.InputOutputRegionManager.InputOutputGetCalculatedValue(alias, false);
            return commonValue != null ? new AutomationGetValueResult(commonValue) : null;
        }
        
        /// <summary>
        /// Converts the result of an output getter to the specified units.
        /// </summary>
        /// <param name="alias">
        /// The alias of the output to retrieve
        /// </param>
        /// <param name="units">
        /// The result is converted to these units. They must be dimensionally consistent with the units of the Mathcad calculation result.
        /// </param>
        /// <returns>
        /// An AutomationSpiritOutputMatrixResultAs which provides status, value, and units of the calculation converted to requested units.
        /// </returns>
        public AutomationSpiritOutputMatrixResultAs OutputGetMatrixValueAs(string alias, string units)
        {
            var matrix = Worksheet.InputOutputRegionManager.InputOutputGetMatrixValueAs(alias, false, units);
            return matrix == null ? null : new AutomationSpiritOutputMatrixResultAs(matrix.MatrixState);
        }

        public ValuesSetterApi CreateScaledValueSettersCollection()
        {
            return new ValuesSetterApi(Worksheet.InputOutputRegionManager.CreateScaledValueSettersCollection());
        }

        public InputsOutputsStatesApi CollectInputsOutputsWithStates(GetInputValueTypes inputValueTypes, GetOutputValueTypes outputValueTypes)
        {
            Func<INotifyProgress, bool> trackingFunction = notifier =>
            {
                notifier.StartProgressTracking();
                // Pumps the UI message loop while tracking is in progress so progress updates and
                // the collection itself can run on the UI thread; a blocking wait here would never
                // see tracking finish.
                while (notifier.IsTrackingInProgress)
                {
                    WpfUtils.DoEvents();//Allow the UI to update
                }
                return true;
            };
            return new InputsOutputsStatesApi(new AutomationSpiritInputsOutputsStates(ActiveDocument.InputOutputRegionManager.CollectScalarInputsOutputsStates(inputValueTypes, outputValueTypes, trackingFunction)));
        }

        public void SetCollectInputOutputStatesTimeout(int timeoutSec)
        {
            // Callers pass seconds but the option stores milliseconds, so 30 becomes 30000.
            // Negative values are stored unchanged so they keep their meaning instead of being
            // multiplied.
            AppServiceRegistry.GetService<IApplicationBehaviorOptions>().CollectInputOutputStatesTimeout =
                timeoutSec < 0 ? timeoutSec : timeoutSec * 1000;
        }

        public int CollectInputOutputStatesTimeout
        {
            get
            {
                var timeout = AppServiceRegistry.GetService<IApplicationBehaviorOptions>().CollectInputOutputStatesTimeout;
                // Mirrors the setter: milliseconds are divided back to whole seconds (30500 reads
                // as 30), and negative values pass through unchanged.
                return timeout < 0 ? timeout : timeout / 1000;
            }
        }

        public void SetInputOutputValueCalculationTimeout(int timeoutSec)
        {
            ActiveDocument.InputOutputRegionManager.DefaultCalculationTimeout = timeoutSec;
        }

        public int InputOutputValueCalculationTimeout
        {
            get { return ActiveDocument.InputOutputRegionManager.DefaultCalculationTimeout; }
        }


        public void OpenWorksheetWithOptions(string fileName, bool fileLocationHistoryDisabled, bool generateInputsOutputsStatesOnSave, bool requestToUpdateInputsEnabled, bool compareAliasesCaseInSensitively)
        {
            // The current document is marked clean first so opening another file cannot stop on a
            // save prompt.
            _spiritMainWindow.ActiveDocument.IsDirty = false;

			var filePathWithDefaultPath = ApiHelper.GetFileNameAndPath(fileName, TestFolderAsDefault);
            // The options constructor takes "history enabled", so the disabled flag is negated
            // here.
            var options = new DocumentReadonlyOptions(generateInputsOutputsStatesOnSave, !fileLocationHistoryDisabled,
                requestToUpdateInputsEnabled, compareAliasesCaseInSensitively);

            // A null or empty name creates a new document with the same read-only options instead
            // of opening a file.
            if (fileName.IsNullOrEmpty())
            {
                AppCommands.NewEngineeringDocument.Execute(options, _spiritMainWindow);
                return;
            }

            var parameters = new OpenEngineeringDocumentParameter
            {
                FilePath = filePathWithDefaultPath,
                ReadonlyOptions = options
            };

            AppCommands.OpenEngineeringDocument.Execute(parameters, _spiritMainWindow);

        }

        private void InsertPlotWithCommand(string plotType, object param)
        {
            // An unknown type creates nothing, and the caller then gets whatever region was active
            // before.
            switch (plotType)
            {
                case "x-y":
                    CreateXYPlotControl(param);
                    break;

                case "polar":
                    CreatePolarPlotControl(param);
                    break;

                case Contour:
                    CreateContourPlotControl(param);
                    break;

                case Plot3D:
                    Create3DPlotControl(param);
                    break;
            }
        }

        /// <summary>
        /// Creates a 2D XY-Plot, Polar or Contour or 3D Plot
        /// without expressions and returns the API
        /// for such a plot control. 
        /// </summary>
        /// <param name="plotType">Controls what type of plot is created. "x-y" for XYPlot, "polar" for Polar plot, "contour" for ContourPlot and "3D-plot" for Plot 3D</param>
        /// <returns>A plot; the API depends on the type. For 
        /// XY plot and polar, the API will be
        /// PlotControlApi, for Contour plot, the API will be
        /// empty PlotControlApi with no expressions, For
        /// 3D plot, the API will be EmptyPlotControl3DApi</returns>
        public object InsertPlot(string plotType)
        {
            InsertPlotWithCommand(plotType, null);
            return GetActiveRegionApi();
        }

        public PlotControlApi InsertPlot(string plotType, string xSExpression, string ySExpression)
        {
            var param = new Valbeza.Controls.Plots.XyEquation(xSExpression, ySExpression);
            InsertPlotWithCommand(plotType, param);
            // The region is evaluated only when the active region is a PlotControlApi; for any
            // other type null is returned and nothing is evaluated.
            var activeRegion = GetActiveRegionApi() as PlotControlApi;
            if (activeRegion != null)
            {
                activeRegion.EvaluateRegion();
            }
            return activeRegion;
        }

        public ContourPlotControlApi InsertPlot(string plotType, string xSExpression, string ySExpression, string zSExpression)
        {
            // This overload builds contour plots only; any other type throws before anything is
            // inserted.
            if (plotType == Contour)
            {
                var param = new Valbeza.Controls.Plots.XyzEquation(xSExpression, ySExpression, zSExpression);
                InsertPlotWithCommand(plotType, param);
            }
            else
            {
                ThrowInvalidPlotTypeException(Contour);
            }

            var activeRegion = GetActiveRegionApi() as ContourPlotControlApi;
            if (activeRegion != null)
            {
                activeRegion.EvaluateRegion();
            }
            return activeRegion;
        }

        private static void ThrowInvalidPlotTypeException(string expectedType)
        {
            throw new ArgumentException(string.Format("should be \"{0}\"", expectedType), "plotType");
        }

        public PlotControl3DApi InsertPlot(string plotType, string zExpression)
        {
            // This overload builds 3D plots only; x and y are left null so the plot is driven by z
            // alone.
            if (plotType == Plot3D)
            {
                var param = new Valbeza.Controls.Plots.XyzEquation(null, null, zExpression);
                InsertPlotWithCommand(plotType, param);
            }
            else
            {
                ThrowInvalidPlotTypeException(Plot3D);
            }

            return GetActiveRegionApi() as PlotControl3DApi;
        }
        /// <summary>
        /// Inserts a Solve Block (i.e. a given or find or minerr keyword)
        /// </summary>
        /// <returns>A SolveBlockApi to interact with the created Solve Block</returns>
        public SolveBlockApi InsertSolveBlock()
        {
            CreateSolveBlockControl();
            return GetActiveRegionApi() as SolveBlockApi;
        }

        /// <summary>
        /// Inserts an Excel Component by executing the associated command
        /// </summary>
        /// <returns>An ExcelControlApi to interact with the inserted Excel Component</returns>
        public ExcelComponentApi InsertExcelComponent()
        {
            CreateExcelComponentControl();
            return GetActiveRegionApi() as ExcelComponentApi;
        }

        /// <summary>
        /// Inserts an Ole Object Control
        /// </summary>
        /// <returns>An OleObjectControlApi to interact with the inserted Ole Object</returns>
        public OleObjectControlApi InsertOleObjectControl(string progId)
        {
            return CreateOleObjectControl(progId);
        }

        /// <summary>
        /// Inserts an Ole Object Control File
        /// </summary>
        /// <returns>An OleObjectControlApi to interact with the inserted Ole Object</returns>
        public OleObjectControlApi InsertOleObjectControlFromFile(string filePath, bool link)
        {
            return CreateOleObjectControlFromFile(filePath, link);
        }

        /// <summary>
        /// Inserts an Chart Component by executing the associated command
        /// </summary>
        /// <returns>An ChartComponentControlApi to interact with the inserted Chart Component</returns>
        public ChartComponentApi InsertChartComponent()
        {
            return CreateChartComponentControl();
        }

        /// <summary>
        /// Evaluates the current document.
        /// </summary>
		public void EvaluateRegion()
		{
			Evaluate();
		}


        /// <summary>
        /// Moves focus to the previous region of the context.
        /// </summary>
        public void MovePreviousRegion()
        {
			MoveToPreviousRegion();
        }

        /// <summary>
        /// Moves focus to the next region of the context.
        /// </summary>
        public void MoveNextRegion()
        {
            MoveToNextRegion();            
        }

        /// <summary>
        /// This API emulate an ALT+TAB to switch to the worksheet named in parameter in the sheet selection view
        /// </summary>
        /// <param name="tab"></param>
        public void SetActiveWorksheet(WorksheetTabApi tab)
        {
            // Changes the active document directly rather than going through the tab UI.
            _spiritMainWindow.ActiveDocument = SpiritMainWindow.GetDocumentForTab(tab._dockWindow);
        }

        /// <summary>
        /// Removes the active region
        /// </summary>
        public void RemoveRegion()
        {
            RemoveActiveRegion();
        }

        public override void SaveWorksheet(string fileName)
        {
            // No name means a save to the document's current location, with inputs and outputs
            // included.
            if (fileName.IsNullOrEmpty())
            {
                AppCommands.SaveEngineeringDocumentWithInputsOutputs.Execute(null, _spiritMainWindow);
                return;
            }

            var pathName = GetFullName(fileName);
            AppCommands.SaveEngineeringDocumentAs.Execute(pathName, _spiritMainWindow);
        }

        private string GetFullName(string fileName)
        {
            string fullFileName;
            // Only .mctx names, compared without case, take the template path rules; other names
            // and null go through the test-folder lookup.
            if (fileName != null && Path.GetExtension(fileName).Equals(".mctx", StringComparison.OrdinalIgnoreCase))
            {
                if (!Path.IsPathRooted(fileName))
                {
                    // A relative template name keeps just its file name and is placed in the user
                    // templates folder, which is created when missing.
                    if (!Directory.Exists(UserTemplatesDefaultLocation)) Directory.CreateDirectory(UserTemplatesDefaultLocation);
                    fullFileName = Path.Combine(UserTemplatesDefaultLocation, Path.GetFileName(fileName));
                }
                else
                {
                    var directory = Path.GetDirectoryName(fileName);
                    // A rooted template path gets its folder created only when that folder is one
                    // of the known template locations; other folders are left as they are.
                    if (directory != null && _spiritMainWindow.TemplatesFolderLocations.Values.Contains(directory)
                        && !Directory.Exists(directory))
                        Directory.CreateDirectory(directory);
                    fullFileName = fileName;
                }
            }
            else
            {
                fullFileName = ApiHelper.GetFileNameAndPath(fileName, TestFolderAsDefault);
            }
            return fullFileName;
        }

        public void SaveWorksheet()
        {
            SaveWorksheet(null);
        }

        public override void SaveWorksheetAs(string fileName)
        {
			var filePathWithDefaultPath = ApiHelper.GetFileNameAndPath(fileName, TestFolderAsDefault);
            AppCommands.SaveEngineeringDocumentAs.Execute(filePathWithDefaultPath, _spiritMainWindow);
        }

        public ParagraphApi CreateParagraphRegion()
        {
            return CreateParagraphRegion(null);            
        }

        public ParagraphApi CreateParagraphRegion(string text)
        {
            return CreateTextBlockControl(text);
        }

        public void SetUnitSystem(UnitSystems unitSystem)
        {
            ActiveDocument.DefaultUnitSystem = unitSystem;
        }

        public void SetSimplifyUnitSystem(bool simplify)
        {
            ActiveDocument.SimplifyUnitSystem = simplify;
        }


        /// <summary>
        /// It generates a spec table based on the specification defined in the SzString parameter and insert it into the worksheet using the current limbo position as insertion point.
        /// </summary>
        /// <param name="strSz"> a String that respect the following format "szRows x szColumns" szRows and szColumns are two positive integers</param>
        public void InsertSpecTable(string strSz)
        {
            // The text must convert to a table size such as "3 x 2"; the cast throws when the
            // converter returns something other than a TableCoordinate.
            TableCoordinate? tableCoordinate = (TableCoordinate)new TableCoordinateConverter().ConvertFrom(strSz);
            InternalCreateSpecTable(tableCoordinate);
        }

        /// <summary>
        /// It generates a spec table with default size (one row, one column) (@see InsertSpecTable(string strSz)) and insert it into the worksheet using the current limbo position as insertion point.
        /// </summary>
        public void InsertSpecTable()
        {
            InternalCreateSpecTable(null);
        }

        public void SetReplace(string parameter)
        {
            _spiritMainWindow.FindProperties.ReplaceText = parameter;
        }

        public void Replace()
        {
            AppCommands.ReplaceAndFindNext.Execute(false, _spiritMainWindow);
        }

        public void ReplaceAndFindNext()
        {
            AppCommands.ReplaceAndFindNext.Execute(true, _spiritMainWindow);
        }

        public void SetFindBar(string text, params FindOptions[] options)
        {
            // Options are combined with bitwise OR; with no options the find runs with none set.
            FindOptions optionsValue = 0;
            foreach (var option in options)
            {
                optionsValue |= option;
            }

            _spiritMainWindow.FindProperties.FindText = text;
            _spiritMainWindow.FindProperties.Options = optionsValue;
        }

        public void FindNext()
        {
            AppCommands.FindNext.Execute(null, _spiritMainWindow);
        }

        public void FindPrev()
        {
            AppCommands.FindPrevious.Execute(null, _spiritMainWindow);
        }

        public ExtendedFontApi GetFontByLabel(IdLabels label)
        {
            return new ExtendedFontApi(Worksheet.LabeledIdFormat[label]);
        }

        public void SetCalculationsEnabled(bool enable)
        {
            WorksheetCommands.ToggleCalculationsEnabled.Execute(enable, Worksheet);
        }


        /// <summary>
        /// Hides or shows the input/output designation in the tab header, in the title bar and in the tab list.
        /// </summary>
        /// <param name="shouldShow">
        /// If true, the input/output designation is shown. If false, the input/output designation is hidden.
        /// </param>
        public void SetShowInputOutputDesignation(bool shouldShow)
        {
            Worksheet.ShowInputOutputDesignation = shouldShow;
        }

        public bool ShowInputOutputDesignation => Worksheet.ShowInputOutputDesignation;


        /// <summary>
        /// If the focus is inside an input or output region of the current worksheet, this method will toggle the region type.
        /// </summary>
        public void ToggleInput()
        {
            if (Worksheet.CanToggleInputRegion())
            {
                IORegionCommands.ToggleInputRegion.Execute(null, Worksheet);
            }
        }

        /// <summary>
        /// If the focus is inside an input or output region of the current worksheet, this method will toggle the region type.
        /// </summary>
        public void ToggleOutput()
        {
            if (Worksheet.CanToggleOutputRegion())
            {
                IORegionCommands.ToggleOutputRegion.Execute(null, Worksheet);
            }
        }

        /// <summary>
        /// Can toggle input.
        /// </summary>
        /// <returns> true if can toggle input.</returns>
        public bool CanToggleInput()
        {
            return Worksheet.CanToggleInputRegion();
        }

        /// <summary>
        /// Can toggle output.
        /// </summary>
        /// <returns> true if can toggle output.</returns>
        public bool CanToggleOutput()
        {
            return Worksheet.CanToggleOutputRegion();
        }

        public void SetPageLayoutSize(PageSize newPageLayoutSize)
        {
            PageLayout.SetPageSize(newPageLayoutSize);
        }

        public void SetAutoLabelIds(bool autoLabelIds)
        {
            MathcadSettings.Instance.AutoLabelIds = autoLabelIds;
        }

        public ImageControlApi CreateImage()
        {
            return CreateImageControl();
        }
        public RegionApi InsertPageNumber(string template)
        {
            return CreatePageNumberControl(template);
        }

        public RegionApi InsertSavedDate(string format)
        {
            return CreateSavedDateControl(format);
        }
        public RegionApi InsertFileName()
        {
            return CreateFileNameControl();
        }

        public RegionApi InsertFilePath()
        {
            return CreateFilePathControl();
        }

        public IncludeWorksheetControlApi CreateIncludeRegion(string filePath)
        {
            return CreateIncludeControl(filePath);
        }

        public void SetPlotBackground(BackgroundTypeE bgType)
        {
            RegionCommands.ExecuteCommandWithAssertion(RegionCommands.ChangePlotBackgroundCommand,
                bgType, Worksheet);
        }

        public void ResetLicenseSettings()
        {
            LicenseManager.Instance.ResetLicenseSettings();
        }

        public void SetLicenseFile(string filename)
        {
            LicenseManager.Instance.SetLicenseFile(filename);
        }

        public void SetEnterpriseLicenseServer(string host, uint port)
        {
            LicenseManager.Instance.SetEnterpriseLicenseServer(host, port);
        }

        public void SetNoLicense()
        {
            LicenseManager.Instance.SetNoLicense();
        }

        public void BorrowLicenseDays(uint days)
        {
            // The return time is noon on the target day, e.g. 3 days from today gives today+3 at
            // 12:00.
            LicenseManager.Instance.BorrowLicense((DateTime.Today.AddDays(days)).AddHours(12));
        }

        public void BorrowLicenseUntil(string returnDateStr)
        {
            // Parsing uses the invariant culture with the exact day-month-year format; text in
            // another format throws from ParseExact, while null or empty text yields null and
            // reaches the ArgumentException below.
            DateTime? borrowReturnDate = StringToLicenseDateTime(returnDateStr, LicenseDateFormat);
            if (borrowReturnDate != null)
            {
                // Same noon offset as BorrowLicenseDays, so a date given as text and a day count
                // give the same return time.
                LicenseManager.Instance.BorrowLicense(borrowReturnDate.Value.AddHours(12));
            }
            else
            {
                throw new ArgumentException(string.Format("Return Date is not provided or has an incorrect format ! Format is : {0}",
                    LicenseDateFormat), "returnDateStr");
            }
        }

        public void ReturnLicense()
        {
            LicenseManager.Instance.ReturnLicense();
        }

        public void SetLicenseRefreshInterval(int secondsInterval)
        {
            LicenseManager.Instance.LicenseRefreshInterval = secondsInterval;
        }
        
        /// <summary>
        /// Closes the only open tab, with saving being disabled.
        /// </summary>
        public void CloseWithoutSave()
        {
            // Marked clean so that closing the main window does not stop on a save prompt.
            ActiveDocument.IsDirty = false;
            _spiritMainWindow.Close();
        }

        public void ResetTabsState()
        {
            _spiritMainWindow.ResetUntitledIndex();
            // Closes as many documents as the tab count gives, each one without saving, after the
            // untitled counter is reset so new documents are numbered from the start again.
            Worksheets.Count.Times(CloseWorksheetWithoutSave);
            // Tabs are turned off only after the documents are closed, which keeps the
            // single-document rule of SetUseDocumentTabs.
            _spiritMainWindow.UseDocumentTabs = false;
            RefreshInputElement();
        }

        public void SetShowCallouts(bool showCallouts)
        {
            PlotControl.SetShowCallouts(ActiveDocument, showCallouts);
        }

        /// <summary>
        /// Clears all annotations on the current worksheet.
        /// </summary>
        public void ClearAnnotations()
        {
            // Clear All Responses
            RegionCommands.ExecuteCommandWithAssertion(WorksheetCommands.RemoveAnnotations, null, WorksheetFocusedElement);
        }

        /// <summary>
        /// Allows you to set the zoom value for the application.
        /// </summary>
        /// <param name="zoom">the percentage you want the app zoomed to, e.g. passing in 105 would zoom the app to 105%</param>
        public void SetZoom(double zoom)
        {
            // The percentage is turned back into a factor before it reaches the zoom control.
            _spiritMainWindow.ZoomControl.ZoomValue = zoom / ZoomMultiplier;

            //Need to do this to ensure zoom value changes even when it is in edit mode
            BindingExpression be = _spiritMainWindow.ZoomControl.GetBindingExpression(Spirit.Zoom.ZoomValueProperty);
            be.UpdateSource();
        }

        /// <summary>
        /// Utilizes the "command" button to increase or decrease the zoom within the application.
        /// </summary>
        public void ZoomIncreaseByButton()
        {
            // After the command runs the binding is pushed to its source for the same reason as in
            // SetZoom.
            Spirit.Zoom.ApplyZoomCommand.Execute(Spirit.Zoom.ZoomType.ZoomIn, _spiritMainWindow.ZoomControl);
            //Need to do this to ensure zoom value changes even when it is in edit mode
            BindingExpression be = _spiritMainWindow.ZoomControl.GetBindingExpression(Spirit.Zoom.ZoomValueProperty);
            be.UpdateSource();
        }

        public void ZoomDecreaseByButton()
        {
            Spirit.Zoom.ApplyZoomCommand.Execute(Spirit.Zoom.ZoomType.ZoomOut, _spiritMainWindow.ZoomControl);
            //Need to do this to ensure zoom value changes even when it is in edit mode
            BindingExpression be = _spiritMainWindow.ZoomControl.GetBindingExpression(Spirit.Zoom.ZoomValueProperty);
            be.UpdateSource();
        }

        /// <summary>
        /// equivalent of ctrl + mousewheel, will perform a zoom step in or out depending on the number of ticks and direction
        /// </summary>
        /// <param name="ticks">the number of 'clicks' the scroll will produce if its a positive number scroll up if its a negative number scroll down</param>
        public void CtrlMouseWheel(int ticks)
        {
            // The ticks go straight to the document; the binding push afterwards keeps the zoom
            // control and the document in step.
            ActiveDocument.HandleCtrlMouseWheel(ticks);

            //Need to do this to ensure zoom value changes even when it is in edit mode
            BindingExpression be = _spiritMainWindow.ZoomControl.GetBindingExpression(Spirit.Zoom.ZoomValueProperty);
            be.UpdateSource();
        }

        /// <summary>
        /// Sets the default location where user templates will be stored. Once set new template documents belonging to the user will be saved to this location by default.
        /// </summary>
        /// <param name="filePath">path that user templates will be saved to. Must be in a valid format. Can be a relative path</param>
        public void SetUserTemplatesDefaultLocation(string filePath)
        {
            // After the location changes, the dependent template locations are refreshed.
            _spiritMainWindow.SetMyTemplatesLocation(filePath);
            _spiritMainWindow.UpdateTemplateLocationsIfNeeded();
        }

        /// <summary>
        /// Sets the default location where shared templates will be stored. Once set new template documents shared to other users will be saved to this location by default.
        /// </summary>
        /// <param name="filePath">path that shared templates will be saved to. Must be in a valid format. Can be a relative path</param>
        public void SetSharedTemplatesDefaultLocation(string filePath)
        {
            _spiritMainWindow.SetSharedTemplatesLocation(filePath);
            _spiritMainWindow.UpdateTemplateLocationsIfNeeded();
        }

        /// <summary>
        /// Sets the state of the user templates alternate location checkbox. If checked UserTemplatesDefaultLocation won't reset back to it's default location, otherwise the default location will be reverted to.
        /// </summary>
        /// <param name="isChecked">is checked true or false</param>
        public void SetUserTemplatesAlternateLocationCheckbox(bool isChecked)
        {
            // Setting the state it already has does nothing, so the stored location is not reset.
            if (UserTemplatesAlternateLocationCheckbox == isChecked)
            {
                return;
            }
            if (!isChecked)
            {
                // Clearing the checkbox restores the default location before the flag is written,
                // so the location and the setting agree once it is saved.
                SetUserTemplatesDefaultLocation(_spiritMainWindow.DefaultMyTemplatesLocation);
            }
            // Saved right away so the choice persists.
            Settings.Default.EnableCustomMyTemplatesLocation = isChecked;
            Settings.Default.Save();
        }

        /// <summary>
        /// Sets the state of the shared templates alternate location checkbox. If checked UserSharedTemplatesDefaultLocation won't reset back to it's default location, otherwise the default location will be reverted to.
        /// </summary>
        /// <param name="isChecked">is checked true or false</param>
        public void SetSharedTemplatesAlternateLocationCheckbox(bool isChecked)
        {
            // Same rule as the user templates checkbox: no change returns at once, clearing
            // restores the default, then the flag is saved.
            if (SharedTemplatesAlternateLocationCheckbox == isChecked)
            {
                return;
            }
            if (!isChecked)
            {
                SetSharedTemplatesDefaultLocation(_spiritMainWindow.DefaultSharedTemplatesLocation);
            }
            Settings.Default.EnableCustomSharedTemplatesLocation = isChecked;
            Settings.Default.Save();
        }

        /// <summary>
        /// Sets the location/path to the default template file that PrimeCalc will use to create new documents from when a new document is requested.
        /// </summary>
        /// <param name="filePath">the path to the template to use. Must be in a valid format. Can be a relative path</param>
        public void SetPathToDefaultTemplateForNewDocument(string filePath)
        {
            _spiritMainWindow.SetPathToDefaultTemplateForNewDocument(filePath);
        }

        /// <summary>
        /// Sets the state of the path to default template alternate location checkbox. If checked PathToDefaultTemplateForNewDocument won't reset back to it's default location, otherwise the default location will be reverted to.
        /// </summary>
        /// <param name="isChecked">is checked true or false</param>
        public void SetPathToDefaultTemplateForNewDocumentCheckbox(bool isChecked)
        {
            // Same rule for the default-template path: no change returns at once, clearing
            // restores the default path first.
            if (PathToDefaultTemplateForNewDocumentCheckbox == isChecked)
            {
                return;
            }
            if (!isChecked)
            {
                SetPathToDefaultTemplateForNewDocument(_spiritMainWindow.DefaultPathToDefaultTemplateForNewDocument);
            }
            Settings.Default.EnableCustomPathToDefaultTemplate = isChecked;
            Settings.Default.Save();
        }

        public bool IsClearImageEnabled
        {
            get { return SnappableItemBaseHelper.IsClearImageEnabled; }
            set { SnappableItemBaseHelper.IsClearImageEnabled = value; }
        }

        public bool IsRtfCopyEnabled
        {
            get { return RtfDocConstructor.IsRtfCopyEnabled; }
            set { RtfDocConstructor.IsRtfCopyEnabled = value; }
        }

        public int MemoryStreamChunkSize
        {
            get { return ChunkedMemoryStream.ChunkSize; }
            set { ChunkedMemoryStream.ChunkSize = value; }
        }

        private void InternalCreateSpecTable(TableCoordinate? size)
        {
            CreateSpecTableControl(size);
        }

        public Object GetActiveRegionApi()
        {
            return GetActiveDescendantApi();
        }

        /// <summary>
        /// Goes down through nested whiteboards until one has no active item, then returns that
        /// whiteboard itself, or the first element that is not a whiteboard.
        /// </summary>
        private static object GetActiveItem(object element)
        {
            if (element is IWhiteboardControl)
            {
                IWhiteboardControl whiteboardControl = element as IWhiteboardControl;
                if (whiteboardControl.ActiveItem == null)
                {
                    return whiteboardControl;
                }

                return GetActiveItem(whiteboardControl.ActiveItem);
            }

            return element;
        }

        /// <summary>
        /// Enables/disables worksheet caching.
        /// </summary>
        /// <param name="cacheWorksheet">
        /// If true, the worksheet cache will be used after the next save. If false, the worksheet cache will not be used.
        /// </param>
        public void SetCacheWorksheet(bool cacheWorksheet)
        {
            ActiveDocument.CacheWorksheet = cacheWorksheet;
        }

        public bool CacheWorksheet => ActiveDocument.CacheWorksheet;

        [UsedImplicitly]
        public bool ShowAxisExpressions => (bool) CurrentWorksheetElement.GetValue(PlotCommonProperties.ShowAxisExpressionsProperty);

        [UsedImplicitly]
        public void ToggleShowAxisExpressions()
        {
            // The current value is passed as the parameter; the command uses it to decide the new
            // state.
            RegionCommands.ShowAxisExpressionsCommand.Execute(ShowAxisExpressions, Worksheet);
        }

        public override string TabIconName
        {
            get
            {
                var activeWorksheet = ActiveWorksheet;
                var iconImageSource = activeWorksheet.IconImageSource;
                var tabIconName = base.TabIconName;
                // The expected path is the base icon name made absolute, or null when there is
                // none; the comparison ignores case because it compares file paths.
                var expectedIconImageSource = string.IsNullOrEmpty(tabIconName)
                                                  ? null
                                                  : Path.GetFullPath(tabIconName);
                DebugTools.DevAssert(string.Equals(iconImageSource, expectedIconImageSource, StringComparison.InvariantCultureIgnoreCase));
                // A missing icon is reported as an empty string, never null.
                return !string.IsNullOrEmpty(iconImageSource) ? iconImageSource : string.Empty;
            }
        }

        public override string TabName
        {
            get
            {
                // The tab header must equal the base class's idea of the tab name; a mismatch only
                // raises a development assertion.
                DebugTools.DevAssert(ActiveWorksheet.Header.Equals(base.TabName));
                return ActiveWorksheet.Header;
            }
        }

        public bool HasDirtyIndicator
        {
            get { return ActiveWorksheet.HasDirtyIndicator; }
        }

        public string CWDSetting
        {
            get { return Settings.Default.CWD; }
        }

        [UsedImplicitly]
        public void ToggleShowTickmarks()
        {
            // Passes the current tick state so the command can switch it to the other state.
            PlotControl.ToggleTicks.Execute(ShowTickmarks, Worksheet);
        }
        [UsedImplicitly]
        public void ToggleShowTickmarkValues()
        {
            PlotControl.ToggleNumbered.Execute(ShowTickmarkValues, Worksheet);
        }
        [UsedImplicitly]
        public bool ShowTickmarks
        {
            get { return (bool)CurrentWorksheetElement.GetValue(PlotCommonProperties.ShowTicksProperty); }
        }
        [UsedImplicitly]
        public bool ShowTickmarkValues
        {
            get { return (bool)CurrentWorksheetElement.GetValue(PlotCommonProperties.ShowNumbersProperty); }
        }

        public IQualityAgentReportData SendQualityAgentReport()
        {
            IQualityAgentReportData reportData;
            // The send happens inside the assertion call, so it runs in every build; a failed send
            // only raises an assertion, and whatever report data came back is still returned.
            DebugTools.DevAssert(_spiritMainWindow.QualityAgentManagerInstance.SendReport(out reportData), "Failed to send report.");
            return reportData;
        }

        public void SetOptOutQualityAgentOption(bool optOutQualityAgentOption = true)
        {
            Settings.Default.OptOutQualityAgent = optOutQualityAgentOption;
        }

        public bool OptOutQualityAgentOption
        {
            get { return Settings.Default.OptOutQualityAgent; }
        }

        public bool QualityAgentReportSupposedToBeSentRegularly
        {
            get { return _spiritMainWindow.OptOutQualityAgentHandler.IsReportSendingEnabled; }
        }

        [UsedImplicitly]
        public bool IsFunctionalityEnabled(EnumFunctionalityKey functionality)
        {
            return FunctionalityService.Instance.IsFunctionalityEnabled(functionality);
        }

        public IList<NodeMessageAdornerApi> GetVisibleNodeMessagesAndValidatePositions(RegionApi region)
        {
            var actualAdorners = ActiveDocument.GetVisibleNodeMessageAdornersForElement(region.AdornedElement);
            var expectedAdorners = region.GetVisibleNodeMessageAdorners();
            
            // The two adorner lists must have the same count and the same members; order is not
            // checked here, only by the stacking loop below.
            DebugTools.DevAssert(expectedAdorners.Count == actualAdorners.Count &&
                expectedAdorners.Except(actualAdorners).IsNullOrEmpty());
            
            // Starts at 1 because each adorner is compared with the one above it; with zero or one
            // adorner the loop never runs. Each message must begin exactly where the previous one
            // ends, e.g. a message at Y=10 with height 20 means the next must sit at Y=30.
            for (int i = 1; i < expectedAdorners.Count; i++)
            {
                var prevMsgBottom = (expectedAdorners[i - 1].RelativeLocation.Y +
                    expectedAdorners[i - 1].Size.Height);
                
                DebugTools.DevAssert(expectedAdorners[i].RelativeLocation.Y.IsEqualTo(prevMsgBottom));
            }
            
            return expectedAdorners.ConvertAll(item => new NodeMessageAdornerApi(item));
        }

        public AnnotationMarginLineApi GetAnnotationArrowAdorner(RegionApi region)
        {
            return AnnotationMarginLineApi.Create(ActiveDocument.GetAnnotationMarginLineOfElement(region.AdornedElement));
        }



    }

}
