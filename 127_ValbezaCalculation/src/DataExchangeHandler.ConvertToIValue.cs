using System;
using System.Globalization;
using Mathcad.Automation;

namespace Valbeza.Calculation
{
  internal abstract partial class DataExchangeHandler
  {
    /// <summary>
    /// Converts plain objects back to engine values, the inverse of ConvertFromIValue: null is NaN,
    /// strings are strings, 2-D object arrays are matrices, numbers are numbers, and engine values
    /// pass through.
    /// </summary>
    protected static Mathcad.IValue ConvertToIValue(object value)
    {
      switch (value)
      {
        case null:
          return new NumericValue(double.NaN);
        case Mathcad.IValue engineValue:
          return engineValue;
        case string text:
          return new StringValue(text);
        case object[,] cells:
          var matrix = new MatrixValue(cells.GetLength(0), cells.GetLength(1));
          for (int i = 0; i < cells.GetLength(0); i++)
          {
            for (int j = 0; j < cells.GetLength(1); j++)
            {
              matrix.SetElement(i, j, ConvertToIValue(cells[i, j]));
            }
          }

          return matrix;
        default:
          return new NumericValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
      }
    }
  }
}
