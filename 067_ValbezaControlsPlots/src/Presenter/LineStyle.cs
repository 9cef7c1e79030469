namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// Line style of a trace; the members follow the file format's traceLineStyle.
	/// </summary>
	public enum LineStyle
	{
		None,
		Solid,
		Dotted,
		Dashed,
		DashDotted
	}
}
