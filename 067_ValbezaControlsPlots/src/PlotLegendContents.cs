/*
 * Lays out legend cells as a table driven by a PlotLegendLayoutManager. It starts with one column,
 * 8 units of column spacing and 1 of row spacing, and asks that manager how many columns fit a
 * width.
 */
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Plots;

public class PlotLegendContents : VisualTableContents
{
    internal const int DefaultColumns = 1;
    internal const double DefaultColumnSpacing = 8;
    internal const double DefaultRowSpacing = 1;

    public PlotLegendContents() : base(new PlotLegendLayoutManager())
    {
        Columns = DefaultColumns;
        ColumnSpacing = DefaultColumnSpacing;
        RowSpacing = DefaultRowSpacing;
    }

    public int AdjustNumberOfColumnsToWidth(double newWidth)
    {
        return ((PlotLegendLayoutManager) _layoutManager).GetNumberOfColumnsFitWidth(newWidth, Children,
            ColumnAlignment);
    }
}
