namespace Valbeza.Matrices
{
    /// <summary>
    /// Flat indexes of the cells of a table, row by row.
    /// </summary>
    public static class MatrixHelper
    {
        public static int IndexOf(int row, int column, int columns)
        {
            return row * columns + column;
        }

        public static int RowOf(int index, int columns)
        {
            return index / columns;
        }

        public static int ColumnOf(int index, int columns)
        {
            return index % columns;
        }
    }
}
