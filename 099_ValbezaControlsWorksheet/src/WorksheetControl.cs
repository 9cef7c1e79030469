/*
 * Hosts one worksheet: the control creates or takes a model, builds a view model over it, makes
 * that view model its DataContext and shows its visible pages in a stacked items control. Nearly
 * every public member forwards to the view model or the model, so the control is mostly a facade
 * the host and regions talk to. The static constructor fills shared application services once,
 * before any instance exists. Construction hooks the control into the worksheet properties
 * registry, the UI events handler and the view model's change events. Dispose undoes those hooks
 * and then disposes the view model and the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Services;
using Valbeza.Wpf;
using Valbeza.Wpf.Printing;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// The worksheet control: shows the visible pages of a worksheet and hands the user's input
    /// to its view model (<see cref="WorksheetViewModel"/>), whose command bindings carry the
    /// worksheet commands (<see cref="WorksheetCommands"/>). The host (the engineering document)
    /// holds one and hands it out as its <see cref="IWorksheetProperties"/>.
    /// </summary>
    public class WorksheetControl : UserControl, IWorksheetControl, IWorksheetPropertiesSource, IWorksheetPageLayoutSize, IDisposable, INotifyPropertyChanged,
        Valbeza.Controls.Core.IORegions.IIORegionContainer
    {
        /// <summary>
        /// Owner type for every dependency property registered below, so they all belong to this
        /// control.
        /// </summary>
        private static readonly Type _typeOfThis = typeof(WorksheetControl);

        #region Attached properties: item location in worksheet space

        /// <summary>
        /// An item's left edge in worksheet space (page offsets included).
        /// </summary>
        public static readonly DependencyProperty WorksheetLeftProperty = DependencyProperty.RegisterAttached(
            "WorksheetLeft", typeof(double), _typeOfThis, new PropertyMetadata(0.0));

        /// <summary>
        /// An item's top edge in worksheet space (page offsets included).
        /// </summary>
        public static readonly DependencyProperty WorksheetTopProperty = DependencyProperty.RegisterAttached(
            "WorksheetTop", typeof(double), _typeOfThis, new PropertyMetadata(0.0));

        /// <summary>
        /// Returns 0.0 for an element on which the property was never set, because that is the
        /// registered default.
        /// </summary>
        public static double GetWorksheetLeft(DependencyObject element) => (double)element.GetValue(WorksheetLeftProperty);

        public static void SetWorksheetLeft(DependencyObject element, double value) => element.SetValue(WorksheetLeftProperty, value);

        public static double GetWorksheetTop(DependencyObject element) => (double)element.GetValue(WorksheetTopProperty);

        public static void SetWorksheetTop(DependencyObject element, double value) => element.SetValue(WorksheetTopProperty, value);

        #endregion

        #region Scripting options (bound by the host to its options)

        /// <summary>
        /// Defaults to true and has no change callback, so setting it only stores the value for
        /// whatever reads or binds it.
        /// </summary>
        public static readonly DependencyProperty ShowScriptableControlsWarningDialogProperty = DependencyProperty.Register(
            "ShowScriptableControlsWarningDialog", typeof(bool), _typeOfThis, new PropertyMetadata(true));

        /// <summary>
        /// Defaults to false; like the opening-script flag below, it is stored without a change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty DisableScriptableControlsProperty = DependencyProperty.Register(
            "DisableScriptableControls", typeof(bool), _typeOfThis, new PropertyMetadata(false));

        public static readonly DependencyProperty IsScriptingRunWorksheetOpenProperty = DependencyProperty.Register(
            "IsScriptingRunWorksheetOpen", typeof(bool), _typeOfThis, new PropertyMetadata(false));

        /// <summary>
        /// Whether scripts run again when the worksheet recalculates; handed to the model.
        /// </summary>
        public static readonly DependencyProperty IsScriptingRunWorksheetRecalculateProperty = DependencyProperty.Register(
            "IsScriptingRunWorksheetRecalculate", typeof(bool), _typeOfThis,
            new PropertyMetadata(false, (d, e) => ((WorksheetControl)d)._model.HandleScriptingRunWorksheetRecalculate((bool)e.NewValue)));

        /// <summary>
        /// Defaults to an empty string rather than null, so readers see empty when no custom
        /// directory is set.
        /// </summary>
        public static readonly DependencyProperty CustomPathToPythonDirProperty = DependencyProperty.Register(
            "CustomPathToPythonDir", typeof(string), _typeOfThis, new PropertyMetadata(string.Empty));

        public bool ShowScriptableControlsWarningDialog
        {
            get => (bool)GetValue(ShowScriptableControlsWarningDialogProperty);
            set => SetValue(ShowScriptableControlsWarningDialogProperty, value);
        }

        public bool DisableScriptableControls
        {
            get => (bool)GetValue(DisableScriptableControlsProperty);
            set => SetValue(DisableScriptableControlsProperty, value);
        }

        public bool IsScriptingRunWorksheetOpen
        {
            get => (bool)GetValue(IsScriptingRunWorksheetOpenProperty);
            set => SetValue(IsScriptingRunWorksheetOpenProperty, value);
        }

        public bool IsScriptingRunWorksheetRecalculate
        {
            get => (bool)GetValue(IsScriptingRunWorksheetRecalculateProperty);
            set => SetValue(IsScriptingRunWorksheetRecalculateProperty, value);
        }

        public string CustomPathToPythonDir
        {
            get => (string)GetValue(CustomPathToPythonDirProperty);
            set => SetValue(CustomPathToPythonDirProperty, value);
        }

        #endregion

        /// <summary>
        /// Shared with the view model, and disposed by this control in Dispose even when the caller
        /// passed it in.
        /// </summary>
        private readonly IWorksheetModel _model;
        private readonly WorksheetViewModel _viewModel;

        /// <summary>
        /// Runs once per application domain, before the first instance. Each service is added only
        /// if its slot is still empty, so one the host registered earlier wins. The item manager
        /// already registered, or a new one, also fills the whiteboard and container item manager
        /// slots when those are empty.
        /// </summary>
        static WorksheetControl()
        {
            // The view models look these services up; nothing else registers the worksheet's own.
            var itemManager = AppServiceRegistry.GetService<IWorksheetItemManager>();
            if (itemManager == null)
            {
                itemManager = new WorksheetItemManager();
                AppServiceRegistry.AddService<IWorksheetItemManager>(itemManager);
            }
            if (AppServiceRegistry.GetService<IWhiteboardItemManager>() == null)
            {
                AppServiceRegistry.AddService<IWhiteboardItemManager>(itemManager);
            }
            if (AppServiceRegistry.GetService<IContainerItemManager>() == null)
            {
                AppServiceRegistry.AddService<IContainerItemManager>(itemManager);
            }
            if (AppServiceRegistry.GetService<IControlFactory>() == null)
            {
                AppServiceRegistry.AddService<IControlFactory>(new ControlFactory());
            }
            if (AppServiceRegistry.GetService<IMouseFacade>() == null)
            {
                AppServiceRegistry.AddService<IMouseFacade>(new MouseFacade());
            }
            if (AppServiceRegistry.GetService<IRegionCollectionWithPropertyCreator>() == null)
            {
                AppServiceRegistry.AddService<IRegionCollectionWithPropertyCreator>(new RegionCollectionWithPropertyCreator());
            }
            if (AppServiceRegistry.GetService<IFontManager>() == null)
            {
                AppServiceRegistry.AddService<IFontManager>(new FontManager());
            }
        }

        /// <summary>
        /// Lets the control be created without arguments, for example from XAML, with a fresh
        /// model.
        /// </summary>
        public WorksheetControl()
            : this(new WorksheetModel())
        {
        }

        /// <summary>
        /// Order matters: the text styles manager is set on the model before the view model takes
        /// it, and the message dictionary is merged before Resources is handed to the view model,
        /// so the view model receives both already in place.
        /// </summary>
        public WorksheetControl(IWorksheetModel model)
        {
            _model = model;
            // The model keeps the worksheet's text styles (saved with it); the view model edits them.
            _model.TextStylesManager = new TextStylesCollectionManager();
            // A relative pack URI into the worksheet assembly's own resources.
            Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("/Valbeza.Controls.Worksheet;component/src/WorksheetMessages.xaml", UriKind.Relative)
            });
            _viewModel = new WorksheetViewModel(_model, Resources, _model.TextStylesManager);
            // The page templates bind against the view model through this DataContext.
            DataContext = _viewModel;
            // The regions read the worksheet's properties from this control.
            _viewModel.PropertyChanged += (s, e) => PropertyChanged?.Invoke(this, e);
            // Passing true registers the control; Dispose passes false to remove it.
            WorksheetPropertiesManager.SetOrRemoveWorksheetPropertiesSource(this, true);
            // The regions inherit the worksheet's number and matrix formats.
            SetValue(AttachedProperties.DisplayNumberFormatProperty, _viewModel.DisplayNumberFormat);
            SetValue(AttachedProperties.ResultMatrixFormatProperty, _viewModel.ResultMatrixFormat);

            // Lets the worksheet itself take keyboard focus, so its command bindings can receive
            // routed commands when no region has focus.
            Focusable = true;
            // ItemsSource is the view model's VisiblePages collection, so containers exist only
            // for pages in that collection; the NonClippingStackPanel stacks them one under
            // another.
            VisiblePagesControl = new ItemsControl
            {
                Focusable = true,
                ItemsSource = _viewModel.VisiblePages,
                ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(NonClippingStackPanel)))
            };
            // The items control is the control's whole content; there is no other visual layer.
            Content = VisiblePagesControl;

            // The view model's bindings carry the worksheet, editing and equation commands.
            CommandBindings.AddRange(_viewModel.CommandBindings);
            // The worksheet's spell-check flag; its spell-check regions then take it again.
            CommandBindings.Add(new System.Windows.Input.CommandBinding(WorksheetCommands.ToggleSpellCheckEnabledCommand, (s, e) =>
            {
                // Inverts the current spell-check flag on this control, for example false becomes
                // true. The explicit PropertyChanged is needed because setting the attached
                // property does not raise this control's event, and RefreshDictionary then runs
                // with the new state.
                SetValue(SpellCheck.IsEnabledProperty, !SpellCheckEnabled);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SpellCheckEnabled)));
                RefreshDictionary();
            }));
            // Cleared again in Dispose by passing null.
            WorksheetBehavior.SetUIEventsHandler(this, _viewModel);
        }

        #region View

        /// <summary>
        /// The items control that shows the visible pages.
        /// </summary>
        public ItemsControl VisiblePagesControl { get; }

        /// <summary>
        /// The nearest ScrollViewer at or above this control in the tree, looked up again on every
        /// read.
        /// </summary>
        public ScrollViewer ScrollViewer => this.TryFindAncestorIncludingSelf<ScrollViewer>();

        #endregion

        #region Worksheet state (from the view model)

        /// <summary>
        /// Internal accessors expose the same objects the control wraps, with no extra state.
        /// </summary>
        internal IWorksheetViewModel ViewModel => _viewModel;

        internal IWorksheetModel Model => _model;

        public IWorksheetPageManager PageManager => _viewModel.PageManager;

        public WorksheetPageLayout PageLayout => _viewModel.PageLayout;

        public ObservableRangeCollection<IWhiteboardItem> WorksheetItems => _viewModel.WorksheetItems;

        public IWhiteboardItem ActiveItem => _viewModel.ActiveItem;

        /// <summary>
        /// The items of the section being edited: the content, a header or a footer.
        /// </summary>
        public IList<IWhiteboardItem> ActiveSectionItems => _viewModel.ActiveSection.WhiteboardItems;

        /// <summary>
        /// Reads and writes go straight through to the view model; the control keeps no copy of the
        /// point.
        /// </summary>
        public Point InsertionPoint
        {
            get => _viewModel.InsertionPoint;
            set => _viewModel.InsertionPoint = value;
        }

        public bool IsContentActive => _viewModel.IsContentActive;

        public ITextStylesManager TextStylesManager => _model.TextStylesManager;

        /// <summary>
        /// Replacing the manager here also changes what Inputs and Outputs return, since both read
        /// through the model's current manager.
        /// </summary>
        public Valbeza.Controls.Core.IORegions.IIORegionManager InputOutputRegionManager
        {
            get => _model.InputOutputRegionManager;
            set => _model.InputOutputRegionManager = value;
        }

        /// <summary>
        /// The worksheet's items that are input/output regions or hold them (the tags and aliases
        /// are saved and read for these).
        /// </summary>
        public IEnumerable<Valbeza.Controls.Core.IORegions.IIORegionBase> IORegions => WorksheetItems.OfType<Valbeza.Controls.Core.IORegions.IIORegionBase>();

        /// <summary>
        /// Both unit lists live on the model; after editing them,
        /// HandleCustomBaseDerivedUnitsSystemChanged passes them on.
        /// </summary>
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

        /// <summary>
        /// The text format of the section being edited (content, header or footer).
        /// </summary>
        public Valbeza.Core.TextFormat TextFormat => _viewModel.GetCurrentTextFormat();

        /// <summary>
        /// If the model's InputOutputRegionManager is null, reading this or Outputs throws a
        /// NullReferenceException.
        /// </summary>
        public Valbeza.Controls.Core.IORegions.IIOItemCollection Inputs => _model.InputOutputRegionManager.Inputs;

        public Valbeza.Controls.Core.IORegions.IIOItemCollection Outputs => _model.InputOutputRegionManager.Outputs;

        /// <summary>
        /// The element the format panels act on: the active descendant, else the selected
        /// descendants gathered in one collection (<see cref="RegionCollectionWithProperty"/>);
        /// null when nothing is active or selected.
        /// </summary>
        public DependencyObject CurrentElement
        {
            get
            {
                // An active descendant wins over any selection. For example, with one region
                // active and three others selected, the active one is returned.
                if (_viewModel.ActiveDescendant is DependencyObject active)
                {
                    return active;
                }
                var selected = _viewModel.SelectedDescendants;
                // A null selection and an empty one both yield null. Otherwise a new collection
                // object is built on every read, so two reads never return the same instance.
                return selected != null && selected.Count > 0 ? new RegionCollectionWithProperty(selected) : null;
            }
        }

        /// <summary>
        /// Whether the input/output designation shows (inherited by the worksheet's regions).
        /// </summary>
        public bool ShowInputOutputDesignation
        {
            get => DocumentAttachedProperties.GetShowInputOutputDesignation(this);
            set => DocumentAttachedProperties.SetShowInputOutputDesignation(this, value);
        }

        /// <summary>
        /// The view model's property changes (IsHeaderActive, IsFooterActive, ...), sent by the worksheet.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The font map is the view model's own dictionary, read live on each call.
        /// </summary>
        public IDictionary<IdLabels, ExtendedFont> LabeledIdFormat => _viewModel.LabeledIdFormat;

        /// <summary>
        /// Subscriptions are stored on the view model's event, so handlers stay attached there
        /// until removed.
        /// </summary>
        public event Action DictionaryUpdated
        {
            add => _viewModel.DictionaryUpdated += value;
            remove => _viewModel.DictionaryUpdated -= value;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Makes this worksheet the one the user edits: focus, insertion point and active page.
        /// </summary>
        public void Activate()
        {
            // Passes this control in so the view model can act on the control that hosts it.
            _viewModel.Activate(this);
        }

        public void MoveItem(IWhiteboardItem item, Point location)
        {
            _viewModel.MoveItem(item, location);
        }

        public int GetItemWorksheetPageIndex(IWhiteboardItem item) => _viewModel.GetItemWorksheetPageIndex(item);

        /// <summary>
        /// Also run by the spell-check toggle binding after it flips the flag.
        /// </summary>
        public void RefreshDictionary() => _viewModel.RefreshDictionary();

        /// <summary>
        /// Blocks until the engine has processed the pending calculation.
        /// </summary>
        public void WaitForCalculation() => _model.FireWaitForCalculationIdle();

        /// <summary>
        /// Hands the edited custom unit lists to the engine while the unit system stays Custom.
        /// </summary>
        public void HandleCustomBaseDerivedUnitsSystemChanged() => _model.HandleCustomBaseDerivedUnitsSystemChanged();

        /// <summary>
        /// These four delegate to the same view model methods the input and output region command
        /// bindings use, so the host and the commands agree on when toggling is allowed.
        /// </summary>
        public bool CanToggleInputRegion() => _viewModel.CanToggleRegionsAsInput();

        public bool CanToggleOutputRegion() => _viewModel.CanToggleRegionsAsOutput();

        public void ToggleInputRegion() => _viewModel.ToggleInputRegions();

        public void ToggleOutputRegion() => _viewModel.ToggleOutputRegions();

        /// <summary>
        /// Must be paired with PostPrintUpdateWorksheetLayout. The page manager makes the print
        /// range visible at the display height, and UpdateLayout then measures and arranges
        /// synchronously so those pages exist before printing reads them.
        /// </summary>
        public void PrePrintUpdateWorksheetLayout(PageIndexRange pageRange)
        {
            PageManager.PrePrintUpdateVisiblePages(pageRange, PageLayout.DisplayHeight);
            UpdateLayout();
        }

        public void PostPrintUpdateWorksheetLayout()
        {
            // Restores the visible pages using the same display height that the pre-print step
            // used.
            PageManager.PostPrintUpdateVisiblePages(PageLayout.DisplayHeight);
        }

        /// <summary>
        /// Finds the first item, in the view model's traversal order, that carries the tag. Once
        /// found is set, every later callback returns false at once, so a later match cannot
        /// replace the first. Returns null when no item matches or items is empty.
        /// </summary>
        public IWhiteboardItem TraverseWhiteboardItemsForBookmarkTag(IEnumerable<IWhiteboardItem> items, string bookmarkTag)
        {
            IWhiteboardItem found = null;
            _viewModel.TraverseWhiteboardItems(items, (item, isContentItem) =>
            {
                if (found != null)
                {
                    return false;
                }
                // Items that are not DependencyObjects can never match, because the tag is read
                // from the element.
                if (item is DependencyObject element && BookmarkTag.HasBookmarkTag(element, bookmarkTag))
                {
                    found = item;
                    return false;
                }
                return true;
            }, true);
            return found;
        }

        /// <summary>
        /// Scrolls to the first worksheet item that carries the bookmark tag.
        /// </summary>
        public void BringFirstTagItemIntoView(string bookmarkTag)
        {
            // Only WorksheetItems is searched; nothing is scrolled when no item carries the tag.
            var item = TraverseWhiteboardItemsForBookmarkTag(WorksheetItems, bookmarkTag);
            if (item != null)
            {
                _viewModel.VisualHelper.BringIntoView(item);
            }
        }

        public void UpdateIsRegionBorderShownState()
        {
            _viewModel.UpdateIsRegionBorderShownState();
        }

        /// <summary>
        /// The UI events handler and the properties registration are removed first; then the view
        /// model is disposed before the model it was built on.
        /// </summary>
        public void Dispose()
        {
            WorksheetBehavior.SetUIEventsHandler(this, null);
            WorksheetPropertiesManager.SetOrRemoveWorksheetPropertiesSource(this, false);
            _viewModel.Dispose();
            _model.Dispose();
        }

        #endregion

        #region IWorksheetProperties

        /// <summary>
        /// The getter and setter both go to the view model; the control stores nothing itself.
        /// </summary>
        public PageLayoutMode WorksheetPageLayoutMode
        {
            get => _viewModel.WorksheetPageLayoutMode;
            set => _viewModel.WorksheetPageLayoutMode = value;
        }

        /// <summary>
        /// The page values below are read from PageLayout on each call, so they always reflect its
        /// current state.
        /// </summary>
        public Thickness PageMargin => PageLayout.PageMargin;

        public Color PageBackgroundColor => PageLayout.PageBackgroundColor;

        public bool HasScriptableControls => _viewModel.HasScriptableControls;

        /// <summary>
        /// Built from PageLayout's width and height on each read, for example a width of 816 and a
        /// height of 1056 give a Size of 816 by 1056.
        /// </summary>
        public Size PageSizeValue => new Size(PageLayout.PageWidth, PageLayout.PageHeight);

        public Size GridCellSize => PageLayout.GridCellSize;

        public string FilePath => DocumentAttachedProperties.GetFilePath(this);

        public bool CacheWorksheet => DocumentAttachedProperties.GetCacheWorksheet(this);

        public CalculationOptions DocCalculationOptions => _model.DocCalculationOptions;

        public CalculationVariables DocCalculationVariables => _model.DocCalculationVariables;

        /// <summary>
        /// Null or empty FilePath gives an empty string, never null; otherwise the folder and
        /// extension are dropped, so a path ending in beam.ext gives beam.
        /// </summary>
        public string WorksheetName => string.IsNullOrEmpty(FilePath) ? string.Empty : Path.GetFileNameWithoutExtension(FilePath);

        public string DisplayFilePath => _viewModel.DisplayFilePath;

        /// <summary>
        /// Reads the attached SpellCheck.IsEnabled on this control, the same value the toggle
        /// binding flips.
        /// </summary>
        public bool SpellCheckEnabled => (bool)GetValue(SpellCheck.IsEnabledProperty);

        public UnitSystems DefaultUnitSystem
        {
            get => _model.DefaultUnitSystem;
            set => _model.DefaultUnitSystem = value;
        }

        public UnitSystems CustomBaseUnitSystem
        {
            get => _model.CustomBaseUnitSystem;
            set => _model.CustomBaseUnitSystem = value;
        }

        public bool SimplifyUnitSystem => _model.SimplifyUnitSystem;

        /// <summary>
        /// A plain auto-property; this control only stores the value.
        /// </summary>
        public string HelpServerPath { get; set; }

        #endregion
    }
}
