using System;

namespace Valbeza.Controls.Plots.Contour.View
{
    /// <summary>
    /// The edges of the plot area a contour point lies on; a corner point lies on two.
    /// </summary>
    [Flags]
    internal enum Borders
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8
    }
}
