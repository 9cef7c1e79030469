namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// The kinds of plot region.
	/// </summary>
	public enum PlotType
	{
		XY,
		Polar,
		Plot3D,
		Contour
	}
}
