/*
 * Holds a jagged double array as a matrix and gives bounds-checked reads and writes that report
 * failure through -1 return codes and NaN instead of exceptions. The array is either allocated and
 * filled with NaN or taken by reference. Matrix hands out that same array, so writes made through
 * SetMatrixElement are visible to every holder of it.
 */
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritMatrix: IMathcadPrimeMatrix
    {
        private readonly double [][] _matrix;

        public AutomationSpiritMatrix(int rows, int columns)
        {
            // For (2, 3) this makes two rows of three NaN entries each, so any cell that was never
            // set reads as NaN.
            this._matrix = new double[rows][];
            for (int row = 0; row < rows; row++)
            {
                this._matrix[row] = new double[columns];
                for (int column = 0; column < columns; column++)
                {
                    this._matrix[row][column] = double.NaN;
                }
            }
        }

        public AutomationSpiritMatrix(double[][] matrix)
        {
            this._matrix = matrix;
        }

        public double [][] Matrix
        {
            get { return _matrix; }
        }

        public double this[int rowInd, int colInd]
        {
            get
            {
                double value;
                // GetMatrixElement already puts NaN in value on failure, so out-of-range indices
                // read as NaN either way.
                return GetMatrixElement(rowInd, colInd, out value) != -1 ? value : double.NaN;
            }
        }

        public double Rows
        {
            get
            {
                int rows, columns;
                GetMatrixSize(out rows, out columns);
                return rows;
            }
        }

        public double Columns
        {
            get
            {
                int rows, columns;
                GetMatrixSize(out rows, out columns);
                return columns;
            }
        }

        private void GetMatrixSize(out int rows, out int columns)
        {
            try
            {
                // A null array reports -1 by -1. An empty array throws on _matrix[0] and the catch
                // reports 0 by 0. Columns comes from the first row only, so other row lengths are
                // not reflected.
                rows = _matrix != null ? _matrix.Length : -1;
                columns = _matrix != null ? _matrix[0].Length : -1;
            }
            catch // catch all exceptions
            {
                rows = 0;
                columns = 0;
            }
        }

        public int SetMatrixElement(int rowIndexArg, int columnIndexArg, double valueArg)
        {
            try
            {
                // The column bound is checked against the addressed row's own length, so rows of
                // different lengths work. A null array throws on Length and ends as -1.
                if (rowIndexArg >= 0 && rowIndexArg < _matrix.Length &&
                    columnIndexArg >= 0 && columnIndexArg < _matrix[rowIndexArg].Length)
                {
                    _matrix[rowIndexArg][columnIndexArg] = valueArg;
                    return 0;
                }
            }
            catch
            {
            }
            return -1;
        }

        public int GetMatrixElement(int rowIndexArg, int columnIndexArg, out double valueArg)
        {
            try
            {
                if (rowIndexArg >= 0 && rowIndexArg < _matrix.Length &&
                    columnIndexArg >= 0 && columnIndexArg < _matrix[rowIndexArg].Length)
                {
                    valueArg = _matrix[rowIndexArg][columnIndexArg];
                    return 0;
                }
            }
            catch
            {
            }
            valueArg = double.NaN;
            return -1;
        }
    }
}
