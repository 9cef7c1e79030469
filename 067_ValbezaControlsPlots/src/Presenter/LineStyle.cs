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

	internal static class LineStyleExtensions
	{
		/// <summary>
		/// The dashes a line of the style is drawn with (a solid line for None too).
		/// </summary>
		public static System.Windows.Media.DashStyle ToDashStyle(this LineStyle style)
		{
			switch (style)
			{
				case LineStyle.Dotted:
					return System.Windows.Media.DashStyles.Dot;
				case LineStyle.Dashed:
					return System.Windows.Media.DashStyles.Dash;
				case LineStyle.DashDotted:
					return System.Windows.Media.DashStyles.DashDot;
				default:
					return System.Windows.Media.DashStyles.Solid;
			}
		}
	}
}
