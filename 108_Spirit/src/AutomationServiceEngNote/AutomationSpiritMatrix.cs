/*
 * Holds a matrix as a jagged array of doubles, either freshly sized and filled with NaN or
 * wrapping a caller's array without copying, so writes through SetMatrixElement are seen by
 * whoever else holds that array. Element access checks bounds per row and reports 0 on success and
 * -1 otherwise.
 */
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
{
    public class AutomationSpiritMatrix : IMathcadPrimeMatrix
    {
        private readonly double[][] _matrix;

        public AutomationSpiritMatrix(int rows, int columns)
        {
            // Every cell starts as NaN, so a cell never set reads the same as an out-of-range
            // position.
            _matrix = new double[rows][];
            for (int index1 = 0; index1 < rows; ++index1)
            {
                _matrix[index1] = new double[columns];
                for (int index2 = 0; index2 < columns; ++index2)
                    _matrix[index1][index2] = double.NaN;
            }
        }

        public AutomationSpiritMatrix(double[][] matrix)
        {
            _matrix = matrix;
        }

        public double[][] Matrix => _matrix;

        /// <summary>
        /// A stored NaN and an out-of-range position both give NaN here; call GetMatrixElement to
        /// tell them apart.
        /// </summary>
        public double this[int rowInd, int colInd] => GetMatrixElement(rowInd, colInd, out var valueArg) != -1
            ? valueArg
            : double.NaN;

        public double Rows
        {
            get
            {
                GetMatrixSize(out int rows, out int _);
                return rows;
            }
        }

        public double Columns
        {
            get
            {
                GetMatrixSize(out int _, out int columns);
                return columns;
            }
        }

        private void GetMatrixSize(out int rows, out int columns)
        {
            try
            {
                // A null array reports -1 for both; an empty outer array throws on row 0 and
                // reports 0 by 0. Columns come from the first row only, though rows may differ in
                // length.
                rows = _matrix != null ? _matrix.Length : -1;
                columns = _matrix != null ? _matrix[0].Length : -1;
            }
            catch
            {
                rows = 0;
                columns = 0;
            }
        }

        public int SetMatrixElement(int rowIndexArg, int columnIndexArg, double valueArg)
        {
            try
            {
                // A null array or row throws and is caught, returning -1 like an out-of-range
                // index.
                if (rowIndexArg >= 0 && rowIndexArg < _matrix.Length && columnIndexArg >= 0 &&
                    columnIndexArg < _matrix[rowIndexArg].Length)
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
                if (rowIndexArg >= 0 && rowIndexArg < _matrix.Length && columnIndexArg >= 0 &&
                    columnIndexArg < _matrix[rowIndexArg].Length)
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
