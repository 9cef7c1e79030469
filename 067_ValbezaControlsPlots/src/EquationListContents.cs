using Valbeza.Controls.Core;

namespace Valbeza.Controls.Plots
{
    /// <summary>
    /// The table of an equation list: its items in as many columns as fit the list's width.
    /// </summary>
    public class EquationListContents : VisualTableContents
    {
        internal const int DefaultColumns = 1;

        public EquationListContents() : base(new PlotLegendLayoutManager())
        {
            Columns = DefaultColumns;
        }

        /// <summary>
        /// The number of columns that fit the width; the caller decides whether to apply it.
        /// </summary>
        public int AdjustNumberOfColumnsToWidth(double newWidth)
        {
            return ((PlotLegendLayoutManager)_layoutManager).GetNumberOfColumnsFitWidth(newWidth, Children, ColumnAlignment);
        }
    }
}
