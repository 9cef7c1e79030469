namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// Symbol drawn at the points of a trace (Traces/Symbol.cs holds their shapes); an f prefix
	/// means filled.
	/// </summary>
	public enum TraceSymbol
	{
		none,
		point,
		x,
		plus,
		star,
		fstar,
		circle,
		box,
		fbox,
		rhombus,
		frhombus,
		triangle,
		ftriangle
	}
}
