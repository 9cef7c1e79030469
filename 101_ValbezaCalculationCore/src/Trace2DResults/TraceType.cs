namespace Valbeza.Calculation.Core.Trace2DResults
{
	/// <summary>
	/// Alignment to C kernel trace result type values.
	/// </summary>
	public enum TraceType
	{
		/// <summary>
		/// The numbers match the kernel's values and must not change.
		/// </summary>
		Lines = 0,
		/// <summary>
		/// The type chosen when the owner sets none: lines for a single column (see
		/// TraceTypeDefinitions.AutoTypeForSingleColumn).
		/// </summary>
		Auto = Lines,
		Columns = 1,
		Effects = 2,
		Boxes = 3,
		Bars = 4,
		Errors = 5,
		Stems = 6,
		Waterfall = 7,
		// The traces of a chart component: plain lines.
		StandardTrace = Lines
	}
}
