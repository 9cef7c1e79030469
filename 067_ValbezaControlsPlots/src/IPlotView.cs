using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots
{
	/// <summary>
	/// The view of a plot axis (PlotGraphAxis with its equation list): the equations typed on it,
	/// the traces drawn for them and the mapping of its values to the screen.
	/// </summary>
	public interface IPlotAxisView : INotifyPropertyChanged
	{
		event Action<int, int> RequestAddEquation;
		event Action<IPlotEquation, int, int, Direction> EquationRemoved;
		event Action<IPlotEquation> ActiveEquationChanged;
		event SizeChangedEventHandler SizeChanged;

		IPlotEquation this[int index] { get; }
		IEquationListItem AddEquation(int index);
		void AddEquation(int index, IEquationListItem item);
		IEquationListItem RemoveEquation(int index, int previousIndex, Direction direction);
		void AddTraceToEquation(IPlotTrace trace, IPlotEquation equation);
		void AddTraceToEquation(IPlotTrace trace, IPlotEquation equation, int index);
		void RemoveTraceFromEquation(int traceIndex, IPlotEquation equation);

		double StartValue { get; set; }
		double EndValue { get; set; }
		IList<double> TickMarksValues { get; set; }
		int TickMarks { get; set; }
		bool IsDiscrete { get; set; }
		AxisScaling Scaling { get; set; }
		double Offset { get; }
		double Point2Screen(double value);
		Pair<double, double> ClipBounds { get; }
		PlotGraphAxis.Point2ScreenHelper Helper { get; }

		IEquationControl StartExpressionEqn { get; }
		IEquationControl SecondTickExpressionEqn { get; }
		IEquationControl EndExpressionEqn { get; }

		/// <summary>
		/// The limit editors of the axis in the order Tab visits them.
		/// </summary>
		IEnumerable<EquationControl> CollectElementsForTraversal();
	}

	/// <summary>
	/// The view of a 2-D plot as its presenter drives it.
	/// </summary>
	public interface IPlotView
	{
		IPlotAxisView RangeAxis { get; }
		IPlotAxisView PrimaryResultAxis { get; }
		IPlotLegend PlotLegend { get; }
		IPlotEquation ActivePlotEquation { get; set; }
		IEnumerable<IPlotTrace> SelectedTraces { set; }
		BackgroundTypeE PlotBackgroundType { get; set; }
		int XLegendPositionIndex { get; set; }
		int YLegendPositionIndex { get; set; }
		int PlotTitlePositionIndex { get; set; }
		int PlotLegendPositionIndex { get; set; }

		event Action<bool> HasOriginPositioningChanged;
		event Action<int> XLegendPositionsIndexChanged;
		event Action<int> YLegendPositionsIndexChanged;
		event Action<LegendPositions.PlotTitlePosition> PlotTitlePositionsIndexChanged;
		event Action<int> PlotLegendPositionsIndexChanged;
		event Action<BackgroundTypeE> BackgroundTypePropertyChanged;

		void UpdateAxisOriginPositions(bool hasOriginPositioning);
		IPlotTrace AddTrace();
		void RemoveTrace(IPlotTrace trace);
		void FireCalculatableAdded(ITraceModel trace);
		void FireCalculatableRemoved(ITraceModel trace);
	}
}
