/*
 * Supplies the placeholder IWorksheetPropertiesSource that WorksheetPropertiesManager uses as the
 * default value of its attached source property, so a lookup on an element with no real source
 * returns an object rather than null. Every getter with a body calls DebugTools.FailAssertion
 * before returning a fixed fallback, which marks any read of the dummy as unexpected while still
 * handing back usable values. One lazily created instance is shared by all callers, and its
 * constructor is private. The unit-system setters discard their input, and PropertyChanged is
 * never raised here.
 */
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
  internal class DummyWorksheetPropertiesSource : IWorksheetPropertiesSource
  {
    /// <summary>
    /// These statics are shared by the single instance; the options and variables objects are the
    /// same references for every caller.
    /// </summary>
    private static readonly PageLayoutMode _worksheetPageLayoutMode = PageLayoutMode.PageMode;
    private static readonly System.Windows.Thickness _pageMargin = new Thickness(1d);
    private static readonly System.Windows.Size _pageSizeValue = new System.Windows.Size(1d, 1d);
    private static readonly System.Windows.Size _gridCellSize = new System.Windows.Size(1d, 1d);
    private static readonly CalculationOptions _docCalculationOptions = new CalculationOptions();
    private static readonly CalculationVariables _docCalculationVariables = new CalculationVariables();

    /// <summary>
    /// Created on the first call and then reused; the static initializer of
    /// WorksheetPropertiesManager calls GetInstance, so the instance exists once that class is
    /// initialized.
    /// </summary>
    private static DummyWorksheetPropertiesSource _instance;
    public static DummyWorksheetPropertiesSource GetInstance()
    {
      return _instance ?? (_instance = new DummyWorksheetPropertiesSource());
    }
    /// <summary>
    /// A private constructor leaves GetInstance as the only way to obtain the object.
    /// </summary>
    private DummyWorksheetPropertiesSource()
    {
    } // end of DummyWorksheetPropertiesSource()

    public event PropertyChangedEventHandler PropertyChanged;

    public PageLayoutMode WorksheetPageLayoutMode
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return _worksheetPageLayoutMode; }
    }
    public Thickness PageMargin
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return _pageMargin; }
    }
    /// <summary>
    /// These two auto-properties return default(Color) and false without tripping the assertion.
    /// </summary>
    public Color PageBackgroundColor { get; }
    public Boolean HasScriptableControls { get; }
    public Size PageSizeValue
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return _pageSizeValue; }
    }
    public Size GridCellSize
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return _gridCellSize; }
    }
    /// <summary>
    /// Unlike the other string properties, which return String.Empty, this one returns null, so
    /// callers must allow for null here.
    /// </summary>
    public String FilePath
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return null; }
    }
    public Boolean CacheWorksheet
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return true; }
    }
    public CalculationOptions DocCalculationOptions
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return _docCalculationOptions; }
    }
    public CalculationVariables DocCalculationVariables
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return _docCalculationVariables; }
    }
    public String WorksheetName
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return String.Empty; }
    }
    public String DisplayFilePath
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return String.Empty; }
    }
    public Boolean SpellCheckEnabled
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return true; } // if you use the dummy source, then it is preferable to have spell check switched on. If it is not wanted then a non-dummy source should be used
    }
    public UnitSystems DefaultUnitSystem
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return default(UnitSystems); }
      // The value is dropped, so a later get still returns default(UnitSystems).
      set { ; } // ignored
    }
    public UnitSystems CustomBaseUnitSystem
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return default(UnitSystems); }
      set { ; } // ignored
    }
    public Boolean SimplifyUnitSystem
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return true; }
    }
    public String HelpServerPath
    {
      [UsedImplicitly]
      get { DebugTools.FailAssertion(); return String.Empty; }
    }
  } // end of class DummyWorksheetPropertiesSource
}
