/*
 * Works out how many columns of legend cells fit a given width, capped at three and at the number
 * of cells. All trial column counts are measured on a clone, so this manager's own Columns and
 * size do not change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Plots;

internal class PlotLegendLayoutManager : TableLayoutManager
{
    public PlotLegendLayoutManager()
    {
    }

    private PlotLegendLayoutManager(PlotLegendLayoutManager other) : base(other)
    {
    }

    /// <summary>
    /// Returns an array of default entries sized to the cell count, so no per-column decimal
    /// alignment widths are applied to legend cells.
    /// </summary>
    protected override MaxMatrixWidth[] CalcMaxDecimalPerColumn(
        IList<LayoutMetrics> cellsInfo, UIElementCollection cellsContent, int rows)
    {
        return new MaxMatrixWidth[cellsContent.Count];
    }

    public override object Clone()
    {
        return new PlotLegendLayoutManager(this);
    }

    public int GetNumberOfColumnsFitWidth(
        double newWidth, UIElementCollection children, ColumnAlignments columnAlignment)
    {
        // If not loaded yet, we don't have the _cellsInfo (null), we can't do any calculation
        if (_cellsInfo is null)
        {
            return Columns;
        }
        var tableLayoutManager = (PlotLegendLayoutManager) Clone();
        var maxNumberOfColumns = Math.Min(3, _cellsInfo.Count);
        // When the width is larger, columns are added one at a time and re-measured, stepping back
        // one column once the table gets too wide. For example, width 300 from one column, where
        // two columns measure 320, stays at 1.
        if (DoubleComparer.DefaultDoubleComparer.Compare(newWidth, tableLayoutManager.MatrixSize.Width) > 0)
        {
            while (tableLayoutManager.Columns < maxNumberOfColumns)
            {
                tableLayoutManager.Columns++;
                tableLayoutManager.Measure(children, columnAlignment);
                if (DoubleComparer.DefaultDoubleComparer.Compare(tableLayoutManager.MatrixSize.Width, newWidth) > 0)
                {
                    tableLayoutManager.Columns--;
                    return tableLayoutManager.Columns;
                }
            }

            return tableLayoutManager.Columns;
        }

        // When the width is smaller, columns are removed and the table re-measured until it fits
        // or only one column is left.
        while (DoubleComparer.DefaultDoubleComparer.Compare(newWidth, tableLayoutManager.MatrixSize.Width) < 0 &&
               tableLayoutManager.Columns > 1)
        {
            tableLayoutManager.Columns--;
            tableLayoutManager.Measure(children, columnAlignment);
        }

        return tableLayoutManager.Columns;
    }
}
