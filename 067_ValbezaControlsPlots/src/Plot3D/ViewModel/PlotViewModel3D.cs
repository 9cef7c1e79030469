/*
 * Serves as the view model of a 3D plot region. It owns a PlotModel3D, keeps view-model lists of
 * its traces and equations in step with the model's insert and remove events, and raises its own
 * events so views can follow. User actions arrive as routed command bindings. Most of them become
 * undoable commands run through CommandBuffer, so style, camera and equation changes can be
 * undone. The camera transform and camera type live on the model and are exposed here with change
 * notification. Style commands act on the active trace, which follows the active equation only
 * while the equation list has focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Base3D.ViewModel;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.PlotCommands;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.Plot3D.Model;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.PersistentDataObjects;
using Valbeza.Undo;
using Valbeza.Wpf;

namespace Valbeza.Controls.Plots.Plot3D.ViewModel
{
    public sealed class PlotViewModel3D : PlotViewModelBase<PlotModel3D>, IEquationListViewModel, IHasCameraTransform
    {
        internal PlotViewModel3D()
        {
            // The model must exist before InitializeAxis, which assigns the axis models into it.
            // Its events are hooked here so every later trace or equation change reaches the
            // mirrored lists.
            Model = new PlotModel3D();
            Model.TraceInserted += ModelTraceInserted;
            Model.TraceRemoved += ModelTraceRemoved;
            Model.EquationAdded += ModelEquationAddedHandler;
            Model.EquationRemoved += ModelEquationRemovedHandler;
            Model.PlotCalculatableError += ModelPlotCalculatableError;

            // Axes are built before GraphHeight and ActiveAxis are set. The OnPropertyChanged
            // override writes the height into all three axes, and the ActiveAxis setter asserts
            // that the value is one of them.
            InitializeAxis();
            BindCommandsAndEvents();

            GraphHeight = GraphWidth = _initialGraphDimensionInDips;
            // The Z axis starts as the active axis; its IsActive flag takes the current
            // IsActiveRegion value.
            ActiveAxis = ZAxisViewModel;
        }

        protected override void BindCommandsAndEvents()
        {
            base.BindCommandsAndEvents();

            CreateCommandBinding(RefitCameraCommand, HandleRefitCamera);
            CreateCommandBinding(RegionCommands.ToggleOrSetPerspectiveCameraCommand, HandleTogglePerspectiveCamera);
            CreateCommandBinding(PlotControlBase.ChangeTraceColorCommand, arg =>
            {
                // The argument is cast to SolidColorBrush, and its Color is applied to the
                // selected traces through the undo buffer.
                var cmd = new TraceColorCommand(SelectedTraces, ((SolidColorBrush)arg).Color);
                CommandBuffer.Execute(cmd);
            }, CanExecuteChangeTraceCommand);

            CreateCommandBinding(PlotControlBase.ChangeTraceWeightCommand, arg =>
            {
                var cmd = new TraceWeightCommand(SelectedTraces, (double)arg);
                CommandBuffer.Execute(cmd);
            }, CanExecuteChangeTraceCommand);

            CreateCommandBinding(SurfaceColorCommand, HandleSurfaceFill, CanSurfaceFill);

            CreateCommandBinding(PlotControlBase.ChangeTraceLineCommand, HandleChangeTraceLineStyle, CanChangeTraceLine);

            CreateCommandBinding(PlotControlBase.ChangeTraceSymbolCommand, HandleChangeTraceSymbol, CanChangeTraceSymbol);

            // This binding has no can-execute check and its handler bypasses CommandBuffer.
            CreateCommandBinding(PlotControlBase.ChangeNumOfPointsCommand, HandleChangeNumOfPoints);
        }

        /// <summary>
        /// True only while an active trace exists, since SelectedTraces yields at most that one
        /// trace.
        /// </summary>
        private bool CanExecuteChangeTraceCommand(object argument)
        {
            return !SelectedTraces.IsNullOrEmpty();
        }

        private void HandleSurfaceFill(object argument)
        {
            // A null brush becomes a null color through the ?. operator. Any non-null argument
            // must still be a SolidColorBrush.
            var cmd = new SurfaceFillCommand(SelectedTraces, ((SolidColorBrush)argument)?.Color);
            CommandBuffer.Execute(cmd);
        }

        private bool CanSurfaceFill(object obj)
        {
            if (SelectedTraces.IsNullOrEmpty()) return false;
            // Surface fill is enabled only when every selected trace has the Surface visual type.
            return SelectedTraces.All(tr => tr.VisualDataTypeOrDefault == TraceType3D.Surface);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(GraphHeight))
            {
                // Keeps all three axis heights equal to the graph height whenever GraphHeight is
                // reported as changed.
                XAxisViewModel.Height = YAxisViewModel.Height = ZAxisViewModel.Height = GraphHeight;
            }
        }

        /// <summary>
        /// A lazy iterator yielding zero or one item, the ActiveTrace read at the moment of
        /// enumeration. Each enumeration re-reads ActiveTrace.
        /// </summary>
        private IEnumerable<IPlotTraceViewModel3D> SelectedTraces
        {
            get
            {
                if (ActiveTrace != null) yield return ActiveTrace;
            }
        }

        private void HandleChangeTraceSymbol(object argument)
        {
            // A non-TraceSymbol argument fails the assertion and nothing is executed.
            if (DebugTools.DevAssert(argument is TraceSymbol).Failed) return;
            var cmd = new TraceSymbolCommand(SelectedTraces, (TraceSymbol)argument);
            CommandBuffer.Execute(cmd);
            // After the command runs, each selected trace is told its style was changed by the
            // user.
            SelectedTraces.Each(tr => tr.UserChangedStyle());
        }

        private void HandleChangeTraceLineStyle(object argument)
        {
            if (DebugTools.DevAssert(argument is LineStyle).Failed) return;
            var cmd = new TraceLineCommand(SelectedTraces, (LineStyle)argument);
            CommandBuffer.Execute(cmd);
            SelectedTraces.Each(tr => tr.UserChangedStyle());
        }

        /// <summary>
        /// A null argument only asks whether the command is available, so it is enabled whenever a
        /// trace is selected. point is always allowed, and any other symbol value than point or
        /// none is refused. none is allowed only if no selected trace has LineStyle.None, so a
        /// trace cannot end with neither a line nor a symbol. Example: active trace with
        /// LineStyle.None and argument none gives false.
        /// </summary>
        private bool CanChangeTraceSymbol(object argument)
        {
            if (SelectedTraces.IsNullOrEmpty()) return false;
            if (argument == null) return true;
            if (DebugTools.DevAssert(argument is TraceSymbol).Failed) return false;
            switch ((TraceSymbol)argument)
            {
                case TraceSymbol.point:
                    return true;
                case TraceSymbol.none:
                    return !SelectedTraces.Any(tr => tr.LineStyle == LineStyle.None);
            }

            return false;
        }

        /// <summary>
        /// Mirrors CanChangeTraceSymbol: Solid is always allowed, and None only when no selected
        /// trace has TraceSymbol.none.
        /// </summary>
        private bool CanChangeTraceLine(object argument)
        {
            if (SelectedTraces.IsNullOrEmpty()) return false;
            if (argument == null) return true;
            if (DebugTools.DevAssert(argument is LineStyle).Failed) return false;
            switch ((LineStyle)argument)
            {
                case LineStyle.Solid:
                    return true;
                case LineStyle.None:
                    return !SelectedTraces.Any(tr => tr.Symbol == TraceSymbol.none);
            }

            return false;
        }

        private void HandleTogglePerspectiveCamera(object parameter)
        {
            // The old type is captured before the command is built, so undo restores the type that
            // was current when the toggle was requested.
            var oldType = PlotCameraType;
            var newType = RegionCommands.ValueForToggleOrSetPerspectiveCameraCommand(parameter, oldType);
            bool OldArgs() => oldType != newType;
            void NewArgs() => PlotCameraType = newType;
            void UndoAction() => PlotCameraType = oldType;
            const string name = "ChangePlotCameraType";
            // Do applies the new type only when it differs from the old one and returns whether
            // anything changed. Undo unconditionally sets the old type back.
            var cmd = new UndoableCommand(name, () =>
            {
                bool doargs = OldArgs();
                if (doargs)
                {
                    NewArgs();
                    DebugTools.DevAssert(PlotCameraType == newType);
                }
                return doargs;
            }, UndoAction);
            CommandBuffer.Execute(cmd);
        }

        /// <summary>
        /// Mouse-up and mouse-wheel both record a camera change with no new transform and the
        /// transform from before the gesture. They differ only in the isAttachable flag.
        /// </summary>
        internal void TrackballMouseUp(Matrix3D previousTransform)
        {
            AddChangeTransformCommand(null, previousTransform, false);
        }

        internal void TrackballMouseWheel(Matrix3D previousTransform)
        {
            AddChangeTransformCommand(null, previousTransform, true);
        }

        private void AddChangeTransformCommand(Matrix3D? newTransform, Matrix3D previousTransform, bool isAttachable)
        {
            var cmd = new ChangeCameraTransformCommand(this, newTransform, previousTransform, isAttachable);
            CommandBuffer.Execute(cmd);
        }

        private void HandleRefitCamera(object commandParameter)
        {
            // Refitting sets the identity transform and keeps the current transform value as the
            // previous one, so undo returns to the pre-refit view.
            AddChangeTransformCommand(Matrix3D.Identity, CameraTransform.Value, false);
        }

        internal IPlotAxisViewModel3D ActiveAxis
        {
            get { return _activeAxis; }
            // Setting the same axis is a no-op, and only the three owned axes are accepted. The
            // old axis is deactivated first, and the new one is active only if this region is
            // active.
            set
            {
                if (value == _activeAxis) return;
                if (DebugTools.DevAssert(value == XAxisViewModel || value == YAxisViewModel || value == ZAxisViewModel).Failed) return;
                if (_activeAxis != null) _activeAxis.IsActive = false;
                _activeAxis = value;
                _activeAxis.IsActive = IsActiveRegion;
            }
        }

        /// <summary>
        /// Each axis view model's axis model is handed to the plot model, so the model and the view
        /// model share the same axis objects.
        /// </summary>
        private void InitializeAxis()
        {
            XAxisViewModel = new Plot3DAxisViewModel(AxesType.X);
            AddAxisViewModelEventHandlers(XAxisViewModel);
            Model.XAxis = XAxisViewModel.PlotAxisModel;

            YAxisViewModel = new Plot3DAxisViewModel(AxesType.Y);
            AddAxisViewModelEventHandlers(YAxisViewModel);
            Model.YAxis = YAxisViewModel.PlotAxisModel;

            ZAxisViewModel = new Plot3DAxisViewModel(AxesType.Z);
            AddAxisViewModelEventHandlers(ZAxisViewModel);
            Model.ZAxis = ZAxisViewModel.PlotAxisModel;
        }

        private void AddAxisViewModelEventHandlers(Base3DAxisViewModel axisViewModel)
        {
            // Calculatables reported by an axis are routed to the same OnCalculatableAdded path
            // used for inserted traces.
            axisViewModel.CalculatableAdded += OnCalculatableAdded;
        }

        /// <summary>
        /// Equation additions and removals go through undoable commands. The model then raises
        /// EquationAdded or EquationRemoved, which the handlers below mirror into _equations.
        /// </summary>
        public void HandleRequestAddEquation(int index, int previousIndex)
        {
            var addCommand = new AddEquationCommand(Model, index, previousIndex);
            CommandBuffer.Execute(addCommand);
        }

        public void HandleEquationRemoved(IPlotEquation equation, int deletedItemIndex, int previousItemIndex, Direction direction)
        {
            var removeCommand = new RemoveEquationCommand(Model, equation, deletedItemIndex, previousItemIndex, direction);
            CommandBuffer.Execute(removeCommand);
        }

        private void ModelEquationAddedHandler(int index, int previousIndex, IPlotEquationModel3D equationModel)
        {
            // When the model's equation proxy already carries a view model, that instance is
            // reused. This way, re-adding an equation model keeps its existing view model instead
            // of creating a duplicate.
            DebugTools.DevAssert(equationModel.EquationProxy == null || equationModel.EquationProxy.ViewModel != null);
            var result = (equationModel.EquationProxy?.ViewModel as PlotEquationViewModel3D) ??
                         new PlotEquationViewModel3D(equationModel);
            // Inserting at the model's index keeps _equations in the same order as the model's
            // equations.
            _equations.Insert(index, result);
            FireEquationAdded(index, previousIndex, result);
        }

        private void ModelEquationRemovedHandler(int index, int previousIndex, Direction direction)
        {
            // Removal is by index, relying on _equations matching the model's order.
            _equations.RemoveAt(index);
            FireEquationRemoved(index, previousIndex, direction);
        }

        internal event Action<int, int, IPlotEquationViewModel3D> EquationAdded;
        internal event Action<int, int, Direction> EquationRemoved;

        private void FireEquationAdded(int index, int previousIndex, IPlotEquationViewModel3D equationViewModel3D)
        {
            EquationAdded?.Invoke(index, previousIndex, equationViewModel3D);
        }

        private void FireEquationRemoved(int index, int previousIndex, Direction direction)
        {
            EquationRemoved?.Invoke(index, previousIndex, direction);
        }

        internal event Action RequestActivation;

        public void FireRequestActivation()
        {
            RequestActivation?.Invoke();
        }

        private void ModelTraceRemoved(IPlotTraceModel3D traceModel)
        {
            try
            {
                // First throws InvalidOperationException when no trace view model owns the model.
                // That case is caught below and reported by assertion, and then nothing is removed
                // and no event fires.
                IPlotTraceViewModel3D traceViewModel = _traces.First(vm => vm.IsOwnModel(traceModel));
                _traces.Remove(traceViewModel);
                OnCalculatableRemoved(traceModel);
                FireTraceRemoved(traceViewModel);
            }
            catch (InvalidOperationException e)
            {
                DebugTools.DevAssert(false, e.Message);
            }
        }

        private void ModelTraceInserted(IPlotTraceModel3D traceModel, int index)
        {
            // A fresh trace view model is created for every inserted trace model and placed at the
            // model's index.
            var traceViewModel = new PlotTraceViewModel3D(traceModel);
            _traces.Insert(index, traceViewModel);
            OnCalculatableAdded(traceModel);
            FireTraceInserted(traceViewModel, index);
        }

        internal event Action<IPlotTraceViewModel3D, int> TraceInserted;
        internal event Action<IPlotTraceViewModel3D> TraceRemoved;
        private void FireTraceInserted(IPlotTraceViewModel3D traceViewModel, int index)
        {
            TraceInserted?.Invoke(traceViewModel, index);
        }
        private void FireTraceRemoved(IPlotTraceViewModel3D traceViewModel)
        {
            TraceRemoved?.Invoke(traceViewModel);
        }

        /// <summary>
        /// Property name constants for change notification, extending the base class's set. The
        /// private constructor prevents instances.
        /// </summary>
        internal sealed class PropertyNames : PlotViewModelBase<PlotModel3D>.PropertyNames
        {
            internal const string CameraControlState = nameof(CameraControlState);
            internal const string GridCellSize = nameof(GridCellSize);
            internal const string CameraTransform = nameof(CameraTransform);
            internal const string PlotCameraType = nameof(PlotCameraType);
            internal const string ActiveTrace = nameof(ActiveTrace);

            private PropertyNames()
            {
            }
        }
        private static readonly Type _typeOfThis = typeof(PlotViewModel3D);

        public static readonly RoutedCommand RefitCameraCommand = new RoutedCommand("RefitCamera", _typeOfThis);
        public static readonly RoutedCommand SurfaceColorCommand = new RoutedCommand("SurfaceColor", _typeOfThis);

        private Size _gridCellSize;
        private Base3DAxisViewModel _highlightedAxis;
        private IPlotAxisViewModel3D _activeAxis;
        private readonly IList<IPlotTraceViewModel3D> _traces = new List<IPlotTraceViewModel3D>();
        private readonly IList<IPlotEquationViewModel3D> _equations = new List<IPlotEquationViewModel3D>();
        private CameraControlState _cameraControlState = CameraControlState.Spin;

        /// <summary>
        /// WPF device-independent pixels are 1/96 inch, so 2.4 inches is 230.4 DIPs. This is the
        /// starting width and height of the graph.
        /// </summary>
        private static readonly double _initialGraphDimensionInDips = WpfUtils.InchesToDips(2.4);

        public override bool IsActiveRegion
        {
            get
            {
                return base.IsActiveRegion;
            }
            set
            {
                // Region activation is forwarded to the active axis so its IsActive always matches
                // the region.
                base.IsActiveRegion = value;

                if (ActiveAxis != null)
                {
                    ActiveAxis.IsActive = value;
                }
            }
        }

        internal Base3DAxisViewModel XAxisViewModel { get; private set; }
        internal Base3DAxisViewModel YAxisViewModel { get; private set; }
        internal Base3DAxisViewModel ZAxisViewModel { get; private set; }

        public Size GridCellSize
        {
            get { return _gridCellSize; }
            internal set
            {
                // Notification fires only on an actual change of size.
                if (_gridCellSize != value)
                {
                    _gridCellSize = value;
                    OnPropertyChanged(PropertyNames.GridCellSize);
                }
            }
        }

        internal Base3DAxisViewModel HighlightedAxis
        {
            get { return _highlightedAxis; }
            set
            {
                // The active axis is never highlighted: setting it is ignored and the old
                // highlight stays. null clears the highlight.
                if (value == _activeAxis) return;
                if (DebugTools.DevAssert(value == null || value == XAxisViewModel || value == YAxisViewModel || value == ZAxisViewModel).Failed) return;
                if (_highlightedAxis != null) _highlightedAxis.IsHighlighted = false;
                _highlightedAxis = value;
                if (_highlightedAxis != null) _highlightedAxis.IsHighlighted = true;
            }
        }

        public SynchronizationStatus SynchronizationStatus
        {
            get { return Model.SynchronizationStatus; }
        }

        internal plotType XamlDataObject
        {
            // Reads and writes the persisted plot data through the model, passing null for the
            // optional arguments.
            get { return Model.GetDataObject(null, null, HideFromCalculationContext); }
            set { Model.SetDataObject(null, value, null); }
        }

        public Transform3D CameraTransform
        {
            get { return Model.CameraTransform; }
            // Writes go straight to the model and always raise notification, even when the value
            // is unchanged.
            set { Model.CameraTransform = value; OnPropertyChanged(PropertyNames.CameraTransform); }
        }

        /// <summary>
        /// Raised by RequestResetTrackball so a listening view can reset its trackball state.
        /// </summary>
        public event Action ResetTrackball;

        public void RequestResetTrackball()
        {
            ResetTrackball?.Invoke();
        }

        public CameraType3D PlotCameraType
        {
            get { return Model.PlotCameraType; }
            set { Model.PlotCameraType = value; OnPropertyChanged(PropertyNames.PlotCameraType); }
        }

        public CameraControlState CameraControlState
        {
            get { return _cameraControlState; }
            set
            {
                // Unlike GridCellSize, this setter notifies on every assignment.
                _cameraControlState = value;
                OnPropertyChanged(PropertyNames.CameraControlState);
            }
        }

        [CanBeNull]
        private IPlotTraceViewModel3D _activeTrace;
        [CanBeNull]
        public IPlotTraceViewModel3D ActiveTrace
        {
            get { return _activeTrace; }
            // Private setter: ActiveTrace changes only through UpdateActiveTrace.
            private set
            {
                if (_activeTrace != value)
                {
                    _activeTrace = value;
                    OnPropertyChanged(PropertyNames.ActiveTrace);
                }
            }
        }

        private IPlotEquationViewModel3D _activePlotEquation;

        private IPlotEquationViewModel3D ActivePlotEquation
        {
            get { return _activePlotEquation; }
            set
            {
                if (_activePlotEquation != value)
                {
                    // A new active equation recomputes the active trace.
                    _activePlotEquation = value;
                    UpdateActiveTrace();
                }
            }
        }

        private bool _equationListHasFocus;

        public bool EquationListHasFocus
        {
            get { return _equationListHasFocus; }
            set
            {
                if (_equationListHasFocus != value)
                {
                    // Gaining or losing focus recomputes the active trace, because selection
                    // exists only while the list is focused.
                    _equationListHasFocus = value;
                    UpdateActiveTrace();
                }
            }
        }


        /// <summary>
        /// With focus, the active trace is the one whose model is the active equation's trace
        /// model; the assertion flags the case where none is found. Without focus, ActiveTrace
        /// becomes null, so every trace style command is disabled. Example: the list loses focus,
        /// ActiveTrace becomes null, and CanExecuteChangeTraceCommand returns false.
        /// </summary>
        private void UpdateActiveTrace()
        {
            IPlotTraceViewModel3D trace = null;
            if (EquationListHasFocus)
            {
                trace = _traces.SingleOrDefault(it => it.IsOwnModel(ActivePlotEquation.TraceModel));
                DebugTools.AssertNotNull(trace);
            }
            ActiveTrace = trace;
        }

        internal void ApplyActivePlotEquation(IPlotEquationViewModelBase equation)
        {
            // The lookup is by reference among the mirrored equations. If the equation is not
            // found, the assertion fails and the current active equation stays.
            IPlotEquationViewModel3D eq = _equations.Where(it => it == equation).SingleOrDefault();
            if (DebugTools.AssertNotNull(eq).Failed) return;
            ActivePlotEquation = eq;
        }

        private void HandleChangeNumOfPoints(object obj)
        {
            // The argument must be a Pair<int, bool>. The command is executed directly rather than
            // through CommandBuffer, and it receives RequestActivation.
            var cmd = new TraceSetNumberOfPointsCommand(SelectedTraces, (Pair<int, bool>)obj, RequestActivation, PlotControl.NumberOfPointsAction.Set);
            cmd.Execute();
        }

        public void UpdateSelectedTracesNumberOfPoints(int numOfPoints)
        {
            if (SelectedTraces != null)
            {
                // Runs only when at least one selected trace allows its point count to change. The
                // true flag is passed along with the count.
                if (SelectedTraces.Any(trace => trace.IsNumOfPointsMutable))
                {
                    HandleChangeNumOfPoints(new Pair<int, bool>(numOfPoints, true));
                }
            }
        }

        /// <summary>
        /// Do asks the model to create a new equation and remembers it. Redo re-adds that same
        /// model at the same index, so later commands and view models still refer to the same
        /// object. Undo removes it by its proxy with Direction.Previous.
        /// </summary>
        private class AddEquationCommand : IUndoableCommand
        {
            private readonly int _index;
            private readonly int _previousIndex;
            private readonly PlotModel3D _model;
            private IPlotEquationModel3D _equationModel;

            public AddEquationCommand(PlotModel3D plot3DModel, int index, int previousIndex)
            {
                _index = index;
                _previousIndex = previousIndex;
                _model = plot3DModel;
            }

            public bool Do()
            {
                // Undo and Redo depend on _equationModel, so Do must have run first.
                _equationModel = _model.AddNewEquation(_index, _previousIndex);
                return true;
            }

            public void Undo()
            {
                _model.RemoveEquation(_equationModel.EquationProxy, _index, _previousIndex, Direction.Previous);
            }

            public void Redo()
            {
                _model.AddEquation(_equationModel, _index, _previousIndex);
            }

            public string Name
            {
                get { return "Add trace"; }
            }
        }

        /// <summary>
        /// Do stores the model returned by the removal so Undo can re-insert that exact equation at
        /// its original index. Redo simply repeats Do with the same proxy and indices.
        /// </summary>
        private class RemoveEquationCommand : IUndoableCommand
        {
            private readonly int _index;
            private readonly int _previousIndex;
            private readonly PlotModel3D _model;
            private readonly IPlotEquation _equationProxy;
            private readonly Direction _direction;
            private IPlotEquationModel3D _equationModel;

            public RemoveEquationCommand(PlotModel3D plot3DModel, IPlotEquation equationProxy, int deletedItemIndex, int priviousItemIndex, Direction direction)
            {
                _index = deletedItemIndex;
                _previousIndex = priviousItemIndex;
                _equationProxy = equationProxy;
                _direction = direction;
                _model = plot3DModel;
            }

            public bool Do()
            {
                _equationModel = _model.RemoveEquation(_equationProxy, _index, _previousIndex, _direction);
                return true;
            }

            public void Undo()
            {
                _model.AddEquation(_equationModel, _index, _previousIndex);
            }

            public void Redo()
            {
                Do();
            }

            public string Name
            {
                get { return "Remove trace"; }
            }
        }
    }

    /// <summary>
    /// Wraps a 3D equation model. TraceModel exposes the equation's trace so UpdateActiveTrace can
    /// find the matching trace view model.
    /// </summary>
    internal class PlotEquationViewModel3D : PlotEquationViewModelBase<IPlotEquationModel3D>, IPlotEquationViewModel3D
    {
        public PlotEquationViewModel3D(IPlotEquationModel3D equationModel) : base(equationModel)
        {
        }

        public IPlotTraceModel3D TraceModel => Model.Trace;

        [Obsolete]
        public IPlotEquation EquationProxy
        {
            get { return Model.EquationProxy; }
            set { Model.EquationProxy = value; }
        }
    }
}
