using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults
{
	/// <summary>
	/// Checks value types, units and sizes for a trace. Each validator returns an empty string on
	/// success.
	/// </summary>
	public interface ITrace2DConverterHelper
	{
		/// <summary>
		/// Deduces the expected result type from x and y values passed.
		/// </summary>
		/// <returns>Empty string for valid type combination or validation error message otherwise.</returns>
		string AssertValuesTypeMatchTraceType(bool xIsDiscrete, bool yIsDiscrete, TraceType traceTypePreset);

		/// <summary>
		/// Validates array (two, or three) of vectors for correct combination of measurement units.
		/// Also validates units and number of columns compliance to the trace type given.  As the
		/// result of this validation, a type of graph representation may be deduced if type was default on
		/// entry.
		/// </summary>
		/// <returns>Empty string for valid combination of units or validation error message otherwise.</returns>
		string ValidateColumnsAndUnits(int numberOfPointsInResult, int yResultColumns, IList<Unit> rangeUnits, TraceType traceType);

		/// <summary>
		/// Validates the size of x and y vectors again known max number of points for a trace type configured.
		/// </summary>
		/// <returns>Empty string for valid size or validation error message otherwise.</returns>
		string ValidateNumberOfPointsLimit(int numberOfPointsInResult, TraceType traceType);

		/// <summary>
		/// True when no trace type was preset, so ValidateColumnsAndUnits may deduce the type.
		/// </summary>
		bool IsTypeDefault { get; }

		/// <summary>
		/// The trace type, which may have been deduced during validation.
		/// </summary>
		TraceType CurrentType { get; }
		/// <summary>
		/// The point limit used by ValidateNumberOfPointsLimit.
		/// </summary>
		int MaxNumberOf2DPoints { get; }

		/// <summary>
		/// Reports whether units for the X axis are allowed for the trace result type configured.
		/// </summary>
		/// <remarks> Nneeded by the conversion host to validate unit presence when an error occurs in <see cref="ValidateColumnsAndUnits"/> method.</remarks>
		/// <returns>true if result composition allows units for the X axis.</returns>
		bool RangeUnitsAllowed { get; }

		/// <summary>
		/// Retursn true if discrete values are allowed for range.
		/// </summary>
		/// <remarks>
		/// X-discrete fixed graphs should return this as true.  Used by conversion host to filter any complex or non-real values
		/// read as input when DiscreteValuesAllowed is true.
		/// </remarks>
		bool DiscreteValuesAllowed { get; }
	}
}
