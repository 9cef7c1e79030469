using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Valbeza.Calculation.Core;
using Trace2DResults = Valbeza.Calculation.Core.Trace2DResults;

namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// A trace of a 2-D plot: the calculatable that has the engine compute the points of its range
	/// and result equations, and the points and bounds read from that result.
	/// </summary>
	public interface ITraceModel : ICalculatableResultOwner, INotifyPropertyChanged
	{
		IAxisModel GetAxis(AxesIndex index);
		IPlotEquation GetEquation(AxesIndex index);
		void SetEquation(AxesIndex index, IEquationItem equationItem);

		Trace2DResults.TraceType Type { get; set; }
		PlotType PlotType { get; }

		/// <summary>
		/// #RRGGBB, as the file format's traceStyle keeps it.
		/// </summary>
		string Color { get; set; }
		TraceSymbol Symbol { get; set; }
		LineStyle LineStyle { get; set; }
		double LineWeight { get; set; }
		double SymbolWeight { get; set; }
		int NumberOfPoints { get; set; }

		/// <summary>
		/// The points to draw; a NaN point breaks the line.
		/// </summary>
		IList<Point> PlottingPoints { get; }
		Point TopLeft { get; }
		Point BottomRight { get; }
		double? MinPositiveX { get; }
		double? MinPositiveY { get; }
		bool XIsDiscrete { get; }
		bool YIsDiscrete { get; }
		EngineError Error { get; }
		SynchronizationStatus SynchronizationStatus { get; }
		CalculatingStatus CalculatingStatus { get; }

		event Action<ITraceModel> AnalyzedDataChanged;
		event Action ValidateTraceVsPlotType;

		void RangeAxisLimitValueChanged();
		void ResultAxisLimitValueChanged();
		void RecalculateResultOnPlotTypeChange();

		ITraceImageRendererModel ImageRendererModel { get; }
		bool IsUsingDensityVisualization { get; }
		bool RestrictedToDensityPointsOrSolidLine { get; }
		bool AreDensityPointsSupported { get; }
		bool ForcedToDensityVisualization { get; }
		bool ShouldNotCopyFullResults { get; set; }

		double GetClosestPlottingCoordinateOnRangeAxis(double value, double threshold);
		List<Point> GetGraphPointsForPlottingCoordinateOnRangeAxis(double rangeAxisValue);
	}

	/// <summary>
	/// The bitmap a trace is drawn into when it shows its points as density instead of as a curve.
	/// </summary>
	public interface ITraceImageRendererModel
	{
		Rect ViewPortRect { get; set; }
		System.Windows.Media.Imaging.BitmapSource CachedBitmap { get; set; }
		IList<Point> Points { get; }
	}
}
