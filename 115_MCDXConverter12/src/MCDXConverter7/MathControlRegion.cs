/*
 * Gathers what is needed to rebuild one scriptable control region: the input and output
 * expressions, the control kind, the script name, text and language, one set of kind-specific
 * properties, and a font. All of these are pushed in through setter calls. GetAdaptedRegion maps
 * the control kind onto InputControlTypes and asks ScriptableControlTypeDataObjectCreator for the
 * region item, passing the document hash code given at construction. It returns the region only
 * when an item was produced, and returns null for an unmapped kind or a failed build. A radio
 * button that fails to build also leaves a conversion annotation behind.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using McdxConverterHelper;
using Valbeza.Controls.Core;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
 [GuidAttribute("AB5DB1A9-9107-4C21-993A-311F380349B3"), ComVisible(false)]
 internal class MathControlRegion : BaseRegion, IMathControlRegion
 {
  public MathControlRegion(string regionData, int hashCode)
    : base(regionData)
  {
   this._documentHashCode = hashCode;
  }

  /// <summary>
  /// Set only in the constructor and passed unchanged as the last argument when the region item is
  /// created.
  /// </summary>
  private int _documentHashCode;

  /// <summary>
  /// Adds the radio-button conversion annotation only when both flags are true. GetAdaptedRegion
  /// passes whether the control is a radio button and whether its created item came back null, so
  /// the annotation marks a radio button that could not be built.
  /// </summary>
  private void SetAnnotationRadioButtonsAggregator(bool isRadioButton, bool isAggregateRadioButton)
  {
   if (isRadioButton && (isAggregateRadioButton))
   {
    AnnotationsCollection.Add(Valbeza.PersistentDataObjects.MC14ConversionAnnotationType.ScriptableControlsConvertToRadioButton.ToString());
   }
  }
  public XmlElement OutputExpression { get; private set; }

  public XmlElement InputExpression { get; private set; }

  /// <summary>
  /// If SetMathControlType is never called, this keeps the enum's default value, and
  /// GetAdaptedRegion returns null unless that value is one of its six mapped cases.
  /// </summary>
  private MathControlType MathControlType { get; set; }

  public string StoragePath { get; private set; }

  public string ScriptName { get; private set; }

  public string ScriptData { get; private set; }

  public Guid ScriptLanguage { get; private set; }

  /// <summary>
  /// Holds the properties from whichever of the four Set...Properties methods ran last. Each call
  /// replaces the previous object, and this stays null if none ran.
  /// </summary>
  public IMathcad14MathsoftControlProperties ControlProperties { get; private set; }

  public Mathcad14MathsoftControlFont ControlFont { get; private set; }

  public void SetOutputExpression(
   [MarshalAs(UnmanagedType.BStr)] string output)
  {
   this.OutputExpression = McdxConverterUtilities.LoadStringToXml(output);
  }

  public void SetInputExpression(
   [MarshalAs(UnmanagedType.BStr)] string input)
  {
   this.InputExpression = McdxConverterUtilities.LoadStringToXml(input);
  }

  public void SetMathControlType(MathControlType mathControlType)
  {
   this.MathControlType = mathControlType;
  }

  public void SetStoragePath(
   [MarshalAs(UnmanagedType.BStr)] string storagePath)
  {
   // The path is registered with TemporaryFileCollector in addition to being stored on this
   // object.
   TemporaryFileCollector.AddTemporaryFilePath(storagePath);
   this.StoragePath = storagePath;
  }

  public void SetScriptName(
   [MarshalAs(UnmanagedType.BStr)] string scriptName)
  {
   this.ScriptName = scriptName;
  }

  public void SetScriptData(
   [MarshalAs(UnmanagedType.BStr)] string scriptData)
  {
   this.ScriptData = scriptData;
  }

  public void SetScriptLanguage(
   [MarshalAs(UnmanagedType.BStr)] string guid)
  {
   // Null or empty input becomes Guid.Empty. Any other string goes through Guid.Parse, which
   // throws FormatException for text that is not a valid GUID, and in that case the previous value
   // is left in place.
   this.ScriptLanguage = string.IsNullOrEmpty(guid) ? Guid.Empty : Guid.Parse(guid);
  }

  public void SetMathButtonProperties(
   [MarshalAs(UnmanagedType.BStr)] string caption,
   [MarshalAs(UnmanagedType.VariantBool)] bool autoSize,
   [MarshalAs(UnmanagedType.VariantBool)] bool leftText,
   [MarshalAs(UnmanagedType.VariantBool)] bool multiline,
   [MarshalAs(UnmanagedType.VariantBool)] bool pushLike,
   [MarshalAs(UnmanagedType.VariantBool)] bool bitmap,
   [MarshalAs(UnmanagedType.VariantBool)] bool icon,
   [MarshalAs(UnmanagedType.VariantBool)] bool flat,
   short groupID,
   short buttonID,
   [MarshalAs(UnmanagedType.BStr)] string hAlignment,
   [MarshalAs(UnmanagedType.BStr)] string vAlignment,
   [MarshalAs(UnmanagedType.BStr)] string bitmapPath,
   [MarshalAs(UnmanagedType.BStr)] string iconPath)
  {
   // groupID and buttonID are passed on as commandGroup and button, and the alignment strings are
   // kept unparsed.
   this.ControlProperties = new Mathcad14MathsoftControlButtonProperties(
    caption: caption,
    autoSize: autoSize,
    leftText: leftText,
    multiline: multiline,
    pushLike: pushLike,
    bitmap: bitmap,
    icon: icon,
    flat: flat,
    commandGroup: groupID,
    button: buttonID,
    HAlignment: hAlignment,
    VAlignment: vAlignment);
  }

  public void SetMathTexBoxProperties(
   [MarshalAs(UnmanagedType.BStr)] string text,
   [MarshalAs(UnmanagedType.VariantBool)] bool multiline,
   [MarshalAs(UnmanagedType.VariantBool)] bool number,
   [MarshalAs(UnmanagedType.VariantBool)] bool hScroll,
   [MarshalAs(UnmanagedType.VariantBool)] bool autoHScroll,
   [MarshalAs(UnmanagedType.VariantBool)] bool vScroll,
   [MarshalAs(UnmanagedType.VariantBool)] bool autoVScroll,
   [MarshalAs(UnmanagedType.VariantBool)] bool p1,
   [MarshalAs(UnmanagedType.VariantBool)] bool noHideSelect,
   [MarshalAs(UnmanagedType.VariantBool)] bool oemConvert,
   [MarshalAs(UnmanagedType.VariantBool)] bool wantsReturn,
   [MarshalAs(UnmanagedType.VariantBool)] bool border,
   [MarshalAs(UnmanagedType.VariantBool)] bool uppercase,
   [MarshalAs(UnmanagedType.VariantBool)] bool lowercase,
   [MarshalAs(UnmanagedType.VariantBool)] bool readOnly,
   [MarshalAs(UnmanagedType.VariantBool)] bool clientEdge,
   [MarshalAs(UnmanagedType.VariantBool)] bool rightToLeft,
   [MarshalAs(UnmanagedType.VariantBool)] bool leftScrollBar
   )
  {
   // Replaces any button, list box or slider properties set earlier with text box properties.
   this.ControlProperties = new Mathcad14MathsoftControlTextBoxProperties(
    text: text,
    multiline: multiline,
    number: number,
    hScroll: hScroll,
    autoHScroll: autoHScroll,
    vScroll: vScroll,
    autoVScroll: autoVScroll,
    p1: p1,
    noHideSelect: noHideSelect,
    oemConvert: oemConvert,
    wantsReturn: wantsReturn,
    border: border,
    uppercase: uppercase,
    lowercase: lowercase,
    readOnly: readOnly,
    clientEdge: clientEdge,
    rightToLeft: rightToLeft,
    leftScrollBar: leftScrollBar);
  }

  public void SetMathListBoxProperties(
   int curSel,
   int count,
   [MarshalAs(UnmanagedType.VariantBool)] bool sort,
   [MarshalAs(UnmanagedType.VariantBool)] bool hScroll,
   [MarshalAs(UnmanagedType.VariantBool)] bool vScroll,
   [MarshalAs(UnmanagedType.VariantBool)] bool disableNoScroll,
   [MarshalAs(UnmanagedType.VariantBool)] bool noIntegralHeight,
   [MarshalAs(UnmanagedType.VariantBool)] bool clientEdge,
   [MarshalAs(UnmanagedType.VariantBool)] bool staticEdge,
   [MarshalAs(UnmanagedType.VariantBool)] bool modalFrame,
   [MarshalAs(UnmanagedType.VariantBool)] bool transparent,
   [MarshalAs(UnmanagedType.VariantBool)] bool acceptFiles,
   [MarshalAs(UnmanagedType.VariantBool)] bool rightAlignedText,
   [MarshalAs(UnmanagedType.VariantBool)] bool rightToLeft)
  {
   // Replaces any earlier properties. curSel and count are passed through as given, without
   // checking one against the other.
   this.ControlProperties = new Mathcad14MathsoftControlListBoxProperties(
    curSel: curSel,
    count: count,
    sort: sort,
    hScroll: hScroll,
    vScroll: vScroll,
    disableNoScroll: disableNoScroll,
    noIntegralHeight: noIntegralHeight,
    clientEdge: clientEdge,
    staticEdge: staticEdge,
    modalFrame: modalFrame,
    transparent: transparent,
    acceptFiles: acceptFiles,
    rightAlignedText: rightAlignedText,
    rightToLeft: rightToLeft);
  }

  public void SetMathSliderProperties(
   int position,
   int orientation,
   int point,
   [MarshalAs(UnmanagedType.VariantBool)] bool tickMarks,
   [MarshalAs(UnmanagedType.VariantBool)] bool autoTicks,
   [MarshalAs(UnmanagedType.VariantBool)] bool border,
   int tickFrequency,
   [MarshalAs(UnmanagedType.VariantBool)] bool enableSelection,
   int minimum,
   int maximum,
   [MarshalAs(UnmanagedType.VariantBool)] bool clientEdge,
   [MarshalAs(UnmanagedType.VariantBool)] bool staticEdge,
   [MarshalAs(UnmanagedType.VariantBool)] bool modalFrame,
   [MarshalAs(UnmanagedType.VariantBool)] bool transparent,
   [MarshalAs(UnmanagedType.VariantBool)] bool acceptFiles)
  {
   // Replaces any earlier properties. Minimum, maximum and position are passed through as given,
   // with no check that position lies between the limits.
   this.ControlProperties = new Mathcad14MathsoftControlSliderProperties(
    position: position,
    orientation: orientation,
    point: point,
    tickMarks: tickMarks,
    autoTicks: autoTicks,
    border: border,
    tickFrequency: tickFrequency,
    enableSelection: enableSelection,
    minimum: minimum,
    maximum: maximum,
    clientEdge: clientEdge,
    staticEdge: staticEdge,
    modalFrame: modalFrame,
    transparent: transparent,
    acceptFiles: acceptFiles
    );
  }

  public void SetFont(
   [MarshalAs(UnmanagedType.BStr)] string name,
   [MarshalAs(UnmanagedType.BStr)] string size,
   [MarshalAs(UnmanagedType.VariantBool)] bool isBold,
   [MarshalAs(UnmanagedType.VariantBool)] bool isItalic,
   [MarshalAs(UnmanagedType.VariantBool)] bool isStrikeout,
   [MarshalAs(UnmanagedType.VariantBool)] bool isUnderline)
  {
   // Bold and italic together select BoldItalic, either one alone selects its own style, and
   // neither leaves Regular; for example, isBold true and isItalic false gives Bold. Strikeout and
   // underline are not part of the style and are passed as separate flags.
   Mathcad14MathsoftControlFontStyle style = Mathcad14MathsoftControlFontStyle.Regular;
   if (isBold && isItalic)
   {
    style = Mathcad14MathsoftControlFontStyle.BoldItalic;
   }
   else if (isBold)
   {
    style = Mathcad14MathsoftControlFontStyle.Bold;
   }
   else if (isItalic)
   {
    style = Mathcad14MathsoftControlFontStyle.Italic;
   }
   // The size remains the string that was passed in; no numeric parsing happens here.
   this.ControlFont = new Mathcad14MathsoftControlFont(name: name,
                                                       size: size,
                                                       style: style,
                                                       strikeout: isStrikeout,
                                                       underline: isUnderline);
  }

  public override object GetAdaptedRegion(object settings)
  {
   // Every matched case overwrites this ListBox starting value. An unmatched kind returns null at
   // once, before any region item is built or any annotation is added.
   InputControlTypes type = InputControlTypes.ListBox;
   switch (this.MathControlType)
   {
    case MathControlType.ListBox:
     type = InputControlTypes.ListBox;
     break;
    case MathControlType.CheckBox:
     type = InputControlTypes.CheckBox;
     break;
    case MathControlType.PushBtn:
     type = InputControlTypes.PushButton;
     break;
    case MathControlType.RadioBtn:
     type = InputControlTypes.RadioButton;
     break;
    case MathControlType.TextBox:
     type = InputControlTypes.TextBox;
     break;
    case MathControlType.Slider:
     type = InputControlTypes.Slider;
     break;
    default:
     return null;
   }

   ((regionBase)this.NewRegion).Item = Valbeza.PersistentDataObjects.ScriptableControlTypeDataObjectCreator.CreateScriptControlRegionTypeDataObject(
                                                 type,
                                                 this.ControlProperties,
                                                 this.ScriptData,
                                                 this.ControlFont,
                                                 this.InputExpression,
                                                 this.OutputExpression,
                                                 this.ScriptLanguage,
                                                 this.ScriptName,
                                                 XmlRegionData,
                                                 settings as DataObjectHelper,
                                                 this._documentHashCode);
   // Settings was passed above with an as-cast, so an argument that is not a DataObjectHelper
   // arrives as null instead of throwing. The member type is set whether or not the creator
   // produced an item.
   this.NewRegion.InputControlMemberType = Valbeza.PersistentDataObjects.InputControlMemberType.Member;

   SetAnnotationRadioButtonsAggregator(type == InputControlTypes.RadioButton, ((regionBase)this.NewRegion).Item == null);

   // When the item is null the method returns null, even though NewRegion has already had its item
   // and member type written.
   if (((regionBase)this.NewRegion).Item != null)
   {
    return this.NewRegion;
   }
   return null;
  }
 }
}
