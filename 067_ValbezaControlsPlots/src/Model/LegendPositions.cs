namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// Where a plot title and the plot legend stand; the legend positions are the file format's
	/// plotBaseTypeLegendPosition names.
	/// </summary>
	public static class LegendPositions
	{
		public enum PlotTitlePosition
		{
			PlotBoundaryTop,
			PlotBoundaryBottom
		}

		public enum PlotLegendPosition
		{
			Below,
			TopLeft,
			TopRight,
			BottomLeft,
			BottomRight
		}
	}
}
