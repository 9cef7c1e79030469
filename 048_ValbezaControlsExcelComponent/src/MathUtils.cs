using System;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// Number helpers of the spreadsheet component's layout.
    /// </summary>
    internal static class MathUtils
    {
        /// <summary>The nearest whole number, used to snap heights to whole grid cells.</summary>
        public static double Round(double value)
        {
            return Math.Round(value);
        }
    }
}
