/*
 * Hosts a 3D plot region in WPF. The control builds a PlotViewModel3D, routes that view model's
 * commands, and turns its events into views: equations become legend items in the Z equation list,
 * traces become PlotTrace3D views in the graph, and axis view models feed both the axes widget and
 * the graph axes. Dependency properties such as the camera type and background type stay in step
 * with the view model through PropertyChanged handlers that run in both directions. Whether the
 * region is active decides which trackball (spin, pan or zoom) is attached and whether a camera
 * control widget exists. Engine results set between BeginInit and EndInit are held back and
 * dispatched to the result owners only at EndInit.
 */
#nullable enable

using JetBrains.Annotations;

using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Base3D.View;
using Valbeza.Controls.Plots.Base3D.ViewModel;
using Valbeza.Controls.Plots.Plot3D.Tools;
using Valbeza.Controls.Plots.Plot3D.ViewModel;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Undo;
using Valbeza.Wpf;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using Point = System.Windows.Point;

#pragma warning disable CA1822 // Mark members as static
namespace Valbeza.Controls.Plots.Plot3D.View
{
    [TemplatePart(Name = "PART_DragBorder", Type = typeof(RegionBorder))]
    public partial class PlotControl3D : PlotControlBase,
        IPlotControl<XyzEquation>, IPersistentDataProvider
    {
        #region 'Public' Constants...
        /// <summary>
        /// Only the left side has a margin: 0.2 inch, converted to device-independent pixels
        /// through WpfUtils.InchesToDips.
        /// </summary>
        public static readonly Thickness AxesWidgetMargin = new()
        {
            Left = WpfUtils.InchesToDips(0.2),
            Top = 0.0,
            Right = 0.0,
            Bottom = 0.0
        };
        /// <summary>
        /// Assigned in the static constructor by AddOwner on the shared attached property, with
        /// PlotCameraTypeChanged as the change callback.
        /// </summary>
        public static readonly DependencyProperty PlotCameraTypeProperty;

        /// <summary>
        /// These four take on PlotControl's existing properties through AddOwner in the static
        /// constructor. TraceSurfaceFillColorProperty is the only one registered anew for this
        /// type.
        /// </summary>
        public static readonly DependencyProperty TraceSymbolProperty;
        public static readonly DependencyProperty TraceLineStyleProperty;
        public static readonly DependencyProperty TraceColorProperty;
        public static readonly DependencyProperty TraceLineWeightProperty;
        public static readonly DependencyProperty TraceSurfaceFillColorProperty;

        /// <summary>
        /// Both commands are created in the static constructor, with the gestures Ctrl+Shift+F7 and
        /// Ctrl+Shift+F6. They are bound to handlers in BindCommands.
        /// </summary>
        public static readonly RoutedCommand ToggleTrackballVisualCuesCommand;
        public static readonly RoutedCommand ResetCameraLocationCommand;
        #endregion

        #region Private Constants...
        private static readonly Type TypeOfThis = typeof(PlotControl3D);
        /// <summary>
        /// BeginInit sets this flag and EndInit clears it. While it is true, the
        /// EngineResultsForXamlSerialization setter stores its value instead of dispatching it.
        /// </summary>
        private Boolean _intializationInProgress;

        #endregion

        #region Private Fields...
        /// <summary>
        /// Holds the results that arrive during initialization until EndInit dispatches them. It is
        /// then reset to null.
        /// </summary>
        private EngineResult[]? _engineResultsToSetInEndInit;

        /// <summary>
        /// The trackball currently attached to the graph, or null while the region is inactive.
        /// Assign it only through the Trackball property, so the old instance is detached first.
        /// </summary>
        private IBaseTrackball? _trackball;
        /// <summary>
        /// Exists only while the region is active. IsActiveRegionChanged removes it and creates a
        /// new one on every change to active.
        /// </summary>
        private CameraControlWidget? _cameraControlWidget;
        private static readonly RoutedEvent _changedEvent;
        #endregion

        #region Constructors...
        /// <summary>
        /// Static field initializers run before this body, so _typeOfThis is already set when it is
        /// used here, even though it is declared further down.
        /// </summary>
        static PlotControl3D()
        {
            // Registered with no metadata, so the property's default value is null.
            TraceSurfaceFillColorProperty = DependencyProperty.Register(
                nameof(TraceSurfaceFillColor),
                typeof(SolidColorBrush),
                TypeOfThis);
            ToggleTrackballVisualCuesCommand = new RoutedCommand(
                "ToggleTrackballHint",
                TypeOfThis,
                new InputGestureCollection { new KeyGesture(Key.F7, ModifierKeys.Control | ModifierKeys.Shift) });

            ResetCameraLocationCommand = new RoutedCommand(
                nameof(ResetCameraLocation),
                TypeOfThis,
                new InputGestureCollection { new KeyGesture(Key.F6, ModifierKeys.Control | ModifierKeys.Shift) });

            // The list offers nine point counts, from 11 to 101. These match
            // NumberOfPointsMinValue and NumberOfPointsMaxValue.
            PropertyMetadata numberOfPointsMetadata = new PropertyMetadata(new[] { "11", "21", "31", "41", "51", "61", "71", "81", "101" });
            NumberOfPointsValuesCollectionProperty.OverrideMetadata(_typeOfThis, numberOfPointsMetadata);

            #region Static Readonly Fields...

            PlotCameraTypeProperty = AttachedProperties.PlotCameraTypeProperty.AddOwner(
                TypeOfThis,
                new PropertyMetadata(PlotCameraTypeChanged));

            TraceSymbolProperty = PlotControl.TraceSymbolProperty.AddOwner(TypeOfThis);
            TraceLineStyleProperty = PlotControl.TraceLineStyleProperty.AddOwner(TypeOfThis);
            TraceColorProperty = PlotControl.TraceColorProperty.AddOwner(TypeOfThis);
            TraceLineWeightProperty = PlotControl.TraceLineWeightProperty.AddOwner(TypeOfThis);

            // ViewModelModelChanged raises this shared content-changed event with this control as
            // the source.
            _changedEvent = CommonRoutedEvents.ContentChangedEvent.AddOwner(_typeOfThis);

            // When this control is marked as being inside a collapsed whiteboard, the same flag
            // value is copied onto Graph.
            AttachedProperties.ContainedInCollapsedWhiteboardProperty.OverrideMetadata(
                _typeOfThis,
                new FrameworkPropertyMetadata((sender, args) => AttachedProperties.SetContainedInCollapsedWhiteboard(((PlotControl3D)sender).Graph, (Boolean)args.NewValue)));
            #endregion
        }

        /// <summary>
        /// UpdateTraceNumOfPoints checks against these inclusive bounds, and NumberOfPointsMin and
        /// NumberOfPointsMax expose them.
        /// </summary>
        private const Int32 NumberOfPointsMinValue = 11;
        private const Int32 NumberOfPointsMaxValue = 101;

        #endregion

        #region Private Events...

        /// <summary>
        /// Holds the same type as TypeOfThis. The static constructor uses the two fields
        /// interchangeably.
        /// </summary>
        private static readonly Type _typeOfThis = typeof(PlotControl3D);

        #endregion

        #region Public Properties...
        public CameraType3D PlotCameraType
        {
            get => (CameraType3D)GetValue(PlotCameraTypeProperty);
            set => SetValue(PlotCameraTypeProperty, value);
        }

        public String TraceSymbol
        {
            get => (String)GetValue(TraceSymbolProperty);
            set => SetValue(TraceSymbolProperty, value);
        }

        public String TraceLineStyle
        {
            get => (String)GetValue(TraceLineStyleProperty);
            set => SetValue(TraceLineStyleProperty, value);
        }

        public SolidColorBrush TraceColor
        {
            get => (SolidColorBrush)GetValue(TraceColorProperty);
            set => SetValue(TraceColorProperty, value);
        }

        public Double? TraceLineWeight
        {
            get => (Double?)GetValue(TraceLineWeightProperty);
            set => SetValue(TraceLineWeightProperty, value);
        }

        public SolidColorBrush TraceSurfaceFillColor
        {
            get => (SolidColorBrush)GetValue(TraceSurfaceFillColorProperty);
            set => SetValue(TraceSurfaceFillColorProperty, value);
        }
        #endregion

        #region Private Properties...
        [CanBeNull]
        internal IBaseTrackball? Trackball
        {
            get => _trackball;
            // The old trackball is detached, and its mouse handlers are unhooked from the view
            // model, before the new one is attached. Without this, a reused trackball would
            // deliver each event to the view model twice. Assigning the current instance again
            // detaches it and then attaches it afresh.
            set
            {
                if (_trackball is not null)
                {
                    _trackball.Detach();
                    _trackball.MouseUp -= ViewModel.TrackballMouseUp;
                    _trackball.MouseWheel -= ViewModel.TrackballMouseWheel;
                }

                _trackball = value;
                if (_trackball is not null)
                {
                    // The trackball works on the graph container, reads the view model, and acts
                    // on the graph's viewport.
                    _trackball.Attach(
                        _graphContainer,
                        ViewModel,
                        _graph.Viewport);

                    _trackball.MouseUp += ViewModel.TrackballMouseUp;
                    _trackball.MouseWheel += ViewModel.TrackballMouseWheel;
                }
            }
        }

        internal PlotAxesWidget3D AxesWidget
        {
            // Returns null when the host's content is not a PlotAxesWidget3D.
            get => AxesWidgetHost.Content as PlotAxesWidget3D;
            private set
            { 
                // The content assignment runs inside a CommandScope over a new CompoundCommand,
                // which is disposed as soon as the setter returns.
                using var _ = new CommandScope(new CompoundCommand());
                AxesWidgetHost.Content = value;
            }
        }

        [UsedImplicitly, DefaultValue(null)]
        public String? GraphImageFileNameForPrintXamlSerialization
        {
            get
            {
                String? result = null;
                // A file name is produced only while the graph is printing and can print.
                // Otherwise the getter returns null.
                if (_graph.IsInPrinting && _graph.CanPrint)
                {
                    var wasActive = IsActiveRegion;
                    try
                    {
                        if (wasActive)
                        {
                            // Deactivating the region hides the box, drops the trackball and
                            // removes the camera control widget before the image file name is
                            // read. The finally block restores the active state even if reading
                            // throws.
                            IsActiveRegionChanged(false);
                        }
                        result = _graph.ImageFileNameForPrintXamlSerialization;
                    }
                    catch (Exception e)
                    {
                        // A failure is reported as an assertion, and the result stays null.
                        DebugTools.FailAssertion(e.Message);
                    }
                    finally
                    {
                        if (wasActive)
                        {
                            IsActiveRegionChanged(true);
                        }
                    }
                }
                return result;
            }
            set
            {
                // A null value is ignored, so the graph keeps whatever file name it had.
                if (value != null)
                {
                    _graph.ImageFileNameForPrintXamlSerialization = value;
                }
            }
        }

        public override IEnumerable<ICalculatable> CalculatableChildren => ViewModel.CalculatableChildren;

        public RegionBorder? RegionBorder { get; private set; }

        public CameraControlState CameraControlState => ViewModel.CameraControlState;

        private ContentControl AxesWidgetHost => _axesWidgetHost;
        #endregion

        #region Private Fields For Private Controls...
        private readonly SpinTrackball _spinTrackball = new();
        private readonly PanTrackball _panTrackball = new();
        private readonly ZoomTrackball _zoomTrackball = new();
        #endregion

        #region Private Readonly Fields For Private Controls...
        #endregion
        #region Constructors...
        public PlotControl3D()
        {
            // The view model must exist before anything else, because command bindings, event
            // hooks and the generated components all reach it.
            ViewModel = new PlotViewModel3D();
            // The view model's trace, surface, camera and points commands are routed by this control.
            CommandBindings.AddRange(ViewModel.CommandBindings);

            ViewModel.CalculatableAdded += FireCalculatableContainerCalculatableAdded;
            ViewModel.CalculatableRemoved += FireCalculatableContainerCalculatableRemoved;

            // Every use of ZEquationsList, the axes widget host and _graph comes after this call.
            InitializeComponent();

            ViewModel.TraceInserted += ViewModelTraceInserted;
            ViewModel.TraceRemoved += ViewModelTraceRemoved;
            ViewModel.EquationAdded += HandleEquationAdded;
            ViewModel.EquationRemoved += HandleEquationRemoved;
            ViewModel.RequestActivation += ActivateIfNeeded;
            ZEquationsList.ViewModel = ViewModel;
            BindToShowAxisExpressions(ZEquationsList);

            ZEquationsList.ActiveEquationChanged += HandleActiveEquationChanged;
            // Adds the first equation row. ZEquationsList[0] is read below, so the list must hold
            // at least one equation by then.
            ZEquationsList.AddEquationByPosition();

            ViewModel.PropertyChanged += (_, eArgs) =>
                ViewModelPropertyChanged(eArgs.PropertyName);
            // This is subscribed before ActivePlotEquation is assigned. If that assignment raises
            // PropertyChanged, ApplyActivePlotEquation receives the first equation.
            PropertyChanged += OnPropertyChanged;

            ActivePlotEquation = ZEquationsList[0];

            // The widget shares the same three axis view models as the graph axes. The two calls
            // after the subscription push its initial active and highlighted axis into the view
            // model before any change event fires.
            AxesWidget = new PlotAxesWidget3D(
                ViewModel.XAxisViewModel,
                ViewModel.YAxisViewModel,
                ViewModel.ZAxisViewModel);
            AxesWidget.PropertyChanged += AxesWidgetPropertyChanged;
            AxisWidgetActiveAxisChanged();
            AxisWidgetHighlightedAxisChanged();

            // HandleLostFocus offers focus changes to each axis in this list.
            Axes = [AxesWidgetXAxis, AxesWidgetYAxis, AxesWidgetZAxis];

            _graph.XAxis.ViewModel = ViewModel.XAxisViewModel;
            _graph.YAxis.ViewModel = ViewModel.YAxisViewModel;
            _graph.ZAxis.ViewModel = ViewModel.ZAxisViewModel;
            // When an axis view model asks for focus, the region is activated if needed and then
            // the matching axis in the widget is activated.
            ViewModel.XAxisViewModel.RequestFocus += () => AxisRequestFocus(AxesType.X);
            ViewModel.YAxisViewModel.RequestFocus += () => AxisRequestFocus(AxesType.Y);
            ViewModel.ZAxisViewModel.RequestFocus += () => AxisRequestFocus(AxesType.Z);

            ViewModel.ModelChanged += ViewModelModelChanged;
            ViewModel.DeserializationEnded += ReadDataOnDeserializationEnd;

            // Runs while IsActiveRegion is still whatever it was at construction. An inactive
            // region leaves no trackball attached.
            MatchTrackballToCameraAndActiveState();
        }

        private void AxesWidgetPropertyChanged(Object? sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only ActiveAxis and HighlightedAxis changes are relayed to the view model. All other
            // property names are ignored.
            switch (propertyChangedEventArgs.PropertyName)
            {
                case nameof(PlotAxesWidget3D.ActiveAxis):
                    AxisWidgetActiveAxisChanged();
                    break;
                case nameof(PlotAxesWidget3D.HighlightedAxis):
                    AxisWidgetHighlightedAxisChanged();
                    break;
            }
        }
        private void ActivateIfNeeded()
        {
            // Activation happens when either condition fails. For example, an active region whose
            // keyboard focus is in another element still calls Activate(true).
            if (!IsActiveRegion || !IsKeyboardFocusWithin)
            {
                Activate(true);
            }
        }

        private void AxisRequestFocus(AxesType type)
        {
            ActivateIfNeeded();
            AxesWidget.ActivateAxis(type, null);
        }
        #endregion
        #region Constructors For Private Controls...
        #endregion
        #region Public Methods...
        private void MatchTrackballToCameraAndActiveState()
        {
            // An inactive region never keeps a trackball, whatever the camera control state is.
            if (!IsActiveRegion)
            {
                Trackball = null;
                return;
            }

            // The three trackballs are created once per control and reused. The Trackball setter's
            // detach and attach lets the same instance move in and out. An unknown state asserts
            // and leaves the current trackball in place.
            switch (CameraControlState)
            {
                case CameraControlState.Spin:
                    Trackball = _spinTrackball;
                    break;
                case CameraControlState.Pan:
                    Trackball = _panTrackball;
                    break;
                case CameraControlState.Zoom:
                    Trackball = _zoomTrackball;
                    break;
                default:
                    DebugTools.DevAssert(false);
                    break;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // RegionBorder is null when the template lacks the part or the part is not a
            // RegionBorder.
            RegionBorder = Template.FindName("PART_DragBorder", this) as RegionBorder;
        }

        private void AxisWidgetHighlightedAxisChanged()
        {
            // When no axis is highlighted in the widget, the view model's highlighted axis becomes
            // null. Otherwise it becomes the matching axis view model.
            ViewModel.HighlightedAxis = !AxesWidget.HighlightedAxis.HasValue
                ? null
                : GetViewModelForAxesType(AxesWidget.HighlightedAxis.Value);
        }

        private void AxisWidgetActiveAxisChanged()
        {
            ViewModel.ActiveAxis = GetViewModelForAxesType(AxesWidget.ActiveAxisType);
            // The view model receives the axis view model, while the control's ActiveAxis receives
            // the widget's axis object.
            ActiveAxis = AxesWidget.ActiveAxis;
        }

        private Base3DAxisViewModel? GetViewModelForAxesType(AxesType axisType)
        {
            switch (axisType)
            {
                case AxesType.X:
                    return ViewModel.XAxisViewModel;
                case AxesType.Y:
                    return ViewModel.YAxisViewModel;
                case AxesType.Z:
                    return ViewModel.ZAxisViewModel;
                default:
                    // Any value other than X, Y or Z asserts and maps to null.
                    DebugTools.DevAssert(false);
                    return null;
            }
        }

        private void HandleEquationAdded(Int32 index, Int32 previousIndex, IPlotEquationViewModel3D equationViewModel3D)
        {
            var newlyCreated = false;
            // A view model without a proxy gets a new PlotEquation, which copies this control's
            // initialization and deserialization flags. An existing proxy is reset and reused
            // instead.
            if (equationViewModel3D.EquationProxy is null)
            {
                equationViewModel3D.EquationProxy =
                    new PlotEquation
                    {
                        ViewModel = equationViewModel3D, InCustomInitialization = InCustomInitialization, DeserializeMathFormat = DeserializeMathFormat, DeserializeLabeledIdFormat = DeserializeLabeledIdFormat
                    };
                newlyCreated = true;
            }
            else
            {
                equationViewModel3D.EquationProxy.ResetBeforeAdding();
            }

            IEquationListItem item = new EquationListItem
            { 
                Equation = equationViewModel3D.EquationProxy, Margin = new Thickness(0.0)
            };

            // Focus goes to the legend item only when the proxy was reused. Freshly created
            // equations are added without taking focus.
            ZEquationsList.AddItemToLegend(index, item, focus: !newlyCreated);
        }

        private void HandleEquationRemoved(Int32 index, Int32 previousIndex, Direction direction)
        {
            IEquationListItem item = ZEquationsList.RemoveItemAt(index, previousIndex, direction);
            // The removed item is detached from its equation. The error frame is then refreshed,
            // because the removed equation may have carried the error.
            item.Equation = null;
            ShowHideErrorFrame();
        }

        private void ViewModelTraceRemoved(IPlotTraceViewModel3D traceViewModel)
        {
            _graph.RemoveTrace(traceViewModel);
        }

        private void ViewModelTraceInserted(IPlotTraceViewModel3D traceViewModel, Int32 index)
        {
            // Each trace view model gets its own PlotTrace3D view, inserted into the graph at the
            // same index the view model reported.
            var traceView = new PlotTrace3D(traceViewModel);
            _graph.InsertTraceView(traceView, index);
        }

        #region Public Properties...
        public PlotViewModel3D ViewModel { get; private set; }

        /// <summary>
        /// Whether a trace of the plot lets the user change its number of points.
        /// </summary>
        public bool IsNumberOfPointsAvailableBase => ViewModel.Model.Traces.Any(trace => trace.IsNumOfPointsMutable);

        public override Boolean HideFromCalculationContext
        {
            get => ViewModel.HideFromCalculationContext;
            set => ViewModel.HideFromCalculationContext = value;
        }

        #endregion

        #region Protected Properties...
        /// <summary>
        /// True when any equation in the list has an error. By contrast, ErrorMessage reports only
        /// the active equation's error.
        /// </summary>
        protected override Boolean ErrorIsNotNull => _zEquationsList.Equations.Any(plotEquation => plotEquation.PlotCalculatableError != null);

        // By overriding this property we only need to update 
        // the 'ErrorMessage', without introducing any new bindings.

        protected override String ErrorMessage
        {
            get
            {
                String? result = null;
                // With no active equation, the message is null.
                var equation = ActivePlotEquation;

                if (equation != null)
                {
                    result = GetErrorMessage(equation.PlotCalculatableError);
                }

                return result;
            }
        }

        protected override void HandleLostFocus(DependencyObject oldFocused, DependencyObject newFocused)
        {
            // Each axis is offered the focus change with only itself in the list, and Any stops at
            // the first axis that handles it.
            if (Axes.Any(axis => axis.HandleAncestorLostFocus(oldFocused, newFocused, [axis], null)))
            {
                // if at least one axis handled this, then stop
                return;
            }
        }

        PlotGraphAxis AxesWidgetZAxis => AxesWidget.ZAxis;
        PlotGraphAxis AxesWidgetYAxis => AxesWidget.YAxis;
        PlotGraphAxis AxesWidgetXAxis => AxesWidget.XAxis;

        /// <summary>
        /// Measures the full-size graph container through SubElementToResizeData, whereas
        /// PlotGraphViewportSize measures only the 3D viewport.
        /// </summary>
        public override Size PlotGraphSize => SubElementToResizeData.Element.RenderSize;
        internal Size PlotGraphViewportSize => Graph.Viewport.RenderSize;

        #endregion
        #region Public Properties For Private Controls...
        #endregion
        #region Protected Methods...
        public override PlotType PlotType
        {
            get => PlotType.Plot3D;
            // The plot type is fixed. The setter only asserts that callers pass Plot3D.
            protected set => DebugTools.DevAssert(value == PlotType.Plot3D);
        }
        #endregion
        #region Private and Internal Methods...
        protected override void IsActiveRegionChanged(Boolean active)
        {
            base.IsActiveRegionChanged(active);

            // The steps run in order: view model flag, bounding box visibility, trackball choice,
            // then widget. The trackball step reads IsActiveRegion, which the base call has
            // already updated.
            ViewModel.IsActiveRegion = active;

            BoxVisibility = active;

            MatchTrackballToCameraAndActiveState();

            // An existing widget is always removed first, so toggling the region never leaves two
            // widgets, and each activation builds a fresh one over the full-size container.
            if (_cameraControlWidget != null)
            {
                _cameraControlWidget.Remove();
                _cameraControlWidget = null;
            }

            if (active)
            {
                _cameraControlWidget = new CameraControlWidget(_graphContainerFullSize, ViewModel);
            }
        }

        internal Boolean IsCameraControlWidgetVisible => _cameraControlWidget != null;

        public Boolean BoxVisibility
        {
            get => _graph.BoxVisibility;
            private set => _graph.BoxVisibility = value;
        }

        #endregion
        #endregion
        #region IPlotControl...
        public void AddEquations(XyzEquation xyzEquation)
        {
            // Only the Z expression is used, and it goes into the first equation row.
            ZEquationsList[0].EquationSExpression = xyzEquation.ZsExpression;
        }

        internal EquationList ZEquationsList => _zEquationsList;

        protected override IEnumerable<IPlotEquation> GetPlotEquations()
        {
            return ZEquationsList.Equations;
        }

        public override void DelegateFocus()
        {
            // PendingActivation is raised around the base focus delegation. If the loaded control
            // still has no keyboard focus afterwards, the flag is cleared.
            ViewModel.PendingActivation = true;
            base.DelegateFocus();
            if (IsLoaded && !IsKeyboardFocusWithin)
            {
                DebugTools.DevAssert(true);
                ViewModel.PendingActivation = false;
            }
        }
        /// <summary>
        /// Both item lookups assume at least one equation. The first item is the first row's
        /// expression item, and the last is the last row's scaling item.
        /// </summary>
        protected override IWhiteboardItem FirstChildItem { get { return ZEquationsList[0].ExpressionItem; } }
        protected override IWhiteboardItem LastChildItem { get { return ZEquationsList[ZEquationsList.EquationCount - 1].ScalingItem; } }
        #endregion
        #region IResizableElementInfo...
        /// <summary>
        /// Each read builds a new data object around the full-size graph container, with both flags
        /// false.
        /// </summary>
        public SubElementToResizeData SubElementToResizeData { get => new(_graphContainerFullSize, false, false); }
        public Boolean PreserveAspectRatio { get => false; /* no matter how this is set, there'll be no preservation of aspect ratio */ }
        #endregion

        #region IPersistentData...
        /// <summary>
        /// DependsOn makes XAML serialization handle FirstPropertyForXamlSerialization before this
        /// property.
        /// </summary>
        [DependsOn(nameof(FirstPropertyForXamlSerialization))]
        public plotType XamlDataObject
        {
            get => ViewModel.XamlDataObject;
            set => ViewModel.XamlDataObject = value;
        }


        #endregion

        #region Private Changed Callbacks...
        private static void PlotCameraTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // The static callback passes the change to the instance overload and asserts when the
            // object is not a PlotControl3D.
            if (d is PlotControl3D plotControlBase)
            {
                plotControlBase.PlotCameraTypeChanged(args);
            }
            else
            {
                DebugTools.DevAssert(false);
            }
        }

        #endregion
        #region Private DependencyProperty Callbacks...
        private void PlotCameraTypeChanged(DependencyPropertyChangedEventArgs args)
        {
            // A value that is not a CameraType3D asserts, and the change is ignored.
            if (args.NewValue is not CameraType3D)
            {
                DebugTools.DevAssert(false);
                return;
            }

            // Every route that changes the camera type (ribbon, undo, the attached property, a
            // restored worksheet through ReadDataOnDeserializationEnd) ends here, so the graph's
            // camera follows the property.
            _graph.SetCameraType((CameraType3D)args.NewValue);
            // Writing back to the view model raises its PropertyChanged, which sets PlotCameraType
            // to the same value again. WPF raises no new change for an equal value, so the round
            // trip ends there.
            ViewModel.PlotCameraType = (CameraType3D)args.NewValue;
        }

        #endregion
        #region Protected OnEvent Methods...
        protected override void OnBackgroundTypeChanged(BackgroundTypeE newValue)
        {
            base.OnBackgroundTypeChanged(newValue);
            // Same round trip as the camera type: ViewModelPropertyChanged copies
            // PlotBackgroundType back, and the unchanged value stops the loop.
            ViewModel.PlotBackgroundType = newValue;
        }

        #endregion
        #region Methods for Event Handlers...
        private void OnPropertyChanged(Object? sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            switch (propertyChangedEventArgs.PropertyName)
            {
                // Only the grid cell size and the active equation are forwarded to the view model.
                case "GridCellSize":
                    ViewModel.GridCellSize = GridCellSize;
                    break;
                case "ActivePlotEquation":
                    ViewModel.ApplyActivePlotEquation(ActivePlotEquation.ViewModel);
                    break;
            }
        }

        private void ViewModelPropertyChanged(String? propertyName)
        {
            switch (propertyName)
            {
                case "PlotCameraType":
                    PlotCameraType = ViewModel.PlotCameraType;
                    break;
                case "PlotBackgroundType":
                    PlotBackgroundType = ViewModel.PlotBackgroundType;
                    break;
                case "ShowControlLevelErrorFrameForNestedError":
                    ShowHideErrorFrame();
                    break;
                // A change to the view model's calculation error refreshes both the frame and the
                // message, while the nested-error flag refreshes only the frame.
                case nameof(IPlotViewModelBase.PlotCalculatableError):
                    ShowHideErrorFrame();
                    ShowHideErrorMessage();
                    break;
                case nameof(ViewModel.CameraControlState):
                    MatchTrackballToCameraAndActiveState();
                    break;
                case nameof(ViewModel.CameraTransform):
                    // The view model owns the camera transform, and the graph camera just mirrors
                    // it.
                    _graph.Camera.Transform = ViewModel.CameraTransform;
                    break;
            }
        }

        /// <summary>
        /// After deserialization the dependency property is synced from the restored camera type,
        /// the graph's camera takes the restored transform, and the trackball is reset to match
        /// the restored camera.
        /// </summary>
        private void ReadDataOnDeserializationEnd()
        {
            PlotCameraType = ViewModel.PlotCameraType;
            _graph.Camera.Transform = ViewModel.CameraTransform;
            ViewModel.RequestResetTrackball();
        }
        private void ViewModelModelChanged()
        {
            // Raised for every model change, with this control as the source.
            RaiseEvent(new RoutedEventArgs(_changedEvent, this));
        }

        #endregion
        #region Command Bindings For 'Public Static' Routed Commands...
        protected override void BindCommands()
        {
            base.BindCommands();

            // Adding a row and deleting a trace share one CanExecute, which enables them only
            // while the equation list has focus.
            CommandBindings.Add(new CommandBinding(
                PlotControlBase.addRowCommand,
                AddRowCommandExecute,
                CanExecuteAddOrRemoveTraceCommand));
            CommandBindings.Add(new CommandBinding(
                PlotControlBase.DeleteTraceCommand,
                DeleteTraceCommandExecute,
                CanExecuteAddOrRemoveTraceCommand));
            CommandBindings.Add(new CommandBinding(
                ToggleTrackballVisualCuesCommand,
                ToggleTrackballVisualCues));

            CommandBindings.Add(new CommandBinding(
                ResetCameraLocationCommand,
                ResetCameraLocation));
        }

        private void ResetCameraLocation(Object? sender, ExecutedRoutedEventArgs args)
        {
            // keep the X and Y on the camera plane
            Point3D position = _graph.Camera.Position;
            position.X = 0.0;
            position.Y = 0.0;

            // this results in a perfectly top-down view, with no roll
            var lookDirection = new Vector3D(0.0, 0.0, -position.Z);

            // For example, a camera at (3, 4, 10) moves to (0, 0, 10) and looks along (0, 0, -10),
            // straight at the origin.
            _graph.Camera.Position = position;
            _graph.Camera.LookDirection = lookDirection;

            if (_graph.Camera is PerspectiveCamera perspectiveCamera)
            {
                // Only a perspective camera gets the fixed 9.55-degree field of view. Other camera
                // types keep theirs.
                perspectiveCamera.FieldOfView = 9.55;
            }
            // Clears the view model's stored rotation. The trackball is then reset so its state
            // agrees with the identity transform.
            ViewModel.CameraTransform = Transform3D.Identity;
            ViewModel.RequestResetTrackball();
        }

        private void ToggleTrackballVisualCues(Object sender, ExecutedRoutedEventArgs e)
        {
            _graph.ToggleVisualTrackballCues();
        }

        private void AddRowCommandExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            // The insert-row command runs with the Z equation list as its target.
            EquationCommands.InsertRow.Execute(null, ZEquationsList);
        }

        private void DeleteTraceCommandExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            var zList = ZEquationsList;
            // Removes the list's selected item in the reverse direction.
            zList.RequestRemoveItem(zList.SelectedItem, Direction.Reverse);
        }

        protected static void CanExecuteAddOrRemoveTraceCommand(Object sender,
            CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            // Other senders leave CanExecute at its default of false.
            if (sender is PlotControl3D plotControl3D)
            {
                canExecuteRoutedEventArgs.CanExecute = plotControl3D.ViewModel.EquationListHasFocus;
            }
        }

        private void HandleActiveEquationChanged(IPlotEquation? equationControl)
        {
            // Switching to a different equation commits the previous one first, unless it is
            // already committed or empty. Null or the same equation changes nothing.
            if (equationControl != null && ActivePlotEquation != equationControl)
            {
                if (ActivePlotEquation != null && !ActivePlotEquation.IsCommitted && !ActivePlotEquation.IsPlotEquationEmpty)
                {
                    ActivePlotEquation.Commit();
                }
                ActivePlotEquation = equationControl;
            }
            // The error message is refreshed on every call, including when the active equation
            // stays the same.
            ShowHideErrorMessage();
        }

        #endregion
        #region Methods for Command Handlers...
        internal Boolean IsAxisSelectorVisible => AxesWidgetHost.IsVisible;

        #endregion
        #region SerialNodes handling access methods...
        #region Public Interface For Serialization Support...

        #region 'Public' Methods...
        [UsedImplicitly, DefaultValue(null)]
        [DependsOn(nameof(FirstPropertyForXamlSerialization))]
        public EngineResult[] EngineResultsForXamlSerialization
        {
            get
            {
                Func<ICalculatableResultOwner, EngineResult> result;
                result = wrapper =>
                {
                    // An owner that has a serialization-specific result contributes that result.
                    // Any other owner contributes its current EngineResult.
                    return wrapper
                        is IResultOwnerWithSerializableEngineResult resultOwnerWithSerializableEngineResult
                            ? resultOwnerWithSerializableEngineResult.EngineResultForSerialization
                            : wrapper.EngineResult;
                };
                // The array follows the order of ResultOwners, the same sequence DispatchResults
                // hands to ResultManager.
                return ResultOwners.Select(result).ToArray();
            }
            set
            {
                // During initialization the value is only stored, and EndInit dispatches it.
                if (_intializationInProgress)
                {
                    _engineResultsToSetInEndInit = value;
                }
                else
                {
                    DispatchResults(value);
                }
            }
        }

        private void DispatchResults(EngineResult[]? value)
        {
            // A null array is ignored.
            if (value != null)
            {
                ResultManager.DispatchResults(value, ResultOwners);
            }
        }
        #endregion
        /// <summary>
        /// Filters every calculatable, hidden or visible, to those that own results.
        /// </summary>
        public IEnumerable<ICalculatableResultOwner> ResultOwners => ViewModel.CollectHiddenAndVisibleCalculatables().OfType<ICalculatableResultOwner>();

        #region Public Properties...

        #endregion
        #region Public Interface For Private Classes...
        internal PlotGraph3D Graph => _graph;
        #endregion
        #region IValbezaXamlSerializable...

        public override void BeginInit()
        {
            // Nested BeginInit calls and leftover pending results both trigger assertions.
            DebugTools.DevAssert(!_intializationInProgress);
            DebugTools.DevAssert(_engineResultsToSetInEndInit == null);
            _intializationInProgress = true;
            base.BeginInit();
        }

        public override void EndInit()
        {
            // All steps are skipped when the assertion fails, that is, when no BeginInit preceded
            // this call.
            if (DebugTools.DevAssert(_intializationInProgress) == AssertionE.Passed)
            {
                base.EndInit();
                // The flag is cleared before dispatching, so any later write to
                // EngineResultsForXamlSerialization dispatches at once instead of being stored.
                _intializationInProgress = false;

                DispatchResults(_engineResultsToSetInEndInit);
                _engineResultsToSetInEndInit = null;

                // Custom initialization ends together with XAML initialization.
                if (InCustomInitialization) { InCustomInitialization = false; }
            }
        }
        #endregion


        #region Debug Only Methods...

        #endregion
        #region Other Methods...
        public IEnumerable<TResult> SelectTraceViews<TResult>(Func<PlotTrace3D, TResult> selector)
        {
            return _graph.SelectTraceViews(selector);
        }

        public Int32 TraceCount => _graph.TraceViewsCount;

        protected override Boolean ShouldSerializeProperty(DependencyProperty dp)
        {
            // A property is written only if the base allows it and the descriptor for this type
            // reports it as attached.
            return base.ShouldSerializeProperty(dp)
                   && DependencyPropertyDescriptor.FromProperty(dp, _typeOfThis).IsAttached;
        }
        #endregion
        #endregion
        #endregion

        #region IPersistentDataProvider...
        public IList<IRegionPersistentData>? SetRegionPersistentData(IDeS11NProvider d11NProvider, Object data)
        {
            // The data must be a plotType, and any other type throws when cast. The
            // axis-expressions flag is read separately from the view model data.
            ViewModel.SetDataObject(d11NProvider, (plotType)data);
            ShowAxisExpressions = ((plotType)data).showaxisexpressions;
            return null;
        }

        internal void ActivateAxis(AxesType axis)
        {
            AxesWidget.ActivateAxis(axis, FocusNavigationDirection.Next);
        }

        public Object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            // Adds the control's axis-expressions flag to the data object built by the view model,
            // mirroring SetRegionPersistentData.
            var plot = (plotType)ViewModel.GetDataObject(s11NProvider);
            plot.showaxisexpressions = ShowAxisExpressions;
            return plot;
        }

        #endregion

        #region Protected Methods...
        protected override List<EquationControl> BuildEquationList()
        {
            var result = new List<EquationControl>();
            // Collects the controls from the Z equation list only.
            AddEquationsFromList(_zEquationsList, result);
            return result;
        }

        #endregion
        #region IDisposable Implementation...
        public override void Dispose()
        {
            // Disposes only the graph.
            _graph.Dispose();
        }

        #endregion

        #region IInPlaceEditablePanel Implentation...
        protected override void Commit()
        {
            ViewModel.Commit();
        }

        #endregion

        #region Protected Properties...
        /// <summary>
        /// The frame also shows when the view model reports a nested error, even if the base
        /// conditions are not met.
        /// </summary>
        protected override Boolean ErrorFrameShouldBeVisible => base.ErrorFrameShouldBeVisible || ViewModel.ShowControlLevelErrorFrameForNestedError;
        #endregion

        #region Event handlers...
        private void OnSizeChangedOfElementAffectingGraphWidth(Object sender, SizeChangedEventArgs args)
        {
        }
        #endregion

        /// <summary>
        /// This is the hook to allow the ribbon button to change the number of points on the selected traces
        /// after the plot has been displayed
        /// </summary>
        /// <param name="numberOfPoints"></param>
        public void UpdateTraceNumOfPoints(Int32 numberOfPoints)
        {
            // Both bounds are inclusive. With the constants of 11 and 101, a value of 101 is
            // passed on, while 5 or 150 is dropped without any notice.
            if (numberOfPoints <= NumberOfPointsMax && numberOfPoints >= NumberOfPointsMin)
            {
                // Notify to view model
                ViewModel.UpdateSelectedTracesNumberOfPoints(numberOfPoints);
            }
        }

        public override Int32 NumberOfPointsMin => NumberOfPointsMinValue;

        public override Int32 NumberOfPointsMax => NumberOfPointsMaxValue;
    }
}
#pragma warning restore CA1822 // Mark members as static
