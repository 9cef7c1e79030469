/*
 * Adapts the automation matrix data accessor to the core interface. Type queries are translated
 * into the core PlainDataTypes enum, while index and value queries pass straight through
 * unchanged.
 */
using System.Linq;
using System.Collections;
using System;
using System.Collections.Generic;
using Valbeza.Calculation.Core;



namespace Valbeza.Calculation
{
  class MatrixValueDataAccessorWrapper : IMatrixValueDataAccessorWrapper
  {
    Mathcad.Automation.IMatrixValueDataAccessor AccessorProxy { get; set; }

    public MatrixValueDataAccessorWrapper(Mathcad.Automation.IMatrixValueDataAccessor accessor)
    {
      AccessorProxy = accessor;
    }

    public PlainDataTypes GetEntireMatrixDataTypes()
    {
      var dataTypesSimple = AccessorProxy.GetColumnsPlainDataTypes();
      // All column types are ORed into one value, starting from the enum default. For example, a
      // column of one type and a column of another give both flags together, while zero columns
      // leave the default.
      var dataTypes = dataTypesSimple.Aggregate(default(Mathcad.Automation.PlainDataTypes), (aggregate, current) => aggregate | current);

      EnumHelper.TryParse(dataTypes, out PlainDataTypes overallPlainDataType);
      return overallPlainDataType;
    }

    public IList<PlainDataTypes> GetColumnsPlainDataTypes()
    {
      return ConvertPlainDataTypeList(AccessorProxy.GetColumnsPlainDataTypes());
    }

    /// <summary>
    /// Converts element by element. If any single value fails to convert, the whole result becomes
    /// null rather than a partial list, so callers of both the column and row methods must handle
    /// null.
    /// </summary>
    private static List<PlainDataTypes> ConvertPlainDataTypeList(IList<Mathcad.Automation.PlainDataTypes> list)
    {
      var converted = new List<PlainDataTypes>(list.Count);
      foreach (Mathcad.Automation.PlainDataTypes plainDataType in list)
      {
        if (EnumHelper.TryParse(plainDataType, out PlainDataTypes convertedPlainDataType, EnumHelper.SettingsWithCacheAndAssert))
        {
          converted.Add(convertedPlainDataType);
        }
        else
        {
          converted = null;
          break;
        }
      }
      return converted;
    }

    public IList<IList> GetColumnsPlainDataValues(int startIndex, int endIndex)
    {
      // Values are returned exactly as the accessor produces them, with no type conversion. The
      // meaning of the start and end indexes is the accessor's.
      IList<IList> valuesList = AccessorProxy.GetColumnsPlainDataValues(startIndex, endIndex);
      return valuesList;
    }

    public int GetFirstNonPlainDataColumnIndex()
    {
      // Passed through unchanged, so any sentinel for "no such column" is the accessor's own.
      int index = AccessorProxy.GetFirstNonPlainDataColumnIndex();
      return index;
    }

    public int GetFirstNonPlainDataRowIndex()
    {
      int index = AccessorProxy.GetFirstNonPlainDataRowIndex();
      return index;
    }

    public IList<PlainDataTypes> GetRowsPlainDataTypes()
    {
      return ConvertPlainDataTypeList(AccessorProxy.GetRowsPlainDataTypes());
    }

    public IList<IList> GetRowsPlainDataValues(int startIndex, int endIndex)
    {
      IList<IList> valuesList = AccessorProxy.GetRowsPlainDataValues(startIndex, endIndex);
      return valuesList;
    }
  }
}
