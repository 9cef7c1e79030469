/*
 * Holds one named text style read from worksheet XML and applies it to WPF runs and paragraphs.
 * LoadTextStylesFromXml creates one style per textStyle element. Every style shares the same
 * dictionary, so a base style named by base-style is looked up by name only when a property is
 * first read. Each property getter returns the local value or falls back through the base-style
 * chain, then caches the inherited value locally. The inline and block attribute readers parse
 * attribute strings into nullable fields, where null means "inherit". ApplyInlineAttr and
 * ApplyBlockAttr then copy every non-null result onto the target element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using Valbeza.Core;
using Valbeza.Properties;
using Valbeza.Wpf;
using Point = System.Windows.Point;

namespace Valbeza.Controls.Core.MC14Conversion
{
    public class Mathcad14TextStyle
    {
        private Dictionary<string, Mathcad14TextStyle> _stylesDictionary;
        private Mathcad14TextStyle _baseStyle;

        /// <summary>
        /// Resolved lazily, so a base style can appear later in the XML than the style that names
        /// it. An unknown name is swallowed and yields null. Because _baseStyle stays null in that
        /// case, the lookup is tried again on every access.
        /// </summary>
        private Mathcad14TextStyle BaseStyle
        {
            get
            {
                if (_baseStyle == null && BaseStyleName != null)
                {
                    try
                    {
                        _baseStyle = _stylesDictionary[BaseStyleName];
                    }
                    catch (KeyNotFoundException) { }
                }

                return _baseStyle;
            }
        }

        /// <summary>
        /// Returns the local value when set. Otherwise it asks the base style through getValue,
        /// which runs that style's own getter and so walks the whole chain. A non-null inherited
        /// value is written into the local field. Later reads therefore no longer see changes in
        /// the base, and the value can no longer be told apart from one set locally.
        /// </summary>
        protected T ReadLocalOrInheritedValue<T>(ref T thisValue, DelegateFunction1<T, Mathcad14TextStyle> getValue)
        {
            var thisOrInheritedValue = thisValue;
            if (thisOrInheritedValue == null && BaseStyle != null)
            {
                thisOrInheritedValue = getValue(BaseStyle);
                if (thisOrInheritedValue != null)
                {
                    thisValue = thisOrInheritedValue;
                }
            }

            return thisOrInheritedValue;
        }

        /// <summary>
        /// Maps each listed character to a replacement; for example a.b&lt;c&gt; becomes a,b[c],
        /// and a double quote becomes two backticks. A null name throws.
        /// </summary>
        public static string MC14TextStyleNameConverter(string MC14TextStyleName)
        {
            return MC14TextStyleName.Replace(@"'", @"`")
                              .Replace(@"<", @"[")
                              .Replace(@">", @"]")
                              .Replace("\"", @"``")
                              .Replace("~", @"^")
                              .Replace(".", ",");
        }
        #region public properties
        public string Name { get; set; }
        public string BaseStyleName { get; set; }

        private FontFamily _fontFamily;
        /// <summary>
        /// These getters are read-only, so local values can only be set through the XML readers,
        /// SetInlineTextClassProperty, ResetVariantsToDeafault, and the TextDecorations setter.
        /// </summary>
        public FontFamily FontFamily { get { return ReadLocalOrInheritedValue(ref _fontFamily, style => style.FontFamily); } }
        private double? _fontSize;
        public double? FontSize { get { return ReadLocalOrInheritedValue(ref _fontSize, style => style.FontSize); } }
        private FontWeight? _fontWeight;
        public FontWeight? FontWeight { get { return ReadLocalOrInheritedValue(ref _fontWeight, style => style.FontWeight); } }
        private FontStyle? _fontStyle;
        public FontStyle? FontStyle { get { return ReadLocalOrInheritedValue(ref _fontStyle, style => style.FontStyle); } }
        private TextDecorationCollection _textDecorations;
        public TextDecorationCollection TextDecorations
        {
            get { return ReadLocalOrInheritedValue(ref _textDecorations, style => style.TextDecorations); }
            set { _textDecorations = value; }
        }
        private Color? _color;
        public Color? Color { get { return ReadLocalOrInheritedValue(ref _color, style => style.Color); } }
        private FontVariants? _variants;
        public FontVariants? Variants { get { return ReadLocalOrInheritedValue(ref _variants, style => style.Variants); } }
        /// <summary>
        /// Sets a local value, which stops Variants from inheriting anything from a base style.
        /// </summary>
        public void ResetVariantsToDeafault()
        {
            _variants = TextFormat.DefaultTextFormat.Variants;
        }
        private Thickness? _margin;
        public Thickness? Margin { get { return ReadLocalOrInheritedValue(ref _margin, style => style.Margin); } }
        private double? _textIndent;
        public double? TextIndent { get { return ReadLocalOrInheritedValue(ref _textIndent, style => style.TextIndent); } }
        private TextAlignment? _textAlign;
        public TextAlignment? TextAlign { get { return ReadLocalOrInheritedValue(ref _textAlign, style => style.TextAlign); } }
        private TextMarkerStyle? _markerStyle;
        #endregion

        #region public methods
        public TextMarkerStyle? MarkerStyle { get { return ReadLocalOrInheritedValue(ref _markerStyle, style => style.MarkerStyle); } }
        /// <summary>
        /// Applies one inline formatting element to the local fields. Element names other than
        /// those handled below are ignored and change nothing.
        /// </summary>
        public void SetInlineTextClassProperty(string elementName, XmlAttributeCollection attributes)
        {
            switch (elementName)
            {
                case "b":
                    _fontWeight = System.Windows.FontWeights.Bold;
                    break;
                case "i":
                    _fontStyle = System.Windows.FontStyles.Italic;
                    break;
                case "u":
                    _textDecorations = System.Windows.TextDecorations.Underline;
                    break;
                case "sub":
                    _variants = System.Windows.FontVariants.Subscript;
                    break;
                case "sup":
                    _variants = System.Windows.FontVariants.Superscript;
                    break;
                case "c":
                    // Reads the val attribute, which must be present for a c element.
                    _color = attributes["val"].Value.WpfColorFromName();
                    break;
                case "f":
                    var family = attributes["family"];
                    if (family != null)
                    {
                        // "inherit" clears the local family so the base style's family is used
                        // again.
                        _fontFamily = family.Value.Equals("inherit")
                            ? null
                            : new FontFamily(family.Value);
                    }

                    var size = attributes["size"];
                    if (size == null)
                    {
                        break;
                    }
                    double doubleValue;
                    // The parse is culture-invariant, so "10.5" becomes 10.5 whatever the current
                    // culture is. Any text that does not parse is expected to be "inherit" and
                    // clears the size.
                    if (double.TryParse(size.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
                    {
                        _fontSize = doubleValue;
                    }
                    else
                    {
                        DebugTools.DevAssert(size.Value.Equals("inherit"));
                        _fontSize = null;
                    }
                    break;
                case "inlineAttr":
                    // The XML DOM attributes are copied into an XElement so the same parser as for
                    // style definitions (ReadInlineAttr) can be reused.
                    var clonedInlineAttr = new XAttribute[attributes.Count];
                    for (var index = 0; index < attributes.Count; index++)
                    {
                        var xmlAttr = attributes[index];
                        clonedInlineAttr[index] = new XAttribute(xmlAttr.Name, xmlAttr.Value);
                    }

                    var inlineElement =
                        new XElement(
                            elementName,
                            clonedInlineAttr
                        );
                    ReadInlineAttr(inlineElement);

                    break;
            }
        }

        #endregion
        #region constructors
        /// <summary>
        /// Creates a derived style whose base is given directly and takes the base's Name. No
        /// dictionary is kept, so baseStyle must not be null.
        /// </summary>
        public Mathcad14TextStyle(Mathcad14TextStyle baseStyle)
        {
            _baseStyle = baseStyle;
            Name = baseStyle.Name;
        }

        /// <summary>
        /// Used by LoadTextStylesFromXml. Name and BaseStyleName are filled later by ReadXml.
        /// </summary>
        public Mathcad14TextStyle(Dictionary<string, Mathcad14TextStyle> stylesDictionary)
        {
            _stylesDictionary = stylesDictionary;
        }
        #endregion
        #region private methods

        private static readonly XNamespace _namespace = XNamespace.Get("http://schemas.mathsoft.com/worksheet30");
        /// <summary>
        /// Calls setLocalValue only when the attribute exists, so a missing attribute leaves the
        /// field as it was instead of clearing it.
        /// </summary>
        void SetLocalValueFromXElementValue(XElement xElement, string attributeName, Delegate1<string> setLocalValue)
        {
            var xElementAttr1 = xElement.Attributes(attributeName).FirstOrDefault();
            if (xElementAttr1 != null)
            {
                setLocalValue(xElementAttr1.Value);
            }
        }

        /// <summary>
        /// For each recognised attribute, unrecognised keyword values such as an unknown
        /// font-weight leave the field unchanged. A font-size that does not parse, "inherit" for
        /// family or color, and an underline that is not a boolean all set the field to null, so
        /// the value is inherited again.
        /// </summary>
        private void ReadInlineAttr(XElement xElement)
        {
            SetLocalValueFromXElementValue(xElement, "font-family",
                                            value => _fontFamily = value.Equals("inherit") ? null : new FontFamily(value));

            SetLocalValueFromXElementValue(xElement, "font-size",
                                            value =>
                                            {
                                                try
                                                {
                                                    _fontSize = double.Parse(value, CultureInfo.InvariantCulture);
                                                }
                                                catch (FormatException)
                                                {
                                                    _fontSize = null;
                                                }
                                            });

            SetLocalValueFromXElementValue(xElement, "font-weight",
                                            value =>
                                            {
                                                if (value.Equals("bold"))
                                                {
                                                    _fontWeight = System.Windows.FontWeights.Bold;
                                                }
                                                else if (value.Equals("normal"))
                                                {
                                                    _fontWeight = System.Windows.FontWeights.Normal;
                                                }
                                            });

            SetLocalValueFromXElementValue(xElement, "font-style",
                                            value =>
                                            {
                                                if (value.Equals("italic"))
                                                {
                                                    _fontStyle = System.Windows.FontStyles.Italic;
                                                }
                                                else if (value.Equals("normal"))
                                                {
                                                    _fontStyle = System.Windows.FontStyles.Normal;
                                                }
                                            });

            // bool.Parse ignores case. "false" stores an empty, non-null collection, which
            // explicitly removes an inherited underline, whereas a null value would inherit it.
            SetLocalValueFromXElementValue(xElement, "underline",
                                            value =>
                                            {
                                                try
                                                {
                                                    if (bool.Parse(value))
                                                    {
                                                        _textDecorations = System.Windows.TextDecorations.Underline;
                                                    }
                                                    else
                                                    {
                                                        _textDecorations = new TextDecorationCollection();
                                                    }
                                                }
                                                catch (FormatException)
                                                {
                                                    _textDecorations = null;
                                                }

                                            });

            SetLocalValueFromXElementValue(xElement, "color",
                                            value => _color = value.Equals("inherit") ? null : value.WpfColorFromName());

            SetLocalValueFromXElementValue(xElement, "vertical-align",
                                            value =>
                                            {
                                                if (value.Equals("super"))
                                                {
                                                    _variants = System.Windows.FontVariants.Superscript;
                                                }
                                                else if (value.Equals("sub"))
                                                {
                                                    _variants = System.Windows.FontVariants.Subscript;
                                                }
                                                else if (value.Equals("baseline"))
                                                {
                                                    _variants = System.Windows.FontVariants.Normal;
                                                }
                                            });
        }

        /// <summary>
        /// Only properties that resolve to non-null, either locally or through a base, are set; the
        /// run keeps its own values for the rest.
        /// </summary>
        public void ApplyInlineAttr(Run inline)
        {
            if (FontFamily != null)
            {
                // For the two listed font families, a family that is not installed is loaded from
                // the application's embedded font resources through a pack URI built from
                // FontConstants.EmbedFontFullPath plus the family name.
                if (FontFamily.Source == "Mathcad UniMath Prime" || FontFamily.Source == "Mathcad UniMath")
                {
                    if (!Fonts.SystemFontFamilies.Contains(FontFamily))
                    {
                        inline.FontFamily = new FontFamily(new Uri(@"pack://application:,,,"), FontConstants.EmbedFontFullPath + FontFamily.Source);
                    }
                    else
                    {
                        inline.FontFamily = FontFamily;
                    }
                }
                else
                {
                    inline.FontFamily = FontFamily;
                }
            }

            if (FontSize != null)
            {
                // The stored size is passed through WpfUtils.PointsToDips before it is assigned.
                inline.FontSize = WpfUtils.PointsToDips(FontSize.Value);
            }

            if (FontWeight != null)
            {
                inline.FontWeight = FontWeight.Value;
            }

            if (FontStyle != null)
            {
                inline.FontStyle = FontStyle.Value;
            }

            if (TextDecorations != null)
            {
                inline.TextDecorations = TextDecorations;
            }

            if (Color != null)
            {
                inline.Foreground = new SolidColorBrush(Color.Value);
            }

            // Variants are never applied to the run. The assertion expects this style's Variants
            // to equal the default text format's Variants, so subscript and superscript must be
            // handled elsewhere.
            DebugTools.Assert(Variants == TextFormat.DefaultTextFormat.Variants, "Shouldn't contain Variants for Subscript or Superscript");
            if (Name != null)
            {
                // The style name is attached to the run, so the run keeps a link to the style it
                // came from.
                TextElementAttachedProperties.SetStyleKey(inline, Name);
            }
        }

        /// <summary>
        /// Copies the resolved block properties onto the paragraph, leaving unset ones alone.
        /// </summary>
        public void ApplyBlockAttr(Paragraph paragraph)
        {
            if (Margin != null)
            {
                // The margin is skipped for Decimal and Disc list styles. A null MarkerStyle is
                // unequal to both, so non-list paragraphs get the margin.
                if (MarkerStyle != TextMarkerStyle.Decimal && MarkerStyle != TextMarkerStyle.Disc)
                {
                    paragraph.Margin = Margin.Value;
                }
            }

            if (TextIndent != null)
            {
                paragraph.TextIndent = TextIndent.Value;
            }

            if (TextAlign != null)
            {
                paragraph.TextAlignment = TextAlign.Value;
            }
        }

        /// <summary>
        /// Parses the block attributes into local fields. Numeric values are parsed
        /// culture-invariantly and scaled by 1.3333333730697632. Keyword values outside the listed
        /// ones leave the field unchanged.
        /// </summary>
        public void ReadBlockAttr(XElement xStyleSource)
        {
            SetLocalValueFromXElementValue(xStyleSource, "text-indent",
                                            value =>
                                            {
                                                var tempValue = 0.0;
                                                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out tempValue))
                                                {
                                                    // A negative indent is clamped to 0 before scaling;
                                                    // "-5" stores 0, and "9" stores about 12.0.
                                                    if (tempValue < 0)
                                                    {
                                                        tempValue = 0;
                                                    }

                                                    _textIndent = tempValue * 1.3333333730697632;
                                                }
                                                else
                                                {
                                                    _textIndent = null;
                                                }
                                            });

            SetLocalValueFromXElementValue(xStyleSource, "margin-left",
                                            value =>
                                            {
                                                var tempValue = 0.0;
                                                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out tempValue))
                                                {
                                                    // Unlike the indent, a negative margin is not
                                                    // clamped: "-9" gives a left thickness of about
                                                    // -12.0.
                                                    _margin = new Thickness(tempValue * 1.3333333730697632, 0, 0, 0);
                                                }
                                                else
                                                {
                                                    _margin = null;
                                                }
                                            });

            SetLocalValueFromXElementValue(xStyleSource, "text-align",
                                            value =>
                                            {
                                                if (value.Equals("left"))
                                                {
                                                    _textAlign = TextAlignment.Left;
                                                }
                                                else if (value.Equals("right"))
                                                {
                                                    _textAlign = TextAlignment.Right;
                                                }
                                                else if (value.Equals("center"))
                                                {
                                                    _textAlign = TextAlignment.Center;
                                                }
                                                else if (value.Equals("justify"))
                                                {
                                                    _textAlign = TextAlignment.Justify;
                                                }
                                            });

            SetLocalValueFromXElementValue(xStyleSource, "list-style-type",
                                            value =>
                                            {
                                                if (value.Equals("none"))
                                                {
                                                    _markerStyle = TextMarkerStyle.None;
                                                }
                                                else if (value.Equals("disc"))
                                                {
                                                    _markerStyle = TextMarkerStyle.Disc;
                                                }
                                                else if (value.Equals("decimal"))
                                                {
                                                    _markerStyle = TextMarkerStyle.Decimal;
                                                }
                                            });
        }

        /// <summary>
        /// Name must be read first because callers use it as the dictionary key. A missing name
        /// attribute makes First() throw. Only the first inlineAttr and the first blockAttr
        /// descendant are read; a missing one raises a development assertion and leaves those
        /// fields unset.
        /// </summary>
        public void ReadXml(XElement xElement)
        {
            Name = xElement.Attributes("name").First().Value;

            var baseStyleAttr = xElement.Attributes("base-style").FirstOrDefault();
            if (baseStyleAttr != null)
            {
                BaseStyleName = baseStyleAttr.Value;
            }

            var inlineAttrElement = xElement.Descendants(_namespace + "inlineAttr").FirstOrDefault();
            if (inlineAttrElement != null)
            {
                ReadInlineAttr(inlineAttrElement);
            }
            else
            {
                DebugTools.DevAssert(false);
            }

            var blockAttrElement = xElement.Descendants(_namespace + "blockAttr").FirstOrDefault();
            if (blockAttrElement != null)
            {
                ReadBlockAttr(blockAttrElement);
            }
            else
            {
                DebugTools.DevAssert(false);
            }
        }

        /// <summary>
        /// A null node is logged and leaves the dictionary unchanged. Each style gets the same
        /// dictionary so that base names resolve against all loaded styles, including ones added
        /// after it. A repeated style name makes Dictionary.Add throw, and the styles read before
        /// it stay added.
        /// </summary>
        public static void LoadTextStylesFromXml(XmlNode stylesNode, Dictionary<string, Mathcad14TextStyle> textStyles)
        {
            if (stylesNode == null)
            {
                DebugTools.LogError("empty text style xml");
                return;
            }
            using (var reader = new XmlNodeReader(stylesNode))
            {
                // XmlNodeReader bridges the DOM node into LINQ to XML, so the XElement-based
                // readers can be used.
                var doc = XDocument.Load(reader);
                IEnumerable<XElement> textStylesElements = doc.Descendants(_namespace + "textStyle");
                foreach (var textStyleElement in textStylesElements)
                {
                    var style = new Mathcad14TextStyle(textStyles);
                    style.ReadXml(textStyleElement);

                    textStyles.Add(style.Name, style);
                }
            }
        }

        #endregion
    }
}
