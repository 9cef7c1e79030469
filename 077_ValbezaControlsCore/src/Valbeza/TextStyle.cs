using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Valbeza.Core;

namespace Valbeza
{
    /// <summary>
    /// Helpers shared by the text style classes.
    /// </summary>
    public abstract class TextStyleBase
    {
        /// <summary>
        /// A key made from the given one that no other style has: the key followed by a new GUID.
        /// </summary>
        public static string TextStyleUniqueKeyGenerator(string styleKey)
        {
            return styleKey + "_" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// An unsealed copy of the style: same target type, base style, setters and resources.
        /// Null for a null style.
        /// </summary>
        public static Style CloneStyle(Style style)
        {
            if (style == null)
            {
                return null;
            }
            var clone = new Style(style.TargetType, style.BasedOn);
            foreach (var setter in style.Setters.OfType<Setter>())
            {
                clone.Setters.Add(new Setter(setter.Property, setter.Value));
            }
            foreach (var key in style.Resources.Keys)
            {
                clone.Resources.Add(key, style.Resources[key]);
            }
            return clone;
        }

        /// <summary>
        /// The value the styles the style is based on give the property of that name; null when
        /// none does.
        /// </summary>
        public static object GetBasedOnSetterValue(Style style, string propertyName)
        {
            for (var current = style?.BasedOn; current != null; current = current.BasedOn)
            {
                var setter = current.Setters.OfType<Setter>().FirstOrDefault(s => s.Property.Name == propertyName);
                if (setter != null)
                {
                    return setter.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// The values the style sets, by property name, added to <paramref name="setters"/>: its own
        /// first, then those of the styles it is based on (marked so) that it does not set itself.
        /// </summary>
        public Dictionary<string, TextStylePropertyInfoExt> GetSetters(Style style, Dictionary<string, TextStylePropertyInfoExt> setters, bool isBasedOn)
        {
            if (style == null)
            {
                return setters;
            }
            foreach (var setter in style.Setters.OfType<Setter>())
            {
                if (!setters.ContainsKey(setter.Property.Name))
                {
                    setters.Add(setter.Property.Name, new TextStylePropertyInfoExt(setter.Property, setter.Value, isBasedOn));
                }
            }
            return GetSetters(style.BasedOn, setters, true);
        }

        /// <summary>
        /// The value a setter of the style (or of the styles it is based on, when asked) gives the
        /// property; null when none does.
        /// </summary>
        protected static object GetSetterValue(Style style, DependencyProperty property, bool withBasedOn)
        {
            for (var current = style; current != null; current = withBasedOn ? current.BasedOn : null)
            {
                var setter = current.Setters.OfType<Setter>().FirstOrDefault(s => s.Property == property);
                if (setter != null)
                {
                    return setter.Value;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A named paragraph text style: the values it sets (null where it sets none) and the WPF style
    /// they make.
    /// </summary>
    public class TextStyle : TextStyleBase, ITextStyleObject, ITextStyle
    {
        /// <summary>
        /// A new empty style under a key made unique from the given one.
        /// </summary>
        public TextStyle(string styleKey)
            : this(styleKey, TextStyleUniqueKeyGenerator(styleKey))
        {
        }

        /// <summary>
        /// An empty style, filled by the presentation settings reader.
        /// </summary>
        public TextStyle(string name, string styleKey)
        {
            Name = name;
            StyleKey = styleKey;
        }

        /// <summary>
        /// The style of the data; with basedOnValues the values it inherits from its base styles
        /// are taken too.
        /// </summary>
        public TextStyle(TextStyleData data, bool basedOnValues)
        {
            if (data == null)
            {
                return;
            }
            Name = data.StyleName;
            StyleKey = data.StyleKey;
            BasedOnKey = data.BaseOnKey;
            _baseStyle = data.Style?.BasedOn;
            var style = data.Style;
            if (style == null)
            {
                return;
            }
            FontFamily = (FontFamily)GetSetterValue(style, TextElement.FontFamilyProperty, basedOnValues);
            FontSize = (double?)GetSetterValue(style, TextElement.FontSizeProperty, basedOnValues);
            FontWeight = (FontWeight?)GetSetterValue(style, TextElement.FontWeightProperty, basedOnValues);
            FontStyle = (FontStyle?)GetSetterValue(style, TextElement.FontStyleProperty, basedOnValues);
            Foreground = (Brush)GetSetterValue(style, TextElement.ForegroundProperty, basedOnValues);
            Background = (Brush)GetSetterValue(style, TextElement.BackgroundProperty, basedOnValues);
            TextDecorations = (TextDecorationCollection)GetSetterValue(style, Paragraph.TextDecorationsProperty, basedOnValues);
            FontVariants = (FontVariants?)GetSetterValue(style, Typography.VariantsProperty, basedOnValues);
            Margin = (Thickness?)GetSetterValue(style, Block.MarginProperty, basedOnValues);
            TextAlignment = (TextAlignment?)GetSetterValue(style, Block.TextAlignmentProperty, basedOnValues);
            TextIndent = (double?)GetSetterValue(style, Paragraph.TextIndentProperty, basedOnValues);
            MarkerStyle = (TextMarkerStyle?)GetSetterValue(style, List.MarkerStyleProperty, basedOnValues);
            TextEffects = (TextEffectCollection)GetSetterValue(style, TextElement.TextEffectsProperty, basedOnValues);
            BaselineAlignment = (BaselineAlignment?)GetSetterValue(style, Inline.BaselineAlignmentProperty, basedOnValues);
        }

        /// <summary>
        /// A style with every value of the text format, under the given key (also its name).
        /// </summary>
        public TextStyle(string styleKey, TextFormat textFormat, bool basedOnValues)
        {
            Name = styleKey;
            StyleKey = styleKey;
            BasedOnKey = textFormat.BasedOnKey;
            FontFamily = textFormat.FontFamily;
            FontSize = textFormat.FontSize;
            FontWeight = textFormat.FontWeight;
            FontStyle = textFormat.FontStyle;
            Foreground = textFormat.Foreground;
            Background = textFormat.Background;
            TextDecorations = textFormat.TextDecorations;
            FontVariants = textFormat.Variants;
            Margin = textFormat.Margin;
            TextAlignment = textFormat.TextAlignment;
            TextIndent = textFormat.TextIndent;
            MarkerStyle = textFormat.MarkerStyle;
        }

        private Style _baseStyle;

        public string Name { get; set; }
        public string StyleKey { get; set; }
        public string BasedOnKey { get; set; }
        public FontFamily FontFamily { get; set; }
        /// <summary>
        /// In device-independent units (1/96 inch).
        /// </summary>
        public double? FontSize { get; set; }
        public FontWeight? FontWeight { get; set; }
        public FontStyle? FontStyle { get; set; }
        public TextDecorationCollection TextDecorations { get; set; }
        public FontVariants? FontVariants { get; set; }
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public Thickness? Margin { get; set; }
        public TextMarkerStyle? MarkerStyle { get; set; }
        public double? TextIndent { get; set; }
        public TextAlignment? TextAlignment { get; set; }
        public TextEffectCollection TextEffects { get; private set; }
        public BaselineAlignment? BaselineAlignment { get; private set; }

        double? ITextStyleObject.FontSizeInPoints => FontSize * 72.0 / 96.0;
        FontVariants? ITextStyleObject.Variants => FontVariants;

        /// <summary>
        /// A new WPF paragraph style with a setter for each value set, based on the base style.
        /// </summary>
        public Style Style
        {
            get
            {
                var style = new Style(typeof(Paragraph), _baseStyle);
                AddSetter(style, TextElement.FontFamilyProperty, FontFamily);
                AddSetter(style, TextElement.FontSizeProperty, FontSize);
                AddSetter(style, TextElement.FontWeightProperty, FontWeight);
                AddSetter(style, TextElement.FontStyleProperty, FontStyle);
                AddSetter(style, TextElement.ForegroundProperty, Foreground);
                AddSetter(style, TextElement.BackgroundProperty, Background);
                AddSetter(style, Paragraph.TextDecorationsProperty, TextDecorations);
                AddSetter(style, Typography.VariantsProperty, FontVariants);
                AddSetter(style, Block.MarginProperty, Margin);
                AddSetter(style, Block.TextAlignmentProperty, TextAlignment);
                AddSetter(style, Paragraph.TextIndentProperty, TextIndent);
                AddSetter(style, List.MarkerStyleProperty, MarkerStyle);
                AddSetter(style, TextElement.TextEffectsProperty, TextEffects);
                AddSetter(style, Inline.BaselineAlignmentProperty, BaselineAlignment);
                if (Name != null)
                {
                    style.Resources.Add("Style." + StyleKey, Name);
                }
                return style;
            }
        }

        /// <summary>
        /// Bases this style on the given one: its WPF style becomes the base of this one (the style
        /// of that key in the collection when there is one). With dropInherited the values equal to
        /// the base's are left to be inherited.
        /// </summary>
        public void UpdateBasedOn(TextStyle basedOn, IList<TextStyleData> stylesCollection, bool dropInherited)
        {
            if (basedOn == null)
            {
                return;
            }
            BasedOnKey = basedOn.StyleKey;
            _baseStyle = stylesCollection?.FirstOrDefault(data => data.StyleKey == basedOn.StyleKey)?.Style ?? basedOn.Style;
            if (!dropInherited)
            {
                return;
            }
            if (Equals(FontFamily, basedOn.FontFamily)) FontFamily = null;
            if (Equals(FontSize, basedOn.FontSize)) FontSize = null;
            if (Equals(FontWeight, basedOn.FontWeight)) FontWeight = null;
            if (Equals(FontStyle, basedOn.FontStyle)) FontStyle = null;
            if (Equals(Foreground, basedOn.Foreground)) Foreground = null;
            if (Equals(Background, basedOn.Background)) Background = null;
            if (Equals(TextDecorations, basedOn.TextDecorations)) TextDecorations = null;
            if (Equals(FontVariants, basedOn.FontVariants)) FontVariants = null;
            if (Equals(Margin, basedOn.Margin)) Margin = null;
            if (Equals(TextAlignment, basedOn.TextAlignment)) TextAlignment = null;
            if (Equals(TextIndent, basedOn.TextIndent)) TextIndent = null;
            if (Equals(MarkerStyle, basedOn.MarkerStyle)) MarkerStyle = null;
        }

        /// <summary>
        /// Makes the style stand alone: the values it inherits from its base styles become its own,
        /// and it is based on nothing.
        /// </summary>
        public void MergeBasedOn()
        {
            var merged = new TextStyle(new TextStyleData(Name, StyleKey, Style, BasedOnKey), true);
            FontFamily = merged.FontFamily;
            FontSize = merged.FontSize;
            FontWeight = merged.FontWeight;
            FontStyle = merged.FontStyle;
            Foreground = merged.Foreground;
            Background = merged.Background;
            TextDecorations = merged.TextDecorations;
            FontVariants = merged.FontVariants;
            Margin = merged.Margin;
            TextAlignment = merged.TextAlignment;
            TextIndent = merged.TextIndent;
            MarkerStyle = merged.MarkerStyle;
            TextEffects = merged.TextEffects;
            BaselineAlignment = merged.BaselineAlignment;
            BasedOnKey = null;
            _baseStyle = null;
        }

        private static void AddSetter(Style style, DependencyProperty property, object value)
        {
            if (value != null)
            {
                style.Setters.Add(new Setter(property, value));
            }
        }
    }
}
