/*
 * Takes a fixed snapshot of an IWorksheetProperties object by copying, through reflection, each
 * property named in WorksheetPropertyNames into the same-named auto-property of this class. The
 * constructor reads each value through the interface's PropertyInfo and writes it through this
 * class's private setter, so the values do not change after construction. Nothing in this class
 * raises PropertyChanged, so subscribers never hear from a snapshot.
 */
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
  public class CachedWorksheetPropertiesSource : IWorksheetPropertiesSource
  {
    public CachedWorksheetPropertiesSource(IWorksheetProperties propertiesSource)
    {
      // A null source only trips the assertion and returns early, so every property keeps its
      // default value.
      if (DebugTools.DevAssert(propertiesSource != null) == AssertionE.Failed)
      {
        return;
      }
      // Only the listed names are copied, so PageBackgroundColor, HasScriptableControls and
      // CustomBaseUnitSystem keep their defaults.
      Type t = WorksheetPropertyNames.GetTypeOfWorksheetProperties();
      CultureInfo c = CultureInfo.InvariantCulture;
      foreach (string name in WorksheetPropertyNames.GetNames())
      {
        PropertyInfo pInfo = t.GetProperty(name);
        // Reading through the interface type lets any implementation of IWorksheetProperties be
        // copied; the invariant culture keeps the copy independent of the current thread culture.
        object value = pInfo.GetValue(propertiesSource, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, null, c);
        // Every listed name needs a property with a setter on this class, or this lookup or the
        // write below cannot succeed.
        PropertyInfo pInfo2 = _typeOfThis.GetProperty(name);
        // NonPublic is required because the setters of the target properties are private.
        BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.NonPublic;
        pInfo2.SetValue(this, value, bindFlags, null, null, c);
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;
    public PageLayoutMode WorksheetPageLayoutMode { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public Thickness PageMargin { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public Color PageBackgroundColor { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public Boolean HasScriptableControls { get; }
    public Size PageSizeValue { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public Size GridCellSize { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public String FilePath { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public Boolean CacheWorksheet { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public CalculationOptions DocCalculationOptions { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public CalculationVariables DocCalculationVariables { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public String WorksheetName { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public String DisplayFilePath { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public Boolean SpellCheckEnabled { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public UnitSystems DefaultUnitSystem { [UsedImplicitly] get; [UsedImplicitly] set; }
    public UnitSystems CustomBaseUnitSystem { [UsedImplicitly] get; [UsedImplicitly] set; }
    public Boolean SimplifyUnitSystem { [UsedImplicitly] get; [UsedImplicitly] private set; }
    public String HelpServerPath { [UsedImplicitly] get; [UsedImplicitly] private set; }
    /// <summary>
    /// Cached type used by the constructor to find each target property.
    /// </summary>
    private static readonly Type _typeOfThis = typeof(CachedWorksheetPropertiesSource);
  }
}
