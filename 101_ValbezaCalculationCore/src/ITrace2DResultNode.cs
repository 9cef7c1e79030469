using System;
using System.Collections;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent a collection of binary vectors or range with a meta information.
	/// </summary>
	public interface ITrace2DResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// Returns the min-max of the trace on x axis and the units applied on x axis.
		/// </summary>
		ITraceAxisInfo RangeAxisInfo { get; }

		/// <summary>
		/// Returns the min-max of the trace on y axis and the units applied on y axis.
		/// </summary>
		ITraceAxisInfo ResultAxisInfo { get; }

		/// <summary>
		/// Returns the data in forms of x array and y arrays as a result of calculation.
		/// </summary>
		ITraceDataPoints DataPoints { get; }

		/// <summary>
		/// Either result vector/array type to display.
		/// </summary>
		Trace2DResultType TraceResultType { get; }
	}

	/// <summary>
	/// Additional supplying myw unique to Trace2D Results, since some new types (vector, case) were added.
	///
	/// Ideally, more widely used >= 2D Graph Types should be separated as temlate specialized type.
	/// </summary>
	public enum Trace2DResultType
	{
		/// <summary>
		/// Range describes the x axis data coming from a range, while the others describe the shape
		/// of the y result.
		/// </summary>
		Vector,
		Parametric,
		Real,
		Range
	}

	/// <summary>
	/// Axis bounds with units. Min should not be larger than Max for a non-empty trace.
	/// </summary>
	public interface ITraceAxisInfo
	{
		double Max { get; }
		double Min { get; }
		IList<Unit> Units { get; }
	}

	public interface ITraceDataPoints
	{
		IVectorListResultNode RangePoints { get; }
		IVectorListResultNode ResultPoints { get; }
		/// <summary>
		/// True when there are no points to plot, so RangePoints and ResultPoints should not be
		/// read.
		/// </summary>
		bool IsEmpty { get; }
	}
}
