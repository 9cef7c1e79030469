using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// A limit typed on an axis; NaN while it is empty.
	/// </summary>
	internal class AxisLimitModel : IAxisLimitModel
	{
		private double _value = double.NaN;

		public double Value
		{
			get { return _value; }
			set
			{
				// Equals so that NaN again is no change.
				if (_value.Equals(value))
					return;
				_value = value;
				ValueChanged?.Invoke();
			}
		}

		public event Action ValueChanged;
	}

	/// <summary>
	/// An axis of a 2-D plot. Its limits are the typed ones where there are any, else the data range
	/// of its traces rounded out (AxisScale.AutoLimits); the tick values follow from the limits and
	/// the typed second tick.
	/// </summary>
	internal class AxisModel : IAxisModel
	{
		private readonly List<IEquationItem> _equations = new List<IEquationItem>();
		private double? _dataStart;
		private double? _dataEnd;
		private AxisScaling _scaling;
		private bool _isDiscrete;
		private int _tickMarks;
		private int _legendPositionIndex;

		public AxisModel(AxesType type, PlotType plotType)
		{
			Type = type;
			PlotType = plotType;
			_tickMarks = AxisModelDefinitionCollection.Instance[type, plotType].TickMarksDefault;
			StartExpression.ValueChanged += ApplyLimits;
			SecondTickExpression.ValueChanged += ApplyLimits;
			EndExpression.ValueChanged += ApplyLimits;
			ApplyLimits();
		}

		public AxesType Type { get; }
		public PlotType PlotType { get; }

		public IAxisLimitModel StartExpression { get; } = new AxisLimitModel();
		public IAxisLimitModel SecondTickExpression { get; } = new AxisLimitModel();
		public IAxisLimitModel EndExpression { get; } = new AxisLimitModel();

		public IEnumerable<IEquationItem> Equations => _equations;

		public IEquationItem AddEquation(IPlotEquation equation, int index)
		{
			var item = new EquationItem(equation);
			_equations.Insert(index, item);
			return item;
		}

		public void RemoveEquation(IEquationItem equationItem)
		{
			_equations.Remove(equationItem);
		}

		public int LegendPositionIndex
		{
			get { return _legendPositionIndex; }
			set
			{
				if (_legendPositionIndex == value)
					return;
				_legendPositionIndex = value;
				OnPropertyChanged(nameof(LegendPositionIndex));
			}
		}

		public AxisScaling Scaling
		{
			get { return _scaling; }
			set
			{
				if (_scaling == value)
					return;
				_scaling = value;
				OnPropertyChanged(nameof(Scaling));
				ApplyLimits();
			}
		}

		public bool IsDiscrete
		{
			get { return _isDiscrete; }
			set
			{
				if (_isDiscrete == value)
					return;
				_isDiscrete = value;
				OnPropertyChanged(nameof(IsDiscrete));
			}
		}

		public int TickMarks
		{
			get { return _tickMarks; }
			set
			{
				if (_tickMarks == value)
					return;
				_tickMarks = value;
				OnPropertyChanged(nameof(TickMarks));
				ApplyLimits();
			}
		}

		public double Start { get; private set; }
		public double End { get; private set; }
		public IList<double> TickValues { get; private set; } = new List<double>();
		public string ErrorCode { get; private set; }

		public void SetRange(double? dataStart, double? dataEnd)
		{
			_dataStart = dataStart;
			_dataEnd = dataEnd;
			ApplyLimits();
		}

		public void StartValueChanged()
		{
			ApplyLimits();
		}

		/// <summary>
		/// Typed limits win; a missing one comes from the data rounded out, or from the empty
		/// axis' -10..10 (1..1000 on a logarithmic axis) without data. On an error the previous
		/// limits stay and ErrorCode names it.
		/// </summary>
		private void ApplyLimits()
		{
			double autoStart, autoEnd, autoStep = double.NaN;
			if (_dataStart.HasValue && _dataEnd.HasValue)
				AxisScale.AutoLimits(_dataStart.Value, _dataEnd.Value, Scaling, TickMarks, out autoStart, out autoEnd, out autoStep);
			else if (Scaling == AxisScaling.Logarithmic)
			{
				autoStart = 1;
				autoEnd = 1000;
			}
			else
			{
				autoStart = AxisScale.EmptyStart;
				autoEnd = AxisScale.EmptyEnd;
			}

			var start = double.IsNaN(StartExpression.Value) ? autoStart : StartExpression.Value;
			var end = double.IsNaN(EndExpression.Value) ? autoEnd : EndExpression.Value;
			// Limits both from the data are ticked at the data's round step.
			var secondTick = SecondTickExpression.Value;
			if (double.IsNaN(secondTick) && double.IsNaN(StartExpression.Value) && double.IsNaN(EndExpression.Value))
				secondTick = start + autoStep;

			string errorCode = AxisScale.CheckLimits(start, end, Scaling);
			IList<double> ticks = null;
			if (errorCode == null)
				ticks = AxisScale.TickValues(start, end, secondTick, Scaling, TickMarks, out errorCode);

			ErrorCode = errorCode;
			if (errorCode == null)
			{
				Start = start;
				End = end;
				TickValues = ticks;
			}

			OnPropertyChanged(nameof(ErrorCode));
			OnPropertyChanged(nameof(Start));
			OnPropertyChanged(nameof(End));
			OnPropertyChanged(nameof(TickValues));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// An equation of an axis and its traces, in the order the presenter keeps them.
	/// </summary>
	internal class EquationItem : IEquationItem
	{
		private readonly List<ITraceModel> _traces = new List<ITraceModel>();

		public EquationItem(IPlotEquation equation)
		{
			Equation = equation;
		}

		public IPlotEquation Equation { get; }

		public IEnumerable<ITraceModel> Traces => _traces;

		public void AddTrace(ITraceModel trace)
		{
			_traces.Add(trace);
		}

		/// <summary>
		/// An index past the end appends.
		/// </summary>
		public void AddTrace(ITraceModel trace, int index)
		{
			_traces.Insert(Math.Min(index, _traces.Count), trace);
		}

		public void RemoveTrace(int index)
		{
			_traces.RemoveAt(index);
		}
	}
}
