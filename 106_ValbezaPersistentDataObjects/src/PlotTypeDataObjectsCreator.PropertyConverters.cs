using System.Globalization;
using Valbeza.Controls.Core;

namespace Valbeza.PersistentDataObjects
{
    public static partial class PlotTypeDataObjectsCreator
    {
        /// <summary>
        /// MC15 color is a Tuple of 3 RGB channels, plus a 4 one channel for alpha (range 0 - 1). Data is stored with Hex numbers.
        /// MC15 `UseMap` properties set its colors to Black. To maintain visual fedeltity Black is used on conversion.
        /// Network Functions and Extensions does not support alpha for colors. To display semi transparent properties we keep the same color as MC15
        /// even if Prime alpha is set to 1.
        /// </summary>
        /// <param name="color">Color from MC15</param>
        /// <param name="useBlackColorAsDefault">Conversion from Black color, true if object contains UseMap property.</param>
        private static string ConvertColor(Mathcad14RgbaColor color, bool useBlackColorAsDefault)
        {
            var convertedColor = System.Windows.Media.Brushes.Black.Color.ToString(CultureInfo.InvariantCulture);
            if (!useBlackColorAsDefault)
            {
                convertedColor = ConverterUtils.Mc14ColorToString(color);
            }
            return convertedColor;
        }

        /// <summary>
        /// Thickness from MC15 is a percentage of the Output Region, thickness Prime property is a percentage too, graph thickness of the lines in Prime will be the same in MC15, proportionally.
        /// Prime sizes are gathered in five classifications, from exceedingly thin to exceedingly thick.
        /// - MC15 default trace thickness is 1.6.
        /// Mapping from MC15:
        /// <=0.5, <=1.5, <=2.5, <=4.5, else
        /// </summary>
        /// <param name="weight">MC15 weight value</param>
        private static double ConvertLineSymbolWeight(double weight)
        {
            PlotCommonConstants.PlotLineTicknessType ticknessType;
            if (weight <= 0.5)
            {
                ticknessType = PlotCommonConstants.PlotLineTicknessType.ExceedinglyThin;
            }
            else if (weight <= 1.5)
            {
                ticknessType = PlotCommonConstants.PlotLineTicknessType.ExtraThin;
            }
            else if (weight <= 2.5)
            {
                ticknessType = PlotCommonConstants.PlotLineTicknessType.Medium;
            }
            else if (weight <= 4.5)
            {
                ticknessType = PlotCommonConstants.PlotLineTicknessType.ExtraThick;
            }
            else
            {
                ticknessType = PlotCommonConstants.PlotLineTicknessType.ExceedinglyThick;
            }

            return PlotCommonConstants.GetPlotLineThickness(ticknessType);
        }

        private static colorSchemeType ConvertColorScheme(Mathcad14ColorSchemeType scheme)
        {
            if (!EnumHelper.TryParse<colorSchemeType>(scheme.ToString(), out var plotColorScheme,
                new EnumHelper.EnumHelperSettings() { IgnoreCase = true }))
            {
                plotColorScheme = colorSchemeType.SolidFill;
            }

            return plotColorScheme;
        }

        /// <summary>
        /// Maps by enum name, ignoring case. Names with no match become None.
        /// </summary>
        private static traceLineStyle ConvertLineStyle(Mathcad14Plot3DLineStyle lineStyleMC15)
        {
            if(!EnumHelper.TryParse<traceLineStyle>(lineStyleMC15.ToString(), out var primeLineStyle,
                new EnumHelper.EnumHelperSettings() { IgnoreCase = true, AssertOnParseFailure = true }))
            {
                primeLineStyle = traceLineStyle.None;
            }

            return primeLineStyle;
        }
    }
}
