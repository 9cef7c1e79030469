using System;

namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// Type of plot.
	/// </summary>
	public enum TraceType
	{
		/// <summary>
		/// Every member needs an entry in TraceTypeDefinitions, otherwise the column lookups there
		/// assert and return -1.
		/// </summary>
		Lines, Columns, Effects, Boxes, Bars, Errors, Stems, Waterfall
	}
}
