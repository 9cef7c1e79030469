using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// One limit of an axis as the user typed it (start, second tick or end): NaN while the
	/// expression is empty or not a number, which leaves the limit to the data.
	/// </summary>
	public interface IAxisLimitModel
	{
		double Value { get; set; }
		event Action ValueChanged;
	}

	/// <summary>
	/// An axis of a 2-D plot: its equations, its limits (typed or taken from the data of its
	/// traces) and the tick values between them.
	/// </summary>
	public interface IAxisModel : INotifyPropertyChanged
	{
		AxesType Type { get; }
		PlotType PlotType { get; }

		IAxisLimitModel StartExpression { get; }
		IAxisLimitModel SecondTickExpression { get; }
		IAxisLimitModel EndExpression { get; }

		IEnumerable<IEquationItem> Equations { get; }
		IEquationItem AddEquation(IPlotEquation equation, int index);
		void RemoveEquation(IEquationItem equationItem);

		int LegendPositionIndex { get; set; }
		AxisScaling Scaling { get; set; }
		bool IsDiscrete { get; set; }
		int TickMarks { get; set; }

		/// <summary>
		/// The range of the data of the axis' traces; null ends when there is none.
		/// </summary>
		void SetRange(double? dataStart, double? dataEnd);
		void StartValueChanged();

		double Start { get; }
		double End { get; }
		IList<double> TickValues { get; }
		/// <summary>
		/// A PlotErrorCodes code when the limits cannot be drawn, else null.
		/// </summary>
		string ErrorCode { get; }
	}

	/// <summary>
	/// An equation on an axis and the traces it takes part in.
	/// </summary>
	public interface IEquationItem
	{
		IPlotEquation Equation { get; }
		IEnumerable<ITraceModel> Traces { get; }
		void AddTrace(ITraceModel trace);
		void AddTrace(ITraceModel trace, int index);
		void RemoveTrace(int index);
	}
}
