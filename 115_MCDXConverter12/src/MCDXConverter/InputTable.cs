/*
 * Converts an input table region into a math region that carries a matrix. SetData parses the
 * output expression, fixes the display window at 12 by 12 from offset 0,0, and fills MatrixData
 * from a real-part value or array and an optional imaginary-part array. Each cell becomes a str,
 * real, imag or complex object. A display window is written only when the matrix exceeds that
 * window. GetAdaptedRegion hands the expression, the matrix and the region XML to MathTypeCreator.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Valbeza;
using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter
{
    /// <summary>
    /// Input Table converter implementation
    /// </summary>
    [
        ComVisible(false),
        Guid("ADE85EC3-AEB3-4173-9412-289E33F0AF7B")
    ]
    public class InputTable : BaseRegion, IInputTable
    {
        #region Constructor

        public InputTable(string regionData)
            : base(regionData)
        {
            MatrixData = null;
        }

        #endregion

        #region IInputTable Implementation

        public matrix MatrixData { get; private set; }

        public XmlNode OutputExpression { get; private set; }

        public TableSize DisplaySize { get; private set; }

        public TableCoordinate DisplayOffset { get; private set; }

        public void SetData([MarshalAs(UnmanagedType.BStr)] string expression, object rsArray, object iArray)
        {
            // Only the first child of the parsed expression is kept as the output expression.
            OutputExpression = McdxConverterUtilities.LoadStringToXml(expression).FirstChild;
            // Fixed default window; FillMatrix compares the matrix size against it.
            DisplaySize = new TableSize(12, 12);
            DisplayOffset = new TableCoordinate(0, 0);
            FillMatrix(rsArray, iArray, DisplaySize, DisplayOffset);
        }

        #endregion

        private void FillMatrix(object rsArray, object iArray, TableSize displaySize, TableCoordinate displayOffset)
        {
            // When DevAssert returns AssertionE.TRUE for the non-null check, the method stops and
            // MatrixData stays null.
            if (AssertionE.TRUE == DebugTools.DevAssert(rsArray != null, "Input table array of values should not be null."))
            {
                return;
            }
            MatrixData = new matrix();
            // A single double or string becomes a 1 by 1 matrix.
            if (rsArray is Double || rsArray is String)
            {
                MatrixData.rows = MatrixData.cols = "1";
                MatrixData.Items = new object[] { GetMatrixItemData(rsArray, iArray) };
            }
            else if (rsArray is Array)
            {
                Array rsArrayData = rsArray as Array;
                int rsLowerBound = rsArrayData.GetLowerBound(0);
                // The upper bound plus one, so that rows comes out as the element count; for
                // example, bounds 1..5 give 6 - 1 = 5 rows.
                int rsUpperBound = rsArrayData.GetUpperBound(0) + 1;
                int rows = rsUpperBound - rsLowerBound;
                int cols = 1;

                MatrixData.rows = rows.ToString();

                // A one-dimensional array becomes a single column: rows equals its length and cols
                // stays 1.
                if (rsArrayData.Rank == 1)    // only row
                {
                    MatrixData.cols = cols.ToString();
                    int arraySize = rows;
                    MatrixData.Items = new object[arraySize];
                    Array iRsArrayData = iArray as Array;
                    // Imaginary parts are used only when iArray is also one-dimensional; otherwise
                    // every cell is treated as purely real.
                    if (iRsArrayData != null && iRsArrayData.Rank == 1)
                    {
                        // Reads from rsLowerBound and writes from 0, so the array's lower bound
                        // may be nonzero.
                        for (int row = 0; row < arraySize; row++)
                        {
                            ((object[])MatrixData.Items)[row] = GetMatrixItemData(rsArrayData.GetValue(rsLowerBound + row), iRsArrayData.GetValue(rsLowerBound + row));
                        }
                    }
                    else
                    {
                        for (int row = 0; row < arraySize; row++)
                        {
                            ((object[])MatrixData.Items)[row] = GetMatrixItemData(rsArrayData.GetValue(rsLowerBound + row), null);
                        }
                    }
                }
                else if (rsArrayData.Rank == 2) // row and column
                {
                    int colLowerBound = rsArrayData.GetLowerBound(1);
                    int colUpperBound = rsArrayData.GetUpperBound(1) + 1;
                    cols = colUpperBound - colLowerBound;
                    MatrixData.cols = cols.ToString();
                    int arraySize = rows * cols;
                    MatrixData.Items = new object[arraySize];
                    int item = 0;
                    Array iRealArrayData = iArray as Array;
                    if (iRealArrayData != null && iRealArrayData.Rank == 2)
                    {
                        // The columns form the outer loop, so cells are stored column by column: a
                        // 2 by 3 array is stored as (0,0),(1,0),(0,1),(1,1),(0,2),(1,2).
                        for (int col = colLowerBound; col < colUpperBound; col++)
                        {
                            for (int row = rsLowerBound; row < rsUpperBound; row++)
                            {
                                ((object[])MatrixData.Items)[item++] = GetMatrixItemData(rsArrayData.GetValue(row, col),
                                                                                         iRealArrayData.GetValue(row, col));
                            }
                        }
                    }
                    else
                    {
                        for (int col = colLowerBound; col < colUpperBound; col++)
                        {
                            for (int row = rsLowerBound; row < rsUpperBound; row++)
                            {
                                ((object[])MatrixData.Items)[item++] = GetMatrixItemData(rsArrayData.GetValue(row, col), null);
                            }
                        }
                    }
                }

                // A matrix that fits inside the window gets no display element; for example, a 10
                // by 3 matrix inside 12 by 12 is left without one.
                bool indicatedDisplaySizeIsBigEnough = (displaySize.Rows >= rows && (displaySize.Columns >= cols));
                if (!indicatedDisplaySizeIsBigEnough)
                {
                    SetMatrixDisplay(displaySize, displayOffset, rows, cols);
                }
            }
        }

        private void SetMatrixDisplay(TableSize displaySize, TableCoordinate displayOffset, int matrixRows, int matrixCols)
        {
            // Each dimension of the window is capped by the matrix size; a 20 by 5 matrix with a
            // 12 by 12 window gets a window of 12 by 5.
            TableSize displaySizeForMatrix
                = new TableSize(Math.Min(displaySize.Rows, matrixRows), Math.Min(displaySize.Columns, matrixCols));
            // The offset is clamped so the window stays inside the matrix; in the 20 by 5 case
            // this gives min(0, 8) and min(0, 0), which is (0, 0).
            TableCoordinate displayOffsetForMatrix = new TableCoordinate(Math.Min(displayOffset.Row, matrixRows - displaySizeForMatrix.Rows), Math.Min(displayOffset.Column, matrixCols - displaySizeForMatrix.Columns));
            MatrixData.display = new matrixDisplay() { size = displaySizeForMatrix.ToString(), offset = displayOffsetForMatrix.ToString() };
        }

        private static object GetMatrixItemData(object realPart, object imaginaryPart)
        {
            string str = null;
            double real = 0;
            double imag = 0;

            if (realPart != null)
            {
                if (realPart is String)
                {
                    str = realPart as string;
                }
                else
                {
                    // Unboxing needs a boxed double; any other boxed numeric type, such as an int,
                    // throws InvalidCastException. The imaginary part below follows the same rule.
                    real = (double)realPart;
                }
            }
            if (imaginaryPart != null)
            {
                imag = (double)imaginaryPart;
            }

            return MakeItemData(real, imag, str);
        }

        private static object MakeItemData(double real, double imag, string str)
        {
            object rc;
            // Only a non-empty string becomes a str cell; an empty string is treated as a number
            // with real part 0 and produces a real "0".
            if (!string.IsNullOrEmpty(str))
            {
                rc = new Valbeza.PersistentDataObjects.str() { Value = str };
            }
            else
            {
                // The cell type depends on which parts are zero: (3, 0) gives real "3", (0, 2)
                // gives imag "2" with symbol i, and (1, -2) gives a complex number. ToString uses
                // the current culture's number format.
                if (imag == 0)
                {
                    rc = new Valbeza.PersistentDataObjects.real() { Value = real.ToString() };
                }
                else if (real == 0)
                {
                    rc = new Valbeza.PersistentDataObjects.imag() { Value = imag.ToString(), symbol = imagSymbol.i };
                }
                else
                {
                    rc = new Valbeza.PersistentDataObjects.complex()
                    {
                        real = new Valbeza.PersistentDataObjects.real() { Value = real.ToString() },
                        imag = new Valbeza.PersistentDataObjects.imag() { Value = imag.ToString(), symbol = imagSymbol.i }
                    };
                }
            }
            return rc;
        }

        public override object GetAdaptedRegion(object settings)
        {
            //pass the functionality to the data objects Creator
            NewRegion.Item = MathTypeCreator.CreateMathFromInputTable(
                                OutputExpression,
                                MatrixData,
                                XmlRegionData,
                                (DataObjectHelper)settings);

            return NewRegion;
        }
    }
}
