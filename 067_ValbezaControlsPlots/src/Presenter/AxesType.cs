namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// The axes of a plot: X and Y of an XY plot (Y is also the radial axis of a polar plot), the
	/// angular axis of a polar plot, and Z of the 3-D and contour plots.
	/// </summary>
	public enum AxesType
	{
		X,
		Y,
		Z,
		Angular
	}

	/// <summary>
	/// The role of an axis for a trace: the range (the independent values) or the result.
	/// </summary>
	public enum AxesIndex
	{
		Range = 0,
		Result = 1
	}

	/// <summary>
	/// Maps an axis to its role: X and the angular axis hold the range, Y and Z the result.
	/// </summary>
	public static class AxesTypeToIndex
	{
		public static AxesIndex Index(AxesType type)
		{
			return type == AxesType.X || type == AxesType.Angular ? AxesIndex.Range : AxesIndex.Result;
		}
	}
}
