using System;
using Valbeza.Matrices;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// A block of table cells: the first and last row and column it covers, inclusive.
    /// </summary>
    public struct DiscreteRect
    {
        public DiscreteRect(int top, int left, int bottom, int right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        /// <summary>
        /// The block whose corners are the cells at two flat (row by row) indexes, in either order.
        /// </summary>
        public static DiscreteRect FromCellIndexes(int first, int last, int columns)
        {
            int row1 = MatrixHelper.RowOf(first, columns), row2 = MatrixHelper.RowOf(last, columns);
            int col1 = MatrixHelper.ColumnOf(first, columns), col2 = MatrixHelper.ColumnOf(last, columns);
            return new DiscreteRect(Math.Min(row1, row2), Math.Min(col1, col2), Math.Max(row1, row2), Math.Max(col1, col2));
        }

        public int Top { get; }

        public int Left { get; }

        public int Bottom { get; }

        public int Right { get; }
    }
}
