namespace MCDXConverter12

{
    using System;


    using System.Runtime.InteropServices;

    using System.Xml;

    using static MCDXConverter12.McdxConverterHelper;

    using Valbeza;

    using Valbeza.PersistentDataObjects;



    /// <summary>

    /// The input table region.

    /// Holds the math expression and the table content

    /// used to create the adapted region.

    /// </summary>

    [Guid("BB01D5A1-C9D6-4071-9D27-1BDE3BD7B9B8")]

    [ComVisible(false)]

    public class InputTable : BaseRegion, IInputTable

    {

        #region Constructors



        /// <summary>

        /// Initializes a new instance of the InputTable class.

        /// </summary>

        /// <param name="regionData">region data</param>

        public InputTable(string regionData)

            : base(regionData)

        {

            // MatrixData stays null until SetData succeeds; GetAdaptedRegion passes it through as
            // is.
            MatrixData = null;

        }



        #endregion



        #region  IInputTable implementation



        /// <summary>

        /// Gets the content of the table.

        /// Should set by SetData() before GetAdaptedRegion() is called.

        /// </summary>

        public matrix MatrixData { get; private set; }



        /// <summary>

        /// Gets the math equation

        /// </summary>

        public XmlNode OutputExpression { get; private set; }



        /// <summary>

        /// Gets the size of displayed content.

        /// Number of columns and rows of displayed content.

        /// </summary>

        public TableSize DisplaySize { get; private set; }



        /// <summary>

        /// Gets the upper left coord of the display.

        /// </summary>

        public TableCoordinate DisplayOffset { get; private set; }



        /// <summary>

        /// Sets data of the region.

        /// Called from MathCAD, and this method will run on STA,

        /// And not the same thread as Creating a new InputTable.

        /// </summary>

        /// <param name="expression">string of the math equation.</param>

        /// <param name="rsArray">value or array of the input table content (real part)</param>

        /// <param name="iArray">array of the input table content (imaginary part)</param>

        public void SetData([MarshalAs(UnmanagedType.BStr)] string expression, object rsArray, object iArray)

        {

            try

            {

                // SetData arrives on the STA thread rather than the creating thread, so the work
                // is marshalled through the COM helper and any failure leaves the table empty.
                MCDXConverterComHelper.Invoke<string, object, object>(TrySetData, expression, rsArray, iArray);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        #endregion



        #region Utility methods



        /// <summary>

        /// SetInputTableDataCore method

        /// </summary>

        private void TrySetData([MarshalAs(UnmanagedType.BStr)] string expression, object rsArray, object iArray)

        {

            try

            {

                // Only the first child of the parsed expression is kept as the output expression.
                OutputExpression = McdxConverterUtilities.LoadStringToXml(expression).FirstChild;

                // The display window is fixed at 12 by 12 starting at the top left; FillMatrix
                // only writes display settings when the data exceeds it.
                DisplaySize = new TableSize(12, 12);

                DisplayOffset = new TableCoordinate(0, 0);

                FillMatrix(rsArray, iArray, DisplaySize, DisplayOffset);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// FillMatrix method.

        /// </summary>

        private void FillMatrix(object rsArray, object iArray, TableSize displaySize, TableCoordinate displayOffset)

        {

            // A null value array leaves MatrixData null, as if no data was supplied.
            if (DebugTools.DevAssert(rsArray != null, "Input table array of values should not be null.") == AssertionE.Failed)

            {

                return;

            }



            // MatrixData is replaced before the shape is examined, so an unsupported input type
            // below leaves an empty matrix rather than null.
            MatrixData = new matrix();



            // For real or complex scalar values, the table is 1x1.

            if (rsArray is double || rsArray is string)

            {

                // A scalar double or string becomes a single 1 by 1 item, with iArray as its
                // imaginary part if it is present.
                MatrixData.rows = "1";

                MatrixData.cols = "1";

                MatrixData.Items = new object[] { GetMatrixItemData(rsArray, iArray) };

                return;

            }



            var realArray = rsArray as System.Array;

            if (realArray == null)

            {

                // Neither a scalar nor an array: MatrixData stays an empty matrix with no rows,
                // columns or items.
                return;

            }



            // Get the row bounds.

            int rowLowerBound = realArray.GetLowerBound(0);

            // Bounds are read from the array so that non-zero-based COM SAFEARRAYs are counted
            // correctly, e.g. bounds 1..5 give 5 rows.
            int rowUpperBound = realArray.GetUpperBound(0);



            // Rows and columns counter.

            int rows = rowUpperBound - rowLowerBound + 1;

            int cols = 1;



            // Set proper values.

            MatrixData.rows = rows.ToString();



            // Arrays of rank above 2 get a row count but no columns or items.
            if (realArray.Rank == 1)

            {

                MatrixData.cols = cols.ToString();

                MatrixData.Items = new object[rows];



                var imaginaryArray = iArray as System.Array;

                // The imaginary part is used only when it is also one-dimensional; otherwise every
                // item is treated as purely real.
                bool hasImaginary = imaginaryArray != null && imaginaryArray.Rank == 1;



                // GetValue is called with indexes offset by each array's lower bound, while the row
                // count comes from the array's own bounds.
                for (int index = 0; index < rows; ++index)

                {

                    MatrixData.Items[index] = GetMatrixItemData(realArray.GetValue(rowLowerBound + index), hasImaginary ? imaginaryArray.GetValue(imaginaryArray.GetLowerBound(0) + index) : null);

                }

            }

            else if (realArray.Rank == 2)

            {

                int colLowerBound = realArray.GetLowerBound(1);

                int colUpperBound = realArray.GetUpperBound(1);

                cols = colUpperBound - colLowerBound + 1;

                MatrixData.cols = cols.ToString();



                // Items are stored column by column, e.g. a 2 by 3 array yields 6 items ordered
                // (0,0),(1,0),(0,1),(1,1),(0,2),(1,2).
                int itemsCount = rows * cols;



                MatrixData.Items = new object[itemsCount];



                var imaginaryArray = iArray as System.Array;

                int itemIndex = 0;



                // An imaginary array is used only when it is two-dimensional; it is indexed with
                // the same bounds as the real array.
                if (imaginaryArray != null && imaginaryArray.Rank == 2)

                {

                    for (int colIndex = colLowerBound; colIndex <= colUpperBound; ++colIndex)

                    {

                        for (int rowIndex = rowLowerBound; rowIndex <= rowUpperBound; ++rowIndex)

                        {

                            MatrixData.Items[itemIndex++] = GetMatrixItemData(realArray.GetValue(rowIndex, colIndex), imaginaryArray.GetValue(rowIndex, colIndex));

                        }

                    }

                }

                else

                {

                    for (int colIndex = colLowerBound; colIndex <= colUpperBound; ++colIndex)

                    {

                        for (int rowIndex = rowLowerBound; rowIndex <= rowUpperBound; ++rowIndex)

                        {

                            MatrixData.Items[itemIndex++] = GetMatrixItemData(realArray.GetValue(rowIndex, colIndex), null);

                        }

                    }

                }

            }



            // Only a matrix larger than the display area needs display settings.

            if (displaySize.Rows < rows || displaySize.Columns < cols)

            {

                // The shown size and offset are clamped to the matrix, e.g. a 20 by 5 matrix gets
                // size 12 by 5.
                SetMatrixDisplay(displaySize, displayOffset, rows, cols);

            }

        }



        /// <summary>

        /// SetMatrixDisplay method.

        /// </summary>

        /// <param name="displaySize">the requested display size</param>

        /// <param name="displayOffset">the requested display offset</param>

        /// <param name="matrixRows">number of matrix rows</param>

        /// <param name="matrixCols">number of matrix columns</param>

        private void SetMatrixDisplay(TableSize displaySize, TableCoordinate displayOffset, int matrixRows, int matrixCols)

        {

            var size = new TableSize(Math.Min(displaySize.Rows, matrixRows), Math.Min(displaySize.Columns, matrixCols));

            // The offset is pulled back so the window stays inside the matrix, e.g. with 20 rows
            // and 12 shown the row offset is at most 8.
            var offset = new TableCoordinate(Math.Min(displayOffset.Row, matrixRows - size.Rows), Math.Min(displayOffset.Column, matrixCols - size.Columns));



            MatrixData.display = new matrixDisplay()

            {

                size = size.ToString(),

                offset = offset.ToString()

            };

        }



        /// <summary>

        /// GetMatrixItemData method.

        /// </summary>

        /// <param name="realPart">value that holds real part or text</param>

        /// <param name="imaginaryPart">value that holds imaginary part</param>

        /// <returns>An apporpriate item data object</returns>

        private static object GetMatrixItemData(object realPart, object imaginaryPart)

        {

            string str = null;

            double real = 0.0;

            double imaginary = 0.0;



            if (realPart is not null)

            {

                if (realPart is string)

                {

                    str = realPart as string;

                }

                else

                {

                    // Non-string, non-null values must be boxed doubles; any other type throws an
                    // InvalidCastException here.
                    real = (double)realPart;

                }

            }



            if (imaginaryPart is not null)

            {

                imaginary = (double)imaginaryPart;

            }



            return MakeItemData(real, imaginary, str);

        }



        /// <summary>

        /// MakeItemData method

        /// </summary>

        private static object MakeItemData(double real, double imag, string str)

        {

            object itemObj;



            // A non-empty string wins over any numeric parts; an empty string falls through and
            // becomes a real zero.
            if (!string.IsNullOrEmpty(str))

            {

                itemObj = new Valbeza.PersistentDataObjects.str()

                {

                    Value = str

                };

            }

            else if (imag == 0.0)

            {

                // Values are written with the invariant culture so the decimal separator is always
                // a period regardless of system locale.
                itemObj = new Valbeza.PersistentDataObjects.real()

                {

                    Value = real.ToString(System.Globalization.CultureInfo.InvariantCulture)

                };

            }

            else if (real == 0.0)

            {

                // A zero real part with a non-zero imaginary part gives a pure imaginary item
                // rather than a complex one.
                itemObj = new Valbeza.PersistentDataObjects.imag()

                {

                    Value = imag.ToString(System.Globalization.CultureInfo.InvariantCulture),

                    symbol = imagSymbol.i

                };

            }

            else

            {

                itemObj = new complex()

                {

                    real = new Valbeza.PersistentDataObjects.real()

                    {

                        Value = real.ToString(System.Globalization.CultureInfo.InvariantCulture)

                    },

                    imag = new Valbeza.PersistentDataObjects.imag()

                    {

                        Value = imag.ToString(System.Globalization.CultureInfo.InvariantCulture),

                        symbol = imagSymbol.i

                    }

                };

            }



            return itemObj;

        }



        #endregion



        /// <summary>

        /// GetAdaptedRegion method

        /// </summary>

        public override object GetAdaptedRegion(object settings)

        {

            NewRegion.Item = MathTypeCreator.CreateMathFromInputTable(OutputExpression, MatrixData, XmlRegionData, (DataObjectHelper)settings);

            return NewRegion;

        }

    }

}
