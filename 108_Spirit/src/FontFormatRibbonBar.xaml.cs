using DevComponents.WpfRibbon;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Core;
using Valbeza.Controls.Text;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace Spirit
{
    /// <summary>
    ///
    /// Converts font family to FontName class (which contains
    /// localized font name and tooltip) and back. It converts back only FontName class to FontFamily class, string
    /// value is not supported for ConverterBack.
    ///
    /// </summary>
    public class LocalizedFontNameConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Created on first access of Instance and then reused, so the font list reflects the fonts
        /// present at that time.
        /// </summary>
        private static LocalizedFontNameConverter _instance;

        private readonly List<FontDataObject> _collectedFonts;

        private readonly XmlLanguage _lang;

        private readonly Dictionary<string, FontDataObject> _collectedFontsDict = new();

        // This dictionary is needed if Try to convert font that is missing in the system.
        private readonly Dictionary<string, FontDataObject> _missingFontsDict = new();

        private LocalizedFontNameConverter()
        {
            _lang = XmlLanguageHelper.ConvertCultureInfoToXmlLanguage(CultureInfo.CurrentUICulture);
            List<string> fontFamiliesWithSameName = new();
            foreach (FontFamily fontFamily in Fonts.SystemFontFamilies)
            {
                // The first family with a given Source wins; later duplicates are only gathered
                // for the assertion below.
                if (!_collectedFontsDict.ContainsKey(fontFamily.Source))
                {
                    _collectedFontsDict.Add(fontFamily.Source, new FontDataObject(fontFamily, _lang));
                }
                else
                {
                    fontFamiliesWithSameName.Add(fontFamily.ToString());
                }
            }

            foreach (FontFamily embeddedFontFamily in
                     Fonts.GetFontFamilies(new Uri("pack://application:,,,"),
                         FontConstants.EmbedFontsLibraryPath))
            {
                // Embedded fonts are keyed by their first family name rather than by Source, and
                // are skipped when they have no name.
                string fontName = embeddedFontFamily.FamilyNames.Values.FirstOrDefault();

                // UniMath > Don't create fake link in system until UniMath Prime is available in system (Is not installed as part of software installation)
                if (fontName == "Mathcad UniMath" && !SpiritMainWindow.IsWorksheetConverterInstalled)
                {
                    continue;
                }

                // System fonts were added first, so a system font takes precedence over an
                // embedded font with the same name.
                if (fontName != null && !_collectedFontsDict.ContainsKey(fontName))
                {
                    // Embedded fonts use en-US names instead of the UI culture.
                    _collectedFontsDict.Add(fontName, new FontDataObject(embeddedFontFamily, XmlLanguage.GetLanguage("en-US")));
                }
            }

            if (fontFamiliesWithSameName.IsNotEmpty())
            {
                Valbeza.DebugTools.FailAssertion(@$"LocalizedFontNameConverter: Following {fontFamiliesWithSameName.Count} font names: {string.Join(", ", fontFamiliesWithSameName)}," +
                @$" were defined multiple times in the system.");
            }

            // Sorted by localized name in the current culture, so FontNames is in display order.
            _collectedFonts = _collectedFontsDict.Values.ToList();
            _collectedFonts.Sort((fontData1, fontData2) =>
                string.Compare(fontData1.LocalizedName, fontData2.LocalizedName, StringComparison.CurrentCulture));
        }

        public static LocalizedFontNameConverter Instance
        {
            get { return _instance ??= new LocalizedFontNameConverter(); }
        }

        public IEnumerable<FontDataObject> FontNames
        {
            get
            {
                return _collectedFonts;
            }
        }

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert can convert from FontFamily or string to FontName class
            var valueAsString = value as string ?? (value as FontFamily)?.Source;

            // Keeps only the text after the first delimiter, so an embedded font source matches
            // its family name key.
            if (valueAsString != null && valueAsString.Contains(FontConstants.EmbedFontDelimiter))
            {
                valueAsString = valueAsString.Substring(valueAsString.IndexOf(FontConstants.EmbedFontDelimiter, StringComparison.Ordinal) + 1);
            }

            if (valueAsString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // If the plain UniMath name is not listed and the converter is installed, the Prime
            // variant is used instead.
            if (!_collectedFontsDict.TryGetValue(valueAsString, out _) && valueAsString.Equals("Mathcad UniMath") && SpiritMainWindow.IsWorksheetConverterInstalled) {
                valueAsString = "Mathcad UniMath Prime";
            }
            // Variable to keep font data, before trying to check if it's not missing in the system.
            if (_collectedFontsDict.TryGetValue(valueAsString, out var fontData) || _missingFontsDict.TryGetValue(valueAsString, out fontData))
            {
                return fontData;
            }

            // At this point we set value (font) to value (fontName) that does not exist at current state (number of installed fonts can change prior to creating Worksheets).
            fontData = new FontDataObject(value as FontFamily ?? new FontFamily(valueAsString), _lang);

            _missingFontsDict.Add(valueAsString, fontData);

            return fontData;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var fontName = value as FontDataObject;
            if (fontName == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Returns the FontFamily itself or its Source string, depending on the binding target
            // type.
            return targetType == typeof(FontFamily) ? fontName.FontFamily : fontName.FontFamily.Source;
        }

        public static bool IsUniMathFontExist()
        {
            // Matches the localized name, not the family Source.
            static bool UniMathFontExist(FontDataObject fontDataObject) =>
                fontDataObject.LocalizedName == "Mathcad UniMath";

            return Instance.FontNames.Any(UniMathFontExist);
        }

        public static bool DoesFontFamilyExist(FontFamily fontFamily)
        {
            // Use Source instead of Object comparison, because there is weird Clone in FontFamily.ctor,
            return Instance.FontNames.Any(fontDataObject => fontDataObject.FontFamily.Source == fontFamily.Source);
        }

        #endregion IValueConverter
    }

    public partial class FontFormatRibbonBar : RibbonBar
    {
        public FontFormatRibbonBar()
        {
            InitializeComponent();
            RibbonTarget.OnColorPicked(FontColorPicker, brush => SetFocusedTextFormat(TextElement.ForegroundProperty, brush));
            RibbonTarget.OnColorPicked(HighlightColorPicker, brush => SetFocusedTextFormat(TextElement.BackgroundProperty, brush));
        }

        /// <summary>
        /// The font size (in dips) of the focused text's selection; the size box is bound to it.
        /// </summary>
        public double? FocusedFontSize
        {
            get => (RibbonTarget.FocusedElement(this) as ICurrentTextFormatProperty)?.CurrentTextFormat?.FontSize;
            set
            {
                if (value != null)
                    SetFocusedTextFormat(TextElement.FontSizeProperty, value.Value);
            }
        }

        /// <summary>
        /// Sets the format property on the focused text (its selection, or all of it with none).
        /// </summary>
        private void SetFocusedTextFormat(DependencyProperty property, object value)
        {
            (RibbonTarget.FocusedElement(this) as ITextFormatOwner)?.SetTextFormatPropertyValue(property, value, false);
        }

        private void ChangeFontSize(DelegateFunction1<double, double> impl)
        {
            // The box first reads the focused text's size, which the step starts from.
            fontSizeDropDown.GetBindingExpression(TagProperty)?.UpdateTarget();
            double fontSize;
            // Text is parsed with the invariant culture, so only '.' counts as the decimal
            // separator.
            if (fontSizeDropDown.Text != null && FontSizeValidationRule.ValidateFontSizeStringInput(
                    fontSizeDropDown.Text, CultureInfo.InvariantCulture, out fontSize))
            {
                // The new size is written back as invariant text to match the parse above; for
                // example, "10.5" increased becomes "11.5".
                double newFontSize = impl(fontSize);
                fontSizeDropDown.Tag = newFontSize.ToString(CultureInfo.InvariantCulture);
                fontSizeDropDown.UpdateTagFontSizeDataSource();
            }
        }

        private void IncreaseFontSize(object sender, RoutedEventArgs e)
        {
            // Assigning to the lambda parameter only yields input + 1; nothing outside the lambda
            // is changed.
            ChangeFontSize(input => input += 1);
        }


        private void DecreaseFontSize(object sender, RoutedEventArgs e)
        {
            ChangeFontSize(input => input -= 1);
        }
    }
}
