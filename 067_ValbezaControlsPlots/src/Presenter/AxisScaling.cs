namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// Scale of an axis; the file format's scaleType (linear, log).
	/// </summary>
	public enum AxisScaling
	{
		Linear,
		Logarithmic
	}
}
