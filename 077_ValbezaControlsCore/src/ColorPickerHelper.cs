using System;
using System.Collections;
using System.Windows.Media;

using Valbeza.Core;

namespace Valbeza.Controls.Core
{
    // a collection of helper values for color pickers and uses of colorpickers (drawing tools)
    public static class ColorPickerHelper
    {
        /// <summary>
        /// Returns the palette brush closest to the given brush, or null when the brush is null or
        /// the palette is empty. Every palette item is cast to SolidColorBrush, so any other item
        /// type throws. A null palette with a non-null brush also throws. On a tie the first match
        /// is kept, because the comparison is strict.
        /// </summary>
        public static SolidColorBrush FindClosestMatchingColorInPalette(SolidColorBrush brush, IEnumerable colorPaletteCollection)
        {
            SolidColorBrush closestPaletteColor = null;

            if (brush != null)
            {
                // Search the palette for the colors and see which is closest to the color
                // the markup author gave us.  We use closest to the color set as the default
                // when we know a mapping is not present in the map.
                var smallestDifference = 100.0d;

                foreach (SolidColorBrush paletteColor in colorPaletteCollection)
                {
                    var difference = ColorDifference(paletteColor.Color, brush.Color);
                    if (smallestDifference > difference)
                    {
                        smallestDifference = difference;
                        closestPaletteColor = paletteColor;
                    }
                }
            }
            return closestPaletteColor;
        }

        /// <summary>
        /// Euclidean distance between the linear scRGB channels, including alpha, halved. For
        /// example, opaque black against opaque white gives sqrt(3)/2 ≈ 0.866.
        /// </summary>
        private static double ColorDifference(Color colorOne, Color colorTwo)
        {
            double colorOne_R = colorOne.ScR;
            double colorOne_G = colorOne.ScG;
            double colorOne_B = colorOne.ScB;
            double colorOne_A = colorOne.ScA;

            double colorTwo_R = colorTwo.ScR;
            double colorTwo_G = colorTwo.ScG;
            double colorTwo_B = colorTwo.ScB;
            double colorTwo_A = colorTwo.ScA;

            double aSquaredPlusbSquared = ((colorOne_R - colorTwo_R) * (colorOne_R - colorTwo_R)) +
                                          ((colorOne_G - colorTwo_G) * (colorOne_G - colorTwo_G)) +
                                          ((colorOne_B - colorTwo_B) * (colorOne_B - colorTwo_B)) +
                                          ((colorOne_A - colorTwo_A) * (colorOne_A - colorTwo_A));

            // For channels in the range 0 to 1 the largest possible distance is sqrt(4) = 2, so
            // halving it gives a result from 0 to 1.
            return Math.Sqrt(aSquaredPlusbSquared) / 2;
        }
    }
}
