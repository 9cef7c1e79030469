using System.ComponentModel;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// Keeps an axis view and its model in step: the values of the limit equations typed on the
	/// view become the model's limits, and the limits and ticks the model settles on are drawn.
	/// </summary>
	internal class AxisPresenter
	{
		private readonly IPlotAxisView _view;
		private readonly IAxisModel _model;

		public AxisPresenter(IPlotAxisView view, IAxisModel model)
		{
			_view = view;
			_model = model;
			_model.PropertyChanged += ModelPropertyChanged;
			HookLimit(_view.StartExpressionEqn, _model.StartExpression);
			HookLimit(_view.SecondTickExpressionEqn, _model.SecondTickExpression);
			HookLimit(_view.EndExpressionEqn, _model.EndExpression);
			PushLimits();
		}

		private static void HookLimit(IEquationControl equation, IAxisLimitModel limit)
		{
			if (equation == null)
				return;
			// An emptied editor gives the engine nothing to compute (nil), so no result comes to
			// clear its limit.
			equation.ExpressionValueChanged += changed => limit.Value =
				changed.EquationSExpression == SExpressionUtils.PlaceholderNode ? double.NaN : LimitValue(changed);
		}

		/// <summary>
		/// A real result (with units or not) is the limit; anything else, an empty placeholder
		/// included, gives NaN, which leaves the limit to the data.
		/// </summary>
		internal static double LimitValue(ICalculatableResultOwner equation)
		{
			var node = equation.EngineResult.ResultNode;
			if (node is IUnitedValueResultNode united)
				node = united.Value;
			return node is IRealResultNode real ? real.Value : double.NaN;
		}

		private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IAxisModel.Start):
				case nameof(IAxisModel.End):
				case nameof(IAxisModel.TickValues):
					PushLimits();
					break;
				case nameof(IAxisModel.IsDiscrete):
					_view.IsDiscrete = _model.IsDiscrete;
					break;
				case nameof(IAxisModel.Scaling):
					_view.Scaling = _model.Scaling;
					break;
				case nameof(IAxisModel.TickMarks):
					_view.TickMarks = _model.TickMarks;
					break;
			}
		}

		private void PushLimits()
		{
			_view.StartValue = _model.Start;
			_view.EndValue = _model.End;
			_view.TickMarksValues = _model.TickValues;
			_view.TickMarks = _model.TickValues.Count;
		}
	}

	/// <summary>
	/// Keeps a trace view and its model in step: the model's points, status and error are shown,
	/// and a style or number of points the user picks on the view goes to the model.
	/// </summary>
	internal class TracePresenter
	{
		private readonly IPlotTrace _view;
		private readonly ITraceModel _model;

		public TracePresenter(IPlotTrace view, ITraceModel model)
		{
			_view = view;
			_model = model;
			_view.Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(_model.Color);
			_view.Symbol = _model.Symbol;
			_view.LineStyle = _model.LineStyle;
			_view.LineWeight = _model.LineWeight;
			_view.SymbolWeight = _model.SymbolWeight;
			_view.Type = _model.Type;
			_view.NumberOfPoints = _model.NumberOfPoints;
			_view.PlottingPoints = _model.PlottingPoints;
			_model.PropertyChanged += ModelPropertyChanged;
			_view.TraceChanged += ViewTraceChanged;
		}

		private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ITraceModel.PlottingPoints):
					_view.PlottingPoints = _model.PlottingPoints;
					break;
				case nameof(ITraceModel.Error):
					_view.PlotCalculatableError = _model.Error;
					break;
				case nameof(ITraceModel.SynchronizationStatus):
					_view.SynchronizationStatus = _model.SynchronizationStatus;
					break;
				case nameof(ITraceModel.CalculatingStatus):
					_view.CalculatingStatus = _model.CalculatingStatus;
					break;
				case nameof(ITraceModel.Type):
					_view.Type = _model.Type;
					break;
			}
		}

		private void ViewTraceChanged(IPlotTrace trace)
		{
			_model.Color = _view.Color.ToString();
			_model.Symbol = _view.Symbol;
			_model.LineStyle = _view.LineStyle;
			_model.LineWeight = _view.LineWeight;
			_model.SymbolWeight = _view.SymbolWeight;
			_model.Type = _view.Type;
			_model.NumberOfPoints = _view.NumberOfPoints;
		}
	}

	/// <summary>
	/// Gives each new trace the next style of a fixed cycle of colours and line styles, so the
	/// traces of a plot can be told apart.
	/// </summary>
	internal class TraceStyleSelector
	{
		private static readonly string[] _colors = { "#C00000", "#0000C0", "#008000", "#C000C0", "#008080", "#808000" };

		private static readonly LineStyle[] _lineStyles = { LineStyle.Solid, LineStyle.Dashed, LineStyle.Dotted, LineStyle.DashDotted };

		private int _next;

		/// <summary>
		/// Colours change with each trace, the line style after each round of colours.
		/// </summary>
		public void ApplyNextStyle(ITraceModel trace)
		{
			trace.Color = _colors[_next % _colors.Length];
			trace.LineStyle = _lineStyles[_next / _colors.Length % _lineStyles.Length];
			_next++;
		}
	}
}
