using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.Traces;
using Valbeza.Controls.Plots.ViewModel;
using Trace2DResults = Valbeza.Calculation.Core.Trace2DResults;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// An automation api for accessing a <see cref="PlotTrace"/>.
	/// Use <see cref="PlotControlApi{T}.GetTrace"/> (where T is <see cref="PlotControlApi"/> or <see cref="PlotControlApi{Tr}"/> depending on
	/// whether or not you have a <see cref="IPlotTrace"/> subclass) to get an instance of this class.
	/// </summary>
	/// <seealso cref="PlotControlApi.GetTrace(string,bool,bool)"/>
	public class PlotTraceApi : IPrimeApi
	{
		/// <summary>
		/// Every member reads through this one reference, casting it to whichever style or point
		/// interface it needs; a trace that lacks one of those interfaces throws
		/// InvalidCastException from that member only.
		/// </summary>
		private readonly IPlotTrace _trace;


		/// <summary>
		/// The trace is stored as given with no null check, so a null trace surfaces later as a
		/// NullReferenceException from the first member used.
		/// </summary>
		public PlotTraceApi(IPlotTrace trace)
		{
			_trace = trace;
		}

		/// <summary>
		/// The number of points in this Trace
		/// </summary>
		public int NumberOfPoints => ((IHasNumberOfPoints) _trace).NumberOfPoints;

		/// <summary>
		/// True if this Trace is currently selected
		/// </summary>
		public bool IsSelected => _trace.IsSelected;

		/// <summary>
		/// The color of this Trace, expressed as a hex string (e.g. "#FF000000")
		/// </summary>
		[SerializableMember]
		public string Color => _trace.Color.ToString();

		/// <summary>
		/// The line weight of this Trace
		/// </summary>
		[SerializableMember]
		public double LineWeight => ((ISymbolProperties) _trace).LineWeight;

		/// <summary>
		/// The line style of this Trace
		/// </summary>
		[SerializableMember]
		public LineStyle LineStyle => _trace.LineStyle;

		/// <summary>
		/// The symbol type of this Trace
		/// </summary>
		[SerializableMember]
		public TraceSymbol Symbol => _trace.Symbol;

		/// <summary>
		/// The type of this Trace
		/// </summary>
		[SerializableMember]
		public Trace2DResults.TraceType Type => _trace.Type;

		/// <summary>
		/// The type of this Trace's renderer
		/// </summary>
		public TraceRendererType RendererType => _trace.ViewModel is { IsUsingDensityVisualization: true }
			? TraceRendererType.Density
			: TraceRendererType.Generic;

		/// <summary>
		/// The SynchronizationStatus of this Trace.  This affects whether the trace is red-tagged. 
		/// </summary>
		public SynchronizationStatus SynchronizationStatus => _trace.SynchronizationStatus;

		/// <summary>
		/// The CalculatingStatus of this Trace
		/// </summary>
		public CalculatingStatus CalculatingStatus => _trace.CalculatingStatus;

		/// <summary>
		/// True if this signal is committed, meaning that when this trace was calculated, it
		/// took the soft backed image instead of going to calculation. 
		/// </summary>
		public bool IsCommitted => _trace.IsCommitted;

		/// <summary>
		/// Sets this trace as selected.
		/// </summary>
		public void Select()
		{
			// Selection goes through the same click notification a user click raises, so listeners
			// react as they would to the mouse instead of a flag being set directly.
			_trace.fireTraceClicked();
		}

		/// <summary>
		/// Gets the point in Range (Y) axis units closest to the specified X axis value
		/// </summary>
		/// <param name="value">An X axis value</param>
		/// <param name="threshold">The point must be within {threshold} distance of the value</param>
		/// <returns>A point in Y-axis units</returns>
		public double GetClosestPlottingCoordinateOnRangeAxis(double value, double threshold)
		{
			// No null check on ViewModel here, unlike RendererType; a trace without a view model
			// throws.
			return _trace.ViewModel.GetClosestPlottingCoordinateOnRangeAxis(value, threshold);
		}

		/// <summary>
		/// Gets the points of the trace with the specified XRange value. This is primarily used
		/// for highlighting points on the trace that have a duplicate Xrange value. If the trace
		/// is a 3d trace, the surface will be highlighted.
		/// </summary>
		/// <param name="rangeAxisValue">The X Range value minus the duplicate index (e.g. for 5a, 4.9999999...
		/// and for 5b, 5a.</param>
		/// <returns>The graph points with the specified XRange value</returns>
		public List<Point> GetGraphPointsForPlottingCoordinateOnRangeAxis(double rangeAxisValue)
		{
			// Passes straight to the view model, so the list it returns and its emptiness rules
			// are the view model's.
			return _trace.ViewModel.GetGraphPointsForPlottingCoordinateOnRangeAxis(rangeAxisValue);
		}

		/// <summary>
		/// Returns the WriteableBitmap for this trace, or null if the trace is not using
		/// the density visualization
		/// </summary>
		private WriteableBitmap GetTraceImageBitmap()
		{
			// The view model is read once into a local so the check and the bitmap read see the
			// same instance.
			var vm = _trace.ViewModel;
			// Only density-rendered traces carry a backing bitmap; a null view model matches this
			// pattern too and also yields null.
			if (vm is not { IsUsingDensityVisualization: true })
			{
				return null;
			}
			// The "as" cast makes a rendering bitmap of any other BitmapSource type come back as
			// null, the same as "no image".
			return vm.ImageRendererViewModel.RenderingBitmap as WriteableBitmap;
		}

		/// <summary>
		/// Saves the trace's backing image to a file at the specified path.
		/// </summary>
		/// <param name="path">path to save the image at</param>
		/// <exception cref="ApplicationException">if the trace doesn't have an image</exception>
		public void SaveTraceImage(string path)
		{
			var bitmap = GetTraceImageBitmap();
			// Saving has no fallback, so a missing image is an error here, whereas the comparison
			// below simply reports false.
			if (bitmap == null) throw new ApplicationException("Trace doesn't have an image to save");
			RegionApi.SaveImage(path, bitmap);
		}

		/// <summary>
		/// Returns true if this trace's image bitmap is same as the image contents in path.
		/// </summary>
		/// <param name="path">path of image.</param>
		public bool IsTraceSameAsImage(string path)
		{
			var bitmap = GetTraceImageBitmap();
			// Short-circuits so that a trace with no image is never compared and is reported as
			// not matching.
			return bitmap != null && RegionApi.IsBitmapSameAsImage(path, bitmap);
		}

		/// <inheritdoc/>
		public object WrappedObject => _trace;
	}
}
