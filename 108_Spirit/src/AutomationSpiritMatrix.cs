/*
 * Provides extension methods that read a scalar item's current or original state into out
 * parameters and report an IOManagerErrorCode. Also defines a jagged-array matrix that implements
 * IMathcadPrimeMatrix, filled either with NaN at a given size or with a caller's array. Reads and
 * writes go through bounds-checked methods that return 0 on success and -1 otherwise, and the
 * indexer sits on top of those methods.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    internal static class ScalarStateExtensions
    {
        /// <summary>
        /// The outputs start as NaN and null so they are defined on every return path. A null item
        /// gives AliasNotFound and a missing state gives UnknownError. Otherwise the value and
        /// units are copied out and the state's own error code is returned.
        /// </summary>
        public static IOManagerErrorCode GetOriginalScalarState(this IScalarItemWithOriginalState item, out double originalValue, out string originalUnits)
        {
            originalValue = double.NaN;
            originalUnits = null;

            if (null == item)
            {
                return IOManagerErrorCode.AliasNotFound;
            }

            if (item.OriginalScalarState == null)
            {
                return IOManagerErrorCode.UnknownError;
            }

            originalValue = item.OriginalScalarState.Value;
            originalUnits = item.OriginalScalarState.Units;

            return item.OriginalScalarState.ErrorCode;
        }

        /// <summary>
        /// Same contract as GetOriginalScalarState, but reads the current ScalarState.
        /// </summary>
        public static IOManagerErrorCode GetScalarState(this IScalarItem item, out double value, out string units)
        {
            value = double.NaN;
            units = null;

            if (null == item)
            {
                return IOManagerErrorCode.AliasNotFound;
            }

            if (item.ScalarState == null)
            {
                return IOManagerErrorCode.UnknownError;
            }

            value = item.ScalarState.Value;
            units = item.ScalarState.Units;

            return item.ScalarState.ErrorCode;
        }
    }

    public class AutomationSpiritMatrix : IMathcadPrimeMatrix
    {
        /// <summary>
        /// Rows supplied from outside may differ in length, so every access checks the row's own
        /// length.
        /// </summary>
        private readonly double[][] _matrix;

        /// <summary>
        /// Every cell starts as NaN, so unset elements read as not-a-number; for example, (2, 3)
        /// gives two rows of three NaN values.
        /// </summary>
        public AutomationSpiritMatrix(int rows, int columns)
        {
            _matrix = new double[rows][];

            for (var row = 0; row < rows; row++)
            {
                _matrix[row] = new double[columns];

                for (var column = 0; column < columns; column++)
                {
                    _matrix[row][column] = double.NaN;
                }
            }
        }

        /// <summary>
        /// Keeps the given array itself, so writes through SetMatrixElement show up in the caller's
        /// array. A null array is accepted here.
        /// </summary>
        public AutomationSpiritMatrix(double[][] matrix)
        {
            _matrix = matrix;
        }

        public double[][] Matrix
        {
            get { return _matrix; }
        }

        #region Implementation of IMathcadPrimeMatrix

        /// <summary>
        /// Out-of-range indices give NaN rather than an exception.
        /// </summary>
        public double this[int rowInd, int colInd]
        {
            get
            {
                if (GetMatrixElement(rowInd, colInd, out var value) != -1)
                {
                    return value;
                }

                return double.NaN;
            }
        }

        public double Rows
        {
            get
            {
                GetMatrixSize(out var rows, out _);
                return rows;
            }
        }

        public double Columns
        {
            get
            {
                GetMatrixSize(out _, out var columns);
                return columns;
            }
        }

        /// <summary>
        /// The column count comes from row 0 only. A null array reports -1 by -1. An empty array
        /// throws on _matrix[0], and the catch then reports 0 by 0, overwriting the row count
        /// already set.
        /// </summary>
        private void GetMatrixSize(out int rows, out int columns)
        {
            try
            {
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
                // Bounds are checked against the row's own length, so ragged rows work. A null
                // array throws inside the try and ends at -1.
                if (rowIndexArg >= 0 && rowIndexArg < _matrix.Length
                    && columnIndexArg >= 0 && columnIndexArg < _matrix[rowIndexArg].Length)
                {
                    _matrix[rowIndexArg][columnIndexArg] = valueArg;
                    return 0;
                }
            }
            catch
            {
                // ignored
            }

            return -1;
        }

        public int GetMatrixElement(int rowIndexArg, int columnIndexArg, out double valueArg)
        {
            try
            {
                if (rowIndexArg >= 0 && rowIndexArg < _matrix.Length
                    && columnIndexArg >= 0 && columnIndexArg < _matrix[rowIndexArg].Length)
                {
                    valueArg = _matrix[rowIndexArg][columnIndexArg];
                    return 0;
                }
            }
            catch
            {
                // ignored
            }

            // Reached on out-of-range indices or a null array; for example, (5, 0) on a two-row
            // matrix returns -1 with NaN.
            valueArg = double.NaN;
            return -1;
        }
        #endregion //Implementation of IMathcadPrimeMatrix
    }
}
