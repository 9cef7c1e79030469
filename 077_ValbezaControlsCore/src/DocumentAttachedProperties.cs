/*
 * Declares WPF attached dependency properties that carry engineering-document state on a document
 * window and its elements: zoom, save location, grid snapping, unit systems, calculation options
 * and variables, page gutter, active flag, caching, the IO-region and bookmark managers, label,
 * file path, and transient printing, copy, paste and copy-as-image flags. Most are registered with
 * FrameworkPropertyMetadataOptions.Inherits, so a value set on the document flows down the element
 * tree to every descendant that has no value of its own. Location, Label and the two unit-system
 * properties are not inherited. Two coerce callbacks normalise values as they are written: zoom is
 * rounded to two decimals and file paths are made absolute. Apart from GetZoom and SetZoom, the
 * accessors wrap GetValue, SetValue or ClearValue and dereference the element without a null
 * check.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// This static class holds property key definitions for the custom properties
    /// that are attached to Window's that represent an engineering document on screen.
  /// </summary>
  public static class DocumentAttachedProperties
  {
    /// <summary>
    /// Owner type passed to most registrations; the registrations that use
    /// typeof(DocumentAttachedProperties) directly name the same type.
    /// </summary>
    private static readonly Type _typeOfThis = typeof(DocumentAttachedProperties);

    #region Zoom - The current zoom level of the engineering document as a percentage.

    /// <summary>
    /// Coerce callback for ZoomProperty that rounds the stored effective value to two decimals with
    /// Math.Round's default to-even midpoint rule, e.g. 1.23456 becomes 1.23 and 1.236 becomes
    /// 1.24; the unrounded base value is kept by the property system.
    /// </summary>
    private static object CoerceZoom(DependencyObject obj, object basevalue) => Math.Round((double)basevalue, 2);

    /// <summary>
    /// The current Zoom level of the engineering document as a percentage.
    /// </summary>
    public static void SetZoom<TEngineeringDocument>(TEngineeringDocument dObj, double value)
      where TEngineeringDocument : DependencyObject, IEngineeringDocument
    {
      // A null document is ignored silently, and the generic constraint means zoom can only be
      // written on an IEngineeringDocument, while GetZoom reads it from any element.
      if (dObj != null)
      {
        dObj.SetValue(ZoomProperty, value);
      }
    }
    public static double GetZoom(DependencyObject dObj)
    {
      if (dObj == null)
      {
        // With no element there is nothing to inherit from, so the registered default of 1.0 is
        // returned.
        return (double)ZoomProperty.DefaultMetadata.DefaultValue;
      }
      return (double)dObj.GetValue(ZoomProperty);
    }

    /// <summary>
    /// Inherits, so a descendant of the document reads the document's zoom through GetZoom unless
    /// it has its own value.
    /// </summary>
    public static readonly DependencyProperty ZoomProperty = DependencyProperty.RegisterAttached(
      "Zoom", typeof(double), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.Inherits, null,
        new CoerceValueCallback(DocumentAttachedProperties.CoerceZoom)));

    #endregion

    #region Location - The document-global location to be used during document save (e.g. document-relative region location).

    /// <summary>
    /// Not inherited: each element stores its own location, and a null element throws.
    /// </summary>
    public static System.Windows.Point GetLocation(DependencyObject element)
    {
      return (System.Windows.Point)element.GetValue(LocationProperty);
    }
    public static void SetLocation(DependencyObject element, System.Windows.Point value)
    {
      element.SetValue(LocationProperty, value);
    }

    /// <summary>
    /// The document-global location to be used during document save (e.g. document-relative region location).
    /// </summary>
    public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached("Location", typeof(Point), typeof(DocumentAttachedProperties));

    #endregion

    #region SnapToGrid

    public static bool GetSnapToGrid(DependencyObject element)
    {
      return (bool)element.GetValue(SnapToGridProperty);
    }
    public static void SetSnapToGrid(DependencyObject element, bool value)
    {
      element.SetValue(SnapToGridProperty, value);
    }

    /// <summary>
    /// Defaults to true and inherits, so grid snapping is on unless the document or an ancestor
    /// turns it off.
    /// </summary>
    public static readonly DependencyProperty SnapToGridProperty = DependencyProperty.RegisterAttached(
      "SnapToGrid", typeof(bool), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

    #endregion

    #region Document unit system

    /// <summary>
    /// Registered without metadata, so neither unit-system property inherits, and no typed
    /// accessors exist here; callers use GetValue and SetValue directly.
    /// </summary>
    public static readonly DependencyProperty DefaultUnitSystemProperty = DependencyProperty.RegisterAttached(
      "DefaultUnitSystem", typeof(UnitSystems), typeof(DocumentAttachedProperties));
    public static readonly DependencyProperty CustomBaseUnitSystemProperty = DependencyProperty.RegisterAttached(
      "CustomBaseUnitSystem", typeof(UnitSystems), typeof(DocumentAttachedProperties));

    #endregion // Document unit system

    #region Calculation properties

    /// <summary>
    /// Defaults to null and inherits, so every descendant reads the same options object the
    /// document holds, or null when no ancestor has set one.
    /// </summary>
    public static readonly DependencyProperty DocCalculationOptionsProperty = DependencyProperty.RegisterAttached(
      "DocCalculationOptions", typeof(CalculationOptions), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

    public static CalculationOptions GetDocCalculationOptions(DependencyObject o)
    {
      return (CalculationOptions)o.GetValue(DocCalculationOptionsProperty);
    }
    public static void SetDocCalculationOptions(DependencyObject o, CalculationOptions value)
    {
      o.SetValue(DocCalculationOptionsProperty, value);
    }

    /// <summary>
    /// Same pattern as the options: one variables object set on the document is seen by all
    /// descendants, and the value is null until set.
    /// </summary>
    public static readonly DependencyProperty DocCalculationVariablesProperty = DependencyProperty.RegisterAttached(
      "DocCalculationVariables", typeof(CalculationVariables), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

    public static CalculationVariables GetDocCalculationVariables(DependencyObject o)
    {
      return (CalculationVariables)o.GetValue(DocCalculationVariablesProperty);
    }

    public static void SetDocCalculationVariables(DependencyObject o, CalculationVariables value)
    {
      o.SetValue(DocCalculationVariablesProperty, value);
    }

    /// <summary>
    /// Defaults to false and inherits down from the document.
    /// </summary>
    public static readonly DependencyProperty PreRecalculateAllProperty = DependencyProperty.RegisterAttached(
      "PreRecalculateAll", typeof(bool), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

    public static bool GetPreRecalculateAll(DependencyObject o)
    {
      return (bool)o.GetValue(PreRecalculateAllProperty);
    }
    public static void SetPreRecalculateAll(DependencyObject o, bool value)
    {
      o.SetValue(PreRecalculateAllProperty, value);
    }

    #endregion // Calculation properties    

    #region Worksheet properties

    /// <summary>
    /// Computed once at type initialisation from a quarter inch and used as the gutter's default
    /// value.
    /// </summary>
    public static readonly double defaultVerticalPageGutter = WpfUtils.InchesToDips(0.25);
    /// <summary>
    /// AffectsMeasure makes a change to the gutter invalidate the element's measure so layout runs
    /// again; Inherits lets page elements pick up the document's value.
    /// </summary>
    public static readonly DependencyProperty VerticalPageGutterProperty = DependencyProperty.RegisterAttached(
      "VerticalPageGutter", typeof(double), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(defaultVerticalPageGutter, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits));
    
    public static double GetVerticalPageGutter(DependencyObject element)
    {
      return (double)element.GetValue(VerticalPageGutterProperty);
    }

    public static void SetVerticalPageGutter(DependencyObject element, double value)
    {
      element.SetValue(VerticalPageGutterProperty, value);
    }

    #endregion // Worksheet properties

    #region IsActive

    /// <summary>
    /// Defaults to true, so an element whose ancestors never set the flag reads as active.
    /// </summary>
    public static readonly DependencyProperty DocumentIsActiveProperty = DependencyProperty.RegisterAttached(
      "DocumentIsActive", typeof(bool), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// Whether or not the document is considered the "active" document.
    /// </summary>
    public static bool GetDocumentIsActive(DependencyObject doc)
    {
      return (bool)doc.GetValue(DocumentIsActiveProperty);
    }
    public static void SetDocumentIsActive(DependencyObject doc, bool activeState)
    {
      doc.SetValue(DocumentIsActiveProperty, activeState);
    }

    #endregion IsActive

    #region Cache worksheet settings

    /// <summary>
    /// Defaults to true and inherits from the document.
    /// </summary>
    public static readonly DependencyProperty CacheWorksheetProperty = DependencyProperty.RegisterAttached(
      "CacheWorksheet", typeof(bool), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

    public static bool GetCacheWorksheet(DependencyObject o)
    {
      return (bool)o.GetValue(CacheWorksheetProperty);
    }
    public static void SetCacheWorksheet(DependencyObject o, bool value)
    {
      o.SetValue(CacheWorksheetProperty, value);
    }

    #endregion

    #region ShowInputOutputDesignation

    /// <summary>
    /// Defaults to true and inherits from the document.
    /// </summary>
    public static readonly DependencyProperty ShowInputOutputDesignationProperty = DependencyProperty.RegisterAttached(
      "ShowInputOutputDesignation", typeof(bool), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

    public static bool GetShowInputOutputDesignation(DependencyObject o)
    {
      return (bool)o.GetValue(ShowInputOutputDesignationProperty);
    }

    public static void SetShowInputOutputDesignation(DependencyObject o, bool value)
    {
      o.SetValue(ShowInputOutputDesignationProperty, value);
    }

    #endregion

    #region IORegions

    /// <summary>
    /// The manager set on the document is reached by any descendant region through inheritance;
    /// GetInputOutputRegionManager returns null if no ancestor has one.
    /// </summary>
    public static readonly DependencyProperty InputOutputRegionManagerProperty = DependencyProperty.RegisterAttached(
      "InputOutputRegionManager", typeof(IIORegionManager), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

    public static IIORegionManager GetInputOutputRegionManager(DependencyObject region)
    {
      return (IIORegionManager)region.GetValue(InputOutputRegionManagerProperty);
    }

    public static void SetInputOutputRegionManager(DependencyObject region, IIORegionManager value)
    {
      region.SetValue(InputOutputRegionManagerProperty, value);
    }

    #endregion

    #region BookmarkTags

    /// <summary>
    /// Same inheritance pattern as the IO-region manager: one manager on the document, reached by
    /// descendants, and null when none is set.
    /// </summary>
    public static readonly DependencyProperty BookmarksManagerProperty = DependencyProperty.RegisterAttached(
      "BookmarksManager", typeof(IBookmarksManager), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

    public static IBookmarksManager GetBookmarksManager(DependencyObject region)
    {
      return (IBookmarksManager)region.GetValue(BookmarksManagerProperty);
    }

    public static void SetBookmarksManager(DependencyObject region, IBookmarksManager value)
    {
      region.SetValue(BookmarksManagerProperty, value);
    }

    #endregion

    #region Label (Id)

    /// <summary>
    /// Plain string with no metadata, so it is not inherited and reads null until set on that exact
    /// element.
    /// </summary>
    public static readonly DependencyProperty LabelProperty = DependencyProperty.RegisterAttached(
      "Label", typeof(string), DocumentAttachedProperties._typeOfThis);

    public static string GetLabel(DependencyObject dependencyObject)
    {
      return (string)dependencyObject.GetValue(LabelProperty);
    }

    public static void SetLabel(DependencyObject dependencyObject, string value)
    {
      dependencyObject.SetValue(LabelProperty, value);
    }

    #endregion

    #region FilePath

    /// <summary>
    /// Inherits from the document, and every value written passes through CoerceFilePath before it
    /// becomes effective.
    /// </summary>
    public static readonly DependencyProperty FilePathProperty = DependencyProperty.RegisterAttached(
      "FilePath", typeof(string), DocumentAttachedProperties._typeOfThis,
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, null,
                                    DocumentAttachedProperties.CoerceFilePath));

    /// <summary>
    /// Turns the written path into an absolute one; Path.GetFullPath resolves a relative path
    /// against the process's current directory, e.g. docs\a.mcdx with current directory C:\work
    /// becomes C:\work\docs\a.mcdx.
    /// </summary>
    private static object CoerceFilePath(DependencyObject dependencyObject, object baseValue)
    {
      // Null means no file and is stored as is, since GetFullPath would throw on it.
      if (baseValue == null)
      {
        return baseValue;
      }

      try
      {
        return Path.GetFullPath((string)baseValue);
      }
      catch (Exception e)
      {
        // Paths GetFullPath rejects, such as an empty string or one with invalid characters, raise
        // a debug assertion with the exception message instead of propagating.
        DebugTools.FailAssertion(e.Message);
        // On failure the uncoerced value is stored, so the property can then hold a non-absolute
        // path.
        return baseValue;
      }
    }

    public static string GetFilePath(DependencyObject o)
    {
      return (string)o.GetValue(FilePathProperty);
    }
    public static void SetFilePath(DependencyObject o, string value)
    {
      o.SetValue(FilePathProperty, value);
    }

    #endregion

    #region IsInPrinting

    /// <summary>
    /// Transient flag that defaults to false and inherits, so setting it on the document marks
    /// every descendant as printing.
    /// </summary>
    public static readonly DependencyProperty IsInPrintingProperty = DependencyProperty.RegisterAttached(
      "IsInPrinting", typeof(bool), _typeOfThis,
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// Marks the property as hidden from designer serialization so the flag is not written out with
    /// the element.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public static bool GetIsInPrinting(DependencyObject o)
    {
      return (bool)o.GetValue(IsInPrintingProperty);
    }
    public static void SetIsInPrinting(DependencyObject o, bool value)
    {
      o.SetValue(IsInPrintingProperty, value);
    }
    /// <summary>
    /// ClearValue removes the local value, so the element again reflects its ancestor or the false
    /// default; SetIsInPrinting(false) would instead pin it to false even while an ancestor is
    /// printing.
    /// </summary>
    public static void ClearIsInPrinting(DependencyObject o)
    {
      o.ClearValue(IsInPrintingProperty);
    }

    #endregion IsInPrinting

    #region IsInCopy

    public static readonly DependencyProperty IsInCopyProperty = DependencyProperty.RegisterAttached(
      "IsInCopy", typeof(bool), _typeOfThis,
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// The getter's name does not match SetIsInCopy and ClearIsInCopy, so readers must call it by
    /// this name.
    /// </summary>
    public static bool GetIsInCopyNonSerializable(DependencyObject o)
    {
      return (bool)o.GetValue(IsInCopyProperty);
    }
    public static void SetIsInCopy(DependencyObject o, bool value)
    {
      o.SetValue(IsInCopyProperty, value);
    }
    public static void ClearIsInCopy(DependencyObject o)
    {
      // Removes the local value so inheritance from an ancestor applies again.
      o.ClearValue(IsInCopyProperty);
    }

    #endregion IsInCopy

    #region IsInPasting

    /// <summary>
    /// Transient paste flag with the same default, inheritance and clearing behaviour as
    /// IsInPrinting.
    /// </summary>
    public static readonly DependencyProperty IsInPastingProperty = DependencyProperty.RegisterAttached(
      "IsInPasting", typeof(bool), _typeOfThis,
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

    public static bool GetIsInPasting(DependencyObject o)
    {
      return (bool)o.GetValue(IsInPastingProperty);
    }
    public static void SetIsInPasting(DependencyObject o, bool value)
    {
      o.SetValue(IsInPastingProperty, value);
    }
    public static void ClearIsInPasting(DependencyObject o)
    {
      // Removes the local value so inheritance from an ancestor applies again.
      o.ClearValue(IsInPastingProperty);
    }

    #endregion IsInPasting

    #region CopyAsImageSettings

    /// <summary>
    /// A nullable struct whose null default means no copy-as-image is in progress; a value set on
    /// the document is inherited by descendants.
    /// </summary>
    public static readonly DependencyProperty CopyAsImageSettingsProperty = DependencyProperty.RegisterAttached(
      "CopyAsImageSettings", typeof(RegionImageSettings?), _typeOfThis,
      new FrameworkPropertyMetadata(default(RegionImageSettings?), FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// Flags whether this object or target is modified with
    /// a CopyAsImage operation. Contains the ImageFormat of the image.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public static RegionImageSettings? GetCopyAsImageSettings(DependencyObject target)
    {
      // Returns null unless this element or an ancestor has set settings.
      return (RegionImageSettings?)target.GetValue(CopyAsImageSettingsProperty);
    }
    public static void SetCopyAsImageSettings(DependencyObject target, RegionImageSettings? value)
    {
      target.SetValue(CopyAsImageSettingsProperty, value);
    }
    public static void ClearCopyAsImageSettings(DependencyObject target)
    {
      // Removes the local value so the element again reflects its ancestor or null.
      target.ClearValue(CopyAsImageSettingsProperty);
    }

    #endregion CopyAsImageSettings
  }
}
