using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Valbeza.Controls.Plots.Base3D.ViewModel;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.PlotCommands
{
    /// <summary>
    /// Sets one style value on the selected 3-D traces; undo puts back each trace's own value.
    /// </summary>
    internal abstract class Trace3DStyleCommand<T> : IUndoableCommand
    {
        private readonly IList<IPlotTraceViewModel3D> _traces;
        private readonly T _value;
        private IList<T> _oldValues;

        protected Trace3DStyleCommand(IEnumerable<IPlotTraceViewModel3D> traces, T value, string name)
        {
            // The selection is copied, so later changes to the source do not change which traces
            // Undo restores.
            _traces = traces.ToList();
            _value = value;
            Name = name;
        }

        public string Name { get; }

        protected abstract T Get(IPlotTraceViewModel3D trace);
        protected abstract void Set(IPlotTraceViewModel3D trace, T value);

        public bool Do()
        {
            // Old values are captured on each Do, so Undo assumes Do ran first. Redo does not
            // recapture them.
            _oldValues = _traces.Select(Get).ToList();
            foreach (var trace in _traces)
                Set(trace, _value);
            // An empty selection returns false.
            return _traces.Count > 0;
        }

        public void Undo()
        {
            for (var i = 0; i < _traces.Count; i++)
                Set(_traces[i], _oldValues[i]);
        }

        public void Redo()
        {
            foreach (var trace in _traces)
                Set(trace, _value);
        }

        public void Execute()
        {
            CommandBuffer.Execute(this);
        }
    }

    internal sealed class TraceColorCommand : Trace3DStyleCommand<Color>
    {
        public TraceColorCommand(IEnumerable<IPlotTraceViewModel3D> traces, Color value) : base(traces, value, "Trace color") { }
        protected override Color Get(IPlotTraceViewModel3D trace) => trace.Color;
        protected override void Set(IPlotTraceViewModel3D trace, Color value) => trace.Color = value;
    }

    internal sealed class TraceWeightCommand : Trace3DStyleCommand<double>
    {
        public TraceWeightCommand(IEnumerable<IPlotTraceViewModel3D> traces, double value) : base(traces, value, "Trace weight") { }
        protected override double Get(IPlotTraceViewModel3D trace) => trace.Thickness;
        protected override void Set(IPlotTraceViewModel3D trace, double value) => trace.Thickness = value;
    }

    internal sealed class SurfaceFillCommand : Trace3DStyleCommand<Color?>
    {
        public SurfaceFillCommand(IEnumerable<IPlotTraceViewModel3D> traces, Color? value) : base(traces, value, "Surface fill") { }
        protected override Color? Get(IPlotTraceViewModel3D trace) => trace.SurfaceFill;
        protected override void Set(IPlotTraceViewModel3D trace, Color? value) => trace.SurfaceFill = value;
    }

    internal sealed class TraceSymbolCommand : Trace3DStyleCommand<TraceSymbol>
    {
        public TraceSymbolCommand(IEnumerable<IPlotTraceViewModel3D> traces, TraceSymbol value) : base(traces, value, "Trace symbol") { }
        protected override TraceSymbol Get(IPlotTraceViewModel3D trace) => trace.Symbol;
        protected override void Set(IPlotTraceViewModel3D trace, TraceSymbol value) => trace.Symbol = value;
    }

    internal sealed class TraceLineCommand : Trace3DStyleCommand<LineStyle>
    {
        public TraceLineCommand(IEnumerable<IPlotTraceViewModel3D> traces, LineStyle value) : base(traces, value, "Trace line") { }
        protected override LineStyle Get(IPlotTraceViewModel3D trace) => trace.LineStyle;
        protected override void Set(IPlotTraceViewModel3D trace, LineStyle value) => trace.LineStyle = value;
    }

    /// <summary>
    /// Sets, raises or lowers the number of points of the traces whose count may change; the
    /// second value of the pair tells whether the region should be activated first.
    /// </summary>
    internal sealed class TraceSetNumberOfPointsCommand : IUndoableCommand
    {
        private readonly IList<IPlotTraceViewModel3D> _traces;
        private readonly int _points;
        private readonly bool _activate;
        private readonly Action _requestActivation;
        private readonly PlotControl.NumberOfPointsAction _action;
        private IList<int> _oldValues;

        public TraceSetNumberOfPointsCommand(IEnumerable<IPlotTraceViewModel3D> traces, Pair<int, bool> value, Action requestActivation,
            PlotControl.NumberOfPointsAction action)
        {
            // Traces whose count cannot change are dropped here, so they are neither changed nor
            // restored.
            _traces = traces.Where(t => t.IsNumOfPointsMutable).ToList();
            _points = value.First;
            _activate = value.Second;
            _requestActivation = requestActivation;
            _action = action;
        }

        public string Name => "Number of points";

        public bool Do()
        {
            if (_activate)
                _requestActivation?.Invoke();
            _oldValues = _traces.Select(t => t.NumberOfPoints).ToList();
            foreach (var trace in _traces)
            {
                // Set uses the value as it is. Increase adds it, and any other action subtracts.
                // Example: 50 points with value 10 become 60 or 40.
                trace.NumberOfPoints = _action == PlotControl.NumberOfPointsAction.Set ? _points
                    : _action == PlotControl.NumberOfPointsAction.Increase ? trace.NumberOfPoints + _points
                    : trace.NumberOfPoints - _points;
            }
            return _traces.Count > 0;
        }

        public void Undo()
        {
            for (var i = 0; i < _traces.Count; i++)
                _traces[i].NumberOfPoints = _oldValues[i];
        }

        public void Redo()
        {
            // Redo reruns Do: it asks for activation again, recaptures old values and applies a
            // relative change to the current counts, which after Undo are the old ones.
            Do();
        }

        public void Execute()
        {
            CommandBuffer.Execute(this);
        }
    }

    /// <summary>
    /// A camera move: the trackball has already moved the camera, so Do keeps the transform it
    /// reached (or sets the given one) and Undo returns to the one before.
    /// </summary>
    internal sealed class ChangeCameraTransformCommand : IUndoableCommand
    {
        private readonly IHasCameraTransform _owner;
        private readonly Matrix3D _previousTransform;
        private Matrix3D _newTransform;

        public ChangeCameraTransformCommand(IHasCameraTransform owner, Matrix3D? newTransform, Matrix3D previousTransform, bool isAttachable)
        {
            _owner = owner;
            _previousTransform = previousTransform;
            // With no explicit transform, the command keeps whatever the trackball already left on
            // the owner.
            _newTransform = newTransform ?? owner.CameraTransform.Value;
            IsAttachable = isAttachable;
        }

        /// <summary>
        /// Wheel steps may be joined into one undo step.
        /// </summary>
        public bool IsAttachable { get; }

        public string Name => "Camera";

        public bool Do()
        {
            Apply(_newTransform);
            // An unchanged transform, such as a click without a move, returns false.
            return _newTransform != _previousTransform;
        }

        public void Undo()
        {
            Apply(_previousTransform);
        }

        public void Redo()
        {
            Apply(_newTransform);
        }

        private void Apply(Matrix3D transform)
        {
            // An identity matrix is stored as Transform3D.Identity, not as a new
            // MatrixTransform3D.
            _owner.CameraTransform = transform.IsIdentity ? Transform3D.Identity : new MatrixTransform3D(transform);
            // This runs after every apply, whether from Do, Undo or Redo.
            _owner.RequestResetTrackball();
        }
    }
}
