/*
 * Shows the path of another worksheet to include as an editable text box, and hands loading,
 * caching, calculation and persistence to an IncludeWorksheetModel it creates and owns. A path
 * typed into Text flows through a binding into IncludedFilePath, whose change callback records an
 * undoable command (top level, outside undo/redo) and passes the path to the model; in freemium
 * mode, edits after the first assignment are reverted from the model on a queued dispatcher call.
 * Model events are relayed outward as calculatable added/removed notifications, the IsPending and
 * IsCalculating flags and a ContentChanged routed event. Once loaded inside a document that has
 * worksheet properties, the control becomes top level, which creates the error/warning handler;
 * the error, warning and adorner members read through that handler. Find, whiteboard focus, the
 * Ctrl+click open-file gesture and the cursor flag are handled here directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using JetBrains.Annotations;
using Microsoft.Win32;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Serialization;
using Valbeza.Services;
using Valbeza.Undo;
using Valbeza.Wpf;

namespace Valbeza.Controls.Include;

[TemplatePart(Name = "PART_ContentHost", Type = typeof(UIElement))]
public partial class IncludeWorksheetControl : TextBox,
    ICalculatableContainer,
    ICalculationHideableChild,
    INotifyPropertyChanged,
    ICalculationErrorOwner,
    IHasPreCalculationAction,
    IIncludeWorksheetControl,
    IWhiteboardItem,
    IHelpContext,
    IDitaRegion,
    IPersistentDataProvider,
    IPageWideSizable,
    IRegionFactoryOwner,
    IDisposable,
    IWorksheetPropertiesTarget,
    IMultiLevelInclusionProvider,
    IErrorWarningOwner,
    ISearchableRegion,
    INodeMessageAdornerReferenceHolder
{
	// Exposing the dependency property CalcIsDisabled in IncludeWorksheetControl, via EquationControl's dependency property.
    public new static readonly DependencyProperty CalcIsDisabledProperty = EquationControl.CalcIsDisabledProperty.AddOwner(typeof(IncludeWorksheetControl));

    /// <summary>
    /// The setter is private; only HandleHideFromCalculationContext writes it, and
    /// HideFromCalculationContext reads it back as its own value.
    /// </summary>
    public bool CalcIsDisabled { get { return (bool)GetValue(CalcIsDisabledProperty); } private set { SetValue(CalcIsDisabledProperty, value); } }

    /// <summary>
    /// Mirrors the model: HandleCalculatingStatusChanged sets it true only while the model's
    /// CalculatingStatus is Running.
    /// </summary>
    public static readonly DependencyProperty IsCalculatingProperty = DependencyProperty.Register(
        "IsCalculating", typeof(bool), typeof(IncludeWorksheetControl), new PropertyMetadata(false));

    public bool IsCalculating
    {
        get { return (bool)GetValue(IsCalculatingProperty); }
        set { SetValue(IsCalculatingProperty, value); }
    }

    /// <summary>
    /// True only while the model's SynchronizationStatus is Pending;
    /// HandleSynchronizationStatusChanged recomputes it on each model notification.
    /// </summary>
    public static readonly DependencyProperty IsPendingProperty = DependencyProperty.Register(
        "IsPending", typeof(bool), typeof(IncludeWorksheetControl), new PropertyMetadata(false));

    public bool IsPending
    {
        get { return (bool)GetValue(IsPendingProperty); }
        set { SetValue(IsPendingProperty, value); }
    }

    public static readonly DependencyProperty SynchronizationStatusProperty = DependencyProperty.Register(
        "SynchronizationStatus", typeof(SynchronizationStatus), typeof(IncludeWorksheetControl), 
        new PropertyMetadata(SynchronizationStatus.Dirty));

    public SynchronizationStatus SynchronizationStatus
    {
        get { return (SynchronizationStatus)GetValue(SynchronizationStatusProperty); }
        set { SetValue(SynchronizationStatusProperty, value); }
    }

    /// <summary>
    /// Created once in the constructor; nearly every public member forwards to it, and Dispose
    /// disposes it last.
    /// </summary>
    private readonly IncludeWorksheetModel _model;
    /// <summary>
    /// Stays null until IsTopLevel is set to true, so Error, ErrorCount, the warning members and
    /// NodeMessageAdorners can only be read on a top-level control.
    /// </summary>
    private ErrorWarningHandler _errorwarningViewHandler;
    private static readonly Type _typeOfThis = typeof (IncludeWorksheetControl);

    /// <summary>
    /// Toggled by the scroll viewer focus handlers and the Ctrl key handlers at the end of the
    /// class.
    /// </summary>
    public static readonly DependencyProperty IsIBeamCursorProperty = DependencyProperty.Register(
        "IsIBeamCursor", typeof (bool), _typeOfThis, new PropertyMetadata(false));
    /// <summary>
    /// One-way flag: the IsTopLevel setter only ever changes it from false to true.
    /// </summary>
    private bool _isTopLevel;

    public static readonly RoutedCommand IncludeReferenceCommand = new RoutedCommand("IncludeReference",
        _typeOfThis);

    public static readonly RoutedCommand RefreshReferenceCommand = new RoutedCommand("RefreshReference",
        _typeOfThis);

    /// <summary>
    /// Carries a functionality key; MouseDownOpenFile executes it with FullFilePath as the
    /// parameter.
    /// </summary>
    public static readonly RoutedUICommand OpenFileCommand = new RoutedUICommandWithFunctionalityKey("Open File",
                                                                                               "OpenFile",
                                                                                               _typeOfThis,
                                                                                               EnumFunctionalityKey.
                                                                                                   DisplayWhiteboard);

    /// <summary>
    /// Runs when the attached PreRecalculateAll property changes on this control; only a change to
    /// true reloads, through the model's ReloadIfNeeded.
    /// </summary>
    private static void PreRecalculateAllChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var include = d as IncludeWorksheetControl;
        if (DebugTools.AssertNotNull(include).Passed && (bool)e.NewValue)
        {
            include.Reload();
        }
    }
    
    /// <summary>
    /// Text is bound to this property in the constructor, so the text box and the path stay in step
    /// in both directions.
    /// </summary>
    public static readonly DependencyProperty IncludedFilePathProperty = DependencyProperty.Register("IncludedFilePath", 
        typeof(string), _typeOfThis, new FrameworkPropertyMetadata(null, new PropertyChangedCallback(IncludedFilePathChanged)));

    /// <summary>
    /// Static, so shared by all instances: while one revert operation is still queued or running,
    /// no other control queues another.
    /// </summary>
    private static DispatcherOperation _lastDispatcherOperation;

    /// <summary>
    /// Used in DependsOn so ReloadedInFreemium is written after Data when the object is serialized.
    /// </summary>
    private const string DataPropertyName = "Data";
    
    /// <summary>
    /// Registers class-wide metadata overrides once, before any instance exists.
    /// </summary>
    static IncludeWorksheetControl()
    {
        WhiteboardDependencyProperties.IsActiveProperty.OverrideMetadata(
            _typeOfThis, new FrameworkPropertyMetadata(IsActiveRegionChanged));
        WorksheetPropertiesManager.RegisterToWorksheetPropertyNotifications(_typeOfThis);
        DocumentAttachedProperties.PreRecalculateAllProperty.OverrideMetadata(typeof(IncludeWorksheetControl),
            new FrameworkPropertyMetadata(PreRecalculateAllChanged));
        DocumentAttachedProperties.IsInCopyProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(OnIsInCopyPropertyChanged));
        
        // The coerce callback forces Canvas.Left to 0 for every instance of this type.
        Canvas.LeftProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(new PropertyChangedCallback(CanvasLeftChanged), new CoerceValueCallback(CoerceCanvasLeft)));
    }

    /// <summary>
    /// Passes the copy state on to every region the model holds: when the non-serializable copy
    /// flag is set, each region is marked as in copy; otherwise the flag is cleared on each region.
    /// </summary>
    private static void OnIsInCopyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        IncludeWorksheetControl includeWorksheetControl = d as IncludeWorksheetControl;
        if(includeWorksheetControl == null) return;

        if (DocumentAttachedProperties.GetIsInCopyNonSerializable(includeWorksheetControl))
        {
            includeWorksheetControl._model.Regions.Each(item => DocumentAttachedProperties.SetIsInCopy(item, true));
        }
        else
        {
            includeWorksheetControl._model.Regions.Each(DocumentAttachedProperties.ClearIsInCopy);
        }
    }

    /// <summary>
    /// Order matters: resources must be filled before the model is built from them, and the model
    /// must exist before its events are wired and before GetInformationFromDocument reads it.
    /// </summary>
    public IncludeWorksheetControl()
    {
        InitializeComponent();

        DataContext = this;
        
        // The model receives this Resources object, so the localized engine message is added under
        // its key before the model is constructed.
        Resources.MergedDictionaries.Add(new ResourceDictionary { { "premium%_only", EngineErrorMessages.GetStringByKey("premium%_only") } });

        _model = new IncludeWorksheetModel(Resources);
        // Relays model notifications; added calculatables are reported with this control as their
        // container.
        _model.CalculatableAdded += calc => CalculatableAdded.Invoke(this, calc);
        _model.CalculatableRemoved += calc => CalculatableRemoved.Invoke(calc);
        _model.SynchronizationStatusChanged += HandleSynchronizationStatusChanged;
        _model.CalculatingStatusChanged += HandleCalculatingStatusChanged;
        _model.ContentChanged += HandleContentChanged;
        
        CommandBindings.Add(new CommandBinding(EquationCommands.Commit, CommitExecuted));
        CommandBindings.Add(new CommandBinding(EquationCommands.ToggleHideFromCalculationContext, OnToggleHideFromCalculationContext));
        CommandBindings.Add(new CommandBinding(IncludeReferenceCommand, InsertFilePath));
        CommandBindings.Add(new CommandBinding(RefreshReferenceCommand, RefreshWorksheet));
        // With UpdateSourceTrigger.PropertyChanged, each keystroke in the box sets
        // IncludedFilePath and runs IncludedFilePathChanged.
        SetBinding(TextProperty, new Binding {Source = this, Path = new PropertyPath(IncludedFilePathProperty), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged}); 

        GetInformationFromDocument(this);
    }

    /// <summary>
    /// Reads document data at once if the control is already loaded; otherwise defers it to the
    /// Loaded event.
    /// </summary>
    private static void GetInformationFromDocument(IncludeWorksheetControl element)
    {
        if (element.IsLoaded)
        {
            ElementIsLoadedGetInformationFromDocument(element, null);
        }
        else
        {
            element.Loaded += ElementIsLoadedGetInformationFromDocument;
        }
    }

    public bool IsIBeamCursor
    {
        get {return (bool)GetValue(IsIBeamCursorProperty); }
        set {SetValue(IsIBeamCursorProperty, value);}
    }

    /// <summary>
    /// Acts only when worksheet properties are found, and unsubscribes only in that case, so a
    /// Loaded event without properties leaves the handler attached for the next one.
    /// </summary>
    private static void ElementIsLoadedGetInformationFromDocument(object sender, RoutedEventArgs e)
    {
        var include = sender as IncludeWorksheetControl;

        if (include != null)
        {
            var properties = WorksheetPropertiesManager.GetWorksheetProperties(include);
            if(properties != null)
            {
                // Becoming top level creates the error/warning handler and hooks up the model
                // before the path and options below are passed on.
                include.IsTopLevel = true;
                // Clears the cache flag only when the document itself does not cache its
                // worksheet; a document that caches leaves the model's flag as it is.
                if (include._model.CacheValid && !properties.CacheWorksheet)
                {
                    //Disable the "cache in document" option if a not cacheable snippet is inside a document.
                    //For example: { testq := 7 } in document with include product block -> document not cacheable
                    //For example: { testq := 7 } in include product block inside a document -> include block not cacheable because the defines outside of the block need to be visible -> document not cacheable
                    
                    include._model.CacheValid = false;
                }
                // Places the document's own full path at index 0 of ParentFileNames.
                include.HandleDocumentFilePathChanged(properties);
                include._model.UpdateEngineeringDocCalculationOptions(properties.DocCalculationOptions);
                include.IsParentDataUpdated = true;

                include.Loaded -= ElementIsLoadedGetInformationFromDocument;
            }
        }
    }

    /// <summary>
    /// Setting the current value returns at once; asking for false on a top-level control fails the
    /// DevAssert and changes nothing, so the true branch runs at most once per instance.
    /// </summary>
    public bool IsTopLevel
    {
        get { return _isTopLevel; }
        set
        {
            if(value == _isTopLevel) return;

            if (DebugTools.DevAssert(value).Passed)
            {
                _isTopLevel = true;
                _model.IsTopLevel = true;
                _errorwarningViewHandler = new ErrorWarningHandler(this);
                _model.ErrorsUpdated += _errorwarningViewHandler.ShowErrors;
                _model.WarningsUpdated += _errorwarningViewHandler.ShowWarnings;
                _model.IsInFreemiumMode += IsInFreemiumMode;
                // A top-level include gets an empty path index string.
                _model.PathIndexes = string.Empty;
                _model.HookupSystemVariables();
            }
        }
    }

    /// <summary>
    /// Outside printing the getter returns null, which equals the DefaultValue, so the list is
    /// written only for printing; the setter replays a stored list into the handler, which depends
    /// on IsTopLevel having been applied first.
    /// </summary>
    [UsedImplicitly]
    [DefaultValue(null)]
    [DependsOn(nameof(IsTopLevel))]
    public ErrorsList ErrorsForXamlSerialization
    {
        get
        {
            if (!DocumentAttachedProperties.GetIsInPrinting(this)) return null;
            return _errorwarningViewHandler.GetMergedErrorsList();
        }
        set
        {
            if (value == null) return;
            _errorwarningViewHandler.ShowErrors(null, value);
        }
    }

    /// <summary>
    /// Same scheme as ErrorsForXamlSerialization, for the merged warnings list.
    /// </summary>
    [UsedImplicitly]
    [DefaultValue(null)]
    [DependsOn(nameof(IsTopLevel))]
    public WarningsList WarningsForXamlSerialization
    {
        get 
        { 
            if(!DocumentAttachedProperties.GetIsInPrinting(this)) return null;
            return _errorwarningViewHandler.GetMergedWarningsList(); }
        set 
        {
            if (value == null) return;
            _errorwarningViewHandler.ShowWarnings(null, value);
        }
    }

    /// <summary>
    /// Turns the model's ContentChanged callback into a bubbling ContentChanged routed event from
    /// this control.
    /// </summary>
    private void HandleContentChanged()
    {
        RaiseEvent(new RoutedEventArgs(CommonRoutedEvents.ContentChangedEvent));
    }

    /// <summary>
    /// Index 0 always holds the document's own path; only that entry is replaced, so any further
    /// entries in the list are kept. A relative path is made absolute, while an empty one is stored
    /// unchanged.
    /// </summary>
    private void HandleDocumentFilePathChanged(IWorksheetProperties properties)
    {
        var filepath = GetDocumentFilePath(properties);
        DebugTools.DevAssert(filepath != null);

        var fileNameWithPath = !string.IsNullOrEmpty(filepath) ? Path.GetFullPath(filepath) : filepath;

        if (ParentFileNames != null)
        {
            //for the circular reference detection, only the file name has to be checked.
            ParentFileNames[0] = fileNameWithPath;
        }
        else
        {
            ParentFileNames = new List<string> { fileNameWithPath };
        }
    }

    /// <summary>
    /// A saved document gives its FilePath; an unsaved one falls back to the working directory from
    /// its calculation variables.
    /// </summary>
    private static string GetDocumentFilePath(IWorksheetProperties properties)
    {
        if (!string.IsNullOrEmpty(properties.FilePath))
        {
            return properties.FilePath;
        }
        
        //Unsaved file: The path to the file is the current working directory in the window level LocalProtectionSet
        return properties.DocCalculationVariables.CurrentWorkingDirectory;
    }

    /// <summary>
    /// A cancelled dialog leaves the path unchanged, but the control is still focused with the
    /// caret placed after the last character.
    /// </summary>
    private void InsertFilePath(object sender, ExecutedRoutedEventArgs e)
    {
        var inclusionControl = sender as IncludeWorksheetControl;
        if (inclusionControl != null)
        {
            var filePath = OpenIncludeDialog();
            if (!string.IsNullOrEmpty(filePath))
            {
                inclusionControl.IncludedFilePath = filePath;
            }
            inclusionControl.Focus();
            inclusionControl.CaretIndex = inclusionControl.Text.Length;
        }
    }

    /// <summary>
    /// Refresh does exactly what Commit does: it asks the model to commit.
    /// </summary>
    private void RefreshWorksheet(object sender, ExecutedRoutedEventArgs e)
    {
        CommitExecuted(sender, e);
    }

    /// <summary>
    /// The resource string is a format pattern; the ".mcdx" extension is inserted at its {0}
    /// placeholder. Returns null when the dialog is cancelled.
    /// </summary>
    private string OpenIncludeDialog()
    {
        string filePath = null;

        string filterString = string.Format(Resources["IncludeControlOpenFileDialogFilter"] as string, ".mcdx");
        var dialog = new OpenFileDialog{Filter = filterString};

        if (dialog.ShowDialog() == true)
        {
            filePath = dialog.FileName;
        }

        return filePath;
    }
    
    /// <summary>
    /// Static so it can serve both command bindings; the sender identifies which control's model
    /// commits.
    /// </summary>
    private static void CommitExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        var includeWorksheetControl = sender as IncludeWorksheetControl;
        if (includeWorksheetControl != null)
        {
            includeWorksheetControl._model.Commit();
        }
    }

    /// <summary>
    /// Goes through the property setter so the toggle is recorded as an undoable command.
    /// </summary>
    private void OnToggleHideFromCalculationContext(object sender, ExecutedRoutedEventArgs e)
    {
        HideFromCalculationContext = ! HideFromCalculationContext;
    }

    /// <summary>
    /// Ignores a change to an equal string. In freemium mode, any change after the first assignment
    /// is not passed to the model; instead a revert is queued at DataBind priority that copies the
    /// model's unchanged path back into the property.
    /// </summary>
    private static void IncludedFilePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
    {
        object old = args.OldValue;
        object @new = args.NewValue;

        if(@new is String && ((String)@new).Equals(old)) return;

        var includeWorksheetControl = d as IncludeWorksheetControl;
        if (includeWorksheetControl != null)
        {
            if (IsInFreemiumMode() &&
                old != null /* don't block initial assignment on load */)
            {
                // After the language change in UIThread many things are 
                // reinitialized, there could be multiple (4) of these actions triggered
                // that would cause the pop in to come again and again everytime something
                // is changed, so we wrap it only around once.
                includeWorksheetControl.ReloadedInFreemium = true;
                if (_lastDispatcherOperation == null || _lastDispatcherOperation.Status == DispatcherOperationStatus.Completed)
                {
                    _lastDispatcherOperation = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind,
                                                                 new Action<IncludeWorksheetControl>(ResetOldIncludedFilePathFromModel),
                                                                 includeWorksheetControl);
                }

                return;
            }

            // Records the change for undo only on a top-level control and not while an undo or
            // redo is replaying, so a replay does not push a new command.
            if (includeWorksheetControl.IsTopLevel && !EnvironmentScope.IsCurrentlyInsideUndoOrRedo)
            {
                CommandBuffer.Execute(new IncludeWorksheetFilePathChange(includeWorksheetControl, (string) @new));
            }

            // Outside the freemium branch, the model is given the new path whether or not an undo
            // command was recorded.
            includeWorksheetControl._model.IncludedFilePath = (string)@new;
        }

    }

    /// <summary>
    /// Runs from the dispatcher queue; assigning the model's path back triggers
    /// IncludedFilePathChanged again.
    /// </summary>
    private static void ResetOldIncludedFilePathFromModel(IncludeWorksheetControl control)
    {
        control.IncludedFilePath = control._model.IncludedFilePath;
    }

    public string IncludedFilePath
    {
        get { return (string) GetValue(IncludedFilePathProperty); }
        set { SetValue(IncludedFilePathProperty, value); }
    }

    internal bool RegionsLoaded
    {
        get { return _model.RegionsLoaded; }
        set { _model.RegionsLoaded = value; }
    }

    [DependsOn(DataPropertyName)]
    public bool ReloadedInFreemium
    {
        get { return _model.ReloadedInFreemium; }
        set { _model.ReloadedInFreemium = value; }
    }

    /// <summary>
    /// When a loaded control is deactivated and its regions are not yet loaded, a commit brings
    /// them in; activation itself does nothing here.
    /// </summary>
    private static void IsActiveRegionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var includeWorksheetControl = d as IncludeWorksheetControl;
        if(includeWorksheetControl != null && 
            includeWorksheetControl.IsLoaded &&
            !((bool) e.NewValue) &&
            !includeWorksheetControl._model.RegionsLoaded)
        {
            // Retrieve cached regions
            includeWorksheetControl._model.Commit();
        }
    }

    #region ICalculatableContainer

    /// <summary>
    /// Both events start with an empty handler, so the relays in the constructor can call Invoke
    /// without a null check.
    /// </summary>
    public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded = (d, e) => { };
    public event Action<ICalculatable> CalculatableRemoved = d => { };
    public event Action<ICalculatable> CalculatableMoved;

    public IEnumerable<ICalculatable> CalculatableChildren
    {
        get { return _model.CalculatableChildren; }
    }
    #endregion ICalculatableContainer

    #region ICalculationHideableChild

    /// <summary>
    /// Always true: an include can always be hidden from calculation.
    /// </summary>
    public bool CanHideFromCalculationContext
    {
        get { return true; }
    }

    /// <summary>
    /// Setting the current value does nothing. Otherwise an undoable command is executed whose redo
    /// applies the new value and whose undo applies its negation.
    /// </summary>
    public bool HideFromCalculationContext
    {
        get
        {
            return CalcIsDisabled;
        }
        set
        {
            if(CalcIsDisabled == value) return;
            DelegateFunction0<bool> exec=() =>
            {
                HandleHideFromCalculationContext(value);
                return true;
            };
            Delegate0 unexec=()=>
            {
                HandleHideFromCalculationContext(!value);
            };
            CommandBuffer.Execute(new UndoableCommand("Change HideFromCalculationContext", exec, unexec));
        }
    }

    /// <summary>
    /// Updates the dependency property, raises PropertyChanged for the interface property, then
    /// informs the model; only showing the include again triggers a commit so its content is
    /// recalculated.
    /// </summary>
    private void HandleHideFromCalculationContext(bool hideFromCalculationContext)
    {
        CalcIsDisabled = hideFromCalculationContext;
        var action = PropertyChanged;
        if (action != null)
        {
            action(this, new PropertyChangedEventArgs("HideFromCalculationContext"));
        }
        _model.HideFromCalculationContext = hideFromCalculationContext;
        if (!hideFromCalculationContext) _model.Commit();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion ICalculationHideableChild

    #region ICalculationErrorOwner

    public ICalculatableInfo CurrentErrorInfo { get { return _model.CurrentErrorInfo; } }

    public bool ContainsError(EngineError error)
    {
        return _model.ContainsError(error);
    }

    /// <summary>
    /// The error argument is not used; the model receives a resource key plus a pair of the full
    /// path and whether the entered path is rooted.
    /// </summary>
    public void ShowError(EngineError error)
    {
        _model.FireErrorOnChild("IncludeControlCalculationErrors",
                                new Pair<string, bool>(FullFilePath, Path.IsPathRooted(IncludedFilePath)));
    }
    #endregion ICalculationErrorOwner

    #region IHasPreCalculationAction
    /// <summary>
    /// Before calculation the include reloads, though the model reloads only if needed.
    /// </summary>
    public void PreCalculationAction()
    {
        Reload();
    }

    #endregion IHasPreCalculationAction

    #region IIncludeWorksheetControl

    public string FilePath
    {
        get { return IncludedFilePath; }
    }

    /// <summary>
    /// Returns null when Path.GetFileName throws on the full path.
    /// </summary>
    public string FileName
    {
        get
        {
            try
            {
                return Path.GetFileName(FullFilePath);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public string FullFilePath
    {
        get { return _model.IncludedFullFilePath; }
    }

    public int RegionCountCalculatable
    {
        get
        {
            return _model.CountEnabledRegions;
        }
    }

    /// <summary>
    /// Text of the first merged error, or null when there are none; like the other error members,
    /// it needs the handler that only top-level controls have.
    /// </summary>
    public string Error
    {
        get
        {
            return ErrorsList.Count <= 0 ? null : ErrorsList[0].Text;
        }
    }

    public int ErrorCount
    {
        get
        {
            return ErrorsList.Count;
        }
    }

    public string ErrorCode
    {
        get
        {
            return ErrorsList.Count <= 0 ? null : ErrorsList[0].Code;
        }
    }

    /// <summary>
    /// Reports the count stored on the first warning entry, not the number of entries;
    /// RegionWarningCountTotal gives the entry count.
    /// </summary>
    public int WarningCount
    {
        get { return WarningsList.Count <= 0 ? 0 : WarningsList[0].WarningCount; }
    }

    public string WarningText
    {
        get { return WarningsList.Count <= 0 ? null : WarningsList[0].Text; }
    }

    public string WarningCode
    {
        get { return WarningsList.Count <= 0 ? null : GetCodeFromLongWarningCode(WarningsList[0].Code); }
    }

    /// <summary>
    /// One text per merged error, in list order; RegionErrorCodeList lines up with it index by
    /// index.
    /// </summary>
    public string[] RegionErrorTextList
    {
        get
        {
            var errorTextArray = new ArrayList();

            foreach (var error in ErrorsList)
            {
                errorTextArray.Add(error.Text);
            }

            return errorTextArray.Cast<string>().ToArray();
        }
    }

    public string[] RegionErrorCodeList
    {
        get
        {
            var errorCodeArray = new ArrayList();

            foreach (var error in ErrorsList)
            {
                errorCodeArray.Add(error.Code);
            }

            return errorCodeArray.Cast<string>().ToArray();
        }
    }

    public int RegionWarningCountTotal
    {
        get
        {
            return WarningsList.Count;
        }
    }

    /// <summary>
    /// These three lists take one string per merged warning in the same order, so entries at the
    /// same index describe the same warning.
    /// </summary>
    public string[] RegionWarningCountList
    {
        get
        {
            return GetWarningParameterList(WarningOnIncludeWorksheet.FieldName.WarningCount);
        }
    }

    public string[] RegionWarningTextList
    {
        get
        {
            return GetWarningParameterList(WarningOnIncludeWorksheet.FieldName.WarningText);
        }
    }

    public string[] RegionWarningCodeList
    {
        get
        {
            return GetWarningParameterList(WarningOnIncludeWorksheet.FieldName.WarningCode);
        }
    }

    public CalculationOptions IncludedFileCalculationOptions
    {
        get { return _model.IncludedFileCalculationOptions; }
    }

    public CalculationVariables IncludedFileCalculationVariables
    {
        get { return _model.IncludedFileCalculationVariables; }
    }

    /// <summary>
    /// Delegates waiting to the model, passing the time in seconds.
    /// </summary>
    public void WaitForLoad(int seconds)
    {
        _model.WaitForLoad(seconds);
    }

    private ErrorsList ErrorsList
    {
        get
        {
            return _errorwarningViewHandler.GetMergedErrorsList();
        }
    }

    private WarningsList WarningsList
    {
        get
        {
            return _errorwarningViewHandler.GetMergedWarningsList();
        }
    }

    /// <summary>
    /// Builds one string per warning for the chosen field; counts are formatted with the invariant
    /// culture so they read the same in any locale.
    /// </summary>
    private string[] GetWarningParameterList(WarningOnIncludeWorksheet.FieldName parameter)
    {
        var resultList = new ArrayList();

        foreach (var warning in WarningsList)
        {
            if (parameter == WarningOnIncludeWorksheet.FieldName.WarningText)
            {
                resultList.Add(warning.Text);
            }
            if (parameter == WarningOnIncludeWorksheet.FieldName.WarningCode)
            {
                resultList.Add(GetCodeFromLongWarningCode(warning.Code));
            }
            if (parameter == WarningOnIncludeWorksheet.FieldName.WarningCount)
            {
                resultList.Add(warning.WarningCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        return resultList.Cast<string>().ToArray();
    }

    /// <summary>
    /// Keeps the part before the first '#': "W12#abc" gives "W12". With no '#', or with '#' as the
    /// first character, the whole string is returned.
    /// </summary>
    private static string GetCodeFromLongWarningCode(string longCode)
    {
        // Split code by #
        var codeLength = longCode.IndexOf("#");

        // There was no '#' so just return code
        if (codeLength <= 0) { return longCode; }

        return longCode.Substring(0, codeLength);
    }
    #endregion IIncludeWorksheetControl

    /// <summary>
    /// The model raises this with no arguments, so the state is read back from the model.
    /// </summary>
    private void HandleSynchronizationStatusChanged()
    {
        IsPending = _model.SynchronizationStatus == SynchronizationStatus.Pending;
    }

    private void HandleCalculatingStatusChanged()
    {
        IsCalculating = _model.CalculatingStatus == CalculatingStatus.Running;
    }

    #region IWhiteboardItem

     /// <summary>
     /// Empty default handlers allow OnGotFocus and callers to raise these without null checks.
     /// </summary>
     public event Action<IWhiteboardItem> OnGotFocusEvent = d => { };
     public event Action<IWhiteboardItem, Direction> RequestRemove = (d, e) => { };

    /// <summary>
    /// Gives the first baseline's height as a negative offset: the baseline y is
    /// FontFamily.Baseline × FontSize + Padding.Top, mapped from the content host into this
    /// control. With Baseline 0.9, FontSize 12 and Padding.Top 2, y is 12.8, and with the identity
    /// transform the result is -12.8.
    /// </summary>
    public virtual double VerticalAlignmentOffset 
    {
        get
        {
            // Position of the first baseline
            var transformToParent = _contentElement == null || FindCommonVisualAncestor(_contentElement) == null
                                                        ? Transform.Identity
                                                        : _contentElement.TransformToAncestor(this);
            var y = FontFamily.Baseline * FontSize + Padding.Top;
            return -transformToParent.Transform(new Point(0, y)).Y;
        }
    }
    #endregion IWhiteboardItem

    /// <summary>
    /// The template's content host; it is null until OnApplyTemplate runs.
    /// </summary>
    private UIElement _contentElement;

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        _contentElement = (UIElement) GetTemplateChild("PART_ContentHost");
    }

    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(IncludedFilePath); }
    }

    /// <summary>
    /// Focus is deferred until the control is loaded; a false argument does nothing.
    /// </summary>
    public void Activate(bool isActive)
    {
        if(isActive)
        {
            // First intend to focus when belonging to a page view
            AppServiceRegistry.GetService<IFrameworkElementFacade>().ExecuteOnLoad(this, delegate
            {
                Focus();
            });
        }
    }

    /// <summary>
    /// Only focuses the control; null means no caret offset is reported back.
    /// </summary>
    public Vector? NavigateIntoItem(Direction direction)
    {
        Activate(true);
        return null;
    }

    public virtual void SimulateMouseClick(Point location, int numberOfClicks)
    {
        Activate(true);
    }

    /// <summary>
    /// Searches only when IncludeProEquation is set. Going forward from the caret, the caret first
    /// jumps past the current selection so the same match is not found again, and the range runs
    /// from there to the end; going backward, the range runs from the start to the caret. Example:
    /// Text "a.mcdx b.mcdx" with "mcdx" selected at 2, searching forward for "mcdx" moves the caret
    /// to 6 and selects 9 with length 4.
    /// </summary>
    public bool FindOncePrivate(string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
    {
        if (!options.HasFlag(FindOptions.IncludeProEquation)) return false;

        int findBegin = 0;
        int findEnd = Text.Length;
        int selectionStart = 0;
        int selectionLength = 0;

        if (startFromCaret)
        {
            if (LogicalDirection.Forward == direction)
            {
                if (!string.IsNullOrEmpty(SelectedText))
                {
                    selectionStart = SelectionStart;
                    selectionLength = SelectionLength;
                    CaretIndex += SelectionLength;
                }
                findBegin = CaretIndex;
            }
            else
            {
                // Backward
                findEnd = CaretIndex;
            }
        }
        var success = FindInRange(findBegin, findEnd, text, direction, options);
        // Moving the caret dropped the selection, so it is restored when nothing further was
        // found.
        if (!success && selectionLength > 0)
        {
            SelectionStart = selectionStart;
            SelectionLength = selectionLength;
        }
        return success;
    }

    /// <summary>
    /// A text box shows one selection only, so this reports whether the path holds the text, under
    /// the same IncludeProEquation rule as FindOncePrivate.
    /// </summary>
    public bool HighlightAll(string text, FindOptions options)
    {
        return options.HasFlag(FindOptions.IncludeProEquation)
            && FindUtilities.GetIndexInText(Text, text, LogicalDirection.Forward, options).HasValue;
    }

    /// <summary>
    /// The index is found within the substring from start to end, so start is added back to select
    /// at the absolute position; start must not exceed end.
    /// </summary>
    private bool FindInRange(int start, int end, string text, LogicalDirection direction, FindOptions options)
    {
        DebugTools.DevAssert(options.HasFlag(FindOptions.IncludeProEquation));
        DebugTools.DevAssert(start.CompareTo( end) <= 0);

        var indexOfFound = FindUtilities.GetIndexInText(Text.Substring(start, (end-start)), text, direction, options);
        var found = indexOfFound.HasValue;
        if (found)
        {
            Focus();
            Select(start + indexOfFound.Value, text.Length);
        }
        return found;
    }

    /// <summary>
    /// Any left offset is replaced by 0, so the control stays at the left edge of a Canvas.
    /// </summary>
    private static object CoerceCanvasLeft(DependencyObject d, object basevalue)
    {
        DebugTools.DevAssert(basevalue is double);
        var left = (double)basevalue;
        if (!left.Equals(0))
        {
            left = 0;
        }
        return left;
    }

    private static void CanvasLeftChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Style and Template are left out of serialization, matched by property name; everything else
    /// follows the base rule.
    /// </summary>
    protected override bool ShouldSerializeProperty(DependencyProperty dp)
    {
        return FrameworkElement.StyleProperty.Name != dp.Name && 
               Control.TemplateProperty.Name != dp.Name &&
               base.ShouldSerializeProperty(dp);
    }

    /// <summary>
    /// Runs the base handling first, then tells whiteboard listeners this item got focus.
    /// </summary>
    protected override void OnGotFocus(RoutedEventArgs e)
    {
        base.OnGotFocus(e);
        OnGotFocusEvent(this);
    }

    #region IDisposable

    /// <summary>
    /// The error of the current error info, or null when there is none.
    /// </summary>
    public EngineError CurrentError { get { return CurrentErrorInfo != null ? CurrentErrorInfo.Error : null; } }

    /// <summary>
    /// Removes the handlers the constructor added; on a top-level control it also clears the
    /// document calculation options and the system variable hookup, and removes the handlers the
    /// IsTopLevel setter added, before disposing the model.
    /// </summary>
    public virtual void Dispose()
    {
        _model.CalculatableAdded -= calc => CalculatableAdded.Invoke(this, calc);
        _model.CalculatableRemoved -= CalculatableRemoved;
        _model.SynchronizationStatusChanged -= HandleSynchronizationStatusChanged;
        _model.CalculatingStatusChanged -= HandleCalculatingStatusChanged;
        if (IsTopLevel)
        {
            _model.UpdateEngineeringDocCalculationOptions(null);
            _model.UnHookSystemVariables();
            _model.IsInFreemiumMode -= IsInFreemiumMode;
            _model.ErrorsUpdated -= _errorwarningViewHandler.ShowErrors;
            _model.WarningsUpdated -= _errorwarningViewHandler.ShowWarnings;
        }

        _model.Dispose();
    }

    #endregion IDisposable

    #region IRegionFactoryOwner

    public IRegionFactory RegionFactory
    {
        get { return _model.RegionFactory; }
        set { _model.RegionFactory = value; }
    }

    #endregion IRegionFactoryOwner

    #region IDitaRegion 

    /// <summary>
    /// Resets the model's data, and the data of what it contains, recursively.
    /// </summary>
    public void Reset()
    {
        _model.ResetDataRecursivly();
    }

    public void ReadCachedPart(PackagePart part)
    {
        _model.ReadCachedPart(part);
    }

    /// <summary>
    /// Passed to the model in SetRegionPersistentData so stored data can be matched to package
    /// parts by reference id.
    /// </summary>
    public event Func<string, PackagePart> GetPackagePartByRefId;

    public bool IsLastLoadedPath(string path)
    {
        return _model.IsLastLoadedPath(path);
    }

    public void Reload()
    {
        _model.ReloadIfNeeded();
    }

    /// <summary>
    /// True only when a functionality service exists and WindowContextHelp is not enabled; with no
    /// service it returns false.
    /// </summary>
    public static bool IsInFreemiumMode()
    {
        return FunctionalityService.Instance != null &&
               !FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.WindowContextHelp);
    }

    /// <summary>
    /// The getter is private; index 0 is the document's own path, set in
    /// HandleDocumentFilePathChanged.
    /// </summary>
    internal List<string> ParentFileNames
    {
        private get { return _model.ParentFileNames; }
        set { _model.ParentFileNames = value; }
    }

    internal bool IsParentDataUpdated
    {
        set { _model.IsParentDataUpdated = value; }
    }

    #endregion IDitaRegion

    #region IPersistentDataProvider

    /// <summary>
    /// The printing flag is passed on so the model can return the data meant for printing.
    /// </summary>
    public BackupData Data
    {
        get { return _model.GetData(DocumentAttachedProperties.GetIsInPrinting(this)); }
        set { _model.SetData(value); }
    }

    #endregion IPersistentDataProvider

    #region IPageWideSizable

    public bool CacheValid
    {
        get { return _model.CacheValid; }
        set { _model.CacheValid = value; }
    }

    #endregion IPageWideSizable

    #region IErrorWarningOwner

    public ErrorWarningHandler ErrorWarningHandler
    {
        get { return _errorwarningViewHandler; }
    }
    #endregion IErrorWarningOwner

    #region IMultiLevelInclusionProvider

    public IMultiLevelInclusionItem MultiLevelInclusionItem
    {
        get { return _model; }
    }

    #endregion IMultiLevelInclusionProvider

    #region IWorksheetPropertiesTarget

    /// <summary>
    /// Only a change of FilePath matters: the document's path at index 0 of ParentFileNames is
    /// updated from the new properties.
    /// </summary>
    public void OnWorksheetPropertiesChanged(string[] propertyNames, IWorksheetProperties oldProperties, IWorksheetProperties newProperties)
    {
        foreach (var propertyName in propertyNames)
        {
            if (propertyName == nameof(IWorksheetProperties.FilePath))
            { 
                 HandleDocumentFilePathChanged(newProperties);
            }
        }
    }
    #endregion IWorksheetPropertiesTarget

    #region IRegionPersistentDataProvider

    /// <summary>
    /// After the model restores its state, the path is copied back into the dependency property so
    /// Text shows the restored path.
    /// </summary>
    public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
    {
        var scope = _model.SetRegionPersistentData(data, GetPackagePartByRefId);
        IncludedFilePath = _model.IncludedFilePath;
        return scope;
    }

    /// <summary>
    /// Reads the attached CacheWorksheet value and this region's id as a string; returns null when
    /// the provider or its helper is missing.
    /// </summary>
    public Object GetRegionPersistentData(IS11NProvider s11NProvider)
    {
        var cacheWorksheet = (bool)GetValue(DocumentAttachedProperties.CacheWorksheetProperty);

        if (DebugTools.DevAssert(s11NProvider != null && s11NProvider.Helper != null).Passed)
        {
            return _model.GetRegionPersistentData(cacheWorksheet, s11NProvider, s11NProvider.Helper.GetRegionId(this).ToString());
        }

        return null;
    }

    /// <summary>
    /// Tells the model whether this region came from a Mathcad 14 conversion.
    /// </summary>
    public void DeserializeEpilog()
    {
        _model.DeserializeEpilog(this.IsConvertedFromMathcad14());
    }

    #endregion IRegionPersistentDataProvider
    
    #region IStatisticsConsumer

    public event Action HookupSizeChangedHandler;

    public bool NotHookupSizeChangedHandlerUntilLoaded { get; set; }

    public void FireHookupSizeChangedHandler()
    {
    }

    #endregion IStatisticsConsumer

    /// <summary>
    /// Needs the error/warning handler, so it is only usable on a top-level control.
    /// </summary>
    public IEnumerable<NodeMessageAdorner> NodeMessageAdorners => _errorwarningViewHandler.AdornersList;

    #region Implementation of IHelpContext

    public string GetHelpContext()
    {
        return "IncludeWorksheetControl";
    }

    #endregion

    /// <summary>
    /// Looks the button up in the applied template by name, so the template must already be
    /// applied.
    /// </summary>
    public Button GetIncludeButton
    {
        get
        {
            return (Button)Template.FindName("_includeButton", this);
        }
    }

    /// <summary>
    /// Only Ctrl+click is handled: it opens the included file by its full path, or in freemium mode
    /// shows the about box anchored to the include button; in both cases the event is marked
    /// handled.
    /// </summary>
    private void MouseDownOpenFile(object sender, MouseButtonEventArgs e)
    {
        if(Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
        {
            if(!IsInFreemiumMode())
            {
                this.SetIsBringToView(true);
                OpenFileCommand.Execute(FullFilePath, null);
            }
            else
            {
                var parameter = new DisplayFreemiumAboutBoxCommandParameter(GetIncludeButton, EnumFunctionalityKey.WindowContextHelp);
                FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(parameter, null);
            }
            e.Handled = true;
        }
    }
    
    /// <summary>
    /// The I-beam cursor is shown while the text area has focus.
    /// </summary>
    private void ScrollViewerGotFocus(object sender, RoutedEventArgs e)
    {
        IsIBeamCursor = true;
    }

    private void ScrollViewerLostFocus(object sender, RoutedEventArgs e)
    {
        IsIBeamCursor = false;
    }

    /// <summary>
    /// While Ctrl is held, the I-beam is switched off, since Ctrl+click opens the file instead of
    /// editing the text.
    /// </summary>
    private void CtrlButtonDown(object sender, KeyEventArgs e)
    {
        if(Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
        {
            IsIBeamCursor = false;
        }
    }

    /// <summary>
    /// Releasing any key turns the I-beam back on, whether or not Ctrl was the key released.
    /// </summary>
    private void CtrlButtonUp(object sender, KeyEventArgs e)
    {
        IsIBeamCursor = true;
    }
}
