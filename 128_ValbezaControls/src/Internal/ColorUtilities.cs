using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Colours that tell nested elements apart (the lines of wrapped operators, when their layout
    /// is debugged).
    /// </summary>
    internal static class ColorUtilities
    {
        /// <summary>
        /// Twelve colours of hues spread around the colour wheel, neighbours far apart.
        /// </summary>
        public static IList<Color> BuildDistributedDistinctColorsTable()
        {
            const int count = 12;
            var colors = new List<Color>(count);
            for (int i = 0; i < count; i++)
            {
                // Steps of 5/12 of the wheel visit every hue once, each far from the one before.
                double hue = (i * 5 % count) * 360.0 / count;
                colors.Add(FromHue(hue));
            }
            return colors;
        }

        private static Color FromHue(double hue)
        {
            double x = 1 - Math.Abs(hue / 60 % 2 - 1);
            double r = 0, g = 0, b = 0;
            switch ((int)(hue / 60))
            {
                case 0: r = 1; g = x; break;
                case 1: r = x; g = 1; break;
                case 2: g = 1; b = x; break;
                case 3: g = x; b = 1; break;
                case 4: r = x; b = 1; break;
                default: r = 1; b = x; break;
            }
            return Color.FromRgb((byte)(r * 200), (byte)(g * 200), (byte)(b * 200));
        }
    }
}
