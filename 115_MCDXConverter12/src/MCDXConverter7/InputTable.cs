using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using McdxConverterHelper;
using Valbeza;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
 [GuidAttribute("ACE5E585-9942-4ADA-A998-C5DE4514A3C2"), ComVisible(false)]
 public class InputTable : BaseRegion, IInputTable
 {
  /// <summary>
  /// MatrixData stays null until SetData succeeds. It also stays null if the value array given is
  /// null.
  /// </summary>
  public InputTable(string regionData) : base(regionData)
  {
   this.MatrixData = null;
  }

  public matrix MatrixData { get; private set; }
  public XmlNode OutputExpression { get; private set; }
  public TableSize DisplaySize { get; private set; }
  public TableCoordinate DisplayOffset { get; private set; }

  public void SetData(
   [MarshalAs(UnmanagedType.BStr)] string expression,
   object rsArray,
   object iArray)
  {
   // Only the first child of the parsed expression is kept.
   this.OutputExpression = McdxConverterUtilities.LoadStringToXml(expression).FirstChild;

   // Default (hard-coded) display size and offset values.
   this.DisplaySize = new TableSize(12, 12);
   this.DisplayOffset = new TableCoordinate(0, 0);

   // The matrix is built after the display defaults are set, because FillMatrix uses them to
   // decide whether scrolling is needed.
   FillMatrix(rsArray, iArray, this.DisplaySize, this.DisplayOffset);
  }

  /// <summary>
  /// A scalar double or string becomes a 1 x 1 matrix. A 1-D array becomes a single column, and a
  /// 2-D array keeps its shape. Any other input leaves an empty matrix with no rows or items.
  /// </summary>
  private void FillMatrix(
   object rsArray,
   object iArray,
   TableSize displaySize,
   TableCoordinate displayOffset)
  {
   if ((AssertionE.Failed == DebugTools.DevAssert(rsArray != null, "Input table array of values should not be null.")))
   {
    return;
   }

   MatrixData = new matrix();

   // Create a matrix 1 x 1, because *rsArray is a single value, but not an array.
   if (rsArray is double || rsArray is string)
   {
    MatrixData.rows = Convert.ToString(1);
    MatrixData.cols = Convert.ToString(1);

    MatrixData.Items = new object[]{GetMatrixItemData(rsArray, iArray)};
    return;
   }

   // Create a matrix with the exact same number of rows and columns as
   // the array rsArray.
   Array rsArrayObj = rsArray as Array;
   if (rsArrayObj != null)
   {
    int loRow = rsArrayObj.GetLowerBound(0); // zero-based index
    int hiRow = rsArrayObj.GetUpperBound(0) + 1; // all-elements
    int rowsCount = hiRow - loRow;
    int colsCount = 1; // by default

    MatrixData.rows = Convert.ToString(rowsCount);

    // Create a 1-D array of items.
    if (rsArrayObj.Rank == 1)
    {
     MatrixData.cols = Convert.ToString(colsCount);

     int items = rowsCount;
     MatrixData.Items = new object[items];

     Array iArrayObj = iArray as Array;
     if ((iArrayObj != null) && (iArrayObj.Rank == 1))
     {
      // Assign data to the channel data of rsArray and iArray.
      for (int i = 0; i < items; i++)
      {
       ((object[]) MatrixData.Items)[i] = GetMatrixItemData(rsArrayObj.GetValue(loRow + i), iArrayObj.GetValue(loRow + i));
      }
     }
     else
     {
      // Assign data to the channel data of rsArray.
      for (int i = 0; i < items; i++)
      {
       ((object[]) MatrixData.Items)[i] = GetMatrixItemData(rsArrayObj.GetValue(loRow + i), null);
      }
     }
    }
    // Create a 2-D array of rows and columns.
    else if (rsArrayObj.Rank == 2)
    {
     int loCol = rsArrayObj.GetLowerBound(1); // zero-based index
     int hiCol = rsArrayObj.GetUpperBound(1) + 1; // all-elements
     colsCount = hiCol - loCol;

     MatrixData.cols = Convert.ToString(colsCount);

     // Items are stored column by column, with rows in the inner loop. For a 2 x 3 array the order
     // is (0,0), (1,0), (0,1), (1,1), (0,2), (1,2).
     int items = rowsCount * colsCount;
     MatrixData.Items = new object[items];
     int item = 0;

     Array iArrayObj = iArray as Array;
     // Imaginary parts are used only when iArray has the same rank as rsArray. Otherwise every
     // item is built as purely real.
     if ((iArrayObj != null) && (iArrayObj.Rank == 2))
     {
      // Assign data to the real and imaginary parts.
      for (int hiColVal = loCol; hiColVal < hiCol; hiColVal++)
      {
       for (int hiRowVal = loRow; hiRowVal < hiRow; hiRowVal++)
       {
        ((object[]) MatrixData.Items)[item++] = GetMatrixItemData(rsArrayObj.GetValue(hiRowVal, hiColVal), iArrayObj.GetValue(hiRowVal, hiColVal));
       }
      }
     }
     else
     {
      // Assign data to the real part.
      for (int hiColVal = loCol; hiColVal < hiCol; hiColVal++)
      {
       for (int hiRowVal = loRow; hiRowVal < hiRow; hiRowVal++)
       {
        ((object[]) MatrixData.Items)[item++] = GetMatrixItemData(rsArrayObj.GetValue(hiRowVal, hiColVal), null);
       }
      }
     }
    }

    // The display block is written only when the matrix is larger than the view in at least one
    // direction.
    if ((displaySize.Rows >= rowsCount) &&
        (displaySize.Columns >= colsCount))
    {
     // Matrix fits on one page.
     return;
    }

    // Matrix needs to be scrolled w/in a single view.
    SetMatrixDisplay(displaySize, displayOffset, rowsCount, colsCount);
   }
  }

  /// <summary>
  /// The view is clipped to the matrix size and the offset is clamped so the view cannot run past
  /// the last row or column. For example, a 20 x 5 matrix in a 12 x 12 view gets size 12 x 5 and a
  /// maximum offset of (8, 0).
  /// </summary>
  private void SetMatrixDisplay(
   TableSize displaySize,
   TableCoordinate displayOffset,
   int matrixRows,
   int matrixCols)
  {
   // Using the smaller of the typed-in values (or default).
   TableSize size = new TableSize(
    Math.Min(displaySize.Rows, matrixRows),
    Math.Min(displaySize.Columns, matrixCols));

   // Keeping the offset so that the view stays within the matrix.
   TableCoordinate offset = new TableCoordinate(
    Math.Min(displayOffset.Row, matrixRows - size.Rows),
    Math.Min(displayOffset.Column, matrixCols - size.Columns));

   // Set the values for the matrix.
   MatrixData.display = new matrixDisplay
    {
     size = size.ToString(),
     offset = offset.ToString()
    };

  }

  /// <summary>
  /// Non-string values must be boxed doubles, because the unboxing casts throw InvalidCastException
  /// for any other boxed type, such as an int. A null part counts as 0.
  /// </summary>
  private static object GetMatrixItemData(object realPart, object imaginaryPart)
  {
   string str = null;
   double real = 0.0;
   double imag = 0.0;

   if (realPart != null)
   {
    if (realPart is string)
    {
     str = realPart as string;
    }
    else
    {
     real = (double)realPart;
    }
   }
   if (imaginaryPart != null)
   {
    imag = (double)imaginaryPart;
   }

   return MakeItemData(real, imag, str);
  }

  /// <summary>
  /// Precedence matters here. A non-empty string always wins; a zero imaginary part gives a real; a
  /// zero real part with a non-zero imaginary part gives a pure imaginary; anything else gives a
  /// complex value.
  /// </summary>
  private static object MakeItemData(double real, double imag, string str)
  {
   object item;
   if (!string.IsNullOrEmpty(str))
   {
    item = new str { Value = str };
   }
   else if (imag == 0.0)
   {
    // The invariant culture keeps the decimal separator as '.' whatever the machine locale is.
    item = new real { Value = real.ToString(CultureInfo.InvariantCulture) };
   }
   else if (real == 0.0)
   {
    item = new imag { Value = imag.ToString(CultureInfo.InvariantCulture), symbol = imagSymbol.i };
   }
   else
   {
    item = new complex
    {
     real = new real { Value = real.ToString(CultureInfo.InvariantCulture) },
     imag = new imag { Value = imag.ToString(CultureInfo.InvariantCulture), symbol = imagSymbol.i },
    };
   }
   return item;
  }

  public override object GetAdaptedRegion(object settings)
  {
   ((regionBase)this.NewRegion).Item = MathTypeCreator.CreateMathFromInputTable(
                                        this.OutputExpression,
                                        this.MatrixData,
                                        XmlRegionData,
                                        (DataObjectHelper)settings);
   return this.NewRegion;
  }
 }
}
