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
		Columns = 1,
		Effects = 2,
		Boxes = 3,
		Bars = 4,
		Errors = 5,
		Stems = 6,
		Waterfall = 7
	}
}
