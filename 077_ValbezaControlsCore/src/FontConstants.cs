/*
 * Holds the default math font settings and builds default ExtendedFont instances by asking the
 * registered IFontManager service, so callers share the fonts that service hands out. Embedded
 * families are addressed by a pack URI made of the library path, the "#" delimiter and a family
 * name. GetDefaultIdLabelFormat starts from bold, upright, black text in the default math family
 * and changes the style flags and color per identifier label kind.
 */
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
	
	public class FontConstants
	{
		public const string DefaultMathFontFamilyName = "Mathcad UniMath Prime";
		public const string DefaultConverterMathFontFamilyName = "Mathcad UniMath";
		/// <summary>
		/// Together with the delimiter this forms "Valbeza.Controls.Core;component/Fonts/#", the
		/// prefix that pack-URI font names need before the family name.
		/// </summary>
		public static readonly string EmbedFontsLibraryPath = "Valbeza.Controls.Core;component/"+"Fonts/";
		public static readonly string EmbedFontDelimiter = "#";
		public static readonly string EmbedFontFullPath = EmbedFontsLibraryPath + EmbedFontDelimiter;

		public static readonly double DefaultMathFontSizeInPoints = 11.0;
		public static readonly SolidColorBrush DefaultMathFontColor = Brushes.Black;
		public static readonly SolidColorBrush DefaultNonEditableMathFontColor = Brushes.DimGray;

		/// <summary>
		/// Multiplying the 11-point default by this ratio gives 7 points, since 11 × 7/11 = 7.
		/// </summary>
		public static readonly double ScriptFontSizeRatio = 7.0 / DefaultMathFontSizeInPoints;
		public static readonly double SubscriptIDFontSizeRatio = 0.7;

		/// <summary>
		/// FontManager raises any smaller requested or scaled size to this value.
		/// </summary>
		public static readonly double MinimumFontSizeInPoints = 4.0;

		/// <summary>
		/// The family name is resolved against the application pack URI, giving
		/// "Valbeza.Controls.Core;component/Fonts/#Mathcad UniMath Prime".
		/// </summary>
		public static readonly FontFamily DefaultMathFontFamily = new FontFamily(new System.Uri("pack://application:,,,"), EmbedFontFullPath + DefaultMathFontFamilyName);
        public static readonly FontFamily DefaultConverterMathFontFamily = new FontFamily(new System.Uri("pack://application:,,,"), EmbedFontFullPath + DefaultConverterMathFontFamilyName);

        /// <summary>
        /// Every style value is set here, so the GetValueOrDefault calls below read these values
        /// rather than falling back to defaults.
        /// </summary>
        public static readonly StaticMathFormat DefaultMathFormat = new StaticMathFormat()
        {
            FontFamilyName = DefaultMathFontFamilyName,
            FontSize = DefaultMathFontSizeInPoints,
			IsBold = false,
			IsItalic = false,
            IsUnderline = false,
			FontColor = DefaultMathFontColor.Color,
            HighlightColor = Colors.Transparent
		};

		/// <summary>
		/// Goes through the service registry, so the result comes from the font manager's cache
		/// rather than a new font built here.
		/// </summary>
		public static ExtendedFont GetDefaultFontForMath()
		{
			return Valbeza.Services.AppServiceRegistry.GetService<IFontManager>().GetFont(DefaultMathFontFamilyName, DefaultMathFormat.FontSize.GetValueOrDefault(), DefaultMathFormat.IsItalic.GetValueOrDefault(), DefaultMathFormat.IsBold.GetValueOrDefault(), DefaultMathFormat.IsUnderline.GetValueOrDefault(), Colors.Black);
		}

        /// <summary>
        /// A null label or IdLabels.Variable keeps the starting values unchanged: default family
        /// and size, isBold true, isItalic false, black.
        /// </summary>
        public static ExtendedFont GetDefaultIdLabelFormat(IdLabels? label)
        {
            var fontFamilyName = DefaultMathFontFamilyName;
            var fontSize = DefaultMathFontSizeInPoints;
            var isItalic = false;
            var isBold = true;
            var isUnderline = false;
            var color = Colors.Black;
            // The null check skips the switch, so a null label behaves like Variable.
            if (label != null)
            {
                switch (label)
                {
                    case IdLabels.Variable:
                        break;
                    case IdLabels.Unit:
                        isItalic = true;
                        color = Colors.DarkBlue;
                        break;
                    case IdLabels.Constant:
                        isItalic = true;
                        color = Colors.DarkOliveGreen;
                        break;
                    // Functions differ from variables only by clearing isBold.
                    case IdLabels.Function:
                        isBold = false;
                        break;
                    // System and Keyword share one case: isBold cleared and isItalic set.
                    case IdLabels.System:
                    case IdLabels.Keyword:
                        isBold = false;
                        isItalic = true;
                        break;
                    default:
                        break;
                }
            }

            // Family and size never change per label; only the style flags and color vary.
            return Valbeza.Services.AppServiceRegistry.GetService<IFontManager>().GetFont(fontFamilyName, fontSize, isBold, isItalic, isUnderline, color);
        }
    }	
}
