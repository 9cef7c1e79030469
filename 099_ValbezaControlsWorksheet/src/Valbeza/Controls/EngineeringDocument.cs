/*
 * Hosts one worksheet as a WPF content control and ties together the worksheet's view, view model
 * and model. The constructor wires calculation options, the input/output manager and dirty
 * tracking before anything is loaded. Saves write to a temporary file and then copy it over the
 * target. Loads read the package parts in order, with dirty marking suspended, and report region
 * errors in a FileLoadResult. Path, name, title and saved date each come in a real and a
 * customized form; for display, the customized value wins when it is not empty. Copying and
 * printing both build pictures off screen, between the OnPrepareSnapshotStart and
 * OnPrepareSnapshotEnd events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using System.Xml;
using System.Xml.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Include;
using Valbeza.Controls.IO;
using Valbeza.Controls.Worksheet;
using Valbeza.Controls.Worksheet.Printing;
using Valbeza.Core;
using Valbeza.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Undo;
using Valbeza.Wpf;
using Valbeza.Wpf.Printing;
using Valbeza.Xml;
using FindOptions = Valbeza.Controls.Core.FindOptions;
using PackageSerializable = Valbeza.Controls.Core.Serialization.PackageSerializable;
using WorksheetRegionFactory = Valbeza.Controls.Worksheet.RegionFactory;

namespace Valbeza.Controls
{
    /// <summary>
    /// The engineering document: the content of a document tab. It holds the worksheet control
    /// (pages, header and footer, regions), keeps the document's identity (file, names, dirty
    /// state), saves and opens it as a package (worksheet, header and footer parts, core
    /// metadata, application properties, calculation and presentation settings, results),
    /// forwards calculation to the worksheet model (bound to the engine through its calculation
    /// binder), copies regions to the clipboard and prints the pages.
    /// </summary>
    public class EngineeringDocument : ContentControl, IEngineeringDocument
    {
        /// <summary>
        /// The view model and model are read from this control once, in the constructor, and are
        /// never replaced.
        /// </summary>
        private readonly WorksheetControl _worksheet;
        private readonly IWorksheetViewModel _viewModel;
        private readonly IWorksheetModel _model;
        /// <summary>
        /// This settings object is what the presentation settings serializer reads and writes;
        /// Capture refreshes it from the view model before each package write.
        /// </summary>
        private readonly WorksheetSettings _worksheetData;
        private readonly MathFormat _mathFormat;
        /// <summary>
        /// A single helper serves both saves and loads; InitializeForWrite or Reset prepares it at
        /// the start of each one.
        /// </summary>
        private readonly SerializationHelper _serializationHelper = new SerializationHelper();
        private string _filePath;
        /// <summary>
        /// The customized values take the place of the real ones only for display;
        /// ResetDocumentCustomization clears all of them.
        /// </summary>
        private string _customizedFilePath;
        private string _documentName;
        private string _customizedDocumentName;
        private string _customizedWindowTitle;
        private string _documentTabIcon;
        private string _cwd;
        /// <summary>
        /// Changed only through IsDirty, whose setter ignores every assignment while _suppressDirty
        /// is true, which is the case for the whole of LoadPackage.
        /// </summary>
        private bool _isDirty;
        private bool _isPrinting;
        /// <summary>
        /// Stays true until a package save that is not a detached copy, or until a successful open;
        /// NewFromDocument sets it back to true.
        /// </summary>
        private bool _isNew = true;
        /// <summary>
        /// Holds the time of the last package save or, after an open, the file's last write time.
        /// </summary>
        private DateTime? _lastSavedDate;
        private DateTime? _customizedSavedDate;
        private bool _suppressDirty;

        /// <summary>
        /// A null readonlyOptions falls back to DocumentReadonlyOptions.Default, so ReadonlyOptions
        /// is never null after construction.
        /// </summary>
        public EngineeringDocument(DocumentReadonlyOptions readonlyOptions)
        {
            ReadonlyOptions = readonlyOptions ?? DocumentReadonlyOptions.Default;
            _worksheet = new WorksheetControl();
            _viewModel = _worksheet.ViewModel;
            _model = _worksheet.Model;
            // The WorksheetSettings constructor already calls Capture on the view model, so
            // _viewModel and _model must be assigned before this line.
            _worksheetData = new WorksheetSettings(_viewModel, _model);
            _mathFormat = new MathFormat(this);
            // The document element itself takes no keyboard focus; the worksheet inside it does.
            Content = _worksheet;
            Focusable = false;

            // Runs before the IOManager is created, so the model already holds calculation options
            // and variables when the manager is attached.
            InitializeCalculationOptionsAndSystemVariables();
            // The manager receives FireWaitForCalculationIdle as its waiting callback. Whether
            // alias comparison ignores case comes from the read-only options.
            _model.InputOutputRegionManager = new IOManager(this, FireWaitForCalculationIdle)
            {
                GetAndSetOperationsCompareAliasesCaseInsensitively = ReadonlyOptions.CaseInsensitiveAliasComparisonEnabled
            };
            // Both managers are also stored as attached properties on this element, where code
            // holding the element can read them.
            DocumentAttachedProperties.SetInputOutputRegionManager(this, _model.InputOutputRegionManager);
            DocumentAttachedProperties.SetBookmarksManager(this, _model.BookmarksManager);

            // Every view model change marks the document dirty, except during a load, when the
            // IsDirty setter ignores the assignment.
            _viewModel.Changed += (sender, args) => IsDirty = true;
            // The view model copies through CopyWhiteboardItems, which returns false when there is
            // nothing to copy.
            _viewModel.SetCopyWhiteboardItemsDelegate(CopyWhiteboardItems);
            // Whether included worksheets are cached is set on the document; its regions inherit it.
            CommandBindings.Add(new CommandBinding(WorksheetCommands.ToggleCacheWorksheet, (s, e) => CacheWorksheet = !CacheWorksheet));
        }

        #region Events

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public event Action<IEngineeringDocument> IsDirtyChanged = delegate { };

        public event Action<IEngineeringDocument> FilePathChanged = delegate { };

        public event Action<string> CwdUpdated = delegate { };

        /// <summary>
        /// Raised around the preparation of page or region pictures (printing, copying), which
        /// can take a while.
        /// </summary>
        public event Action<EngineeringDocument> OnPrepareSnapshotStart = delegate { };

        public event Action<EngineeringDocument> OnPrepareSnapshotEnd = delegate { };

        /// <summary>
        /// Raised once when the document is disposed, so that its owner lets go of it.
        /// </summary>
        public event Action<EngineeringDocument> OnDispose = delegate { };

        /// <summary>
        /// CallerMemberName fills in the calling property's name. Setters that also change derived
        /// values raise those separately, using nameof.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region The worksheet

        /// <summary>
        /// The worksheet control the document shows.
        /// </summary>
        public WorksheetControl Worksheet => _worksheet;

        public WorksheetControl WorksheetControl => _worksheet;

        IWorksheetProperties IEngineeringDocument.Worksheet => _worksheet;

        /// <summary>
        /// The items of the section being edited (content, header or footer).
        /// </summary>
        public IEnumerable<UIElement> ActiveSectionRegions => _worksheet.ActiveSectionItems.OfType<UIElement>();

        public void ActivateWorksheet()
        {
            CommandBuffer.SwitchBuffer(this);
            _worksheet.Activate();
        }

        /// <summary>
        /// Closes the editing table of each combo box input control left open in this document,
        /// keeping its edits; the host calls it when another document becomes active.
        /// </summary>
        public void CloseOpenedComboBoxEditingMode()
        {
            // ToList fixes the set of combo boxes before any command runs, so closing an editor
            // does not change the sequence while it is being enumerated.
            foreach (var comboBox in _worksheet.GetDescendantsOfType<Valbeza.Controls.InputControls.ComboBoxControl>(true)
                         .Where(comboBox => comboBox.IsEditModeActive).ToList())
            {
                // The visual table is the command target, so the command is routed from the table
                // of that combo box.
                Valbeza.Controls.InputControls.EditableComboBoxCommands.CloseEditingMode.Execute(
                    null, comboBox.EditableComboBoxVisualTable as IInputElement);
            }
        }

        /// <summary>
        /// A header counts as focused when either the default header or the first-page header is
        /// active.
        /// </summary>
        public bool IsHeaderFocused => _viewModel.IsHeaderActive || _viewModel.IsFirstPageHeaderActive;

        public bool IsFooterFocused => _viewModel.IsFooterActive || _viewModel.IsFirstPageFooterActive;

        public bool IsMainActive => _viewModel.IsContentActive;

        public Point InsertionPoint => _viewModel.InsertionPoint;

        public void ActivateHeader() => _viewModel.ActivateHeader();

        public void ActivateFooter() => _viewModel.ActivateFooter();

        public void ActivateMain() => _viewModel.ActivateContent();

        public TextFormat GetContentTextFormat() => _viewModel.ContentTextFormat;

        public TextFormat GetHeaderTextFormat() => _viewModel.HeaderTextFormat;

        public TextFormat GetFooterTextFormat() => _viewModel.FooterTextFormat;

        public int PageCount => _viewModel.PageCount;

        /// <summary>
        /// The selection is enumerated again on every read.
        /// </summary>
        public int SelectedRegionCount => _viewModel.SelectedItems.Count();

        public bool Find(string text, LogicalDirection direction, bool startFromCaret, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            // The argument order differs here: FindOnce takes startFromCaret before direction.
            return _viewModel.FindOnce(text, startFromCaret, direction, options, subscriptPositions);
        }

        public double Zoom
        {
            // The value lives in an attached property on this element, which is the single store
            // the getter reads.
            get => DocumentAttachedProperties.GetZoom(this);
            set
            {
                DocumentAttachedProperties.SetZoom(this, value);
                // Zoom is applied as a LayoutTransform, which scales layout as well as rendering,
                // so scroll extents follow it; for example, 1.5 scales both axes by 1.5.
                LayoutTransform = new ScaleTransform(Zoom, Zoom);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Ctrl with the mouse wheel: asks the main window to zoom by <paramref name="ticks"/>
        /// steps (negative zooms out); its zoom control, bound to <see cref="Zoom"/>, sets it.
        /// </summary>
        public void HandleCtrlMouseWheel(int ticks)
        {
            // The step count is passed as the command parameter, and this element is the target,
            // so the routed command travels up from the document.
            EngineeringDocCommands.ZoomIn.Execute(ticks, this);
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);
            // Modifiers must equal Control exactly, so Ctrl+Shift with the wheel does not zoom.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // WPF's one-line delta is 120. One notch (+120) gives 1 step and -240 gives -2.
                // Integer division turns a partial delta such as 60 into 0 steps, and the event is
                // still marked handled.
                HandleCtrlMouseWheel(e.Delta / Mouse.MouseWheelDeltaForOneLine);
                // Marking the preview event handled stops the wheel from also scrolling the
                // worksheet.
                e.Handled = true;
            }
        }

        public IIORegionManager InputOutputRegionManager => _model.InputOutputRegionManager;

        public IIOItemCollection Inputs => InputOutputRegionManager.Inputs;

        public IIOItemCollection Outputs => InputOutputRegionManager.Outputs;

        public IRegionFactory RegionFactory => WorksheetRegionFactory.Instance;

        public IDictionary<IdLabels, ExtendedFont> LabeledIdFormat
        {
            get => _viewModel.LabeledIdFormat;
            set => _viewModel.LabeledIdFormat = value;
        }

        // The worksheet's formats reach its regions as the inherited attached formats.
        public NumberFormat MathDisplayNumberFormat
        {
            get => _viewModel.DisplayNumberFormat;
            // The assignment expression yields the value just stored, so the view model and the
            // attached property on the worksheet get the same value; the getter reads only the
            // view model.
            set => _worksheet.SetValue(AttachedProperties.DisplayNumberFormatProperty, _viewModel.DisplayNumberFormat = value);
        }

        public MatrixFormat MathResultMatrixFormat
        {
            get => _viewModel.ResultMatrixFormat;
            set => _worksheet.SetValue(AttachedProperties.ResultMatrixFormatProperty, _viewModel.ResultMatrixFormat = value);
        }

        public MathFormat MathFormat => _mathFormat;

        public IWorksheetPersistentData WorksheetData => _worksheetData;

        /// <summary>
        /// The page model of the presentation settings: page size, orientation, margins, grid and
        /// the page and display options, read from and written to <see cref="WorksheetData"/>.
        /// </summary>
        public XElementSerializable GetMcdxPageModel(XName name)
        {
            // Each entry binds a named property of the settings object to an XML attribute. The
            // margin goes through the string property Margin rather than the nullable Thickness,
            // so it is written as text.
            var data = _worksheetData;
            return new XElementSerializable(name,
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.LayoutSize), "page-size"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.PageOrientation), "orientation"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.GridSize), "grid-size"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.MarginType), "margin-type"),
                new PropertySerializableToXmlAttribute(data, nameof(WorksheetSettings.Margin), "margin"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.DisplayGrid), "show-grid"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.DisplayHFGrid), "show-hf-grid"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.DisplayFrame), "show-frame"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.DisplayHeaderFrame), "show-header-frame"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.DisplayFooterFrame), "show-footer-frame"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.UseMajorGridLines), "major-grid-lines"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.UseHFMajorGridLines), "hf-major-grid-lines"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.StartingPageNumber), "starting-page-number"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.TotalPagesOffset), "total-pages-offset"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.IsFirstPageHeaderFooterDifferent), "different-first-page"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.IsSolveBlockLabelVisible), "show-solve-block-labels"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.OleObjectAutoResize), "ole-auto-resize"),
                new PropertySerializableToXmlAttribute(data, nameof(IWorksheetPersistentData.ShowIOTags), "show-io-tags"));
        }

        #endregion

        #region Document state

        public DocumentReadonlyOptions ReadonlyOptions { get; }

        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                // Unchanged values return early, so PropertyChanged and IsDirtyChanged fire only
                // on a real change. Any value is also ignored during a load, false included.
                if (_suppressDirty || _isDirty == value)
                {
                    return;
                }
                _isDirty = value;
                OnPropertyChanged();
                IsDirtyChanged(this);
            }
        }

        public bool IsNew => _isNew;

        public bool IsDocumentATemplate { get; set; }

        public bool IsDocumentFromVALBEZAPlaces { get; set; }

        /// <summary>
        /// True only when the path has a root whose directory does not exist, for example
        /// 'Z:\docs\a.x' with no drive Z. A relative path has an empty root and gives false.
        /// </summary>
        public bool IsNetworkDriveDisconnected =>
            !string.IsNullOrEmpty(FilePath) && !string.IsNullOrEmpty(System.IO.Path.GetPathRoot(FilePath))
            && !Directory.Exists(System.IO.Path.GetPathRoot(FilePath));

        /// <summary>
        /// A plain save may reuse FilePath only after an open or a save; a template or a document
        /// without a path needs a new name.
        /// </summary>
        public bool CanBeSavedWithOriginalName => !IsNew && !IsDocumentATemplate && !string.IsNullOrEmpty(FilePath);

        public string FilePath
        {
            get => _filePath;
            set
            {
                // Assigning the same path does nothing, so FilePathChanged fires only on an actual
                // change.
                if (_filePath == value)
                {
                    return;
                }
                _filePath = value;
                DocumentAttachedProperties.SetFilePath(this, value);
                // The view model is given the display path, which may be the customized one rather
                // than the real file path.
                _viewModel.DisplayFilePath = DisplayFilePath;
                OnPropertyChanged();
                OnPropertyChanged(nameof(FileName));
                OnPropertyChanged(nameof(DisplayFilePath));
                OnPropertyChanged(nameof(DisplayFileName));
                OnPropertyChanged(nameof(DisplayWindowTitle));
                FilePathChanged(this);
            }
        }

        public string CustomizedFilePath
        {
            get => _customizedFilePath;
            set
            {
                // There is no equality check here, so every assignment raises the notifications
                // below.
                _customizedFilePath = value;
                _viewModel.DisplayFilePath = DisplayFilePath;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayFilePath));
                OnPropertyChanged(nameof(CustomizedFileName));
                OnPropertyChanged(nameof(DisplayFileName));
            }
        }

        /// <summary>
        /// For example, a customized 'C:\a' with a file path 'C:\b' displays 'C:\a'; an empty
        /// customized value falls through to FilePath.
        /// </summary>
        public string DisplayFilePath => GetFirstNonEmptyString(CustomizedFilePath, FilePath);

        public string FileName => string.IsNullOrEmpty(FilePath) ? null : System.IO.Path.GetFileName(FilePath);

        public string CustomizedFileName => string.IsNullOrEmpty(CustomizedFilePath) ? null : System.IO.Path.GetFileName(CustomizedFilePath);

        public string DisplayFileName => GetFirstNonEmptyString(CustomizedFileName, FileName);

        public string DocumentName
        {
            get => _documentName;
            set
            {
                _documentName = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayDocumentName));
                OnPropertyChanged(nameof(DisplayWindowTitle));
            }
        }

        public string CustomizedDocumentName
        {
            get => _customizedDocumentName;
            set
            {
                _customizedDocumentName = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayDocumentName));
                OnPropertyChanged(nameof(DisplayWindowTitle));
            }
        }

        public string DisplayDocumentName => GetFirstNonEmptyString(CustomizedDocumentName, DocumentName);

        public string CustomizedWindowTitle
        {
            get => _customizedWindowTitle;
            set
            {
                _customizedWindowTitle = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayWindowTitle));
            }
        }

        /// <summary>
        /// The customized title comes first, then the display path, then the display name; when all
        /// three are null or empty the result is null.
        /// </summary>
        public string DisplayWindowTitle => GetFirstNonEmptyString(CustomizedWindowTitle, DisplayFilePath, DisplayDocumentName);

        public string DocumentTabIcon
        {
            get => _documentTabIcon;
            set
            {
                _documentTabIcon = value;
                OnPropertyChanged();
            }
        }

        public string CustomizedClosePrompt { get; set; }

        public DateTime? LastSavedDate => _lastSavedDate;

        public DateTime? CustomizedSavedDate
        {
            get => _customizedSavedDate;
            set
            {
                _customizedSavedDate = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplaySavedDate));
            }
        }

        /// <summary>
        /// A customized date, once set, hides the real saved date until it is reset to null.
        /// </summary>
        public DateTime? DisplaySavedDate => CustomizedSavedDate ?? LastSavedDate;

        /// <summary>
        /// Each customized setter runs, so its notifications fire; CustomizedClosePrompt is an auto
        /// property and raises none.
        /// </summary>
        public void ResetDocumentCustomization()
        {
            CustomizedFilePath = null;
            CustomizedDocumentName = null;
            CustomizedWindowTitle = null;
            CustomizedSavedDate = null;
            CustomizedClosePrompt = null;
        }

        /// <summary>
        /// The first of the strings that is neither null nor empty; null when there is none.
        /// </summary>
        public static string GetFirstNonEmptyString(params string[] values)
        {
            // Looks through the arguments in order; with no arguments, or none non-empty, the
            // result is null.
            return values.FirstOrDefault(value => !string.IsNullOrEmpty(value));
        }

        public string CWD
        {
            get => _cwd;
            set
            {
                // CwdUpdated fires only when the directory actually changes.
                if (_cwd == value)
                {
                    return;
                }
                _cwd = value;
                CwdUpdated(value);
            }
        }

        public bool CacheWorksheet
        {
            // Stored as an attached property on this element. The ToggleCacheWorksheet binding set
            // up in the constructor flips it through this property.
            get => DocumentAttachedProperties.GetCacheWorksheet(this);
            set => DocumentAttachedProperties.SetCacheWorksheet(this, value);
        }

        public bool NeedsDictionaryRefresh { get; set; }

        public string HelpServerPath
        {
            get => _worksheet.HelpServerPath;
            set => _worksheet.HelpServerPath = value;
        }

        public bool ShowEngineChangesBanner { get; set; }

        public long MaxUpdateLayoutTimeMsec { get; set; } = 2000;

        public bool IsPrinting => _isPrinting;

        #endregion

        #region Calculation

        public CalculationVariables DocCalculationVariables => _model.DocCalculationVariables;

        public CalculationOptions DocCalculationOptions => _model.DocCalculationOptions;

        /// <summary>
        /// Gives the document default calculation options and built-in variables (a file read
        /// later sets their values); the model hands them to the engine and enables calculation.
        /// The document's calculation settings are inherited by its regions.
        /// </summary>
        public void InitializeCalculationOptionsAndSystemVariables()
        {
            // Without a premium licence the engine runs restricted: premium functions give "premium%_only".
            _model.DocCalculationOptions = new CalculationOptions { RestrictedMode = IncludeWorksheetControl.IsInFreemiumMode() };
            // New objects replace any earlier ones, so calling this again drops the values a file
            // had set.
            _model.DocCalculationVariables = new CalculationVariables();
            DocumentAttachedProperties.SetDocCalculationOptions(this, _model.DocCalculationOptions);
            DocumentAttachedProperties.SetDocCalculationVariables(this, _model.DocCalculationVariables);
        }

        public UnitSystems DefaultUnitSystem
        {
            get => _model.DefaultUnitSystem;
            set
            {
                _model.DefaultUnitSystem = value;
                // Setting the default unit system always marks the document dirty; the custom base
                // system and the unit lists below do not.
                IsDirty = true;
            }
        }

        public UnitSystems CustomBaseUnitSystem
        {
            get => _model.CustomBaseUnitSystem;
            set => _model.CustomBaseUnitSystem = value;
        }

        public List<UnitDescriptor> CustomBaseUnitDescriptors
        {
            get => _model.CustomBaseUnitDescriptors;
            set => _model.CustomBaseUnitDescriptors = value;
        }

        public List<UnitDescriptor> CustomDerivedUnitDescriptors
        {
            get => _model.CustomDerivedUnitDescriptors;
            set => _model.CustomDerivedUnitDescriptors = value;
        }

        public bool SimplifyUnitSystem
        {
            get => _model.SimplifyUnitSystem;
            set
            {
                _model.SimplifyUnitSystem = value;
                IsDirty = true;
            }
        }

        public bool IsCalculationsEnabled
        {
            get => _model.IsCalculationsEnabled;
            set => _model.IsCalculationsEnabled = value;
        }

        public bool IsAutoCalcOn
        {
            get => _model.IsAutoCalcOn;
            set
            {
                // Setting the same value does nothing, so IsDirty stays as it was.
                // SetAutoCalculationEnabledWithoutTriggeringIsDirty skips both the check and the
                // dirty mark.
                if (_model.IsAutoCalcOn == value)
                {
                    return;
                }
                _model.IsAutoCalcOn = value;
                IsDirty = true;
            }
        }

        public void SetAutoCalculationEnabledWithoutTriggeringIsDirty(bool value)
        {
            _model.IsAutoCalcOn = value;
        }

        public void Recalculate() => _model.FireRecalculateAll();

        public void FireWaitForCalculationIdle() => _model.FireWaitForCalculationIdle();

        public void FireWaitForCalculationIdle(int seconds, DispatcherPriority priority) => _model.FireWaitForCalculationIdle(seconds, priority);

        public string GetEngineVersion() => _model.EngineVersion;

        #endregion

        #region Save and open

        /// <summary>
        /// These providers and the metadata model are settable, so the package, file and metadata
        /// handling can be replaced. PackageOpsProvider starts as the shared
        /// PackageOperationsProvider instance.
        /// </summary>
        public IPackageOperationsProvider PackageOpsProvider { get; set; } = PackageOperationsProvider.Instance;

        public IFileOperationsProvider FileOpsProvider { get; set; } = new FileOperationsProvider();

        public IMetadataModel MetadataModel { get; set; } = new MetadataModel();

        public ISerializationHelper DocumentSerializationHelper => _serializationHelper;

        /// <summary>
        /// Saving and opening run on the caller's thread, so there is never one to wait for.
        /// </summary>
        public void WaitForSave(int seconds)
        {
        }

        public void WaitForLoad(int seconds)
        {
        }

        /// <summary>
        /// Returns null on every path. SaveFileAndUpdateCWDState stops before writing anything when
        /// the result is not null.
        /// </summary>
        public Exception PreSave(IDocumentSaveOptions saveOptions)
        {
            if (saveOptions != null && saveOptions.WaitForCalculationForSaveAsApi)
            {
                // Waits for calculation only when the save options ask for it.
                FireWaitForCalculationIdle();
            }
            // An active region is committed first, so what is saved is what the user sees.
            var active = _viewModel.ActiveItem;
            if (active != null)
            {
                _model.CommitItemIfNeeded(active);
            }
            return null;
        }

        /// <summary>
        /// Writes the document to a temporary file and copies it over <paramref name="fileName"/>,
        /// so that a failed save leaves the old file whole. The extension chooses the format: RTF
        /// (the worksheet's regions) and XPS (its pages) are exports, which leave the document's
        /// file, name and dirty state as they were; PDF has no writer in the program; anything
        /// else is the worksheet package.
        /// </summary>
        public Exception SaveFileAndUpdateCWDState(string fileName, IDocumentSaveOptions options, out bool wasRenamed)
        {
            // Stays false when the save fails, for exports and for detached copies.
            wasRenamed = false;
            var exception = PreSave(options);
            if (exception != null)
            {
                return exception;
            }
            // Lower-cased, so 'A.PDF' and 'a.pdf' pick the same branch. A name without an
            // extension gives an empty string and is written as a package.
            var extension = System.IO.Path.GetExtension(fileName)?.ToLowerInvariant();
            if (extension == FileManager.Extension.Pdf)
            {
                // The exception is returned, not thrown, as every failure of this method is.
                return new NotSupportedException("No PDF writer is part of the program; print the pages to a PDF printer.");
            }
            var isExport = extension == FileManager.Extension.Rtf || extension == FileManager.Extension.Xps;
            // GetTempFileName creates the file on disk; the finally below deletes it, whatever the
            // outcome.
            var tempPath = System.IO.Path.GetTempFileName();
            try
            {
                if (extension == FileManager.Extension.Rtf)
                {
                    new SaveAsRtfWorksheetItemsVisitor(tempPath, new RtfItemWrapperHelper(this, _worksheet, true))
                        .VisitAll(_viewModel.WorksheetContent.WhiteboardItems);
                }
                else if (extension == FileManager.Extension.Xps)
                {
                    WriteXps(tempPath);
                }
                else
                {
                    WritePackage(tempPath);
                }
                // The target is overwritten only after the whole write has succeeded; an exception
                // before this point leaves fileName as it was.
                File.Copy(tempPath, fileName, true);
            }
            catch (Exception e)
            {
                // The document's path, name, dirty state and CWD below are then left unchanged.
                return e;
            }
            finally
            {
                // Runs after every attempt, successful or not, as it does after a load.
                ResultDataSerializer.ClearResults();
                try
                {
                    // An IOException while deleting the temporary file is ignored.
                    File.Delete(tempPath);
                }
                catch (IOException)
                {
                }
            }

            // A detached copy or an export leaves the document as it was: its file, name and dirty state.
            if (!isExport && (options == null || !options.IsDetachedCopy))
            {
                _lastSavedDate = DateTime.Now;
                _isNew = false;
                IsDocumentATemplate = false;
                // Compared before FilePath is overwritten, so saving to the same path reports
                // false.
                wasRenamed = FilePath != fileName;
                FilePath = fileName;
                DocumentName = System.IO.Path.GetFileName(fileName);
                IsDirty = false;
                OnPropertyChanged(nameof(DisplaySavedDate));
            }
            // CWD follows every successful write, including exports and detached copies.
            // GetFullPath turns a relative name into an absolute directory.
            CWD = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fileName));
            return null;
        }

        /// <summary>
        /// All the pages, each with its header and footer, as an XPS document.
        /// </summary>
        private void WriteXps(string path)
        {
            // The range runs from 0 to PageCount - 1, so every page is written; with no pages,
            // last is -1 and the document is empty.
            using (var package = PackageOpsProvider.GetPackageForWrite(path))
            using (var xps = new XpsDocument(package))
            {
                XpsDocument.CreateXpsDocumentWriter(xps).Write(CreateFixedDocument(0, PageCount - 1));
            }
        }

        private void WritePackage(string path)
        {
            // Capture runs first, so the presentation settings written below match the view model
            // at the moment of saving.
            _worksheetData.Capture();
            using (var package = PackageOpsProvider.GetPackageForWrite(path))
            {
                // The core metadata part is added here but filled only after the sections have
                // been written.
                var metadataPart = PackageOpsProvider.AddCoreMetadataPartToPackage(package);
                // Prepares the shared helper for writing, labelled with the application's full
                // name.
                _serializationHelper.InitializeForWrite(WpfUtils.ApplicationFullName);

                // The body is written even when it has no items, since writeIfEmpty is true.
                WriteSection(package, _viewModel.WorksheetContent, () => PackageOpsProvider.AddMainPartToPackage(package),
                    () => new worksheetRegionType(), new worksheetRegionCollectionSerializer(), true);
                // A first-page header (footer) goes with the other one into one container part.
                if (_viewModel.FirstPageHeader.WhiteboardItems.Count == 0)
                {
                    // With no first-page header items, the header gets a plain part, which is
                    // skipped when the header is empty too.
                    WriteSection(package, _viewModel.Header, () => PackageOpsProvider.AddHeaderPartToPackage(package),
                        () => new headerFooterRegionType(), new headerRegionCollectionSerializer(), false);
                }
                else
                {
                    var headers = new headersContainerRegionCollectionSerializer();
                    // With first-page header items, both headers go into one container part,
                    // written even when the default header is empty. The callback places both
                    // region sets in the serializer's container.
                    WriteSection(package, _viewModel.Header, () => PackageOpsProvider.AddHeadersContainerPartToPackage(package),
                        () => new headerFooterRegionType(), headers, true, _viewModel.FirstPageHeader, (header, firstPage) =>
                        {
                            headers.ContainerWrapper.Container.header = header;
                            headers.ContainerWrapper.Container.firstPageHeader = firstPage;
                        });
                }
                // The footer follows the same rule as the header: a plain part, or a container
                // part when the first-page footer has items.
                if (_viewModel.FirstPageFooter.WhiteboardItems.Count == 0)
                {
                    WriteSection(package, _viewModel.Footer, () => PackageOpsProvider.AddFooterPartToPackage(package),
                        () => new headerFooterRegionType(), new footerRegionCollectionSerializer(), false);
                }
                else
                {
                    var footers = new footersContainerRegionCollectionSerializer();
                    WriteSection(package, _viewModel.Footer, () => PackageOpsProvider.AddFootersContainerPartToPackage(package),
                        () => new headerFooterRegionType(), footers, true, _viewModel.FirstPageFooter, (footer, firstPage) =>
                        {
                            footers.ContainerWrapper.Container.footer = footer;
                            footers.ContainerWrapper.Container.firstPageFooter = firstPage;
                        });
                }

                // FileMode.Create replaces any content the part's stream already had.
                using (var stream = metadataPart.GetStream(FileMode.Create))
                using (var writer = new StreamWriter(stream))
                {
                    new SpiritMetadataSerializer().Serialize(MetadataModel, writer);
                }
                // The settings, integration data and results parts are written after all the
                // sections, in this order.
                PackageSerializable.GetApplicationPropertiesSerializer(PackageOpsProvider, _serializationHelper).Write(package);
                PackageSerializable.GetCalculationSettingsSerializable(this).Write(package);
                PackageSerializable.GetPresentationSettingsSerializable(this).Write(package);
                new IntegrationDataSerializer(this, _worksheet).Write(package);
                new ResultDataSerializer(PackageOpsProvider).Write(package, true);
            }
        }

        /// <summary>
        /// Writes the regions of one section (and of the first page's, into a container part)
        /// into its part; an empty header or footer gets no part.
        /// </summary>
        private void WriteSection(Package package, IWhiteboardControl section, Func<PackagePart> addPart,
            Func<IRegionType> createRegion, IRegionCollectionSerializer collectionSerializer, bool writeIfEmpty,
            IWhiteboardControl firstPageSection = null, Action<headerFooterRegions, headerFooterRegions> fillContainer = null)
        {
            // A null section writes nothing; an empty section writes nothing only when
            // writeIfEmpty is false.
            if (section == null || (!writeIfEmpty && section.WhiteboardItems.Count == 0))
            {
                return;
            }
            // The part is created only after these checks, so a skipped section leaves no empty
            // part in the package.
            var part = addPart();
            var strategy = new SectionSerializationStrategy(section, createRegion, firstPageSection, fillContainer);
            // The strategy supplies the regions and their locations; the collection serializer
            // decides the XML shape of the part.
            new McdxSerializer(part, strategy, _serializationHelper, collectionSerializer).Serialize(part);
        }

        public FileLoadResult OpenFileAndUpdateCWDState(string fileName)
        {
            // LoadPackage reports failures in the result instead of throwing.
            var result = LoadPackage(fileName);
            // Only a load with no package-level exception takes on the file. Region errors alone
            // still count as an open.
            if (result.LoadException == null)
            {
                _isNew = false;
                FilePath = fileName;
                DocumentName = System.IO.Path.GetFileName(fileName);
                // The saved date comes from the file system, not from the package.
                _lastSavedDate = File.GetLastWriteTime(fileName);
                CWD = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fileName));
                IsDirty = false;
            }
            return result;
        }

        /// <summary>
        /// A new, untitled document with the content of the file (a template).
        /// </summary>
        public FileLoadResult NewFromDocument(string fileName)
        {
            var result = LoadPackage(fileName);
            if (result.LoadException == null)
            {
                // The content is kept, but the document stays new and without a path, so
                // CanBeSavedWithOriginalName is false and a save needs a name.
                _isNew = true;
                FilePath = null;
                IsDirty = false;
            }
            return result;
        }

        private FileLoadResult LoadPackage(string fileName)
        {
            var result = new FileLoadResult();
            var errors = new List<Exception>();
            // Dirty marking is off for the whole load; otherwise the Changed events raised while
            // regions are added would mark a freshly opened document dirty.
            _suppressDirty = true;
            try
            {
                // Full sharing lets other processes keep the file open while the package is read,
                // and the package is opened read-only.
                using (var stream = PackageOperationsProvider.OpenFileStreamForReadWithFullShare(fileName))
                using (var package = Package.Open(stream, FileMode.Open, FileAccess.Read))
                {
                    // Clears state the helper kept from an earlier save or load.
                    _serializationHelper.Reset();
                    // Application properties, metadata and calculation settings come first, so a
                    // custom unit system reaches the model before the presentation settings and
                    // the regions are read.
                    PackageSerializable.GetApplicationPropertiesSerializer(PackageOpsProvider, _serializationHelper).Read(package);
                    var metadataPart = PackageOpsProvider.GetCoreMetadataPartFromPackage(package);
                    if (metadataPart != null)
                    {
                        using (var reader = new StreamReader(metadataPart.GetStream(FileMode.Open, FileAccess.Read)))
                        {
                            new SpiritMetadataSerializer().Deserialize(reader, MetadataModel);
                        }
                    }
                    PackageSerializable.GetCalculationSettingsSerializable(this).Read(package);
                    // A custom unit system's base system and units are read after its name: they
                    // reach the engine now.
                    if (DefaultUnitSystem == UnitSystems.Custom)
                    {
                        _model.HandleCustomBaseDerivedUnitsSystemChanged();
                    }
                    PackageSerializable.GetPresentationSettingsSerializable(this).Read(package);
                    // The presentation settings are read into _worksheetData and applied to the
                    // view model before any region is added.
                    _viewModel.ApplyWorksheetData(_worksheetData);
                    // Styles are loaded only when the settings hold some and the model has a
                    // styles manager.
                    if (_worksheetData.TextStyles != null && _model.TextStylesManager != null)
                    {
                        _model.TextStylesManager.LoadWorkSheetStyles(_worksheetData.TextStyles);
                    }

                    // A missing part makes ReadSection return at once. Saves here write a header
                    // either as a single part or as a container, so normally only one of the two
                    // header reads finds a part; the same holds for footers.
                    ReadSection(fileName, PackageOpsProvider.GetMainPartFromPackage(package), _viewModel.WorksheetContent,
                        new worksheetRegionCollectionSerializer(), errors);
                    ReadSection(fileName, PackageOpsProvider.GetSinglePartByContentType(package, PackageOperationsProvider.HeaderType),
                        _viewModel.Header, new headerRegionCollectionSerializer(), errors);
                    ReadSection(fileName, PackageOpsProvider.GetSinglePartByContentType(package, PackageOperationsProvider.FooterType),
                        _viewModel.Footer, new footerRegionCollectionSerializer(), errors);
                    var headers = new headersContainerRegionCollectionSerializer();
                    // The callback is evaluated inside SetRegions, after the container has been
                    // deserialized, and tells the first-page regions apart from the default ones.
                    ReadSection(fileName, PackageOpsProvider.GetSinglePartByContentType(package, PackageOperationsProvider.HeadersContainerType),
                        _viewModel.Header, headers, errors, _viewModel.FirstPageHeader, () => headers.ContainerWrapper.Container?.firstPageHeader?.regions);
                    var footers = new footersContainerRegionCollectionSerializer();
                    ReadSection(fileName, PackageOpsProvider.GetSinglePartByContentType(package, PackageOperationsProvider.FootersContainerType),
                        _viewModel.Footer, footers, errors, _viewModel.FirstPageFooter, () => footers.ContainerWrapper.Container?.firstPageFooter?.regions);
                    // The input/output tags and aliases name the regions read above by their ids;
                    // tagging them as read is no step to undo.
                    using (new CommandScope("Read Input/Output Tags", false))
                    {
                        new IntegrationDataSerializer(this, _worksheet).Read(package);
                    }
                    // Results are read last, after all the regions.
                    new ResultDataSerializer(PackageOpsProvider).Read(package);
                }
                // Reached only when every part was read without a package-level exception.
                _viewModel.IsSavedWorksheet = true;
            }
            catch (Exception e)
            {
                // Any exception, from the file or from a part, ends the load. Regions already
                // added stay in the worksheet, and the document is not taken on.
                result.LoadException = e;
            }
            finally
            {
                ResultDataSerializer.ClearResults();
                // Dirty marking resumes even after a failure.
                _suppressDirty = false;
            }
            // Region errors are returned in every case, including alongside a LoadException.
            result.DeserializationExceptions = errors;
            result.ErrorsOccurredWhenLoadingRegions = errors.Count > 0;
            return result;
        }

        private void ReadSection(string fileName, PackagePart part, IWhiteboardControl section,
            IRegionCollectionSerializer collectionSerializer, List<Exception> errors,
            IWhiteboardControl firstPageSection = null, Func<IEnumerable<IRegionType>> firstPageRegions = null)
        {
            // With no such part in the package, or no such section in the view model, nothing is
            // read.
            if (part == null || section == null)
            {
                return;
            }
            var strategy = new SectionDeserializationStrategy(section, RegionFactory, firstPageSection, firstPageRegions);
            using (var deserializer = new McdxDeserializer(fileName, part, strategy, _serializationHelper, collectionSerializer, true))
            using (var stream = part.GetStream(FileMode.Open, FileAccess.Read))
            {
                deserializer.Deserialize(stream);
                // A region that could not be read stands as a placeholder; its error is reported.
                if (deserializer.DeserializedRegions != null)
                {
                    // The errors are collected instead of thrown, so one bad region does not stop
                    // the rest.
                    errors.AddRange(deserializer.DeserializedRegions.AllDeserializationExceptions());
                }
            }
        }

        /// <summary>
        /// The regions of one section, each with its location in the section. With a first-page
        /// section, the regions of both fill the container (default first, as the converter, 091,
        /// writes them).
        /// </summary>
        private sealed class SectionSerializationStrategy : ISerializationStrategy
        {
            /// <summary>
            /// One strategy is created for each written section, and the fields are set once.
            /// </summary>
            private readonly IWhiteboardControl _section;
            private readonly Func<IRegionType> _createRegion;
            private readonly IWhiteboardControl _firstPageSection;
            private readonly Action<headerFooterRegions, headerFooterRegions> _fillContainer;

            public SectionSerializationStrategy(IWhiteboardControl section, Func<IRegionType> createRegion,
                IWhiteboardControl firstPageSection, Action<headerFooterRegions, headerFooterRegions> fillContainer)
            {
                _section = section;
                _createRegion = createRegion;
                _firstPageSection = firstPageSection;
                _fillContainer = fillContainer;
            }

            public void SerializeRegionsEpilog(XmlDocument xmlDocument)
            {
            }

            /// <summary>
            /// Without a first-page section, the section's regions are returned as they are. With
            /// one, both lists also go to the container through the callback, and the result lists
            /// the default regions first: 3 and 2 regions give 5, with the first-page ones at
            /// indices 3 and 4.
            /// </summary>
            public IList<IRegionType> GetRegions(IS11NProvider s11NProvider)
            {
                var regions = GetRegions(s11NProvider, _section);
                if (_firstPageSection == null)
                {
                    return regions;
                }
                var firstPage = GetRegions(s11NProvider, _firstPageSection);
                // Cast throws for a region that is not a headerFooterRegionType, so this path
                // serves header and footer sections only.
                _fillContainer(new headerFooterRegions { regions = regions.Cast<headerFooterRegionType>().ToArray() },
                    new headerFooterRegions { regions = firstPage.Cast<headerFooterRegionType>().ToArray() });
                return regions.Concat(firstPage).ToList();
            }

            private IList<IRegionType> GetRegions(IS11NProvider s11NProvider, IWhiteboardControl section)
            {
                var regions = new List<IRegionType>();
                foreach (var item in section.WhiteboardItems)
                {
                    // Items that are not UIElements are skipped, since only elements can be
                    // converted.
                    if (!(item is UIElement element))
                    {
                        continue;
                    }
                    regions.Add(ConvertToRegion(s11NProvider, element, section.GetItemLocation(item)));
                }
                // The worksheet's page breaks are regions too, kept apart from its items.
                if (section is IWorksheetContent content)
                {
                    foreach (var pageBreak in content.PageBreaks)
                    {
                        // Page breaks are added after all the items, so in the list they follow
                        // the items.
                        regions.Add(ConvertToRegion(s11NProvider, (UIElement)pageBreak, content.GetItemLocation(pageBreak)));
                    }
                }
                return regions;
            }

            private IRegionType ConvertToRegion(IS11NProvider s11NProvider, UIElement element, Point location)
            {
                // The delegate creates a new region object for each element and stores the section
                // location on it when that region type has one.
                return WorksheetRegionFactory.Instance.ConvertToIRegionType(() =>
                {
                    var region = _createRegion();
                    if (region is IRegionInWhiteboardType inWhiteboard)
                    {
                        inWhiteboard.Location = location;
                    }
                    return region;
                }, s11NProvider, element);
            }
        }

        /// <summary>
        /// Puts the regions read back into their section, at their saved locations. The regions
        /// of a container part are the default ones, then those of the first-page section.
        /// </summary>
        private sealed class SectionDeserializationStrategy : DeserializationStrategy, IDeserializationStrategy
        {
            /// <summary>
            /// Not readonly, because SetRegions switches it to the first-page section partway
            /// through a container read.
            /// </summary>
            private IWhiteboardControl _section;
            private readonly IRegionFactory _regionFactory;
            private readonly IWhiteboardControl _firstPageSection;
            private readonly Func<IEnumerable<IRegionType>> _firstPageRegions;
            /// <summary>
            /// Holds every element added, from both sections, in the order they were added.
            /// </summary>
            private readonly List<UIElement> _regions = new List<UIElement>();

            public SectionDeserializationStrategy(IWhiteboardControl section, IRegionFactory regionFactory,
                IWhiteboardControl firstPageSection, Func<IEnumerable<IRegionType>> firstPageRegions)
            {
                _section = section;
                _regionFactory = regionFactory;
                _firstPageSection = firstPageSection;
                _firstPageRegions = firstPageRegions;
            }

            IList<IRegionPersistentData> IDeserializationStrategy.SetRegions(IEnumerable<IRegionType> regions, IDeS11NProvider deS11NProvider)
            {
                if (_firstPageSection == null)
                {
                    return SetRegions(regions, deS11NProvider);
                }
                // The container's regions come as the default ones followed by the first-page
                // ones, so the last firstPage.Count belong to the first page. For 5 regions with 2
                // first-page ones, the first 3 go to the default section and the last 2 to the
                // first-page section.
                var all = regions.ToList();
                // A container with no first-page regions counts as having zero of them.
                var firstPage = (_firstPageRegions() ?? new IRegionType[0]).ToList();
                var result = SetRegions(all.Take(all.Count - firstPage.Count).ToList(), deS11NProvider);
                // Switched before the second call, so AddRegion puts the remaining regions into
                // the first-page section. ReadSection creates a new strategy for each part.
                _section = _firstPageSection;
                return result.Concat(SetRegions(firstPage, deS11NProvider)).ToList();
            }

            public override IList<UIElement> Regions => _regions;

            public override IRegionFactory RegionFactory => _regionFactory;

            /// <summary>
            /// Whiteboard items go into the current section and page breaks only into worksheet
            /// content; any other element is neither placed nor tracked.
            /// </summary>
            public override void AddRegion(UIElement element, Point location)
            {
                if (element is IWhiteboardItem item)
                {
                    _section.AddItemAtLocation(item, location);
                    _regions.Add(element);
                }
                else if (element is IWorksheetPageBreak pageBreak && _section is IWorksheetContent content)
                {
                    content.AddPageBreakAtLocation(pageBreak, location);
                    _regions.Add(element);
                }
            }

            /// <summary>
            /// Only whiteboard items are removed here; other elements, such as page breaks, are
            /// left in place.
            /// </summary>
            public override void DeleteRegion(UIElement control)
            {
                if (control is IWhiteboardItem item)
                {
                    _section.RemoveItem(item);
                    _regions.Remove(control);
                }
            }
        }

        #endregion

        #region Copy

        /// <summary>
        /// Puts the items on the clipboard: as worksheet items (XAML) for pasting here, and as
        /// RTF and a picture for other programs.
        /// </summary>
        private bool CopyWhiteboardItems(IEnumerable<IWhiteboardItem> items)
        {
            // A null or empty sequence copies nothing and returns false.
            var list = items?.ToList();
            if (list == null || list.Count == 0)
            {
                return false;
            }
            var dataObject = new DataObject();
            // Clones that fail come back null and are left out, so the XAML collection can hold
            // fewer items than the list. The RTF and picture visitors below still receive the
            // whole list.
            var collection = new WhiteboardItemsCollection(list.Select(CloneForClipboard).Where(clone => clone != null));
            WpfClipboard.CopyPrimeXamlToDataObject(dataObject, collection, collection.Count);

            var helper = new RtfItemWrapperHelper(this, _worksheet, false);
            // A single item and several items go through different visitors.
            if (list.Count == 1)
            {
                new SingleWorksheetItemCopyVisitor(dataObject, helper, true).VisitAll(list);
            }
            else
            {
                new MultiWorksheetItemCopyVisitor(dataObject, helper, true).VisitAll(list);
            }
            return true;
        }

        /// <summary>
        /// A copy of the item, written at its place in the worksheet (kept as its previous
        /// location, so that a paste places the copies as the originals stood).
        /// </summary>
        private IWhiteboardItem CloneForClipboard(IWhiteboardItem item)
        {
            // The flag is set for the XAML copy and is cleared in the finally block, even when the
            // copy throws.
            DocumentAttachedProperties.SetIsInCopy(this, true);
            try
            {
                var clone = XmlHelper.CreateXamlCopy(item) as IWhiteboardItem;
                if (clone is DependencyObject dependencyObject)
                {
                    // The location is the item's place in its worksheet section, stored on the
                    // clone as its previous left and top.
                    var location = _viewModel.GetWorksheetSectionItemLocation(item);
                    AttachedProperties.SetPreviousLocationLeft(dependencyObject, location.X);
                    AttachedProperties.SetPreviousLocationTop(dependencyObject, location.Y);
                }
                return clone;
            }
            catch (Exception e)
            {
                // The exception is not rethrown; the item gives null, which CopyWhiteboardItems
                // filters out.
                e.FailAssertionDoNotThrow();
                return null;
            }
            finally
            {
                DocumentAttachedProperties.ClearIsInCopy(this);
            }
        }

        public CopyWidgetBase CreateCopyWidget()
        {
            return new CopyWidget(this);
        }

        public FrameworkElement PrepareRegionCloneForImage(IWhiteboardItem item, RegionImageSettings imageSettings, CopyWidgetBase popup,
            ResourceDictionary resourceDictionary = null, Rect? boundsConstraint = null)
        {
            // The start and end events always fire as a pair around the work, even when cloning
            // fails.
            OnPrepareSnapshotStart(this);
            try
            {
                var clone = XmlHelper.CreateXamlCopy(item) as FrameworkElement;
                if (clone == null)
                {
                    // An item whose copy is not a FrameworkElement gives null; the end event still
                    // fires.
                    return null;
                }
                // The clone is scaled only when the zoom differs from 1; for example, a zoom of 2
                // doubles its layout size.
                if (imageSettings.ApplyZoom && Zoom != 1.0)
                {
                    clone.LayoutTransform = new ScaleTransform(Zoom, Zoom);
                }
                if (resourceDictionary != null)
                {
                    clone.Resources.MergedDictionaries.Add(resourceDictionary);
                }
                var border = popup.ChildBorder;
                // The background behind the clone is transparent or white, as imageSettings
                // chooses.
                border.Background = imageSettings.ApplyTransparency ? Brushes.Transparent : Brushes.White;
                border.Child = clone;
                // Opened before the forced layout, so the clone sits inside the open popup while
                // it is measured and arranged.
                popup.IsOpen = true;
                // Without a constraint the clone is measured with infinite room, so it takes its
                // desired size; only the constraint's size is used, not its position.
                var constraint = boundsConstraint ?? new Rect(new Size(double.PositiveInfinity, double.PositiveInfinity));
                clone.Measure(constraint.Size);
                // The clone is arranged at its desired size, at the origin.
                clone.Arrange(new Rect(clone.DesiredSize));
                clone.UpdateLayout();
                return clone;
            }
            finally
            {
                OnPrepareSnapshotEnd(this);
            }
        }

        /// <summary>
        /// An off-screen popup, placed far to the left of the document, in which region copies
        /// are laid out before they are pictured.
        /// </summary>
        private sealed class CopyWidget : CopyWidgetBase
        {
            private readonly Border _border = new Border();

            public CopyWidget(UIElement placementTarget)
            {
                PlacementTarget = placementTarget;
                Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
                // Offset 100000 device-independent units to the left of the document, so the popup
                // is laid out out of sight.
                HorizontalOffset = -100000;
                // Allowing transparency lets a transparent border background stay transparent in
                // the picture.
                AllowsTransparency = true;
                Child = _border;
            }

            public override double ParentWidth { get; set; }

            public override double IncludeWidth { get; set; }

            public override Border ChildBorder => _border;
        }

        #endregion

        #region Print

        /// <summary>
        /// Prints the pages through the print dialog: each page with its header and footer, at
        /// the page size of the worksheet. A print already in progress is cancelled only when
        /// <paramref name="askCancelPrintInProgress"/> agrees.
        /// </summary>
        public void Print(Func<bool> askCancelPrintInProgress)
        {
            // While printing, a missing callback or a 'no' returns at once; only a 'yes' goes on
            // to the dialog.
            if (IsPrinting && (askCancelPrintInProgress == null || !askCancelPrintInProgress()))
            {
                return;
            }
            // MaxPage is at least 1, so a document with no pages still offers page 1.
            var dialog = new PrintDialog
            {
                UserPageRangeEnabled = true,
                MinPage = 1,
                MaxPage = (uint)Math.Max(1, PageCount)
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            // The dialog's pages are 1-based and the document's are 0-based, so pages 2 to 4 give
            // first 1 and last 3. A 'to' page past the end is clamped to the last page.
            var first = dialog.PageRangeSelection == PageRangeSelection.UserPages ? Math.Max(0, dialog.PageRange.PageFrom - 1) : 0;
            var last = dialog.PageRangeSelection == PageRangeSelection.UserPages ? Math.Min(PageCount - 1, dialog.PageRange.PageTo - 1) : PageCount - 1;
            // An empty range, such as 5 to 3, or a document with no pages (last is -1), prints
            // nothing.
            if (last < first)
            {
                return;
            }
            // The job name falls back from the document name to the file name to an empty string.
            dialog.PrintDocument(CreateFixedDocument(first, last).DocumentPaginator, DisplayDocumentName ?? DisplayFileName ?? string.Empty);
        }

        /// <summary>
        /// The pages <paramref name="first"/> to <paramref name="last"/> (0-based) as a fixed
        /// document, each page painted from its body, header and footer.
        /// </summary>
        public FixedDocument CreateFixedDocument(int first, int last)
        {
            // The printing flag, the in-printing attached property and the snapshot events are all
            // reset in the finally block, even if a page fails.
            _isPrinting = true;
            OnPrepareSnapshotStart(this);
            DocumentAttachedProperties.SetIsInPrinting(this, true);
            var layout = _worksheet.PageLayout;
            try
            {
                // The range is 0-based and includes both ends.
                _worksheet.PrePrintUpdateWorksheetLayout(new PageIndexRange(first, last));
                // Takes one snapshot for each page index; first 1 and last 3 take pages 1, 2 and
                // 3.
                var snapshots = Enumerable.Range(first, last - first + 1).Select(_viewModel.GetPageSnapshot).ToList();
                PrintTreeXpsDecorator.EnrichPrintingTree(snapshots, true);

                var document = new FixedDocument();
                var pageSize = new Size(layout.PageWidth, layout.PageHeight);
                // Every page gets the worksheet's page size, set both on the paginator and on each
                // FixedPage.
                document.DocumentPaginator.PageSize = pageSize;
                foreach (var snapshot in snapshots)
                {
                    var page = new FixedPage { Width = pageSize.Width, Height = pageSize.Height, Background = Brushes.White };
                    // The header sits at the top of the page, the body below the top margin, and
                    // the footer at the bottom margin line. For example, a page height of 1056
                    // with a bottom margin of 96 puts the footer at 960. All three start at the
                    // left margin.
                    AddSection(page, snapshot.Header as FrameworkElement, layout.PageMargin.Left, 0);
                    AddSection(page, snapshot.PageBody as FrameworkElement, layout.PageMargin.Left, layout.PageMargin.Top);
                    AddSection(page, snapshot.Footer as FrameworkElement, layout.PageMargin.Left,
                        pageSize.Height - layout.PageMargin.Bottom);
                    var content = new PageContent();
                    ((IAddChild)content).AddChild(page);
                    document.Pages.Add(content);
                    // Each snapshot is disposed as soon as its page has been built.
                    snapshot.Dispose();
                }
                return document;
            }
            finally
            {
                _worksheet.PostPrintUpdateWorksheetLayout();
                DocumentAttachedProperties.ClearIsInPrinting(this);
                OnPrepareSnapshotEnd(this);
                _isPrinting = false;
            }
        }

        private static void AddSection(FixedPage page, FrameworkElement section, double left, double top)
        {
            // A missing section, or one with no laid-out width or height, adds nothing to the
            // page.
            if (section == null || section.ActualWidth <= 0 || section.ActualHeight <= 0)
            {
                return;
            }
            // The section is drawn as a rectangle filled with a visual brush over its render size,
            // so the page holds a picture rather than the live element.
            var picture = new Rectangle
            {
                Width = section.ActualWidth,
                Height = section.ActualHeight,
                Fill = ImageUtils.CreateVisualBrush(section, new Rect(section.RenderSize), false)
            };
            FixedPage.SetLeft(picture, left);
            FixedPage.SetTop(picture, top);
            page.Children.Add(picture);
        }

        /// <summary>
        /// No PDF writer is part of the program; the pages can be printed to a PDF printer.
        /// </summary>
        public bool SaveAsPdf_ForApiOnly(string filename)
        {
            return false;
        }

        #endregion

        #region Annotations (test automation)

        /// <summary>
        /// The margin line adorner drawn beside the element (annotated regions); null when it has
        /// none.
        /// </summary>
        public MarginLineAdorner GetAnnotationMarginLineOfElement(FrameworkElement element)
        {
            // Gives null when the element is null, has no adorner layer, or has no such adorner.
            return AdornersOf(element).OfType<MarginLineAdorner>().FirstOrDefault();
        }

        /// <summary>
        /// The visible message adorners (errors, warnings) on the element.
        /// </summary>
        public List<NodeMessageAdorner> GetVisibleNodeMessageAdornersForElement(FrameworkElement element)
        {
            return AdornersOf(element).OfType<NodeMessageAdorner>().Where(adorner => adorner.IsVisible).ToList();
        }

        private static IEnumerable<Adorner> AdornersOf(FrameworkElement element)
        {
            // GetAdorners returns null when the element has no adorners; both nulls turn into an
            // empty array.
            var adorners = element == null ? null : AdornerLayer.GetAdornerLayer(element)?.GetAdorners(element);
            return adorners ?? new Adorner[0];
        }

        #endregion

        public void Dispose()
        {
            // OnDispose fires first, while the worksheet still exists; the worksheet and then the
            // input/output manager are disposed after it.
            OnDispose(this);
            _worksheet.Dispose();
            _model.InputOutputRegionManager.Dispose();
        }

        /// <summary>
        /// The worksheet settings that the presentation part saves: read from the view model
        /// before a save (<see cref="Capture"/>), applied to it after a load
        /// (<see cref="IWorksheetViewModel.ApplyWorksheetData"/>).
        /// </summary>
        private sealed class WorksheetSettings : IWorksheetPersistentData
        {
            private readonly IWorksheetViewModel _viewModel;
            private readonly IWorksheetModel _model;

            public WorksheetSettings(IWorksheetViewModel viewModel, IWorksheetModel model)
            {
                _viewModel = viewModel;
                _model = model;
                // The five section objects are created once and exposed without setters; only
                // their contents change.
                Header = new Section();
                WorksheetContent = new Section();
                Footer = new Section();
                FirstPageHeader = new Section();
                FirstPageFooter = new Section();
                // Capture runs at construction, so the settings hold the view model's values
                // before any load or save.
                Capture();
            }

            public void Capture()
            {
                var layout = _viewModel.PageLayout;
                // Layout values are stored as text through ToString; PageMargin stays a nullable
                // Thickness, which is exposed as text through Margin.
                LayoutSize = layout.PageSize.ToString();
                GridSize = layout.GridSize.ToString();
                PageOrientation = layout.PageOrientation.ToString();
                MarginType = layout.MarginType.ToString();
                PageMargin = layout.PageMargin;
                PageBackgroundColor = layout.PageBackgroundColor;
                DisplayGrid = _viewModel.DisplayGrid;
                DisplayHFGrid = _viewModel.DisplayHFGrid;
                DisplayFrame = _viewModel.DisplayFrame;
                DisplayHeaderFrame = _viewModel.DisplayHeaderFrame;
                DisplayFooterFrame = _viewModel.DisplayFooterFrame;
                UseMajorGridLines = _viewModel.UseMajorGridLines;
                UseHFMajorGridLines = _viewModel.UseHFMajorGridLines;
                IsSolveBlockLabelVisible = _viewModel.IsSolveBlockLabelVisible;
                OleObjectAutoResize = _viewModel.OleObjectAutoResize;
                StartingPageNumber = _viewModel.StartingPageNumber;
                TotalPagesOffset = _viewModel.TotalPagesOffset;
                IsFirstPageHeaderFooterDifferent = _viewModel.IsFirstPageHeaderFooterDifferent;
                ProofingLanguage = _viewModel.CurrentProofingLanguage;
                ShowIOTags = _viewModel.IsRegionBorderShown;
                // Styles without a key are dropped. When two styles share a key, the first one is
                // kept, and each kept style is copied into a new TextStyle. With no styles manager
                // the dictionary is empty.
                var styles = _model.TextStylesManager?.StylesCollection;
                TextStyles = styles == null
                    ? new Dictionary<string, ITextStyleObject>()
                    : styles.Where(style => style.StyleKey != null).GroupBy(style => style.StyleKey)
                        .ToDictionary(group => group.Key, group => (ITextStyleObject)new TextStyle(group.First(), false));
            }

            /// <summary>
            /// The custom margin as text ("left,top,right,bottom"); empty for none.
            /// </summary>
            public string Margin
            {
                // ThicknessConverter's invariant text is comma-separated; left 10, top 20, right
                // 10, bottom 20 gives '10,20,10,20'. Empty or null text sets no margin.
                get => PageMargin.HasValue ? new ThicknessConverter().ConvertToInvariantString(PageMargin.Value) : string.Empty;
                set => PageMargin = string.IsNullOrEmpty(value) ? null : (Thickness)new ThicknessConverter().ConvertFromInvariantString(value);
            }

            public string LayoutSize { get; set; }
            public string GridSize { get; set; }
            public string PageOrientation { get; set; }
            public string MarginType { get; set; }
            public Thickness? PageMargin { get; set; }
            public bool DisplayGrid { get; set; }
            public bool IsSolveBlockLabelVisible { get; set; }
            public bool DisplayHFGrid { get; set; }
            public bool DisplayFrame { get; set; }
            public bool DisplayHeaderFrame { get; set; }
            public bool DisplayFooterFrame { get; set; }
            public bool UseMajorGridLines { get; set; }
            public bool UseHFMajorGridLines { get; set; }
            public int StartingPageNumber { get; set; }
            public int TotalPagesOffset { get; set; }
            public BackgroundTypeE PlotBackgroundType { get; set; }
            public Color PageBackgroundColor { get; set; }
            public IWorksheetSectionPersistentData Header { get; }
            public IWorksheetSectionPersistentData WorksheetContent { get; }
            public Dictionary<string, ITextStyleObject> TextStyles { get; set; } = new Dictionary<string, ITextStyleObject>();
            public IWorksheetSectionPersistentData Footer { get; }
            public IWorksheetSectionPersistentData FirstPageHeader { get; }
            public IWorksheetSectionPersistentData FirstPageFooter { get; }
            public bool IsFirstPageHeaderFooterDifferent { get; set; }
            public bool ShowIOTags { get; set; }
            public bool OleObjectAutoResize { get; set; }
            public bool SpellCheckEnabled { get; set; }
            public XmlLanguage ProofingLanguage { get; set; }

            private sealed class Section : IWorksheetSectionPersistentData
            {
                /// <summary>
                /// Both collections are created once for each Section and have no setters.
                /// </summary>
                public IList<IRegionPersistentData> SerializedRegions { get; } = new List<IRegionPersistentData>();
                public IDictionary<UIElement, Point> RegionsToSerialize { get; } = new Dictionary<UIElement, Point>();
                public bool ConvertedFromMC14 { get; set; }
                public worksheetMessageIdType MsgId { get; set; }
            }
        }
    }
}
