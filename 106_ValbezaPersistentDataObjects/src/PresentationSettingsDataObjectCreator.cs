/*
 * Converts the presentation section of an MC14 worksheet XML into an MC15 presentation object,
 * plus lists of header and footer regions. CreatePresentationSettingsFromMC14Xml finds the
 * results, pageModel, mathRendering, colorModel and operators elements and deserializes each one.
 * It then passes them to CopyConvert, which builds the math formatting, the text styles and the
 * page model in turn. The shared DataObjectHelper carries state both ways: conversion writes the
 * highlight color, math font data, the math-default flag and a new WorksheetPageLayout into it,
 * and reads the MC14 text styles from it. The page layout written during CopyConvert supplies the
 * body width and grid cell size used afterward to place header and footer panes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.PersistentData;
using Valbeza.Wpf;

using static Valbeza.DebugTools;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// A class with logic to convert Mathcad 14 XML presentation element of a worksheet into the presentation element
    /// used in MC15 data model.
    /// </summary>
    public class PresentationSettingsDataObjectCreator
    {
        #region Constants
        
        /// <summary>
        ///     The style key prefix for legacy text styles.
        /// </summary>
        private const string StyleKeyPrefixLegacy = "Legacy";

        /// <summary>
        ///     The namespace of the MC14 worksheet XML.
        /// </summary>
        private const string Worksheet30NamespaceUri = Valbeza.Xml.XmlWorksheetData.Mathcad14WorksheetNamespaceUri;
        //
        // Excerpted from wingdi.h:
        //
        public const int DMPAPER_LETTER = 1;
        /// <summary>
        /// Each of these codes is a case in ConvertPaperCode; any other parsed paper code falls
        /// through to the Letter default.
        /// </summary>
        public const int DMPAPER_LEGAL = 5;
        public const int DMPAPER_TABLOID = 3;
        public const int DMPAPER_LEDGER = 4;
        public const int DMPAPER_A3 = 8;
        public const int DMPAPER_A4 = 9;
        public const int DMPAPER_A5 = 11;

        #endregion

        #region Tabulation of the code:
        // A. Static entry points to the data conversion logic
        // B. Actual logic
        #endregion


        #region A. Static entry points
        /// <summary>
        /// Creates the MC15 presentation element from the MC14 presentation elements.
        /// </summary>
        /// <param name="mc14MathRendering">The input MC14 worksheet's mathRendering that gets converted.</param>
        /// <param name="mc14ColorModel">The input MC14 worksheet's colorModel element that gets converted.</param>
        /// <param name="mc14ResultsFormat">The input MC14 worksheet's resultsFormat that gets converted.</param>
        /// <param name="mc14PageModel">The input MC14 worksheet's pageModel element that gets converted.</param>
        /// <param name="dataObjectHelper">The input helper containing data of the already converted objects.</param>
        static private presentation CopyConvert(MC14presentationMathRendering mc14MathRendering
            , MC14presentationColorModel mc14ColorModel
            , MC14resultFormatType mc14ResultsFormat
            , MC14presentationPageModel mc14PageModel
            , DataObjectHelper dataObjectHelper)
        {
            // Object initializer members run in order, so by the time this returns, mathRendering
            // has written its font and color data into the helper and pageModel has replaced the
            // helper's WorksheetPageLayout; text styles come from whatever the helper's
            // MC14TextStyles holds at this point.
            return new presentation
            {
                mathRendering = ConvertMathRendering(mc14MathRendering, mc14ColorModel, mc14ResultsFormat, dataObjectHelper),
                textRendering = ConvertTextRendering(dataObjectHelper.MC14TextStyles),
                pageModel = ConvertPageModel(mc14PageModel, dataObjectHelper)
            };
        }
        #endregion

        #region B. Actual logic
        /// <summary>
        /// Creates the MC15 presentation math rendering object from the MC14 presentation math rendering object.
        /// </summary>
        /// <param name="mc14MathRendering">The input MC14 math rendering element.</param>
        /// <param name="mc14ColorModel">The input MC14 color model.</param>
        /// <param name="mc14ResultsFormat">The input MC14 results format.</param>
        /// <param name="dataObjectHelper">The input helper containing data of the already converted objects.</param>
        static private presentationMathRendering ConvertMathRendering(MC14presentationMathRendering mc14MathRendering
            , MC14presentationColorModel mc14ColorModel
            , MC14resultFormatType mc14ResultsFormat
            , DataObjectHelper dataObjectHelper)
        {
            // Math formatting comes from the math styles plus the color model, while results
            // formatting is handed entirely to ResultFormatTypeCreator using only the results
            // element.
            return new presentationMathRendering
            {
                formatting = ConvertFormatting(mc14MathRendering, mc14ColorModel, dataObjectHelper),

                results = ResultFormatTypeCreator.CreateResultFormat(mc14ResultsFormat)
            };
        }
        /// <summary>
        /// Converts the mc14 math rendering math styles to mc15 color, font size, text font family
        /// </summary>
        /// <param name="mc14MathRendering">The input MC14 math rendering element.</param>
        /// <param name="mc14ColorModel">The input MC14 color model.</param>
        /// <param name="dataObjectHelper">The input helper containing data of the already converted objects.</param>
        static private mathFormattingType ConvertFormatting(MC14presentationMathRendering mc14MathRendering
            , MC14presentationColorModel mc14ColorModel
            , DataObjectHelper dataObjectHelper)
        {
            // Storing this on the helper is a side effect other converters can read; it happens
            // before any parsing, so it is set even when the font size below fails to parse.
            dataObjectHelper.MC14DefaultHighlightColor = mc14ColorModel.defaulthighlightcolor;

            // Indexes 0 and 9 are read directly, so mathStyles must hold at least ten entries or
            // this throws; entry 0 supplies the family and size, and entry 9 is only tested for
            // the default look.
            MC14presentationMathRenderingMathStyle mc14MathTextFontStyle = mc14MathRendering.mathStyles[0];
            MC14presentationMathRenderingMathStyle mc14MathMvStyle = mc14MathRendering.mathStyles[9];

            // The default flag is decided from entry 9, not from entry 0, whose family and size
            // are the ones copied below.
            dataObjectHelper.IsMathDefault = IsMathTextFontDefault(mc14MathMvStyle, mc14MathRendering);

            // A null family becomes the fixed default family in ConvertFontFamily; the helper and
            // the new formatting both receive the converted name, not the raw one.
            string mathFontFamilyName = ConvertFontFamily(mc14MathTextFontStyle.fontfamily);
            dataObjectHelper.MC14VariableStyleFontFamily = mathFontFamilyName;

            mathFormattingType newMathFormatting = new mathFormattingType
            {
                ForegroundColor = mc14MathRendering.equationcolor,
                FontFamily = mathFontFamilyName
            };

            // The parse uses the current culture, so for example "14" gives 14.0, while text the
            // culture cannot read leaves both the helper's size and FontSize unset.
            if (double.TryParse( 
                mc14MathTextFontStyle.fontsize
                , out double mc14MvFontSize))
            {
                dataObjectHelper.MC14VariableStyleFontSize = mc14MvFontSize;
                newMathFormatting.FontSize = mc14MvFontSize;
                // FontSizeSpecified follows the XmlSerializer Specified pattern and is set only on
                // a successful parse, so the size is written out only when it was read.
                newMathFormatting.FontSizeSpecified = true;
            }
            else
            {
                // A failed parse only raises a debug assertion; the formatting is still returned,
                // just without a size.
                DevAssert(false, "MC14 Variables font size could not be parsed to double.");
            }

            return newMathFormatting;
        }

        /// <summary>
        /// Based on the equation style (which holds the global math font) determine if the
        /// global math font in the worksheet is the Mathcad default.
        /// </summary>
        /// <param name="mathTextFontStyle">MC14 Math font style</param>
        /// <param name="mc14MathRendering">MC 14 math rendering style</param>
        static private bool IsMathTextFontDefault(
           MC14presentationMathRenderingMathStyle mathTextFontStyle,
           MC14presentationMathRendering mc14MathRendering)
        {
            // A missing style counts as the default, so null input never reaches the property
            // reads below.
            if (mathTextFontStyle == null)
            {
                return true;
            }

            // The family match ignores case; the size must parse to exactly 14.0, so an unparsable
            // or different size makes the result false.
            bool isTimesNewRoman = string.Equals(mathTextFontStyle.fontfamily, "Times New Roman", System.StringComparison.OrdinalIgnoreCase);
            bool isFontSize14 = false;

            if (double.TryParse(mathTextFontStyle.fontsize, out double mathTextFontSize))
            {
                isFontSize14 = mathTextFontSize.Equals(14.0);
            }

            bool isFontWeightNormal = mathTextFontStyle.fontweight == regionTypeTextPInlineAttrFontweight.normal;
            bool isFontStyleNormal = mathTextFontStyle.fontstyle == regionTypeTextPInlineAttrFontstyle.normal;

            // Valid values for color are ("inherit", Hex)
            bool isColorDefault = string.Equals(mathTextFontStyle.color, "inherit", System.StringComparison.OrdinalIgnoreCase)
                && string.Equals(mc14MathRendering.equationcolor, "#000", System.StringComparison.OrdinalIgnoreCase)
                || string.Equals(mathTextFontStyle.color, "#000", System.StringComparison.OrdinalIgnoreCase);

            // Because && binds tighter than ||, the color counts as default when the style color
            // is "#000", or when it is "inherit" and the equation color is "#000"; for example,
            // "inherit" with an equation color of "#00F" fails. All five tests must hold for a
            // true result.
            return isTimesNewRoman && isFontSize14 && isFontWeightNormal && isFontStyleNormal && isColorDefault;
        }

        /// <summary>
        /// Converts the mc14 math rendering text styles to array of mc15 text styles.
        /// </summary>
        /// <param name="mc14TextStyles">The input MC14 text styles dictionary.</param>
        /// <returns>The converted MC15 text rendering object.</returns>
        private static presentationTextRendering ConvertTextRendering(Dictionary<string, Mathcad14TextStyle> mc14TextStyles)
        {
            // The array returned already has the ordinary styles first and the legacy-prefixed
            // styles last.
            return new presentationTextRendering(ConvertMC15TextStyle(mc14TextStyles));
        }

        /// <summary>
        /// Converts the mc15 text style key,value to object of mc15 text style
        /// </summary>
        /// <param name="mc14TextStyles">The input MC14 text styles dictionary.</param>
        /// <returns>The converted MC15 text style object.</returns>
        private static presentationTextRenderingTextStyle[] ConvertMC15TextStyle(Dictionary<string, Mathcad14TextStyle> mc14TextStyles)
        {
            // Both lists sort by style name with the default string comparer, and SortedList.Add
            // throws on a repeated key, so two MC14 styles that convert to the same name stop the
            // conversion with an exception.
            SortedList<string, presentationTextRenderingTextStyle> textStyles = new SortedList<string, presentationTextRenderingTextStyle>();
            SortedList<string, presentationTextRenderingTextStyle> textStylesLegacy = new SortedList<string, presentationTextRenderingTextStyle>();

            // A snapshot of the built-in style names; a converted style whose name or base key
            // appears here is renamed so it does not share a key with the built-in style.
            string[] legacyStyleNames = new string[TextStylesDictionary.Instance.Keys.Count];
            TextStylesDictionary.Instance.Keys.CopyTo(legacyStyleNames, 0);

            foreach (var mc14TextStyle in mc14TextStyles)
            {
                var styleToAdd = ConvertAllTextStyle(mc14TextStyle.Value);
                // The base key is prefixed independently of the style's own name, so a style based
                // on a built-in name X gets basedOnKey "Legacy X" and points at the renamed copy.
                if (styleToAdd.basedOnKey != null && legacyStyleNames.Contains(styleToAdd.basedOnKey))
                {
                    styleToAdd.basedOnKey = StyleKeyPrefixLegacy + " " + styleToAdd.basedOnKey;
                }
                if (legacyStyleNames.Contains(styleToAdd.name))
                {
                    // styleKey equals name here, because ConvertAllTextStyle copies the name into
                    // styleKey, so both take the prefixed form and the style is keyed by it in the
                    // legacy list.
                    styleToAdd.styleKey = StyleKeyPrefixLegacy + " " + styleToAdd.styleKey;
                    styleToAdd.name = styleToAdd.styleKey;
                    textStylesLegacy.Add(styleToAdd.name, styleToAdd);
                }
                else
                {
                    textStyles.Add(styleToAdd.name, styleToAdd);
                }
            }

            // All MC15 files will have the grey (gray) area layout in 3.3 preview,
            // so taking the converted Normal style and changing it to the area layout
            // this is also required since this style is not a built in style for MC15
            // The fallback is to avoid errors when converting a worksheet with no styles at all.
            textStyles.Add("areaLayoutStyle", ConvertNormalTextStyle(mc14TextStyles) ?? new presentationTextRenderingTextStyle
            {
                name = "areaLayoutStyle",
                styleKey = "areaLayoutStyle"
            });
            // Legacy styles are appended after the regular ones; areaLayoutStyle sits in the
            // regular list at its sorted position.
            return StylesSortToArray(textStyles, textStylesLegacy);
        }

        /// <summary>
        /// Builds the areaLayoutStyle entry from the "Normal" MC14 style, or from the first
        /// dictionary entry when there is no "Normal" key; on an empty dictionary it asserts and
        /// returns null, and the caller then substitutes a bare style.
        /// </summary>
        private static presentationTextRenderingTextStyle ConvertNormalTextStyle(Dictionary<string, Mathcad14TextStyle> mc14TextStyles)
        {
            // The fallback takes the first key in the dictionary's enumeration order, so which
            // style is chosen depends on how the dictionary was filled.
            if (mc14TextStyles.TryGetValue("Normal", out var normalStyle)
                || (mc14TextStyles.Count > 0
                    && mc14TextStyles.TryGetValue(mc14TextStyles.Keys.ElementAtOrDefault(0), out normalStyle)))
            {
                // Unlike ConvertAllTextStyle, this always sets family, weight, style and
                // underline: null inputs become the default family, normal weight, normal style
                // and a null underline. Alignment, margin, marker and base style are not copied.
                var areaLayoutStyle = new presentationTextRenderingTextStyle()
                {
                    name = "areaLayoutStyle",
                    styleKey = "areaLayoutStyle",
                    fontfamily = ConvertFontFamily(normalStyle.FontFamily?.ToString()),
                    fontweight = ConvertFontWeight(normalStyle.FontWeight),
                    fontstyle = ConvertFontStyle(normalStyle.FontStyle),
                    underline = ConvertUnderline(normalStyle.TextDecorations),
                };
                if (normalStyle.FontSize.HasValue)
                {
                    // The size is copied as stored, without the PointsToDips step that
                    // ConvertAllTextStyle applies; for example, a stored 10 stays 10.
                    areaLayoutStyle.fontsize = (float)(normalStyle.FontSize.Value);
                }
                if (normalStyle.Color.HasValue)
                {
                    // The foreground uses Color.ToString form, as ConvertAllTextStyle does; for
                    // example, opaque red gives "#FFFF0000".
                    areaLayoutStyle.foreground = normalStyle.Color.Value.ToString();
                }
                return areaLayoutStyle;
            }
            else
            {
                DevAssert(false, "Could not find Normal text style, this might possibly be a corrupted worksheet.");
                return null;
            }
        }

        /// <summary>
        /// Maps one MC14 style to an MC15 text style, copying only the properties that carry a
        /// value so absent ones keep the target's defaults. The name goes through
        /// MC14TextStyleNameConverter, and styleKey is set from that converted name at the end.
        /// </summary>
        private static presentationTextRenderingTextStyle ConvertAllTextStyle(Mathcad14TextStyle mc14TextStyle)
        {
            var textRenderingStyle = new presentationTextRenderingTextStyle()
            {
                name = Mathcad14TextStyle.MC14TextStyleNameConverter(mc14TextStyle.Name)
            };

            if (mc14TextStyle.FontFamily != null)
            {
                textRenderingStyle.fontfamily = ConvertFontFamily(mc14TextStyle.FontFamily.ToString());
            }
            if (mc14TextStyle.FontWeight.HasValue)
            {
                textRenderingStyle.fontweight = ConvertFontWeight(mc14TextStyle.FontWeight);
            }
            if (mc14TextStyle.TextAlign.HasValue)
            {
                textRenderingStyle.textAlignment = mc14TextStyle.TextAlign.ToString();
            }
            if (mc14TextStyle.FontStyle.HasValue)
            {
                textRenderingStyle.fontstyle = ConvertFontStyle(mc14TextStyle.FontStyle);
            }
            if (mc14TextStyle.TextDecorations != null)
            {
                textRenderingStyle.underline = ConvertUnderline(mc14TextStyle.TextDecorations);
            }
            if (mc14TextStyle.Margin.HasValue)
            {
                textRenderingStyle.margin = mc14TextStyle.Margin.ToString();
                // The indent is taken from the left margin only when it is empty or "0".
                // Math.Round rounds half to even, so a left margin of 12.6 gives "13" and 12.5
                // gives "12", formatted with the current culture.
                if (textRenderingStyle.textIndent.IsNullOrEmpty() || textRenderingStyle.textIndent == "0")
                {
                    textRenderingStyle.textIndent = Math.Round(mc14TextStyle.Margin.Value.Left).ToString(CultureInfo.CurrentCulture);
                }
            }
            if (mc14TextStyle.MarkerStyle.HasValue)
            {
                textRenderingStyle.markerStyle = mc14TextStyle.MarkerStyle.ToString();
            }
            if (mc14TextStyle.FontSize.HasValue)
            {
                // Points are converted by WpfUtils.PointsToDips before the value is narrowed to
                // float.
                textRenderingStyle.fontsize = (float)WpfUtils.PointsToDips(mc14TextStyle.FontSize.Value);
            }
            if (mc14TextStyle.Color.HasValue)
            {
                textRenderingStyle.foreground = mc14TextStyle.Color.Value.ToString();
            }
            // An empty base name leaves basedOnKey null, which ConvertMC15TextStyle treats as
            // having no base.
            if (mc14TextStyle.BaseStyleName.IsNotEmpty())
            {
                textRenderingStyle.basedOnKey = mc14TextStyle.BaseStyleName;
            }
            // styleKey is set last, from the converted name, and ConvertMC15TextStyle relies on
            // the two being equal when it adds the legacy prefix.
            textRenderingStyle.styleKey = textRenderingStyle.name;
            return textRenderingStyle;
        }

        /// <summary>
        /// Returns null when there are no decorations, so the underline stays unset. Otherwise it
        /// returns the XML boolean text "true" for the Underline collection and "false" for any
        /// other collection.
        /// </summary>
        private static string ConvertUnderline(TextDecorationCollection mc14TextDecorations)
        {
            if (mc14TextDecorations == null)
            {
                return null;
            }
            if (mc14TextDecorations != System.Windows.TextDecorations.Underline)
            {
                return System.Xml.XmlConvert.ToString(false);
            }
            return System.Xml.XmlConvert.ToString(true);
        }

        /// <summary>
        /// Converts Mathcad14 FontStyle type to presentationMathRenderingMathStyleFontstyle type for Mathcad 3+
        /// </summary>
        /// <param name="mc14Fontstyle">Mathcad14 FontStyle type,(Italic, Normal, Oblique) </param>
        /// <returns>Conversion of input to MathRenderingMathStyleFontstyle type matching the Ranges/Schema (Normal, Italic)</returns>
        private static presentationMathRenderingMathStyleFontstyle ConvertFontStyle(FontStyle? mc14Fontstyle)
        {
            // A missing style maps to normal. Oblique, or any other style, trips the assertion at
            // the end and also falls back to normal, because the target range has only normal and
            // italic.
            if (!mc14Fontstyle.HasValue)
            {
                return presentationMathRenderingMathStyleFontstyle.normal;
            }

            // Populate appropriate Mathcad 3+ font style.
            if (mc14Fontstyle == FontStyles.Normal)
            {
                return presentationMathRenderingMathStyleFontstyle.normal;
            }

            if (mc14Fontstyle == FontStyles.Italic)
            {
                return presentationMathRenderingMathStyleFontstyle.italic;
            }

            DevAssert(false, $"{mc14Fontstyle} is an unhandled Font Style type");

            return presentationMathRenderingMathStyleFontstyle.normal;
        }

        /// <summary>
        /// Converts Mathcad14 FontWeight type to presentationMathRenderingMathStyleFontweight type for Mathcad 3+
        /// </summary>
        /// <param name="mc14Fontweight">Mathcad14 FontWeight type,(Black, Bold, ExtraBlack, ..., Regular, etc) </param>
        /// <returns>Conversion of input to MathRenderingMathStyleFontweight type matching the Ranges/Schema (Normal, Bold)</returns>
        private static presentationMathRenderingMathStyleFontweight ConvertFontWeight(FontWeight? mc14Fontweight)
        {
            // Only Normal and Bold are recognized; null returns normal silently, while weights
            // such as SemiBold or Black assert and still come back as normal.
            if (!mc14Fontweight.HasValue)
            {
                return presentationMathRenderingMathStyleFontweight.normal;
            }

            // Populate appropriate Mathcad 3+ font weight.
            if (mc14Fontweight == FontWeights.Normal)
            {
                return presentationMathRenderingMathStyleFontweight.normal;
            }

            if (mc14Fontweight == FontWeights.Bold)
            {
                return presentationMathRenderingMathStyleFontweight.bold;
            }

            DevAssert(false, $"{mc14Fontweight} is an unhandled Font Weight type");

            return presentationMathRenderingMathStyleFontweight.normal;
        }

        /// <summary>
        /// Three cases: one legacy family name is swapped for its newer counterpart; null becomes
        /// the fixed default family used for math and for styles without a family; every other
        /// name, including an empty string, passes through unchanged.
        /// </summary>
        private static string ConvertFontFamily(string mc14FontfamilyName)
        {
            switch (mc14FontfamilyName)
            {
            case "Courier":
                return "Courier New";
            case null:
                return "Mathcad UniMath Prime";
            default:
                return mc14FontfamilyName;
            }
        }

        /// <summary>
        /// Converts the MathCad14 pageModel element into the pageModel element
        /// used in MC15 data model.
        /// </summary>
        /// <param name="mc14PageModel">The input MC14 pageModel element.</param>
        /// <param name="dataObjectHelper">The input helper containing data of the already converted objects.</param>
        /// <returns>The converted MC15 pageModel object.</returns>
        private static presentationPageModel ConvertPageModel(MC14presentationPageModel mc14PageModel
            , DataObjectHelper dataObjectHelper)
        {
            // A null page model yields an empty MC15 page model and leaves the helper's
            // WorksheetPageLayout as it was.
            if (mc14PageModel == null)
            {
                return new presentationPageModel();
            }

            // These out values link the steps: orientation and paper size are produced first and
            // fed to ConvertMarginType, and its results drive the layout set up below.
            PageOrientation pageOrientation;
            PageSize pageSize;
            PageMarginType marginType;
            Thickness? customMarginsInDips;

            // Member initializers run top to bottom, which is why orientation and papercode come
            // before margintype (it reads pageSize and pageOrientation) and margintype comes
            // before PageMargin (it assigns customMarginsInDips).
            presentationPageModel mc15presentationPageModel = new presentationPageModel
            {
                // page model
                orientation = PresentationSettingsDataObjectCreator.ConvertOrientation(mc14PageModel.orientation, out pageOrientation),
                papercode = PresentationSettingsDataObjectCreator.ConvertPaperCode(mc14PageModel.papercode, out pageSize),

                // Set defaults
                gridsize = presentationPageModelGridsize.Item1,
                showgrid = false,
                margintype = PresentationSettingsDataObjectCreator.ConvertMarginType(mc14PageModel.margins,
                                                                                 pageSize,
                                                                                 pageOrientation, out marginType, out customMarginsInDips),
                PageMargin = customMarginsInDips,

                // Header Footer frames
                showpageframe = mc14PageModel.showpageframe,
                showheaderframe = mc14PageModel.showheaderframe,
                showfooterframe = mc14PageModel.showfooterframe,
                issolveblocklabelvisible = true,

                startingpagenumber = mc14PageModel.headerfooterstartpage
            };

            // Set to true if either first-page part exists; for example, a first-page footer alone
            // is enough.
            mc15presentationPageModel.isfirstpageheaderfooterdifferent = mc14PageModel.pageOneHeader != null || mc14PageModel.pageOneFooter != null;

            // A fresh layout replaces any earlier one on the helper;
            // CreatePresentationSettingsFromMC14Xml later reads its header body width and grid
            // cell size.
            dataObjectHelper.WorksheetPageLayout = new WorksheetPageLayout();
            dataObjectHelper.WorksheetPageLayout.SetPageSize(pageSize, false);
            dataObjectHelper.WorksheetPageLayout.SetPageOrientation(pageOrientation, false);
            dataObjectHelper.WorksheetPageLayout.SetMarginType(marginType);

            // Custom margins need a thickness; if ConvertMarginType produced none, the assertion
            // fails and the layout falls back to Legacy margins instead of receiving a null value.
            if (marginType == PageMarginType.Custom)
            {
                if (!AssertNotNull(customMarginsInDips).Passed)
                {
                    dataObjectHelper.WorksheetPageLayout.SetMarginType(PageMarginType.Legacy);
                }
                else
                {
                    dataObjectHelper.WorksheetPageLayout.SetCustomMargin(customMarginsInDips.Value);
                }
            }

            return mc15presentationPageModel;
        }

        /// <summary>
        /// int.Parse throws on null or non-numeric text, so a malformed papercode aborts the
        /// conversion, while a numeric code outside the listed cases becomes Letter. For example,
        /// "9" matches DMPAPER_A4 and gives PageSize.A4 with papercode Item1.
        /// </summary>
        private static presentationPageModelPapercode ConvertPaperCode(string papercode, out PageSize pageSize)
        {
            switch (int.Parse(papercode))
            {
            case DMPAPER_A4:
                pageSize = PageSize.A4;
                return presentationPageModelPapercode.Item1;
            case DMPAPER_A5:
                pageSize = PageSize.A5;
                return presentationPageModelPapercode.Item2;
            case DMPAPER_A3:
                pageSize = PageSize.A3;
                return presentationPageModelPapercode.Item0;
            case DMPAPER_LEGAL:
                pageSize = PageSize.Legal;
                return presentationPageModelPapercode.Item4;
            case DMPAPER_LETTER:
                pageSize = PageSize.Letter;
                return presentationPageModelPapercode.Item3;
            case DMPAPER_LEDGER:
            // Ledger and tabloid share one target size and one paper code.
            case DMPAPER_TABLOID:
                pageSize = PageSize.Ledger;
                return presentationPageModelPapercode.tabloid;
            default:
                pageSize = PageSize.Letter;
                return presentationPageModelPapercode.Item3;
            }
        }

        /// <summary>
        /// Only portrait maps to Portrait (Item1); every other MC14 value becomes Landscape
        /// (Item0).
        /// </summary>
        private static presentationPageModelOrientation ConvertOrientation(MC14presentationPageModelOrientation orientation,
            out PageOrientation pageOrientation)
        {
            if (orientation == MC14presentationPageModelOrientation.portrait)
            {
                pageOrientation = PageOrientation.Portrait;
                return presentationPageModelOrientation.Item1;
            }
            else
            {
                pageOrientation = PageOrientation.Landscape;
                return presentationPageModelOrientation.Item0;
            }
        }

        private static presentationPageModelMargintype ConvertMarginType(MC14presentationPageModelMargins margins, PageSize pageSize,
                                                                               PageOrientation orientation, out PageMarginType marginType, out Thickness? customMargins)
        {
            customMargins = null;
            // Get type of margin from points. This data is used when setting up virtual sheet after
            // applying the presentation settings.

            presentationPageModelMargintype type;
            // MC14 margins are in points, so each is divided by 72 to get inches before
            // InchesToDips; for example, a 72-point left margin is passed as 1.0 inch. Thickness
            // takes left, top, right and bottom in that order.
            Thickness customMargin = new Thickness(WpfUtils.InchesToDips(margins.left / 72.0),
                                                   WpfUtils.InchesToDips(margins.top / 72.0),
                                                   WpfUtils.InchesToDips(margins.right / 72.0),
                                                   WpfUtils.InchesToDips(margins.bottom / 72.0));
            // The layout decides which preset this thickness matches for the given size and
            // orientation; its out thickness becomes customMargins in the custom case.
            marginType = WorksheetPageLayout.GetMarginTypeOfMarginByPageSize(pageSize, orientation, customMargin, out Thickness unused);
            switch (marginType)
            {
            case PageMarginType.Narrow:
                type = presentationPageModelMargintype.narrow;
                break;
            case PageMarginType.Wide:
                type = presentationPageModelMargintype.wide;
                break;
            case PageMarginType.Standard:
                type = presentationPageModelMargintype.normal;
                break;
            case PageMarginType.Legacy:
                // Legacy maps to the MC15 none type and, like the presets, leaves customMargins
                // null.
                type = presentationPageModelMargintype.none;
                break;
            case PageMarginType.Custom:
            default:
                // Any unrecognized layout type is also treated as custom, and only this branch
                // hands back a margin thickness.
                type = presentationPageModelMargintype.custom;
                customMargins = unused;
                break;
            }

            return type;
        }

        /// <summary>
        /// Returns null for a null element, which is what the caller passes when a tag is absent;
        /// otherwise the serializer reads the element through an XmlNodeReader and the caller casts
        /// the result.
        /// </summary>
        internal static object DeserializeXmlElementToObjectData(System.Xml.Serialization.XmlSerializer xmlSerializer,
            System.Xml.XmlElement element)
        {
            object objectData = null;
            if (element != null)
            {
                using (System.Xml.XmlNodeReader nodeReader = new System.Xml.XmlNodeReader(element))
                {
                    objectData = xmlSerializer.Deserialize(nodeReader);
                }
            }

            return objectData;
        }

        /// <summary>
        /// Regular styles fill the front of the array and legacy ones follow, each block in its
        /// list's sorted order; for example, 3 regular and 2 legacy styles give a length-5 array
        /// with the legacy styles at indexes 3 and 4.
        /// </summary>
        internal static presentationTextRenderingTextStyle[] StylesSortToArray
            (SortedList<string, presentationTextRenderingTextStyle> textStyles
            , SortedList<string, presentationTextRenderingTextStyle> textStylesLegacy)
        {
            //Convert SortedLists to the Array and then form the array from it.
            var textRenderingStyleArray = new presentationTextRenderingTextStyle[textStyles.Count + textStylesLegacy.Count];
            textStyles.Values.CopyTo(textRenderingStyleArray, 0);
            textStylesLegacy.Values.CopyTo(textRenderingStyleArray, textStyles.Count);
            return textRenderingStyleArray;
        }

        /// <summary>
        /// Returns the converted presentation, plus header and footer region lists through out
        /// parameters. The first-page lists stay null unless the MC14 page model has a first-page
        /// header or footer, and all four lists are null when there is no page model.
        /// </summary>
        public static presentation CreatePresentationSettingsFromMC14Xml(System.Xml.XmlElement presentationXml
            , DataObjectHelper dataObjectHelper
            , IDictionary<Mathcad14HeaderFooterType, string> headerFooterImagesMap
            , out List<headerFooterRegionType> headerRegions
            , out List<headerFooterRegionType> footerRegions
            , out List<headerFooterRegionType> firstPageHeaderRegions
            , out List<headerFooterRegionType> firstPageFooterRegions)
        {
            // Deserialize the input XML element into the Presentation objects.
            System.Xml.XmlElement resultsElement = (System.Xml.XmlElement)presentationXml.GetElementsByTagName("results",
                Worksheet30NamespaceUri)[0];
            // Each lookup takes the first matching element in the MC14 namespace anywhere under
            // presentationXml; a missing element indexes to null and so gives a null object.
            MC14resultFormatType resultsFormat = (MC14resultFormatType)DeserializeXmlElementToObjectData(
                MC14resultFormatType.XmlSerializer, resultsElement);

            System.Xml.XmlElement pageModelElement = (System.Xml.XmlElement)presentationXml.GetElementsByTagName("pageModel",
                Worksheet30NamespaceUri)[0];
            MC14presentationPageModel pageModel = (MC14presentationPageModel)DeserializeXmlElementToObjectData(
                MC14presentationPageModel.XmlSerializer, pageModelElement);

            System.Xml.XmlElement mathRenderingElement = (System.Xml.XmlElement)presentationXml.GetElementsByTagName("mathRendering",
                Worksheet30NamespaceUri)[0];
            MC14presentationMathRendering mathRendering = (MC14presentationMathRendering)
                DeserializeXmlElementToObjectData(MC14presentationMathRendering.XmlSerializer, mathRenderingElement);

            System.Xml.XmlElement colorModelElement = (System.Xml.XmlElement)presentationXml.GetElementsByTagName("colorModel",
                Worksheet30NamespaceUri)[0];
            MC14presentationColorModel colorModel = (MC14presentationColorModel)DeserializeXmlElementToObjectData(
                MC14presentationColorModel.XmlSerializer, colorModelElement);

            System.Xml.XmlElement operatorsElement = (System.Xml.XmlElement)presentationXml.GetElementsByTagName("operators",
                Worksheet30NamespaceUri)[0];
            // The operators go onto the helper rather than into the presentation object, before
            // CopyConvert runs.
            dataObjectHelper.Mc14MathOperatorsPresentation = (MC14presentationMathRenderingOperators)DeserializeXmlElementToObjectData(
                    MC14presentationMathRenderingOperators.XmlSerializer, operatorsElement);

            // Create the MC15 presentation element from the MC14 presentation element
            presentation presentationObject = CopyConvert(mathRendering, colorModel, resultsFormat, pageModel, dataObjectHelper);

            // ConvertPageModel set this layout inside CopyConvert, so these reads must come after
            // that call.
            WorksheetPageLayout worksheetPageLayout = dataObjectHelper.WorksheetPageLayout;

            // All panes are positioned within this body width, and the grid cell size becomes
            // every region's top offset.
            double bodyWidthInDips = worksheetPageLayout.HeaderBodyWidth;
            double cellSize = worksheetPageLayout.HeaderFooterGridCellSize.Width;

            headerRegions = null;
            footerRegions = null;
            firstPageHeaderRegions = null;
            firstPageFooterRegions = null;
            // The header and footer are passed on without a null test, while the first-page parts
            // are collected only when they are present.
            if (pageModel != null)
            {
                headerRegions = CollectHFObjects(pageModel.header, true, bodyWidthInDips, cellSize, headerFooterImagesMap);
                footerRegions = CollectHFObjects(pageModel.footer, false, bodyWidthInDips, cellSize, headerFooterImagesMap);

                if (pageModel.pageOneHeader != null)
                {
                    firstPageHeaderRegions = CollectHFObjects(pageModel.pageOneHeader, true, bodyWidthInDips, cellSize, headerFooterImagesMap);
                }

                if (pageModel.pageOneFooter != null)
                {
                    firstPageFooterRegions = CollectHFObjects(pageModel.pageOneFooter, false, bodyWidthInDips, cellSize, headerFooterImagesMap);
                }
            }

            return presentationObject;
        }

        /// <summary>
        /// Describes where one pane sits: its slot, used as the image map key; its index 0 to 2 for
        /// left, center and right; and the width and cell size used to compute its position.
        /// </summary>
        struct LocationInfo
        {
            internal Mathcad14HeaderFooterType type;
            internal int index;
            internal bool useFullWidth;
            internal double pageWidth;
            internal double gridCellSize;
        }

        /// <summary>
        /// Turns one pane's RTF text into a text region, or returns null when the RTF loads to no
        /// visible text.
        /// </summary>
        private static headerFooterRegionType ConvertHFPaneText(string hfPaneText, LocationInfo locationInfo)
        {
            // In MC14 images stored as rtf blob. But it is image, text region type does not support it
            if (hfPaneText.Contains("\\{image\\}"))
            {
                // The escaped image marker is removed before loading so it does not show as
                // literal text; the image itself is added separately by ConvertHFPaneImage.
                hfPaneText = hfPaneText.Replace("\\{image\\}", "");
            }

            var document = new FlowDocument();

            // The range spans the whole empty document, so Load replaces its entire content with
            // the parsed RTF.
            var textRange = new TextRange(document.ContentStart, document.ContentEnd);
            using (MemoryStream ms = new MemoryStream())
            {
                // The bytes come from Encoding.Default, and Position is reset to 0 because Load
                // reads from the stream's current position.
                ms.Write(System.Text.Encoding.Default.GetBytes(hfPaneText), 0, hfPaneText.Length);
                ms.Position = 0;
                textRange.Load(ms, System.Windows.DataFormats.Rtf);
            }

            // An empty result or a lone paragraph break counts as no text, so no region is
            // produced for such a pane.
            if (System.String.IsNullOrEmpty(textRange.Text) ||
                textRange.Text.Equals("\r\n"))
            {
                return null;
            }

            // The height comes from the loaded document, while the width and position come from
            // the pane slot.
            double height = ConverterUtils.GetTextRegionHeight(document);

            // Without full width the body is split into thirds: with pageWidth 600, index 1 gives
            // width 200 at left 200 and index 2 gives left 400. With full width every pane spans
            // 600 from left 0.
            double width = locationInfo.useFullWidth ?
                locationInfo.pageWidth : locationInfo.pageWidth / 3.0;
            double left = locationInfo.useFullWidth ?
                0.0 : (locationInfo.pageWidth * locationInfo.index) / 3.0;

            headerFooterRegionType region = new headerFooterRegionType();
            region.Item = new textType { Document = document };
            region.top = (float)locationInfo.gridCellSize;
            region.left = (float)left;
            region.SetWidth((float)width);
            region.SetHeight((float)height);

            return region;
        }

        /// <summary>
        /// Builds an image region from the file path stored under the pane's slot; the dictionary
        /// indexer throws KeyNotFoundException if that slot has no entry.
        /// </summary>
        private static headerFooterRegionType ConvertHFPaneImage(
            IDictionary<Mathcad14HeaderFooterType, string> headerFooterImagesMap,
            LocationInfo info)
        {
            string path = headerFooterImagesMap[info.type];

            var bitmap = ImageUtils.CreateBitmapImageWithCacheOptions(new Uri(path));
            // The bitmap size is scaled by 96/72; for example, 72 by 36 becomes 96 by 48.
            double width = bitmap.Width * (96f / 72f);
            double height = bitmap.Height * (96f / 72f);

            // Images are spread across the remaining width rather than by thirds: with pageWidth
            // 600, image width 96 and cell size 12, indexes 0, 1 and 2 get left 0, 246 and 492, so
            // a right image ends 12 before the edge.
            double left = info.useFullWidth ? 0.0 :
                (info.pageWidth - width - info.gridCellSize) * info.index / 2.0;

            // The picture object is built from the same path, separately from the bitmap used only
            // for sizing.
            pictureType image = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(path);

            headerFooterRegionType region = new headerFooterRegionType();
            region.Item = image;
            region.top = (float)info.gridCellSize;
            region.left = (float)left;
            region.SetWidth((float)width);
            region.SetHeight((float)height);

            return region;
        }

        private static void ConvertHFPane(headerFooterPaneType hfPane, LocationInfo locationInfo,
            IDictionary<Mathcad14HeaderFooterType,
            string> headerFooterImagesMap,
            IList<headerFooterRegionType> regions)
        {
            // A null pane adds nothing; otherwise a pane can add both a text region and an image
            // region, text first.
            if (hfPane != null)
            {
                // Only the first text entry is converted; any further entries are ignored.
                if (hfPane.Text != null && !String.IsNullOrEmpty(hfPane.Text[0]))
                {
                    headerFooterRegionType textRegion = ConvertHFPaneText(hfPane.Text[0], locationInfo);
                    if (textRegion != null)
                    {
                        regions.Add(textRegion);
                    }
                }

                // The image is found by the pane's slot, not by itemidref, which only has to be
                // non-empty; when there is no map, images are skipped.
                if (hfPane.image != null && !String.IsNullOrEmpty(hfPane.image.itemidref) &&
                    headerFooterImagesMap != null)
                {
                    headerFooterRegionType imageRegion = ConvertHFPaneImage(headerFooterImagesMap, locationInfo);
                    if (imageRegion != null)
                    {
                        regions.Add(imageRegion);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the regions of one header or footer by walking its left, center and right panes
        /// in that order, so the list follows pane order with text before image within each pane.
        /// </summary>
        private static List<headerFooterRegionType> CollectHFObjects(headerFooterType hf,
            bool isHeader,
            double pageWidth,
            double gridCellSize,
            IDictionary<Mathcad14HeaderFooterType, string> headerFooterImagesMap)
        {
            List<headerFooterRegionType> list = new List<headerFooterRegionType>();

            headerFooterPaneType[] panes = {hf.left, hf.center, hf.right };
            // isHeader picks the slot names used as image map keys; index i pairs each pane with
            // its slot.
            Mathcad14HeaderFooterType[] panel_type = isHeader ? 
                new Mathcad14HeaderFooterType[] {
                Mathcad14HeaderFooterType.HeaderLeft,
                Mathcad14HeaderFooterType.HeaderCenter,
                Mathcad14HeaderFooterType.HeaderRight } :
                new Mathcad14HeaderFooterType[] {
                Mathcad14HeaderFooterType.FooterLeft,
                Mathcad14HeaderFooterType.FooterCenter,
                Mathcad14HeaderFooterType.FooterRight };

                // Iterate through HF panes
                for (int i = 0; i < panes.Length; ++i)
            {
                // usefullpagewidth applies to all three panes, so when it is set each of them is
                // placed from left 0 across the full width.
                var info = new LocationInfo
                {
                    type = panel_type[i],
                    index = i,
                    useFullWidth = hf.usefullpagewidth,
                    pageWidth = pageWidth,
                    gridCellSize = gridCellSize
                };

                ConvertHFPane(panes[i], info, headerFooterImagesMap, list);
            }

            return list;
        }
        #endregion
    }
}
