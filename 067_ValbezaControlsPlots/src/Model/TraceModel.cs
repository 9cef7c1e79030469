using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Trace2DResults;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// Checks a 2-D trace result against the plot's limits: labels are allowed on a range axis,
	/// units on an XY range but not on the angle of a polar plot.
	/// </summary>
	internal class TraceResultConverterHelper : Trace2DResultConverterHelperBase
	{
		private readonly PlotType _plotType;

		public TraceResultConverterHelper(ITrace2DResultOwner owner, PlotType plotType) : base(owner)
		{
			_plotType = plotType;
		}

		public override bool DiscreteValuesAllowed => _plotType == PlotType.XY;
		public override bool RangeUnitsAllowed => _plotType == PlotType.XY;
		public override int MaxNumberOf2DPoints => ControlSettings.Instance.MaxNumberOf2dPoints;
	}

	/// <summary>
	/// The bitmap of a trace in density mode; it holds the trace's points and the part of the plot
	/// they are drawn for.
	/// </summary>
	internal class TraceImageRendererModel : ITraceImageRendererModel
	{
		private readonly TraceModel _trace;

		public TraceImageRendererModel(TraceModel trace)
		{
			_trace = trace;
		}

		public Rect ViewPortRect { get; set; }
		public BitmapSource CachedBitmap { get; set; }
		public IList<Point> Points => _trace.PlottingPoints;
	}

	/// <summary>
	/// A trace of a 2-D plot. Its RL has the engine evaluate the range and result equations into
	/// plot data (xyplot2: the points, their bounds and the kind of data); SetResult reads that
	/// matrix through Trace2DResultConverter into point vectors and those into the points to draw
	/// (TraceResultAnalyzer), their bounds and whether each side is labels.
	/// </summary>
	internal class TraceModel : ITraceModel, ITrace2DResultOwner
	{
		private readonly IAxisModel[] _axes = new IAxisModel[2];
		private readonly IEquationItem[] _equations = new IEquationItem[2];
		private readonly Trace2DResultConverter _converter;
		private TraceType _type = TraceTypeDefinitions.AutoTypeForSingleColumn;
		private IResultNode _lastResult;
		private string _color = "#0000FF";
		private TraceSymbol _symbol = TraceSymbol.none;
		private LineStyle _lineStyle = LineStyle.Solid;
		private double _lineWeight = 1.0;
		private double _symbolWeight = 1.5;
		private int _numberOfPoints = 500;

		public TraceModel(PlotType plotType, IAxisModel rangeAxis, IEquationItem rangeEquation, IAxisModel resultAxis, IEquationItem resultEquation)
		{
			PlotType = plotType;
			_axes[(int)AxesIndex.Range] = rangeAxis;
			_axes[(int)AxesIndex.Result] = resultAxis;
			_equations[(int)AxesIndex.Range] = rangeEquation;
			_equations[(int)AxesIndex.Result] = resultEquation;
			_converter = new Trace2DResultConverter(new TraceResultConverterHelper(this, plotType));
		}

		public PlotType PlotType { get; }

		public IAxisModel GetAxis(AxesIndex index) => _axes[(int)index];

		public IPlotEquation GetEquation(AxesIndex index) => _equations[(int)index]?.Equation;

		public void SetEquation(AxesIndex index, IEquationItem equationItem)
		{
			_equations[(int)index] = equationItem;
		}

		#region style

		public TraceType Type
		{
			get { return _type; }
			set
			{
				if (_type == value)
					return;
				_type = value;
				OnPropertyChanged(nameof(Type));
				RecalculateResultOnPlotTypeChange();
			}
		}

		/// <summary>
		/// While true the type follows the data (Trace2DResultConverter picks effects for several
		/// columns); the presenter's first setting of Type leaves it so.
		/// </summary>
		public bool IsTypeDefault { get; set; } = true;

		public string Color
		{
			get { return _color; }
			set { SetField(ref _color, value, nameof(Color)); }
		}

		public TraceSymbol Symbol
		{
			get { return _symbol; }
			set { SetField(ref _symbol, value, nameof(Symbol)); }
		}

		public LineStyle LineStyle
		{
			get { return _lineStyle; }
			set { SetField(ref _lineStyle, value, nameof(LineStyle)); }
		}

		public double LineWeight
		{
			get { return _lineWeight; }
			set { SetField(ref _lineWeight, value, nameof(LineWeight)); }
		}

		public double SymbolWeight
		{
			get { return _symbolWeight; }
			set { SetField(ref _symbolWeight, value, nameof(SymbolWeight)); }
		}

		/// <summary>
		/// Points a function of a range variable is sampled at; a change has the engine evaluate
		/// the trace again.
		/// </summary>
		public int NumberOfPoints
		{
			get { return _numberOfPoints; }
			set
			{
				if (SetField(ref _numberOfPoints, value, nameof(NumberOfPoints)))
					Commit();
			}
		}

		#endregion

		#region analyzed data

		public IList<Point> PlottingPoints { get; private set; } = new List<Point>();
		public Point TopLeft { get; private set; } = new Point(double.NaN, double.NaN);
		public Point BottomRight { get; private set; } = new Point(double.NaN, double.NaN);
		public double? MinPositiveX { get; private set; }
		public double? MinPositiveY { get; private set; }
		public bool XIsDiscrete { get; private set; }
		public bool YIsDiscrete { get; private set; }
		public ITrace2DResultNode TraceResult { get; private set; }

		public event Action<ITraceModel> AnalyzedDataChanged;
		public event Action ValidateTraceVsPlotType;

		/// <summary>
		/// Reads a result: a matrix goes through the converter; a conversion error, a result of
		/// another kind or a trace the plot refuses (PlotInvalidResultException from
		/// ValidateTraceVsPlotType) becomes the trace's error and leaves it without points.
		/// </summary>
		public void SetResult(IResultNode result)
		{
			_lastResult = result;
			string errorCode = null;
			ITrace2DResultNode traceResult = null;
			if (result is IMatrixResultNode matrix)
				traceResult = _converter.ConvertToVectorsForm(matrix, out errorCode);
			else if (result != null)
				errorCode = PlotErrorCodes.ResultIsNotAMatrix;

			TraceResult = traceResult;
			Analyze(traceResult);
			try
			{
				if (errorCode == null && traceResult != null)
					ValidateTraceVsPlotType?.Invoke();
			}
			catch (PlotInvalidResultException e)
			{
				errorCode = e.Message;
				TraceResult = null;
				Analyze(null);
			}

			SetError(errorCode == null ? null : new EngineError { Message = errorCode, ErrorSource = this });
			OnPropertyChanged(nameof(PlottingPoints));
			AnalyzedDataChanged?.Invoke(this);
		}

		private void Analyze(ITrace2DResultNode traceResult)
		{
			var points = new List<Point>();
			XIsDiscrete = YIsDiscrete = false;
			if (traceResult != null && !traceResult.DataPoints.IsEmpty)
			{
				var range = traceResult.DataPoints.RangePoints;
				var results = traceResult.DataPoints.ResultPoints;
				XIsDiscrete = range.CommonValuesType == ResultValueType.String;
				YIsDiscrete = results.CommonValuesType == ResultValueType.String;
				var xData = TraceResultAnalyzer.ToDoubleDataList(range);
				var yData = TraceResultAnalyzer.ToDoubleDataList(results);
				switch (Type)
				{
					case TraceType.Boxes:
						TraceResultAnalyzer.BuildPointsForBoxes(points, xData[0], yData);
						break;
					case TraceType.Effects:
					case TraceType.Errors:
						TraceResultAnalyzer.BuildTuplesOfPoints(points, xData[0], yData.ToArray());
						break;
					default:
						TraceResultAnalyzer.BuildPointsForWaterfall(points, xData, yData);
						break;
				}
			}

			PlottingPoints = points;
			var real = points.Where(p => !double.IsNaN(p.X) && !double.IsNaN(p.Y)).ToList();
			TopLeft = real.Count == 0 ? new Point(double.NaN, double.NaN) : new Point(real.Min(p => p.X), real.Min(p => p.Y));
			BottomRight = real.Count == 0 ? new Point(double.NaN, double.NaN) : new Point(real.Max(p => p.X), real.Max(p => p.Y));
			MinPositiveX = real.Where(p => p.X > 0).Select(p => (double?)p.X).Min();
			MinPositiveY = real.Where(p => p.Y > 0).Select(p => (double?)p.Y).Min();
		}

		public void RangeAxisLimitValueChanged()
		{
			Commit();
		}

		public void ResultAxisLimitValueChanged()
		{
			Commit();
		}

		/// <summary>
		/// Reads the last result again, under the current type.
		/// </summary>
		public void RecalculateResultOnPlotTypeChange()
		{
			if (_lastResult != null)
				SetResult(_lastResult);
		}

		public double GetClosestPlottingCoordinateOnRangeAxis(double value, double threshold)
		{
			var closest = double.NaN;
			foreach (var point in PlottingPoints)
			{
				if (double.IsNaN(point.X) || Math.Abs(point.X - value) > threshold)
					continue;
				if (double.IsNaN(closest) || Math.Abs(point.X - value) < Math.Abs(closest - value))
					closest = point.X;
			}

			return closest;
		}

		public List<Point> GetGraphPointsForPlottingCoordinateOnRangeAxis(double rangeAxisValue)
		{
			return PlottingPoints.Where(p => p.X == rangeAxisValue && !double.IsNaN(p.Y)).ToList();
		}

		#endregion

		#region density

		private ITraceImageRendererModel _imageRendererModel;

		public ITraceImageRendererModel ImageRendererModel => _imageRendererModel ?? (_imageRendererModel = new TraceImageRendererModel(this));

		/// <summary>
		/// Traces are drawn as curves (with symbols); none switches to density.
		/// </summary>
		public bool IsUsingDensityVisualization => false;
		public bool RestrictedToDensityPointsOrSolidLine => false;
		public bool AreDensityPointsSupported => false;
		public bool ForcedToDensityVisualization => false;
		public bool ShouldNotCopyFullResults { get; set; }

		#endregion

		#region ICalculatable

		public event Action<ICalculatable> RequestEvaluation;
		public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
		public event Action<ICalculatable> TreatAsUpToDate;

		/// <summary>
		/// (eval (numeric (xyplot2 x y xscale yscale xmin xmax points))): the equations of the two
		/// axes with their scales, the typed range limits (NaN when empty) and the number of points.
		/// Null until both equations are set.
		/// </summary>
		public string Rl
		{
			get
			{
				var x = GetEquation(AxesIndex.Range);
				var y = GetEquation(AxesIndex.Result);
				if (x?.Expression == null || y?.Expression == null)
					return null;
				var rangeAxis = GetAxis(AxesIndex.Range);
				return string.Format(CultureInfo.InvariantCulture,
					"(eval (numeric (xyplot2 {0} {1} {2} {3} {4} {5} {6})))",
					x.Expression.Rl, y.Expression.Rl, x.ScalingRl, y.ScalingRl,
					NumberRl(rangeAxis.StartExpression.Value), NumberRl(rangeAxis.EndExpression.Value), NumberOfPoints - 1);
			}
		}

		private static string NumberRl(double value)
		{
			return double.IsNaN(value) ? "(number NaN)" : string.Format(CultureInfo.InvariantCulture, "(number {0:R})", value);
		}

		public void Commit()
		{
			RequestEvaluation?.Invoke(this);
		}

		public SynchronizationStatus SynchronizationStatus { get; private set; } = SynchronizationStatus.Synchronized;
		public CalculatingStatus CalculatingStatus { get; private set; } = CalculatingStatus.NotComputing;
		public EngineError Error { get; private set; }

		public void SetStatusSynchronized()
		{
			SetSynchronizationStatus(SynchronizationStatus.Synchronized);
		}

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

		public void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
		{
		}

		public void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
		{
		}

		public void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
		{
		}

		public EngineResult EngineResult { get; set; }
		public bool InterceptAndUpdateResult => false;
		public bool UseICalculatableToRestoreResult => true;

		public void RestoreResult()
		{
			SetResult(EngineResult.ResultNode);
		}

		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		private bool SetField<T>(ref T field, T value, string propertyName)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
