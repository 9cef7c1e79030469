/*
 * Defines the fixed set of worksheet property names that the cache, the dummy-backed manager and
 * change notifications iterate or test against. The static constructor uses reflection to collect
 * each public static string field whose value equals its own field name. It also asserts that
 * IWorksheetProperties has a property of that name; a field whose value differs is reported and
 * left out. GetNames returns the same array on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Valbeza.Controls.Core
{
  public static class WorksheetPropertyNames
  {
    /// <summary>
    /// Adding a constant here puts it into snapshots, first-attachment updates and change
    /// filtering; it needs a matching property on IWorksheetProperties and
    /// CachedWorksheetPropertiesSource.
    /// </summary>
    public const string PageSizeValue = nameof(PageSizeValue);
    public const string PageMargin = nameof(PageMargin);
    public const string WorksheetPageLayoutMode = nameof(WorksheetPageLayoutMode);
    public const string GridCellSize = nameof(GridCellSize);
    public const string FilePath = nameof(FilePath);
    public const string CacheWorksheet = nameof(CacheWorksheet);
    public const string DocCalculationOptions = nameof(DocCalculationOptions);
    public const string DocCalculationVariables = nameof(DocCalculationVariables);
    public const string WorksheetName = nameof(WorksheetName);
    public const string DisplayFilePath = nameof(DisplayFilePath);
    public const string SpellCheckEnabled = nameof(SpellCheckEnabled);
    public const string DefaultUnitSystem = nameof(DefaultUnitSystem);
    public const string SimplifyUnitSystem = nameof(SimplifyUnitSystem);
    public const string HelpServerPath = nameof(HelpServerPath);

    private static readonly Type _typeOfWorksheetProperties;
    private static readonly Type _typeOfThis;
    private static readonly string[] _names;

    static WorksheetPropertyNames()
    {
      _typeOfWorksheetProperties = typeof(IWorksheetProperties);
      _typeOfThis = typeof(WorksheetPropertyNames);
      List<string> listOfNames = new List<string>();
      // Only public static fields are scanned, so the private static fields below are skipped;
      // constants appear here as static fields.
      foreach (FieldInfo info in _typeOfThis.GetFields(BindingFlags.Public | BindingFlags.Static))
      {
        string valueOfString = info.GetValue(null) as string;
        if (valueOfString != null)
        {
          string nameOfField = info.Name;
          if (nameOfField == valueOfString)
          {
            listOfNames.Add(nameOfField);
            DebugTools.AssertNotNull(_typeOfWorksheetProperties.GetProperty(nameOfField),
              "Property is missing in " + _typeOfWorksheetProperties.Name + ": " + nameOfField);
          }
          else
          {
            DebugTools.FailAssertion("Property name: " + nameOfField + " doesn't match the value: " + valueOfString);
          }
        }
      }
      _names = listOfNames.ToArray();
    }
    public static bool Contains(string name)
    {
      // A linear search; null or unknown names give false.
      return _names.Contains(name);
    }
    public static string[] GetNames()
    {
      // The internal array itself is returned, so writing into it would change the names for every
      // user.
      return _names;
    }
    public static Type GetTypeOfWorksheetProperties()
    {
      return _typeOfWorksheetProperties;
    }
  }
}
