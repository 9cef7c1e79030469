using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Valbeza.Core
{
    /// <summary>
    /// The character and paragraph format of a piece of text (or of a whole document). Its
    /// properties are the text element properties themselves, so a change (FormatChanged) names the
    /// property to set on the text. A format folded from several texts marks the properties on which
    /// they differ as mixed.
    /// </summary>
    public class TextFormat : DependencyObject, ITextStyleObject
    {
        private static readonly Type _typeOfThis = typeof(TextFormat);

        public static readonly DependencyProperty FontFamilyProperty = TextElement.FontFamilyProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty FontSizeProperty = TextElement.FontSizeProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty FontWeightProperty = TextElement.FontWeightProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty FontStyleProperty = TextElement.FontStyleProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty ForegroundProperty = TextElement.ForegroundProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty BackgroundProperty = TextElement.BackgroundProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty TextDecorationsProperty = Inline.TextDecorationsProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty VariantsProperty = Typography.VariantsProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty MarginProperty = Block.MarginProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty TextAlignmentProperty = Block.TextAlignmentProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty TextIndentProperty = Paragraph.TextIndentProperty.AddOwner(_typeOfThis);
        public static readonly DependencyProperty MarkerStyleProperty = List.MarkerStyleProperty.AddOwner(_typeOfThis);

        /// <summary>
        /// The format of a text control (attached, inherited by its parts).
        /// </summary>
        public static readonly DependencyProperty TextFormatProperty = DependencyProperty.RegisterAttached(
            "TextFormat", _typeOfThis, _typeOfThis, new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The format properties that clearing the format of a text removes.
        /// </summary>
        public static readonly IList<DependencyProperty> ClearFormatPropsList = new List<DependencyProperty>
        {
            TextElement.FontFamilyProperty,
            TextElement.FontSizeProperty,
            TextElement.FontWeightProperty,
            TextElement.FontStyleProperty,
            TextElement.ForegroundProperty,
            TextElement.BackgroundProperty,
            Inline.TextDecorationsProperty,
            Typography.VariantsProperty,
        }.AsReadOnly();

        private static readonly DependencyProperty[] _formatProperties =
        {
            FontFamilyProperty, FontSizeProperty, FontWeightProperty, FontStyleProperty, ForegroundProperty, BackgroundProperty,
            TextDecorationsProperty, VariantsProperty, MarginProperty, TextAlignmentProperty, TextIndentProperty, MarkerStyleProperty
        };

        private static TextFormat _defaultTextFormat;

        /// <summary>
        /// A format with every property at its default value.
        /// </summary>
        public static TextFormat DefaultTextFormat
        {
            get { return _defaultTextFormat ?? (_defaultTextFormat = new TextFormat()); }
        }

        /// <summary>
        /// Properties whose values differ among the texts this format was folded from.
        /// </summary>
        private readonly HashSet<DependencyProperty> _mixed = new HashSet<DependencyProperty>();

        public TextFormat()
        {
        }

        public TextFormat(string styleKey)
        {
            StyleKey = styleKey;
        }

        public TextFormat(TextFormat source)
        {
            UpdateAccordingTo(source);
        }

        /// <summary>
        /// The format of a text control or document: its values of the format properties.
        /// </summary>
        public TextFormat(DependencyObject source)
        {
            foreach (var property in _formatProperties)
            {
                SetValue(property, source.GetValue(property));
            }
        }

        /// <summary>
        /// Sets the value over the whole range.
        /// </summary>
        public static void ApplyPropertyValueFormat(DependencyProperty property, object value, TextRange range)
        {
            range.ApplyPropertyValue(property, value);
        }

        /// <summary>
        /// Sets one format value on a text control.
        /// </summary>
        public static void SetTextFormat(DependencyProperty property, object value, DependencyObject control)
        {
            control.SetValue(property, value);
        }

        /// <summary>
        /// Sets the value when it is one the property accepts (else nothing changes); the value is
        /// then no longer mixed.
        /// </summary>
        public void SetValueSafely(DependencyProperty property, object value)
        {
            if (!property.IsValidValue(value))
            {
                return;
            }
            SetValue(property, value);
            _mixed.Remove(property);
        }

        /// <summary>
        /// The fold of format into previous: a value both share stays, the others are marked mixed
        /// (and take format's value). With no previous format this is a copy of format.
        /// </summary>
        public TextFormat(TextFormat format, TextFormat previous)
        {
            UpdateAccordingTo(format);
            if (previous == null)
            {
                return;
            }
            foreach (var property in _formatProperties)
            {
                if (previous._mixed.Contains(property) || !Equals(GetValue(property), previous.GetValue(property)))
                {
                    _mixed.Add(property);
                }
            }
        }

        /// <summary>
        /// The format of a range of text: each value the whole range shares, the others marked
        /// mixed; the paragraph values (margin, alignment, indent, list marker) are read only when
        /// asked for.
        /// </summary>
        public TextFormat(TextRange range, bool includeParagraphValues = true)
        {
            foreach (var property in _formatProperties)
            {
                bool isParagraphValue = property == MarginProperty || property == TextAlignmentProperty ||
                                        property == TextIndentProperty || property == MarkerStyleProperty;
                if (isParagraphValue && !includeParagraphValues)
                {
                    continue;
                }
                object value;
                try
                {
                    value = range.GetPropertyValue(property);
                }
                catch (ArgumentException)
                {
                    continue;
                }
                if (value == DependencyProperty.UnsetValue)
                {
                    _mixed.Add(property);
                }
                else if (value != null && property.IsValidType(value))
                {
                    SetValue(property, value);
                }
            }
        }

        /// <summary>
        /// Raised for each format property whose value changes.
        /// </summary>
        public event Action<DependencyPropertyChangedEventArgs> FormatChanged;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (Array.IndexOf(_formatProperties, e.Property) >= 0)
            {
                FormatChanged?.Invoke(e);
            }
        }

        /// <summary>
        /// Takes the values, mixed marks and names of the other format.
        /// </summary>
        public void UpdateAccordingTo(TextFormat other)
        {
            if (other == null)
            {
                return;
            }
            foreach (var property in _formatProperties)
            {
                SetValue(property, other.GetValue(property));
            }
            _mixed.Clear();
            _mixed.UnionWith(other._mixed);
            Name = other.Name;
            StyleKey = other.StyleKey;
            BasedOnKey = other.BasedOnKey;
        }

        public TextFormat Clone()
        {
            return new TextFormat(this);
        }

        /// <summary>
        /// Sets this format's values (all but the mixed ones) on the control; the paragraph values
        /// (margin, alignment, indent, list marker) go to the block, and are left out without one.
        /// </summary>
        public void ApplyAllTextFormatValuesToControl(DependencyObject control, Block block = null)
        {
            foreach (var property in _formatProperties)
            {
                bool isParagraphProperty = property == MarginProperty || property == TextAlignmentProperty
                                           || property == TextIndentProperty || property == MarkerStyleProperty;
                DependencyObject target = isParagraphProperty ? block : control;
                if (target != null && !_mixed.Contains(property))
                {
                    target.SetValue(property, GetValue(property));
                }
            }
        }

        /// <summary>
        /// Sets this format's values on the text region's document.
        /// </summary>
        public void ApplyAllTextFormatValuesToControl(Valbeza.PersistentDataObjects.textType text)
        {
            ApplyAllTextFormatValuesToControl(text.Document);
        }

        public string Name { get; set; }

        public string StyleKey { get; set; }

        public string BasedOnKey { get; set; }

        public FontFamily FontFamily
        {
            get { return (FontFamily)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        /// <summary>
        /// In device-independent units (1/96 inch).
        /// </summary>
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        /// <summary>
        /// The font size in points (1/72 inch).
        /// </summary>
        public double FontSizeInPoints
        {
            get { return FontSize * 72.0 / 96.0; }
            set { FontSize = value * 96.0 / 72.0; }
        }

        public FontWeight FontWeight
        {
            get { return (FontWeight)GetValue(FontWeightProperty); }
            set { SetValue(FontWeightProperty, value); }
        }

        public FontStyle FontStyle
        {
            get { return (FontStyle)GetValue(FontStyleProperty); }
            set { SetValue(FontStyleProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        public TextDecorationCollection TextDecorations
        {
            get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }

        public FontVariants Variants
        {
            get { return (FontVariants)GetValue(VariantsProperty); }
            set { SetValue(VariantsProperty, value); }
        }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        public double TextIndent
        {
            get { return (double)GetValue(TextIndentProperty); }
            set { SetValue(TextIndentProperty, value); }
        }

        public TextMarkerStyle MarkerStyle
        {
            get { return (TextMarkerStyle)GetValue(MarkerStyleProperty); }
            set { SetValue(MarkerStyleProperty, value); }
        }

        public bool MixedFontFamily => _mixed.Contains(FontFamilyProperty);
        public bool MixedFontSize => _mixed.Contains(FontSizeProperty);
        public bool MixedFontWeight => _mixed.Contains(FontWeightProperty);
        public bool MixedFontStyle => _mixed.Contains(FontStyleProperty);
        public bool MixedForeground => _mixed.Contains(ForegroundProperty);
        public bool MixedBackground => _mixed.Contains(BackgroundProperty);
        public bool MixedTextDecorations => _mixed.Contains(TextDecorationsProperty);
        public bool MixedMarkerStyle => _mixed.Contains(MarkerStyleProperty);
        public bool MixedTextAlignment => _mixed.Contains(TextAlignmentProperty);

        double? ITextStyleObject.FontSizeInPoints => FontSizeInPoints;
        FontWeight? ITextStyleObject.FontWeight => FontWeight;
        FontStyle? ITextStyleObject.FontStyle => FontStyle;
        FontVariants? ITextStyleObject.Variants => Variants;
        Thickness? ITextStyleObject.Margin => Margin;
        TextMarkerStyle? ITextStyleObject.MarkerStyle => MarkerStyle;
        double? ITextStyleObject.TextIndent => TextIndent;
        TextAlignment? ITextStyleObject.TextAlignment => TextAlignment;
    }
}
