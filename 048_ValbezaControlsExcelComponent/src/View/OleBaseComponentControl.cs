/*
 * Hosts an embedded OLE object on a whiteboard as a component that also holds equation controls as
 * input and output sections. The control mostly forwards to a view model and a model taken from
 * its base class: visibility, size and resize data, errors and section indicators live there,
 * while the control handles WPF wiring. Attached properties hold item positions inside the
 * component, and calculating and synchronization status share their properties with
 * EquationControl. Errors arrive through a binding on Error and are shown as adorners.
 * Deserialization must end in EndInit, which ties saved errors to their wrappers before results
 * are dispatched.
 */
using JetBrains.Annotations;
using Valbeza;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Ole;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.Controls.Internal;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;
using Valbeza.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Valbeza.Controls.ExcelComponent.View
{
    public abstract class OleBaseComponentControl : 
        AggregateMathboardControl,
        IOleBaseComponentControl
        , ICalculatableContainer
        , ICalculationHideableChild
        , ICalculationErrorOwner
        , IIORegionContainer
        , ICalculatable
        , ICalculatableInfo
        , ICalculatableResultOwner
        , IResizableElementWithDataStore
        , IResultOwnerWithSerializableEngineResult
        , INodeMessageAdornerReferenceHolder
        , ICalculatableAggregateWithComponent
        , ICalculatableWithDataExchange
    {
        public static DependencyProperty OleComponentLocationTopProperty;
        public static DependencyProperty OleComponentLocationLeftProperty;

        /// <summary>
        /// Identifies the CalculatingStatus dependency property.
        /// </summary>
        /// <remarks>
        /// We re-use the one in EquationControl, so that EquationControls and OLE controls
        /// are attached to the same property.
        /// </remarks>
        public static readonly DependencyProperty CalculatingStatusProperty;


        /// <summary>
        /// Identifies the SynchronizationStatus dependency property.
        /// </summary>
        /// <remarks>
        /// We re-use the one in EquationControl, so that EquationControls and OLE controls
        /// are attached to the same property.
        /// </remarks>
        public static readonly DependencyProperty SynchronizationStatusProperty; 

        private readonly OleBaseComponentViewModel _oleBaseViewModel;
        private readonly OleBaseComponentModel _oleBaseModel;

        /// <summary>
        /// Runs once, before the first use of the type. Every dependency property and the merged
        /// error dictionary are ready before any instance is built.
        /// </summary>
        static OleBaseComponentControl()
        {
            // NaN is the default and means no position has been set. The change callback copies
            // each new value into the previous-location attached property.
            OleComponentLocationTopProperty = DependencyProperty.RegisterAttached(
                    "OleComponentLocationTop",
                    typeof(double),
                    typeof(OleBaseComponentControl),
                    new PropertyMetadata(double.NaN, HandleOleComponentLocationTopChanged)
                );

            OleComponentLocationLeftProperty = DependencyProperty.RegisterAttached(
                    "OleComponentLocationLeft",
                    typeof(double),
                    typeof(OleBaseComponentControl),
                    new PropertyMetadata(double.NaN, HandleOleComponentLocationLeftChanged)
                );

            // Error is a read-only CLR property. Its value only comes from the binding set up in
            // Init, and every change runs ErrorChanged.
            ErrorProperty = DependencyProperty.Register(
                "Error", typeof(EngineError),
                typeof(OleBaseComponentControl),
                new FrameworkPropertyMetadata(null, ErrorChanged));

            // Adding this type as an owner with its own metadata means a resize start or end on
            // any instance reaches IsResizingChanged, which forwards it to the view model.
            ResizableElementAttachedProperties.IsResizingProperty
                .AddOwner(
                    typeof(OleBaseComponentControl),
                    new FrameworkPropertyMetadata(IsResizingChanged)
                );

            // Merges this component's error texts into the shared engine message table, so its
            // error resource strings can be resolved like the others.
            EngineErrorMessages.MergeDictionary(ResourceProvider<OleBaseComponentErrorsDictionary>.Instance);

            CalculatingStatusProperty = EquationControl.CalculatingStatusProperty.AddOwner(typeof(OleBaseComponentControl));
            SynchronizationStatusProperty = EquationControl.SynchronizationStatusProperty.AddOwner(typeof(OleBaseComponentControl));
        }


        /// <summary>
        /// Keeps PreviousLocationTop in step with OleComponentLocationTop. The
        /// WhiteboardItemsForXamlSerialization setter does the reverse, reading the previous
        /// location back into these properties.
        /// </summary>
        private static void HandleOleComponentLocationTopChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            obj.SetValue(AttachedProperties.PreviousLocationTopProperty, args.NewValue);
        }

        private static void HandleOleComponentLocationLeftChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            obj.SetValue(AttachedProperties.PreviousLocationLeftProperty, args.NewValue);
        }

        /// <summary>
        /// With the Get/Set pair, XAML can use OleComponentLocationTop as an attached property.
        /// Hidden keeps it out of designer serialization.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static double GetOleComponentLocationTop(DependencyObject whiteboardItem)
        {
            return (double)whiteboardItem.GetValue(OleComponentLocationTopProperty);
        }
        public static void SetOleComponentLocationTop(DependencyObject whiteboardItem, double value)
        {
            whiteboardItem.SetValue(OleComponentLocationTopProperty, value);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static double GetOleComponentLocationLeft(DependencyObject whiteboardItem)
        {
            return (double)whiteboardItem.GetValue(OleComponentLocationLeftProperty);
        }
        public static void SetOleComponentLocationLeft(DependencyObject whiteboardItem, double value)
        {
            whiteboardItem.SetValue(OleComponentLocationLeftProperty, value);
        }

        /// <summary>
        /// Writes FrameworkElement.WidthProperty directly on the item. Because it takes a
        /// DependencyObject, the item does not have to be passed as a FrameworkElement.
        /// </summary>
        public static void SetItemWidth(DependencyObject whiteboardItem, double value)
        {
            whiteboardItem.SetValue(FrameworkElement.WidthProperty, value);
        }

        /// <summary>
        /// The unboxing cast needs the stored value to be a double, which holds for WidthProperty;
        /// an unset width reads as NaN.
        /// </summary>
        public static double GetItemWidth(DependencyObject whiteboardItem)
        {
            return (double)whiteboardItem.GetValue(FrameworkElement.WidthProperty);
        }

        public static void SetItemHeight(DependencyObject whiteboardItem, double value)
        {
            whiteboardItem.SetValue(FrameworkElement.HeightProperty, value);
        }

        public static double GetItemHeight(DependencyObject whiteboardItem)
        {
            return (double)whiteboardItem.GetValue(FrameworkElement.HeightProperty);
        }

        /// <summary>
        /// Sets the computing status interactively.
        /// </summary>
        /// <param name="computingStatus">The computing status.</param>
        public override void SetCalculatingStatus(CalculatingStatus computingStatus)
        {
            // The base class handles its own status first. The value is then stored in the shared
            // property, which the CalculatingStatus getter reads back.
            base.SetCalculatingStatus(computingStatus);

            SetValue(CalculatingStatusProperty, computingStatus);
        }

        /// <summary>
        /// Gets the computing status.
        /// </summary>
        /// <value>
        /// The computing status.
        /// </value>
        public override CalculatingStatus CalculatingStatus =>
            (CalculatingStatus) GetValue(CalculatingStatusProperty);

        /// <summary>
        /// Sets the synchronization status.
        /// </summary>
        /// <param name="syncStatus">The synchronization status.</param>
        public override void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
            // Same order as SetCalculatingStatus: base handling first, then the shared property
            // that the SynchronizationStatus getter reads.
            base.SetSynchronizationStatus(syncStatus);

            SetValue(SynchronizationStatusProperty, syncStatus);
        }

        /// <summary>
        /// Groups the labels by the calculatable that owns each id and hands each group to that
        /// calculatable in one call. For example, two ids on this control and one on child X give
        /// the model a map of two and X a map of one.
        /// </summary>
        public override void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
            // Set the labels on the same controls as before
            var labelsForCalc = new Dictionary<ICalculatable, IDictionary<ResolvedId, string[]>>();

            foreach (KeyValuePair<ResolvedId, string[]> keyValuePair in idLabelMap)
            {
                var id = keyValuePair.Key;
                string[] labels = keyValuePair.Value;

                // Ids that point at the control itself are rebuilt to point at the model, keeping
                // Name and Tag, so the model receives the labels.
                if (id.Calculatable == this)
                {
                    // We provide the set with the correct calculatable!
                    id = new ResolvedId
                    {
                        Calculatable = _oleBaseModel,
                        Name = id.Name,
                        Tag = id.Tag
                    };
                }

                if (!labelsForCalc.ContainsKey(id.Calculatable))
                    labelsForCalc[id.Calculatable] = new Dictionary<ResolvedId, string[]>();

                // Dictionary.Add throws if two ids that compare equal land in the same group.
                labelsForCalc[id.Calculatable].Add(id, labels);
            }

            labelsForCalc.Each(calcToLabelsPair => calcToLabelsPair.Key.SetIdentifierLabels(calcToLabelsPair.Value));
        }

        /// <summary>
        /// Gets the synchronization status.
        /// </summary>
        /// <value>
        /// The synchronization status.
        /// </value>
        public override SynchronizationStatus SynchronizationStatus =>
            (SynchronizationStatus) GetValue(SynchronizationStatusProperty);

        /// <summary>
        /// Guards _componentCookie, so reads and increments from different threads never
        /// interleave.
        /// </summary>
        private readonly object _componentCookieLock = new object();
        /// <summary>
        /// Both casts need the base to expose an OleBaseComponentViewModel whose Model is an
        /// OleBaseComponentModel; otherwise construction throws InvalidCastException.
        /// </summary>
        protected OleBaseComponentControl(OleBaseComponentViewModel viewModel, ResourceDictionary dict)
            : base(viewModel, dict)
        {
            _oleBaseViewModel = (OleBaseComponentViewModel)ViewModel;
            _oleBaseModel = (OleBaseComponentModel)_oleBaseViewModel.Model;
            Init();

            // Init subscribes to OleContainerItemAdded only after the view model may already hold
            // a container item, so an existing item is hooked up here directly.
            if (_oleBaseViewModel.OleContainerItem != null)
            {
                HandleOleContainerItemAdded(_oleBaseViewModel.OleContainerItem);
            }
        }

        /// <summary>
        /// The first merged resource dictionary, if any, goes to the model. The Error binding
        /// follows the "Error" path on the current data context.
        /// </summary>
        private void Init()
        {
            if (Resources.MergedDictionaries.Count> 0)
            {
                _oleBaseModel.Resources = Resources.MergedDictionaries[0];
            }

            _oleBaseModel.OleContainerItemAdded += HandleOleContainerItemAdded;

            Loaded += OnOleComponentLoaded;
            SetBinding(ErrorProperty, "Error");
        }

        /// <summary>
        /// Attaches the view model's size handler on the first Loaded event and then unsubscribes.
        /// A second load does not attach the handler twice.
        /// </summary>
        private static void OnOleComponentLoaded(object sender, RoutedEventArgs e)
        {
            var oleComp = sender as OleBaseComponentControl;
            if (DebugTools.AssertNotNull(oleComp).Failed) return;

            oleComp.SizeChanged += oleComp._oleBaseViewModel.OnSizeChanged;
            oleComp.Loaded -= OnOleComponentLoaded;
        }

        /// <summary>
        /// The cast to bool holds because IsResizingProperty carries bool values.
        /// </summary>
        private static void IsResizingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var oleComp = sender as OleBaseComponentControl;
            if (DebugTools.AssertNotNull(oleComp).Failed) return;
            oleComp._oleBaseViewModel.IsResizing = (bool) args.NewValue;
        }

        /// <summary>
        /// Runs the new-expression routed command with this control as target. Navigation to the
        /// region end is deferred until the active equation control has loaded, because it may not
        /// be in the visual tree yet.
        /// </summary>
        protected void InsertNewOleComponentExpression(string expression, bool navigateToEnd)
        {
            OleBaseComponentCommands.NewOleComponentExpression.Execute(expression, this);

            if (navigateToEnd)
            {
                var equationControl = ActiveItem as IEquationControl;
                if (equationControl != null)
                {
                    WhiteboardItemManager.ExecuteOnLoad(equationControl, equationControl.NavigateRegionEnd);
                }
            }
        }

        public IOleContainerItem OleContainerItem => _oleBaseViewModel.OleContainerItem;

        /// <summary>
        /// Order matters: the item gets its windowless OLE object first, is placed at the
        /// component's origin, and only then is the initial size set.
        /// </summary>
        protected void CreateAndInitOleContainerItem()
        {
            IOleContainerItem newItem = CreateOleContainerItem();
            newItem.CreateWindowlessOle();
            _oleBaseViewModel.AddItemAtLocation(newItem, new Point(0, 0));
            _oleBaseViewModel.SetInitialSize();
        }

        /// <summary>
        /// Each concrete control supplies its own container item. CreateAndInitOleContainerItem
        /// initializes it.
        /// </summary>
        protected abstract IOleContainerItem CreateOleContainerItem();
        /// <summary>
        /// A left mouse button press on the container item activates this component.
        /// </summary>
        protected void HandleOleContainerItemAdded(IOleContainerItem container)
        {
            WhiteboardItemManager.HookupLeftMouseButtonDown(container,item => Activate(true));
        }

        [UsedImplicitly]
        public SectionIndicatorInfo InputSectionIndicator
        {
            get
            {
                return _oleBaseViewModel.InputSectionIndicator;
            }
            set
            {
                _oleBaseViewModel.InputSectionIndicator = value;
            }
        }

        [UsedImplicitly]
        public SectionIndicatorInfo OutputSectionIndicator
        {
            get
            {
                return _oleBaseViewModel.OutputSectionIndicator;
            }
            set
            {
                _oleBaseViewModel.OutputSectionIndicator = value;
            }
        }

        /// <summary>
        /// DependsOn tells XAML serialization to handle IsOutputSectionVisible first, so the
        /// content size is applied after the section visibility it relies on.
        /// </summary>
        [DependsOn(nameof(IsOutputSectionVisible)), UsedImplicitly]
        public Size ContentSizeForXamlSerialization
        {
            get
            {
                return ViewModel.ContentSize;
            }
            set
            {
                ViewModel.ContentSize = value;
            }
        }

        /// <summary>
        /// Whether the input section of the OLE Component is visible.
        /// </summary>
        [DependsOn(WhiteboardItemsPropertyName)]
        public bool IsInputSectionVisible
        {
            get { return _oleBaseViewModel.IsInputSectionVisible; }
            set { _oleBaseViewModel.IsInputSectionVisible = value; }
        }

        /// <summary>
        /// Whether the output section of the OLE Component is visible.
        /// </summary>
        /// <remarks>
        /// A component with visible output has all of its calculatable children removed and wrapped in an uncalculatable model 
        /// that displays the latest output from the calculation process.
        /// When not visible, the component applies all of its children (expressions) to the script engine during calculation.
        /// </remarks>
        [DependsOn(nameof(IsInputSectionVisible))]
        public bool IsOutputSectionVisible
        {
            get { return _oleBaseViewModel.IsOutputSectionVisible; }
            set { _oleBaseViewModel.IsOutputSectionVisible = value; }
        }

        /// <summary>
        /// These strings are compared with PropertyChangedEventArgs.PropertyName, so they must
        /// match the view model's property names exactly.
        /// </summary>
        protected const string WhiteboardItemsPropertyName = "WhiteboardItems";
        protected const string IsInputSectionVisiblePropertyName = "IsInputSectionVisible";
        protected const string IsOutputSectionVisiblePropertyName = "IsOutputSectionVisible";
        /// <summary>
        /// When either section's visibility changes, the control handles context menus only while
        /// at least one section is visible. With both hidden, it stops handling them. The event is
        /// then raised again on the control so its own bindings update.
        /// </summary>
        protected override void ViewModelPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModelPropertyChangedHandler(sender, e);
            if (e.PropertyName == IsOutputSectionVisiblePropertyName
                || e.PropertyName == IsInputSectionVisiblePropertyName)
            {
                AttachedProperties.SetHandlesContextMenu(this, _oleBaseViewModel.IsInputSectionVisible || _oleBaseViewModel.IsOutputSectionVisible);
                FirePropertyChanged(e);
            }
        }

        public bool OutputSectionExists
        {
            get
            {
                return _oleBaseViewModel.OutputSectionExists;
            }
        }

        #region Getters for List Navigator Binding.
        /// <summary>
        /// Returns null unless the model holds more than one item, that is, more than just the
        /// container. Otherwise it returns every item except the container. Cast is lazy, so a
        /// non-EquationControl item throws only when the result is enumerated.
        /// </summary>
        public IEnumerable<EquationControl> Items
        {
            get
            {
                if (_oleBaseModel.WhiteboardItems.Count > 1)
                    return _oleBaseModel.WhiteboardItems.Where(item => !item.Equals(OleContainerItem)).Cast<EquationControl>();
                else
                    return null;
            }
        }

        public double OleContainerItemHeight
        {
            get
            {
                return _oleBaseViewModel.OleContainerItemSize.Height;
            }
        }

        public double OleContainerItemWidth
        {
            get
            {
                return _oleBaseViewModel.OleContainerItemSize.Width;
            }
        }

        /// <summary>
        /// Index 0 of SectionIndicators is the input indicator and index 1 the output indicator.
        /// </summary>
        public double InputsIndicatorTop
        {
            get
            {
                return _oleBaseViewModel.SectionIndicators[0].Top;
            }
        }

        /// <summary>
        /// Bottom is top plus height. For example, top 10 and height 40 give 50.
        /// </summary>
        public double InputsIndicatorBottom
        {
            get
            {
                return InputsIndicatorTop + _oleBaseViewModel.SectionIndicators[0].Height;
            }
        }

        public double OutputsIndicatorTop
        {
            get
            {
                return _oleBaseViewModel.SectionIndicators[1].Top;
            }
        }

        public double OutputsIndicatorBottom
        {
            get
            {
                return OutputsIndicatorTop + _oleBaseViewModel.SectionIndicators[1].Height;
            }
        }

        /// <summary>
        /// Cast is lazy. An input that is not an EquationControl throws during enumeration, not
        /// here.
        /// </summary>
        public IEnumerable<EquationControl> Inputs
        {
            get
            {
                return _oleBaseModel.Inputs.Cast<EquationControl>();
            }
        }

        public IEnumerable<EquationControl> Outputs
        {
            get
            {
                return _oleBaseModel.Outputs.Cast<EquationControl>();
            }
        }
        #endregion

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);
            // Runs after the base handling, marking the keyboard as the most recent input device
            // while the menu opens.
            WpfUtils.SetMostRecentInputDeviceToKeyboardDevice();
        }

        #region EngineResult Stuff

        /// <summary>
        /// Sealed so derived OLE controls keep the base behaviour. Hidden because serialization
        /// goes through EngineResultForSerialization.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public sealed override EngineResult EngineResult
        {
            get
            {
                return base.EngineResult;
            }
            set
            {
                base.EngineResult = value;
            }
        }

        /// <summary>
        /// Packs the current result together with an error only when that error is non-runtime and
        /// raised by this control itself. It is cloned so that turning handles into serial numbers
        /// does not change the live error. In every other case the error part is null.
        /// </summary>
        public EngineResult EngineResultForSerialization
        {
            get
            {
                EngineError clone = null;
                if (Error != null && Error.ErrorSource == this && !Error.IsRuntime)
                {
                    clone = Error.Clone();
                    ResultManager.ErrorHandlesToSerialNumber(clone, Rl);
                }
                return new EngineResult(EngineResult, clone);
            }
            set
            {
                EngineResult = value;
            }
        }
        #endregion

        /// <summary>
        /// The base finishes loading children first. The view model's EndInit runs only when a
        /// container item exists.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();

            // OLE component was never added to _oleBaseViewModel.WhiteboardItems,
            // as only its InputSection and OutputSection were specifically deserialized.
            // thus we must call down here to make sure it's not visually in front of anything.
            if (DebugTools.AssertNotNull(OleContainerItem).Passed)
            {
                _oleBaseViewModel.EndInit();
            }

            // Errors read back from serialized data are reassigned to the wrapper that owns them.
            // The result is then reapplied and committed before anything is dispatched.
            foreach (IOleBaseComponentCalculatableWrapper wrapper in _oleBaseModel.CalculatableWrappers)
            {
                EngineResult serializedResult = wrapper.EngineResult;

                if (serializedResult.Errors.IsNotEmpty())
                    foreach (EngineError error in serializedResult.Errors)
                        error.ErrorSource = wrapper;

                wrapper.EngineResult = serializedResult;
                wrapper.Commit();
            }

            // Errors on the control's own result are claimed by the control, so dispatching below
            // reports them against it.
            if (EngineResult.Errors.IsNotEmpty())
                EngineResult.Errors.Each(err => err.ErrorSource = this);

            ResultManager.DispatchResult(this);
        }

        /// <summary>
        /// Every item gets an empty attribute name.
        /// </summary>
        public override string GetBlockEquationTypeAttributeName(IWhiteboardItem item)
        {
            return string.Empty;
        }

        /// <summary>
        /// The base measures the children, and the view model then adjusts that size to the
        /// component's layout.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            return _oleBaseViewModel.Measure(base.MeasureOverride(constraint));
        }

        #region Calculating Stuff
        public static readonly DependencyProperty ErrorProperty;
        public override EngineError Error
        {
            get { return (EngineError)GetValue(ErrorProperty); }
        }

        private static void ErrorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var oleControl = obj as OleBaseComponentControl;
            if (DebugTools.AssertNotNull(oleControl).Failed) return;

            // Static property callback that forwards to the instance method.
            oleControl.ErrorChanged();
        }

        private NodeMessageAdorner _errorAdorner;
        private RubberBandHighlighter _errorFrame;
        /// <summary>
        /// An error without a source is claimed by this control. An error with a source is expected
        /// to come from a calculatable wrapper.
        /// </summary>
        private void ErrorChanged()
        {
            if (Error != null)
            {
                if (Error.ErrorSource == null)
                {
                    Error.ErrorSource = this;
                }
                else
                {
                    DebugTools.DevAssert(Error.ErrorSource is IOleBaseComponentCalculatableWrapper);
                }
            }
            // Order: hidden errors are marked in the view model, the component's own error display
            // is rebuilt, and then listeners are told.
            _oleBaseViewModel.IndicateHiddenErrors();
            UpdateErrorStateOnComponent();
            FireCalcErrorChanged();
        }

        private void FireCalcErrorChanged()
        {
            FirePropertyChanged(ErrorChangedEventArgs.GetArgs());
        }

        /// <summary>
        /// Clears first, so at most one frame and one message adorner exist. Nothing is drawn for
        /// errors the model marks as coming from a child, or when the error has no resource string.
        /// </summary>
        private void UpdateErrorStateOnComponent()
        {
            ClearErrorOnComponent();
            if (Error != null && !_oleBaseModel.IsErrorFromChild)
            {
                string resString = Error.ResourceString;
                if (DebugTools.AssertNotNull(resString).Passed)
                {
                    // The frame is transparent, with ElementWidth corners; the visible message
                    // comes from the static adorner.
                    _errorFrame = new RubberBandHighlighter(this, new List<UIElement>()) {Color = Colors.Transparent, CornerStyle = HighlightCornerStyle.ElementWidth};
                    _errorAdorner = new NodeMessageAdorner(this, resString, NodeMessageAdornerType.Static);
                }
            }
        }

        /// <summary>
        /// Sends the error to the model rather than the Error property. The display changes when
        /// the bound Error value changes.
        /// </summary>
        public override void SetError(EngineError error)
        {
            _oleBaseModel.SetError(error);
        }

        /// <summary>
        /// Both visuals are removed and the fields reset to null, so calling this twice does
        /// nothing more.
        /// </summary>
        private void ClearErrorOnComponent()
        {
            // Remove existing adorners and halo (if any)..
            if (_errorAdorner != null)
            {
                _errorAdorner.Remove();
                _errorAdorner = null;
            }
            if (_errorFrame != null)
            {
                _errorFrame.Remove();
                _errorFrame = null;
            }

        }

        public void UpdateAllErrors()  
        {
            _oleBaseModel.UpdateAllErrors();
        }
        #endregion

        #region Persistent data epilogs

        /// <summary>
        /// Finishes reading the component once its regions are set: it takes back the
        /// hide-from-calculation state its data carries, and its strategy hands the results to the
        /// wrappers.
        /// </summary>
        protected void DeserializeRegionsEpilog(Valbeza.Serialization.IDeS11NProvider deS11NProvider, object data)
        {
            if (data is Valbeza.PersistentDataObjects.ICalculationHideable hideable)
            {
                HideFromCalculationContext = hideable.IsCalculationDisabled;
            }
            DeserializationStrategy.DeserializeRegionsEpilog(null);
        }

        /// <summary>
        /// Finishes writing the component once its regions are written: its data records whether
        /// it is hidden from calculation, and its strategy hands the results to the wrappers.
        /// </summary>
        protected void SerializeRegionsEpilog(Valbeza.Serialization.IS11NProvider s11NProvider, object data)
        {
            if (data is Valbeza.PersistentData.excelComponentType excelData)
            {
                excelData.disablecalc = HideFromCalculationContext;
            }
            SerializationStrategy.SerializeRegionsEpilog(null);
        }

        #endregion

        #region WhiteboardItemsForXamlSerialization

        /// <summary>
        /// Gets or sets the whiteboard items for XAML serialization.
        /// </summary>
        /// <value>The whiteboard items.</value>
        public override IWhiteboardItem[] WhiteboardItemsForXamlSerialization {
            get {
                return base.WhiteboardItemsForXamlSerialization;
            }
            // Before the base stores the items, a saved previous location on each item is turned
            // into the OLE location properties and the saved value is cleared. Setting those
            // properties with a new value runs their change callbacks, which write the previous
            // location again.
            set {
                foreach (var whiteboardItem in value) {
                    var item = whiteboardItem as DependencyObject;
                    if (item != null && AttachedProperties.PreviousLocationHasLocalValue(item)) {
                        var location = AttachedProperties.GetPreviousLocation(item);
                        AttachedProperties.ClearPreviousLocation(item);
                        item.SetValue(OleComponentLocationLeftProperty, location.X);
                        item.SetValue(OleComponentLocationTopProperty, location.Y);
                    }
                }
                base.WhiteboardItemsForXamlSerialization = value;
            }
        }
        #endregion

        /// <summary>
        /// Both printing-zoom members call through OleContainerItem, so a container item must
        /// exist.
        /// </summary>
        public void SetPrintingZoom(bool set, double? newPrintingZoom)
        {
            OleContainerItem.SetPrintingZoom(set, newPrintingZoom);
        }

        public bool IsPrintingZoomSet
        {
            get
            {
                return OleContainerItem.IsPrintingZoomSet;
            }
        }

        #region IWhiteboardItemResizeable Members

        /// <summary>
        /// Resize data is kept by the view model, which stores and restores it.
        /// </summary>
        public IResizeData StoreResizeData(Size oldSize, Size newSize)
        {
            return _oleBaseViewModel.StoreResizeData(oldSize, newSize);
        }

        public void RestoreResizeData(IResizeData resizeData)
        {
            _oleBaseViewModel.RestoreResizeData(resizeData);
        }

        /// <summary>
        /// Accepts every requested size as is. The resize data does not limit it.
        /// </summary>
        public Size CoerceNewSize(Size newSize, IResizeData resizeData)
        {
            return newSize;
        }
        #endregion

        #region INodeMessageAdornerReferenceHolder Members

        /// <summary>
        /// Builds a new list on each call, holding the error adorner when one is shown and
        /// otherwise empty.
        /// </summary>
        public IEnumerable<NodeMessageAdorner> NodeMessageAdorners
        {
            get
            {
                List<NodeMessageAdorner> adorners = new List<NodeMessageAdorner>();
                if (_errorAdorner != null)
                {
                    adorners.Add(_errorAdorner);
                }
                return adorners;
            }
        }

        #endregion

        #region Open/Close

        /// <summary>
        /// A close is started only when the OLE object is active out of place.
        /// </summary>
        public void CloseOle()
        {
            if (IsOleOpen)
            {
                OleContainerItem.StartOleCloseOperation();
            }
        }

        public bool IsOleOpen => OleContainerItem.IsOutOfPlaceActive;

        #endregion

        #region Data Exchange

        public IDataExchangeModel DataExchangeModel => OleContainerItem.Component;
                
        /// <summary>
        /// Null resets ComponentId to 0 and starts closing the OLE object. A value, such as 7,
        /// stores 7 and aborts any close in progress.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int? ComponentHandle
        {
            get
            {
                return _oleBaseModel.ComponentId;
            }
            set
            {
                if (!value.HasValue)
                {
                    _oleBaseModel.ComponentId = 0;
                    OleContainerItem.StartOleCloseOperation();
                    return;
                }

                _oleBaseModel.ComponentId = value.Value;
                OleContainerItem.AbortOleCloseOperation();
            }
        }

        /// <summary>
        /// Reads under the same lock as the increment, so it never sees a half-done update.
        /// </summary>
        public int ComponentCookieMultiThreaded
        {
            get
            {
                lock (_componentCookieLock)
                {
                    return _componentCookie;
                }
            }
        }

        private int _componentCookie;
        /// <summary>
        /// Increment the Component Cookie, and return the new value.
        /// </summary>
        /// <remarks>
        /// There is an IsAutoCalc for caller info perposes only. For external callers keep the default false value.
        /// </remarks>
        public int IncrementComponentCookieMultiThreaded(bool isAutoCalc = false)
        {
            lock (_componentCookieLock)
            {
                return ++_componentCookie;
            }
        }
        #endregion

        /// <summary>
        /// The Replace step moves result ownership from each wrapped calculatable to its wrapper in
        /// the shared ResultManager.
        /// </summary>
        public void ReplaceCalculatablesWithWrappersInResultManager()
        {
            // Replace is necessary, because it removes the Model as the result owner, so that the
            // wrapper may take over as result owner.
            var wrappers =  _oleBaseModel.CalculatableWrappers;
            foreach (IOleBaseComponentCalculatableWrapper oleBaseComponentCalculatableWrapper in wrappers)
            {
                ResultManager.Instance.ReplaceCalculatable(oleBaseComponentCalculatableWrapper.WrappedCalculatable,
                                                           oleBaseComponentCalculatableWrapper);
            }
        }
        /// <summary>
        /// Same loop as ReplaceCalculatablesWithWrappersInResultManager, but it calls
        /// ReplaceCalculatableAndResult for each wrapper.
        /// </summary>
        public void ReplaceCalculatablesAndResultWithWrappersInResultManager()
        {
            // Replace is necessary, because it removes the Model as the result owner, so that the
            // wrapper may take over as result owner.
            var wrappers = _oleBaseModel.CalculatableWrappers;
            foreach (IOleBaseComponentCalculatableWrapper oleBaseComponentCalculatableWrapper in wrappers)
            {
                ResultManager.Instance.ReplaceCalculatableAndResult(
                    oleBaseComponentCalculatableWrapper.WrappedCalculatable,
                    oleBaseComponentCalculatableWrapper);
            }
        }
    }
}
