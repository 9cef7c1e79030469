using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Plots.Presenter;
using Trace2DResults = Valbeza.Calculation.Core.Trace2DResults;

namespace Valbeza.Controls.Plots
{
	/// <summary>
	/// The style of a trace as the style commands and the legend set and read it.
	/// </summary>
	public interface IPlotTraceStyle
	{
		Color Color { get; set; }
		TraceSymbol Symbol { get; set; }
		LineStyle LineStyle { get; set; }
		double LineWeight { get; set; }
		double SymbolWeight { get; set; }
		Trace2DResults.TraceType Type { get; set; }
	}

	/// <summary>
	/// The view of a trace (PlotTrace): its equations, its axes, its points and style.
	/// </summary>
	public interface IPlotTrace : IPlotTraceStyle, ISymbolProperties
	{
		new double LineWeight { get; set; }
		new double SymbolWeight { get; set; }

		IPlotAxisView XAxis { get; }
		IPlotAxisView YAxis { get; }
		Color RenderColor { get; }
		Geometry ClippingGeometry { get; }
		IList<Point> PlottingPoints { get; set; }
		string Label { get; set; }
		int NumberOfPoints { get; set; }
		bool IsSelected { get; }
		SynchronizationStatus SynchronizationStatus { get; set; }
		CalculatingStatus CalculatingStatus { get; set; }
		EngineError PlotCalculatableError { get; set; }
		bool IsCommitted { get; }
		Valbeza.Controls.Plots.ViewModel.TraceViewModel ViewModel { get; }

		event Action<IPlotTrace> TraceChanged;
		event Action<IPlotTrace> TraceClicked;

		void SetEquation(AxesType axis, IPlotEquation equation);
		IPlotEquation GetEquation(AxesIndex axesIndex);
		void SetAxis(IPlotAxisView xAxis, IPlotAxisView yAxis);
		void SelectTrace();
		void DeselectTrace();
		/// <summary>
		/// As a click on the trace: its listeners hear of it, and it is selected.
		/// </summary>
		void fireTraceClicked();
	}
}
