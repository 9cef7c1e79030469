namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// What a title names: the whole plot or one of its axes.
	/// </summary>
	public enum PlotTitleType
	{
		Plot,
		XAxis,
		YAxis
	}
}
