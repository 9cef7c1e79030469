using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Calculation.Core.Trace2DResults;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// The model of an XY or polar plot: the range axis (X, or the angle), the result axis (Y, or
	/// the radius), title, legend and the traces that pair their equations.
	/// </summary>
	internal class PlotModel : IPlotModel
	{
		private readonly List<ITraceModel> _traces = new List<ITraceModel>();

		public PlotModel(PlotType plotType, IPlotTitleModel plotTitleModel)
		{
			PlotType = plotType;
			rangeAxis = new AxisModel(plotType == PlotType.Polar ? AxesType.Angular : AxesType.X, plotType);
			PrimaryResultAxis = new AxisModel(AxesType.Y, plotType);
			PlotTitleModel = plotTitleModel;
			PlotLegendModel = new PlotLegendModel(plotType);
		}

		public PlotType PlotType { get; }
		// ReSharper disable once InconsistentNaming
		public IAxisModel rangeAxis { get; }
		public IAxisModel PrimaryResultAxis { get; }
		public IPlotTitleModel PlotTitleModel { get; }
		public IPlotLegendModel PlotLegendModel { get; }
		public BackgroundTypeE BackgroundType { get; set; }
		public bool HasOriginPositioning { get; set; }

		public event Action DeserializationStarted;
		public event Action DeserializationFinished;

		internal void FireDeserializationStarted() => DeserializationStarted?.Invoke();
		internal void FireDeserializationFinished() => DeserializationFinished?.Invoke();

		public IEnumerable<ITraceModel> Traces => _traces;

		/// <summary>
		/// New traces are lines; their type follows the data until the user picks one.
		/// </summary>
		public TraceType GetDefaultTraceType()
		{
			return TraceTypeDefinitions.AutoTypeForSingleColumn;
		}

		public ITraceModel AddTrace(IAxisModel rangeAxisModel, IEquationItem rangeEquation, IAxisModel resultAxis, IEquationItem resultEquation)
		{
			var trace = new TraceModel(PlotType, rangeAxisModel, rangeEquation, resultAxis, resultEquation);
			_traces.Add(trace);
			return trace;
		}

		public void AddTrace(ITraceModel trace)
		{
			_traces.Add(trace);
		}

		public void RemoveTrace(ITraceModel trace)
		{
			_traces.Remove(trace);
		}

		/// <summary>
		/// The trace of the first equation of the range axis that has one, as the plot shows them.
		/// </summary>
		public ITraceModel FirstTraceInAppearanceOrder()
		{
			return rangeAxis.Equations.SelectMany(e => e.Traces).FirstOrDefault() ?? _traces.FirstOrDefault();
		}
	}
}
