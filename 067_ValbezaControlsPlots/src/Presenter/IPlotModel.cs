using System;
using System.Collections.Generic;
using Trace2DResults = Valbeza.Calculation.Core.Trace2DResults;

namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// The model of a 2-D plot: its range and result axes, title, legend and traces.
	/// </summary>
	public interface IPlotModel
	{
		PlotType PlotType { get; }
		// ReSharper disable once InconsistentNaming
		IAxisModel rangeAxis { get; }
		IAxisModel PrimaryResultAxis { get; }
		Model.IPlotTitleModel PlotTitleModel { get; }
		IPlotLegendModel PlotLegendModel { get; }
		Core.BackgroundTypeE BackgroundType { get; set; }
		bool HasOriginPositioning { get; set; }

		event Action DeserializationStarted;
		event Action DeserializationFinished;

		IEnumerable<ITraceModel> Traces { get; }
		Trace2DResults.TraceType GetDefaultTraceType();
		ITraceModel AddTrace(IAxisModel rangeAxis, IEquationItem rangeEquation, IAxisModel resultAxis, IEquationItem resultEquation);
		void AddTrace(ITraceModel trace);
		void RemoveTrace(ITraceModel trace);
		ITraceModel FirstTraceInAppearanceOrder();
	}
}
