/*
 * Converts text styles between style objects and XML "textStyle" elements held in a "textStyles"
 * collection element. TextStyleCollectionSerializable keeps one TextFormatSerializer per style key
 * and builds them from the elements it reads. Each TextFormatSerializer maps a style's properties
 * to attributes and hands the WPF text decorations to TextDecorationsToAttributesSerializer, which
 * turns them into four boolean attributes on the same element.
 * XmlLanguageConverterWithDefaultValue converts a language to a string but yields null when the
 * value equals a configured default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Core.Settings
{
    /// <summary>
    /// Represents a TextDecorationCollection as flat boolean attributes; TextFormatSerializer wraps
    /// it in SerializableAsElementContents so these attributes land on the textStyle element
    /// itself.
    /// </summary>
    public class TextDecorationsToAttributesSerializer : XElementSerializable
    {
        private const string LocalName = "textDecorations";

        private const string Underline = "underline";
        private const string Overline = "overline";
        private const string Strikethrough = "strikethrough";
        private const string Baseline = "baseline";

        public TextDecorationCollection TextDecorationsCollection { get; set; }
        /// <summary>
        /// There is one entry per supported decoration, keyed by its attribute name. Each entry
        /// holds WPF's predefined single-decoration collection and the flag that the Has*
        /// properties read and write.
        /// </summary>
        private readonly Dictionary<string, TextDecorationsExistence> _existingDecorations = new Dictionary<string, TextDecorationsExistence>
        {
            {Underline, new TextDecorationsExistence(TextDecorations.Underline, existence: false)},
            {Overline, new TextDecorationsExistence(TextDecorations.OverLine, existence: false)},
            {Strikethrough, new TextDecorationsExistence(TextDecorations.Strikethrough, existence: false)},
            {Baseline, new TextDecorationsExistence(TextDecorations.Baseline, existence: false)}
        };
        /// <summary>
        /// Pairs one predefined decoration with whether the current style uses it.
        /// </summary>
        private class TextDecorationsExistence
        {
            private TextDecorationCollection _collection;

            public bool Exists;

            public TextDecorationsExistence(TextDecorationCollection collection, bool existence)
            {
                Collection = collection;
                Exists = existence;
            }

            public TextDecorationCollection Collection
            {
                get { return _collection; }
                private set
                {
                    // Each stored collection must hold exactly one decoration, because
                    // IsSameDecoration reads only index 0.
                    DebugTools.DevAssert(value != null && value.Count == 1);
                    _collection = value;
                }
            }

            public bool IsSameDecoration(TextDecoration decoration)
            {
                // Matches on Location alone, so a decoration with a custom pen at the underline
                // location still counts as an underline.
                return decoration != null && Collection[0] != null && Equals(decoration.Location, Collection[0].Location);
            }
        }

        public bool HasUnderline
        {
            get { return _existingDecorations[Underline].Exists; }
            set { _existingDecorations[Underline].Exists = value; }
        }

        public bool HasOverLine
        {
            get { return _existingDecorations[Overline].Exists; }
            set { _existingDecorations[Overline].Exists = value; }
        }

        public bool HasStrikethrough
        {
            get { return _existingDecorations[Strikethrough].Exists; }
            set { _existingDecorations[Strikethrough].Exists = value; }
        }

        public bool HasBaseline
        {
            get { return _existingDecorations[Baseline].Exists; }
            set { _existingDecorations[Baseline].Exists = value; }
        }

        public TextDecorationsToAttributesSerializer(TextDecorationCollection textDecorations, XNamespace ns) : base(ns + LocalName)
        {
            TextDecorationsCollection = textDecorations;
        }

        public override void ReadElementContents(XElement xElement)
        {
            // The base read sets the Has* flags from the attributes through the children made in
            // CreateChildren, and the flags are then turned into a new collection. Example: with
            // underline and strikethrough set, the result holds exactly those two decorations,
            // whatever it held before.
            base.ReadElementContents(xElement);

            var collection = new TextDecorationCollection();
            foreach (var existence in _existingDecorations)
            {
                if (existence.Value.Exists)
                    collection.Add(existence.Value.Collection);
            }
            TextDecorationsCollection = collection;
        }

        public override void WriteElementContents(XElement xElement)
        {
            // With a null collection nothing is written, so the element gets no decoration
            // attributes.
            if (TextDecorationsCollection != null)
            {
                foreach (var deco in TextDecorationsCollection)
                {
                    var foundPlace = false;
                    foreach (var existence in _existingDecorations)
                    {
                        if (existence.Value.IsSameDecoration(deco))
                        {
                            // The decoration sets the flag of the entry with the same location,
                            // and the search stops at that match.
                            existence.Value.Exists = foundPlace = true;
                            break;
                        }
                    }
                    DebugTools.DevAssert(foundPlace);
                }

                base.WriteElementContents(xElement);
            }
        }

        protected override void CreateChildren(XElement thisElement = null)
        {
            // With DONT_SERIALIZE_DEFAULT_VALUE and a default of false, only present decorations
            // get an attribute; absent ones are left out of the XML.
            var serInfo = new SerializationInfo
            {
                Flags = SerializationFlags.DONT_SERIALIZE_DEFAULT_VALUE,
                DefaultValue = false
            };
            var converter = new XmlBooleanConverter();
            Children = new object[] {
                new PropertySerializableToXmlAttribute(this, nameof(HasUnderline), Underline, converter, serInfo),
                new PropertySerializableToXmlAttribute(this, nameof(HasOverLine), Overline, converter, serInfo),
                new PropertySerializableToXmlAttribute(this, nameof(HasStrikethrough), Strikethrough, converter, serInfo),
                new PropertySerializableToXmlAttribute(this, nameof(HasBaseline), Baseline, converter, serInfo),
            };
        }
    }

    /// <summary>
    /// Maps one style object to a "textStyle" element and picks the attribute list by the style's
    /// concrete type.
    /// </summary>
    public class TextFormatSerializer : XElementSerializable
    {
        internal const string LocalName = "textStyle";

        protected ITextStyleObject _textFormat;
        public TextDecorationsToAttributesSerializer TextDecorationSerializer { get; set; }
        public string StyleKey { get; set; }

        public ITextStyleObject TextFormat
        {
            get { return _textFormat; }
            set
            {
                _textFormat = value;

                // A core TextFormat with no background is given a transparent brush here, so this
                // setter never leaves such a format with a null background.
                if (_textFormat is Valbeza.Core.TextFormat && ((Valbeza.Core.TextFormat)_textFormat).Background == null)
                    ((Valbeza.Core.TextFormat)_textFormat).Background = Brushes.Transparent;

                // The decoration serializer is rebuilt on every assignment so it tracks the
                // current format's decorations; Namespace is this element's namespace, taken from
                // the base.
                TextDecorationSerializer = new TextDecorationsToAttributesSerializer(_textFormat.TextDecorations, Namespace);
            }
        }

        public TextFormatSerializer(ITextStyleObject textFormat, XNamespace ns, string styleKey) : base(ns + LocalName)
        {
            StyleKey = styleKey;
            TextFormat = textFormat;
        }

        public override void ReadXml(XElement xElement)
        {
            base.ReadXml(xElement);
            // Read decorations replace the format's only when at least one is present; with none
            // set, the format keeps its existing decorations.
            if (TextDecorationSerializer?.TextDecorationsCollection?.Count > 0)
            {
                _textFormat.TextDecorations = TextDecorationSerializer.TextDecorationsCollection;
            }
        }

        protected override XElement GetThisElement(XElement xElement)
        {
            // Looks up by style-key first and falls back to the name attribute, so elements that
            // carry only a name still resolve to this style.
            return
                xElement.Elements(Name).FirstOrDefault(element => element.Attribute("style-key")?.Value == StyleKey) ??
                xElement.Elements(Name).FirstOrDefault(element => element.Attribute("name")?.Value == StyleKey);
        }

        protected override void CreateChildren(XElement thisElement)
        {
            // Writing style-key into the element being read lets later lookups by key find it.
            if (thisElement != null && thisElement.Attribute("style-key") == null && thisElement.Attribute("name") != null)
            {
                // Generate the style-key so I don't have to redo this later. (From the internal name)
                thisElement.Add(new XAttribute("style-key", thisElement.Attribute("name").Value));
            }

            var textStyle = _textFormat as TextStyle;
            if (textStyle != null)
            {
                var children = new List<object>();
                children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.Name), "name"));
                children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.StyleKey), "style-key"));
                children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.BasedOnKey), "based-on-key"));
                // Each optional property gets an attribute only if it has a value or the element
                // being read already carries that attribute. So unset properties are not written,
                // yet existing attributes are still read back. Name, style-key and based-on-key
                // are always included.
                if (textStyle.FontFamily != null || thisElement?.Attribute("font-family") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.FontFamily), "font-family"));
                }

                if (textStyle.FontWeight != null || thisElement?.Attribute("font-weight") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.FontWeight), "font-weight"));
                }
                if (textStyle.FontSize != null || thisElement?.Attribute("font-size") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.FontSize), "font-size"));
                }
                if (textStyle.FontStyle != null || thisElement?.Attribute("font-style") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.FontStyle), "font-style"));
                }
                // The decorations are detected by any of the four decoration attributes.
                if (textStyle.TextDecorations != null || thisElement?.Attribute("underline") != null || thisElement?.Attribute("overline") != null ||
                    thisElement?.Attribute("strikethrough") != null || thisElement?.Attribute("baseline") != null)
                {
                    // The decorations become attributes of this element, not a nested element.
                    children.Add(new SerializableAsElementContents(TextDecorationSerializer));
                }
                if (textStyle.FontVariants != null || thisElement?.Attribute("variants") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.FontVariants), "variants"));
                }
                if (textStyle.Background != null || thisElement?.Attribute("background") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.Background), "background"));
                }
                if (textStyle.Foreground != null || thisElement?.Attribute("foreground") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.Foreground), "foreground"));
                }
                if (textStyle.Margin != null || thisElement?.Attribute("margin") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.Margin), "margin"));
                }
                if (textStyle.MarkerStyle != null || thisElement?.Attribute("marker-style") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.MarkerStyle), "marker-style"));
                }
                if (textStyle.TextIndent != null || thisElement?.Attribute("text-indent") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.TextIndent), "text-indent"));
                }
                if (textStyle.TextAlignment != null || thisElement?.Attribute("text-align") != null)
                {
                    children.Add(new PropertySerializableToXmlAttribute(_textFormat, nameof(textStyle.TextAlignment), "text-align"));
                }

                Children = children.ToArray();
            }
            else
            {
                // Other style objects get a fixed list of attributes. Here font-size comes from
                // FontSizeInPoints, and marker-style alone uses an enum converter with "None" as
                // its default.
                Children = new object[]
                {
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.Name), "name"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.FontFamily), "font-family"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.FontSizeInPoints), "font-size"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.FontWeight), "font-weight"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.FontStyle), "font-style"),
                    new SerializableAsElementContents(TextDecorationSerializer),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.Variants), "variants"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.Background), "background"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.Foreground), "foreground"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.Margin), "margin"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.BasedOnKey), "based-on-key"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.StyleKey), "style-key"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.MarkerStyle), "marker-style", new EnumConverter(typeof(TextMarkerStyle)), new SerializationInfo { DefaultValue = "None", Flags = SerializationFlags.DEFAULT_VALUE_FROM_PROPERTY }),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.TextIndent), "text-indent"),
                    new PropertySerializableToXmlAttribute(_textFormat, nameof(_textFormat.TextAlignment), "text-align"),
                };
            }
        }
    }

    /// <summary>
    /// Holds one TextFormatSerializer per style key and serializes them as the children of a
    /// "textStyles" element.
    /// </summary>
    public class TextStyleCollectionSerializable : XElementSerializable
    {
        internal const string LocalName = "textStyles";

        private readonly Dictionary<string, TextFormatSerializer> _styles = new Dictionary<string, TextFormatSerializer>();

        public Dictionary<string, ITextStyleObject> ToTextFormats()
        {
            // Builds a new dictionary, so adding or removing entries in it does not change the
            // styles held here.
            return _styles.ToDictionary(x => x.Key, x => x.Value.TextFormat);
        }

        public ITextStyleObject this[string styleName]
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown name; the
            // null-conditional only covers a stored null.
            get { return _styles[styleName]?.TextFormat; }
            // Replaces any existing entry without touching the style's own StyleKey, so the stored
            // key and StyleKey can differ.
            set { _styles[styleName] = new TextFormatSerializer(value, Namespace, styleName); }
        }

        public TextStyleCollectionSerializable(XNamespace Ns) : base(Ns + LocalName)
        {
        }

        public void Add(string key, ITextStyleObject value)
        {
            // The existing-key check uses the key the style will be stored under, so a style with
            // an empty key is checked under key. The first style with a given key wins, and
            // later duplicates are ignored.
            if (!_styles.ContainsKey(value.StyleKey.IsNullOrEmpty() ? key : value.StyleKey))
            {
                // Example: Add("Heading", style) with an empty StyleKey and an empty Name stores
                // the style under "Heading" and sets both its StyleKey and its Name to "Heading".
                if (value.StyleKey.IsNullOrEmpty())
                    value.StyleKey = key;
                if (value.Name.IsNullOrEmpty())
                    value.Name = value.StyleKey;
                _styles.Add(value.StyleKey, new TextFormatSerializer(value, Namespace, value.StyleKey));
            }
        }

        protected override void CreateChildren(XElement thisElement)
        {
            // Walks every descendant, not only direct children, and keys each by style-key,
            // falling back to name. The three layout keys get a core TextFormat and all others a
            // TextStyle. Because Add ignores keys already present, styles seeded earlier keep
            // their objects and only new keys get fresh ones. The element must not be null.
            foreach (XElement element in thisElement.Descendants())
            {
                var styleKey = element.Attribute("style-key") != null ? element.Attribute("style-key")?.Value : element.Attribute("name")?.Value;
                if (styleKey == "headerLayoutStyle" ||
                    styleKey == "footerLayoutStyle" ||
                    styleKey == "areaLayoutStyle")
                    Add(styleKey, new Valbeza.Core.TextFormat(styleKey));
                else
                    Add(styleKey, new TextStyle(element.Attribute("name")?.Value, styleKey));
            }
            // The children follow the dictionary's enumeration order, one serializer per stored
            // style.
            var childrenNew = new object[_styles.Count];
            var index = 0;
            foreach (var style in _styles)
            {
                childrenNew[index++] = style.Value;
            }
            Children = childrenNew;
        }
    }

    /// <summary>
    /// Can be used to set Valbeza.CalculationObjects.TextAreaComponent.IsTextUpdated to false,
    /// thus improving String XLink rendering in print
    /// </summary>
    internal class XmlLanguageConverterWithDefaultValue : XmlLanguageConverter
    {
        /// <summary>
        /// TextRenderingSerializer uses this as the XML attribute name for the proofing language.
        /// </summary>
        internal string AttributeName { get; }

        private string AttributeDefaultValue { get; }

        public XmlLanguageConverterWithDefaultValue(string attributeName, object attributeDefaultValue)
        {
            AttributeName = attributeName;
            // Kept as a string for comparison; a null default stays null.
            AttributeDefaultValue = attributeDefaultValue?.ToString();
        }

        public override object ConvertTo(ITypeDescriptorContext typeDescriptorContext, CultureInfo cultureInfo, object value, Type destinationType)
        {
            // Compares string forms without regard to case. Example: with a default of "en-us", a
            // value whose string is "EN-US" yields null instead of text. A null value also yields
            // null when the default is null.
            if (destinationType == typeof(string) && string.Equals(value?.ToString(), AttributeDefaultValue, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return base.ConvertTo(typeDescriptorContext, cultureInfo, value, destinationType);
        }
    }
}
