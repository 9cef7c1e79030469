using System;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Converts between the index of a table cell (row by row) and its row and column, for a table
    /// with the given number of columns.
    /// </summary>
    public class RowColumnHelper
    {
        private readonly int _columns;

        public RowColumnHelper(int columns)
        {
            _columns = columns;
        }

        public int IndexFromRowColumn(int rowIndex, int columnIndex)
        {
            return rowIndex * _columns + columnIndex;
        }

        public int RowIndexFromCellIndex(int cellIndex)
        {
            return cellIndex / _columns;
        }

        public int ColIndexFromCellIndex(int cellIndex)
        {
            return cellIndex % _columns;
        }

        /// <summary>
        /// The first and last of the rows of the two cells.
        /// </summary>
        public void GetRowIndices(int cellIndexA, int cellIndexB, out int firstRow, out int lastRow)
        {
            int rowA = RowIndexFromCellIndex(cellIndexA), rowB = RowIndexFromCellIndex(cellIndexB);
            firstRow = Math.Min(rowA, rowB);
            lastRow = Math.Max(rowA, rowB);
        }

        /// <summary>
        /// The first and last of the columns of the two cells.
        /// </summary>
        public void GetColumnsIndices(int cellIndexA, int cellIndexB, out int firstColumn, out int lastColumn)
        {
            int columnA = ColIndexFromCellIndex(cellIndexA), columnB = ColIndexFromCellIndex(cellIndexB);
            firstColumn = Math.Min(columnA, columnB);
            lastColumn = Math.Max(columnA, columnB);
        }
    }
}
