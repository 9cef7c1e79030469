/*
 * Holds the models behind a 3-D plot: the plot keeps an ordered list of Z equations, and each
 * equation owns exactly one trace. A trace is a calculatable. It builds an engine expression from
 * its equation's proxy, and when a result comes back it reads that result as surface data, sets or
 * clears its error and raises DataChanged. The plot listens to every trace. On DataChanged it
 * rescales all three axes over the data limits and raises ModelChanged; it forwards Error changes
 * as PlotCalculatableError. Saving and loading map the equations, trace styles and camera to and
 * from the stored plotType.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Media.Media3D;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Plots.Plot3D.Model
{
    /// <summary>
    /// A Z equation of a 3-D plot: the equation typed in the list (its proxy) and the trace it is
    /// drawn as.
    /// </summary>
    public interface IPlotEquationModel3D : IPlotEquationModelBase
    {
        IPlotEquation EquationProxy { get; set; }
        IPlotTraceModel3D Trace { get; }
    }

    /// <summary>
    /// A trace of a 3-D plot: the calculatable whose result is the plot data of its equation, and
    /// the surface read from that data.
    /// </summary>
    public interface IPlotTraceModel3D : ICalculatableResultOwner, ICalculatableInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Null until a result has been read as plot data, and set back to null whenever a result
        /// cannot be read that way.
        /// </summary>
        SurfaceData3D Data { get; }
        TraceType3D TraceType { get; set; }
        string Color { get; set; }
        string SurfaceFill { get; set; }
        double Thickness { get; set; }
        TraceSymbol Symbol { get; set; }
        LineStyle LineStyle { get; set; }
        int NumberOfPoints { get; set; }
        bool IsNumOfPointsMutable { get; }
        EngineError Error { get; }
        SynchronizationStatus SynchronizationStatus { get; }
        event Action<IPlotTraceModel3D> DataChanged;
    }

    /// <summary>
    /// An axis of a 3-D plot: the range its traces' data span, or the limits typed for it.
    /// </summary>
    public sealed class PlotAxisModel3D : INotifyPropertyChanged
    {
        public PlotAxisModel3D(AxesType type)
        {
            Type = type;
        }

        public AxesType Type { get; }
        /// <summary>
        /// Start and End keep the AxisScale empty values until SetRange is first called.
        /// </summary>
        public double Start { get; private set; } = AxisScale.EmptyStart;
        public double End { get; private set; } = AxisScale.EmptyEnd;
        public IList<double> TickValues { get; private set; } = new List<double>();

        /// <summary>
        /// The range of the data; nice limits and ticks are chosen around it.
        /// </summary>
        public void SetRange(double min, double max)
        {
            // UpdateAxes passes NaN when no trace has data, so an axis with nothing to show falls
            // back to the empty range instead of failing inside AutoLimits.
            if (double.IsNaN(min) || double.IsNaN(max) || double.IsInfinity(min) || double.IsInfinity(max))
            {
                min = AxisScale.EmptyStart;
                max = AxisScale.EmptyEnd;
            }
            // AutoLimits widens min..max to rounded limits for the default tick count, and it also
            // returns the tick step used below.
            AxisScale.AutoLimits(min, max, AxisScaling.Linear, PlotGraphAxisBase.TickMarksDefault, out var start, out var end, out var step);
            Start = start;
            End = end;
            // The first tick after start is passed as start + step, so the tick spacing matches
            // the step AutoLimits chose.
            TickValues = AxisScale.TickValues(start, end, start + step, AxisScaling.Linear, PlotGraphAxisBase.TickMarksDefault, out _);
            // A null property name tells listeners that every property may have changed, so Start,
            // End and TickValues are announced with one event.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    internal sealed class PlotEquationModel3D : IPlotEquationModel3D
    {
        public PlotEquationModel3D(PlotModel3D plot)
        {
            // The trace keeps a back reference to this equation, because its Rl and
            // ErrorSExpression read EquationProxy on every call.
            Trace = new PlotTraceModel3D(this);
        }

        public IPlotEquation EquationProxy { get; set; }

        public IPlotTraceModel3D Trace { get; }

        /// <summary>
        /// Committing an equation only asks its trace to raise RequestEvaluation; the result comes
        /// back later through SetResult.
        /// </summary>
        public void Commit()
        {
            ((PlotTraceModel3D)Trace).Commit();
        }
    }

    /// <summary>
    /// (eval (numeric (plot3d z scale limits grid params))): the Z expression of the equation, its
    /// scale, and no limits, grid or parameters, which plot3d then takes by default (-10..10,
    /// 41 x 41 for a function of x and y).
    /// </summary>
    internal sealed class PlotTraceModel3D : IPlotTraceModel3D
    {
        private readonly PlotEquationModel3D _equation;
        private TraceType3D _traceType = TraceType3D.Surface;
        private string _color = "#0000C0";
        private string _surfaceFill;
        private double _thickness = 1.0;
        private TraceSymbol _symbol = TraceSymbol.none;
        private LineStyle _lineStyle = LineStyle.Solid;
        /// <summary>
        /// NumberOfPoints is written into the grid list for both dimensions, so the default 41
        /// gives a 41 x 41 grid.
        /// </summary>
        private int _numberOfPoints = 41;

        public PlotTraceModel3D(PlotEquationModel3D equation)
        {
            _equation = equation;
        }

        public SurfaceData3D Data { get; private set; }

        public event Action<IPlotTraceModel3D> DataChanged;

        public TraceType3D TraceType { get => _traceType; set => Set(ref _traceType, value, nameof(TraceType)); }
        public string Color { get => _color; set => Set(ref _color, value, nameof(Color)); }
        public string SurfaceFill { get => _surfaceFill; set => Set(ref _surfaceFill, value, nameof(SurfaceFill)); }
        public double Thickness { get => _thickness; set => Set(ref _thickness, value, nameof(Thickness)); }
        public TraceSymbol Symbol { get => _symbol; set => Set(ref _symbol, value, nameof(Symbol)); }
        public LineStyle LineStyle { get => _lineStyle; set => Set(ref _lineStyle, value, nameof(LineStyle)); }

        public int NumberOfPoints
        {
            get => _numberOfPoints;
            set
            {
                // Set returns true only on a real change, so assigning the current value neither
                // notifies nor re-evaluates.
                if (Set(ref _numberOfPoints, value, nameof(NumberOfPoints)))
                    Commit();
            }
        }

        public bool IsNumOfPointsMutable => true;

        public void SetResult(IResultNode result)
        {
            // FromResult returns null unless the result is a matrix of at least four elements
            // whose second element holds X, Y and Z matrices.
            Data = SurfaceData3D.FromResult(result);
            // An error is raised only when a result exists but is not plot data; a null result
            // clears both Data and the error.
            SetError(Data == null && result != null ? new EngineError { Message = PlotErrorCodes.ResultIsNotAMatrix, ErrorSource = this } : null);
            // Parametric-curve data is switched from Surface to Curve; a trace the user set to
            // Point stays Point. The TraceType change is announced before Data.
            if (Data != null && Data.Kind == SurfaceData3D.ParamCurve && TraceType == TraceType3D.Surface)
                TraceType = TraceType3D.Curve;
            OnPropertyChanged(nameof(Data));
            // DataChanged is raised last, after Data and Error are set, so the plot rescales its
            // axes from the new data.
            DataChanged?.Invoke(this);
        }

        #region ICalculatable

        public event Action<ICalculatable> RequestEvaluation;
        public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
        public event Action<ICalculatable> TreatAsUpToDate;

        /// <summary>
        /// Returns null when there is no proxy, no expression or an empty equation, which leaves
        /// nothing to evaluate.
        /// </summary>
        public string Rl
        {
            get
            {
                var z = _equation.EquationProxy?.Expression;
                if (z == null || _equation.EquationProxy.IsPlotEquationEmpty)
                    return null;
                // For expression E, scaling S and 41 points this gives (eval (numeric (plot3d E S
                // (list) (list (number 41) (number 41)) (list)))), with limits and parameters left
                // as empty lists. InvariantCulture keeps the numbers free of local formatting.
                return string.Format(CultureInfo.InvariantCulture,
                    "(eval (numeric (plot3d {0} {1} (list) (list {2} {2}) (list))))",
                    z.Rl, _equation.EquationProxy.ScalingRl, string.Format(CultureInfo.InvariantCulture, "(number {0})", NumberOfPoints));
            }
        }

        public void Commit()
        {
            RequestEvaluation?.Invoke(this);
        }

        /// <summary>
        /// A new trace counts as synchronized until the calculation sets another status.
        /// </summary>
        public SynchronizationStatus SynchronizationStatus { get; private set; } = SynchronizationStatus.Synchronized;
        public CalculatingStatus CalculatingStatus { get; private set; } = CalculatingStatus.NotComputing;
        public EngineError Error { get; private set; }

        public void SetStatusSynchronized() => SetSynchronizationStatus(SynchronizationStatus.Synchronized);

        public void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
            SynchronizationStatus = syncStatus;
            OnPropertyChanged(nameof(SynchronizationStatus));
        }

        public void SetCalculatingStatus(CalculatingStatus computingStatus)
        {
            CalculatingStatus = computingStatus;
            OnPropertyChanged(nameof(CalculatingStatus));
        }

        public void SetError(EngineError error)
        {
            Error = error;
            OnPropertyChanged(nameof(Error));
        }

        public bool IsCommitted => SynchronizationStatus == SynchronizationStatus.Synchronized;
        /// <summary>
        /// A trace holds at most one error, so the count is 0 or 1.
        /// </summary>
        public int ErrorCount => Error == null ? 0 : 1;
        public string ErrorCode => Error?.ErrorCode;
        public string ErrorText => Error?.Message;
        /// <summary>
        /// The equation's s-expression is given only while there is an error.
        /// </summary>
        public string ErrorSExpression => Error == null ? null : _equation.EquationProxy?.EquationSExpression;

        public void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap) { }
        public void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap) { }
        public void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings) { }

        public EngineResult EngineResult { get; set; }
        public bool InterceptAndUpdateResult => false;
        public bool UseICalculatableToRestoreResult => true;

        /// <summary>
        /// This needs EngineResult to be set first. The stored node goes through SetResult, so
        /// Data, the error, the trace type and the axes are rebuilt just as for a fresh result.
        /// </summary>
        public void RestoreResult()
        {
            SetResult(EngineResult.ResultNode);
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns whether the field changed. Callers such as NumberOfPoints use that to decide on
        /// extra work.
        /// </summary>
        private bool Set<T>(ref T field, T value, string name)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>
    /// The model of a 3-D plot: its Z equations, each drawn as one trace, the three axes scaled to
    /// the traces' data, and the camera.
    /// </summary>
    public sealed class PlotModel3D : IPlotModelBase
    {
        /// <summary>
        /// The list order is the plot's equation order; the index arguments of AddEquation and
        /// RemoveEquation are positions in this list.
        /// </summary>
        private readonly List<IPlotEquationModel3D> _equations = new List<IPlotEquationModel3D>();

        public event Action<IPlotTraceModel3D, int> TraceInserted;
        public event Action<IPlotTraceModel3D> TraceRemoved;
        public event Action<int, int, IPlotEquationModel3D> EquationAdded;
        public event Action<int, int, Direction> EquationRemoved;
        public event Action<EngineError> PlotCalculatableError;
        public event Action ModelChanged;
        public event Action DeserializationEnded;

        public PlotAxisModel3D XAxis { get; set; }
        public PlotAxisModel3D YAxis { get; set; }
        public PlotAxisModel3D ZAxis { get; set; }

        /// <summary>
        /// The identity transform until it is set or loaded from a stored matrix.
        /// </summary>
        public Transform3D CameraTransform { get; set; } = Transform3D.Identity;
        public CameraType3D PlotCameraType { get; set; }
        public BackgroundTypeE BackgroundType { get; set; }

        public IEnumerable<IPlotEquationModel3D> Equations => _equations;
        public IEnumerable<IPlotTraceModel3D> Traces => _equations.Select(e => e.Trace);

        public IEnumerable<ICalculatable> Calculatables => Traces;

        /// <summary>
        /// One unsynchronized trace makes the whole plot unsynchronized; a plot with no traces
        /// counts as synchronized.
        /// </summary>
        public SynchronizationStatus SynchronizationStatus =>
            Traces.Any(t => t.SynchronizationStatus == SynchronizationStatus.Unsynchronized)
                ? SynchronizationStatus.Unsynchronized
                : SynchronizationStatus.Synchronized;

        public void Commit()
        {
            foreach (var equation in _equations)
                equation.Commit();
        }

        public IPlotEquationModel3D AddNewEquation(int index, int previousIndex)
        {
            var equation = new PlotEquationModel3D(this);
            AddEquation(equation, index, previousIndex);
            return equation;
        }

        public void AddEquation(IPlotEquationModel3D equation, int index, int previousIndex)
        {
            // Insert throws ArgumentOutOfRangeException when index is below 0 or above the count.
            _equations.Insert(index, equation);
            // Subscribing here lets the trace's later results drive the axes and error forwarding.
            equation.Trace.DataChanged += TraceDataChanged;
            equation.Trace.PropertyChanged += TracePropertyChanged;
            EquationAdded?.Invoke(index, previousIndex, equation);
            TraceInserted?.Invoke(equation.Trace, index);
            ModelChanged?.Invoke();
        }

        public IPlotEquationModel3D RemoveEquation(IPlotEquation equationProxy, int index, int previousIndex, Direction direction)
        {
            // The equation is found by the identity of its proxy, and index is used only when no
            // proxy matches. The index is then read back from the list, so the events report the
            // position actually removed.
            var equation = _equations.FirstOrDefault(e => ReferenceEquals(e.EquationProxy, equationProxy)) ?? _equations[index];
            index = _equations.IndexOf(equation);
            _equations.RemoveAt(index);
            // Unsubscribing stops the removed trace from updating axes or forwarding errors.
            equation.Trace.DataChanged -= TraceDataChanged;
            equation.Trace.PropertyChanged -= TracePropertyChanged;
            TraceRemoved?.Invoke(equation.Trace);
            EquationRemoved?.Invoke(index, previousIndex, direction);
            // The removed trace's data no longer counts, so the axes may shrink.
            UpdateAxes();
            ModelChanged?.Invoke();
            return equation;
        }

        private void TracePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Error changes are forwarded, including a change back to null when an error
            // clears.
            if (e.PropertyName == nameof(IPlotTraceModel3D.Error))
                PlotCalculatableError?.Invoke(((IPlotTraceModel3D)sender).Error);
        }

        private void TraceDataChanged(IPlotTraceModel3D trace)
        {
            UpdateAxes();
            ModelChanged?.Invoke();
        }

        /// <summary>
        /// Each axis spans the limits of all the traces' data.
        /// </summary>
        private void UpdateAxes()
        {
            // Traces without data are skipped; when none have data, every axis is reset to the
            // empty range.
            var data = Traces.Select(t => t.Data).Where(d => d != null).ToList();
            // Limits holds min/max pairs for x, y and z, so the offsets are 0, 2 and 4. For
            // example, x limits of -10..10 and 0..20 give an X range of -10..20 before rounding.
            SetAxis(XAxis, data, 0);
            SetAxis(YAxis, data, 2);
            SetAxis(ZAxis, data, 4);
        }

        private static void SetAxis(PlotAxisModel3D axis, IList<SurfaceData3D> data, int limit)
        {
            // Axes are null until assigned, and an unset axis is skipped.
            if (axis == null)
                return;
            if (data.Count == 0)
                axis.SetRange(double.NaN, double.NaN);
            else
                axis.SetRange(data.Min(d => d.Limits[limit]), data.Max(d => d.Limits[limit + 1]));
        }

        /// <summary>
        /// The plot as the file keeps it: its Z equations, each with its trace's style (a point
        /// symbol is kept as a filled circle, as the converter writes it), the camera (its
        /// transform row by row) and whether it is left out of the calculation.
        /// </summary>
        public plotType GetDataObject(IS11NProvider s11NProvider, object context, bool hideFromCalculation)
        {
            // Equations without a proxy are left out, so the traces and plotEquations arrays stay
            // aligned index by index.
            var equations = _equations.Where(e => e.EquationProxy != null).ToList();
            // Matrix3D keeps its fourth row as OffsetX, OffsetY, OffsetZ and M44, so the 16 cells
            // below run row by row in that layout.
            var m = CameraTransform.Value;
            return new plotType
            {
                disablecalc = hideFromCalculation,
                Item = new Plot3DType
                {
                    traces = equations.Select(e => e.Trace).Select(t => new trace3DType
                    {
                        traceStyle = new traceStyleType
                        {
                            Value = t.TraceType == TraceType3D.Surface ? traceStyleEnumCommonType.SURFACE
                                : t.TraceType == TraceType3D.Curve ? traceStyleEnumCommonType.LINE : traceStyleEnumCommonType.SCATTER,
                            color = t.Color,
                            linestyle = (traceLineStyle)t.LineStyle,
                            lineweight = t.Thickness,
                            symbol = t.Symbol == TraceSymbol.none ? traceSymbolType.None : traceSymbolType.FCircle
                        },
                        SurfaceFill = t.SurfaceFill
                    }).ToArray(),
                    plotEquations = equations.Select(e => e.EquationProxy.GetDataObject()).ToArray(),
                    CameraTransformMatrix = new MatrixOfDoubles
                    {
                        Rows = "4",
                        Columns = "4",
                        Cells = new[] { m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24, m.M31, m.M32, m.M33, m.M34, m.OffsetX, m.OffsetY, m.OffsetZ, m.M44 }
                    },
                    CameraType = (Plot3DTypeCameraType)PlotCameraType
                }
            };
        }

        /// <summary>
        /// Loads the Z equations of a stored plot into the equations the plot has (adding rows as
        /// needed), the style of each one's trace, and the camera.
        /// </summary>
        public void SetDataObject(IDeS11NProvider deS11NProvider, plotType data, object context)
        {
            // plot is null when data is null or holds no Plot3DType. Then nothing is loaded, the
            // camera is left as it was, and DeserializationEnded is still raised.
            var plot = data?.Item as Plot3DType;
            var stored = plot?.plotEquations ?? new plotEquation[0];
            for (var i = 0; i < stored.Length; i++)
            {
                // Missing rows are added one at a time. Equations beyond the stored count are kept
                // unchanged.
                if (i >= _equations.Count)
                    AddNewEquation(i, i - 1);
                // Loading the proxy may change the expression, but no evaluation is requested
                // here.
                _equations[i].EquationProxy?.SetDataObject(stored[i]);
                var trace = _equations[i].Trace;
                // ElementAtOrDefault lets a file with fewer traces than equations keep the default
                // style for the rest.
                var storedTrace = plot.traces?.ElementAtOrDefault(i);
                var style = storedTrace?.traceStyle;
                if (style == null)
                    continue;
                // SURFACE maps to Surface and SCATTER to Point; any other stored style, LINE
                // included, becomes Curve.
                trace.TraceType = style.Value == traceStyleEnumCommonType.SURFACE ? TraceType3D.Surface
                    : style.Value == traceStyleEnumCommonType.SCATTER ? TraceType3D.Point : TraceType3D.Curve;
                // A stored null color keeps the trace's current color.
                trace.Color = style.color ?? trace.Color;
                trace.SurfaceFill = storedTrace.SurfaceFill;
                trace.LineStyle = (LineStyle)style.linestyle;
                trace.Thickness = style.lineweight;
                // Any stored symbol other than None loads as point, so the filled circle written
                // on save comes back as point.
                trace.Symbol = style.symbol == traceSymbolType.None ? TraceSymbol.none : TraceSymbol.point;
            }
            var c = plot?.CameraTransformMatrix?.Cells;
            // The cells are read in the order GetDataObject writes them, with indices 12 to 14 as
            // the offsets, and all 16 cells are expected.
            if (c != null)
                CameraTransform = new MatrixTransform3D(new Matrix3D(c[0], c[1], c[2], c[3], c[4], c[5], c[6], c[7], c[8], c[9], c[10], c[11], c[12], c[13], c[14], c[15]));
            if (plot != null)
                PlotCameraType = (CameraType3D)plot.CameraType;
            // Raised after all equations, styles and the camera are loaded, whether or not the
            // data held a 3-D plot.
            DeserializationEnded?.Invoke();
        }
    }
}
