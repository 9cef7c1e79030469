/*
 * Holds one opaque colour in both RGB and HSL form and brings the two into step when it is
 * constructed. Each constructor stores what it is given and derives the other model: RGB channels
 * (0..255) go through RgbToHsl, a "#FFrrggbb" string is parsed to RGB first, and hue in degrees
 * with saturation and luminance in percent go through HslToRgb. ToString writes the same
 * "#FFrrggbb" form that the string constructor reads. The fields are public and nothing recomputes
 * the other model when one is assigned later, so only a freshly constructed instance is guaranteed
 * consistent.
 */
using System;

namespace Spirit.Controls
{
    public struct ColorInfo
    {
        //Max value permitted for a color byte
        private const double MaxByteValueAsDouble = 255;
        //Degree between two adjacent colours
        private const double MaxDegrees = 360;
        private const double Degrees60 = 60;
        private const double Degrees120 = 120;
        private const double Degrees240 = 240;
        private const double MaxPresent = 100;

        //Number == 0  ( 1 ± 10e15 )
        private const double Tolerance = 1e-15;

        //All color information is exposed: RGB (0..256) and HSL (0..100%)
        public double Red, Green, Blue, Hue, Saturation;
        
        //Alpha is fixed to 255 (to avoid transparency)
        public const byte Alpha = 255;
        
        /// <summary>
        /// Float rather than double, and this is what separates the HSL constructor from the RGB
        /// one: a call whose third argument is a float, int or byte picks the HSL overload, so
        /// callers must pass a double to get RGB.
        /// </summary>
        public float Lum;

       

        //RGB to HSL properties are automatically calculated
        public ColorInfo(double red, double green, double blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Hue = 0;
            Saturation = 0;
            Lum = 0;
            RgbToHsl(red, green, blue, out Hue, out Saturation, out Lum);
        }

        //Color received with parser format (#FFrrggbb)
        public ColorInfo(string sValue)
        {
            // Skips "#" and the two alpha characters, so "#FF1A2B3C" gives red 0x1A = 26, green 43
            // and blue 60; the alpha digits are never read.
            Red = Convert.ToUInt32(sValue.Substring(3, 2), 16);
            Green = Convert.ToUInt32(sValue.Substring(5, 2), 16);
            Blue = Convert.ToUInt32(sValue.Substring(7, 2), 16);
            Hue = 0;
            Saturation = 0;
            Lum = 0;
            RgbToHsl(Red, Green, Blue, out Hue, out Saturation, out Lum);
        }
        //HSL to RGB description: http://www.easyrgb.com/index.php?X=MATH&H=19#text19
        //HSL to RGB properties are automatically calculated
        public ColorInfo(double hue, double saturation, float lum)
        {
            Hue = hue;
            Saturation = saturation;
            Lum = lum;
            Red = 0;
            Green = 0;
            Blue = 0;
            // Saturation and luminance arrive as percentages and are scaled to 0..1 here, while
            // hue stays in degrees.
            HslToRgb((double)hue, (double)saturation / MaxPresent, (double)lum / MaxPresent, out Red, out Green, out Blue);
        }

        //RGB to HSL description: http://www.easyrgb.com/index.php?X=MATH&H=18#text18
        private static void RgbToHsl(double red, double green, double blue, out double hue, out double sat, out float lum)
        {
            red /= MaxByteValueAsDouble;
            green /= MaxByteValueAsDouble;
            blue /= MaxByteValueAsDouble;
            double max = Math.Max(red, Math.Max(green, blue));
            double min = Math.Min(red, Math.Min(green, blue));
            double delta = max - min;
            // Channels are now 0..1 and luminance is the midpoint of the largest and smallest;
            // pure red (255, 0, 0) gives max 1, min 0, delta 1 and lum 0.5.
            lum = (float)(max + min) / 2;
            //Saturation
            sat = 0;
            // Black, or any grey where all three channels match, has no saturation.
            if (lum < Tolerance || delta < Tolerance)
            {
                //Gray scale no saturation
                sat = 0;
            }
            else if (0 < lum && lum <= 0.5)
            {
                sat = delta / (max + min);
            }
            else if (lum > 0.5)
            {
                // Above half luminance the divisor is measured from white instead; (255, 128, 128)
                // gives max+min about 1.502, so sat = 0.498 / 0.498 = 1.
                sat = delta / (2d - (max + min));
            }
            //Hue
            hue = 0;
            // The largest channel picks the base of the 60-degree sector: red near 0, green 120,
            // blue 240. Pure red yields hue 0, sat 100 and lum 50.
            if (delta < Tolerance)
            {
                hue = 0;
            }
            else if (max - red < Tolerance)
            {
                hue = (Degrees60 * (green - blue) / delta);
            }
            else if (max - green < Tolerance)
            {
                hue = (Degrees60 * (blue - red) / delta) + Degrees120;
            }
            else if (max - blue < Tolerance)
            {
                hue = (Degrees60 * (red - green) / delta) + Degrees240;
            }
            // should still not be negative; add 360 degrees if so
            if (hue < 0)
            {
                // Only the red branch can go negative: (255, 0, 128) gives 60 * (0 - 0.502) =
                // -30.1, which wraps to 329.9.
                hue += MaxDegrees;
            }
            //Check all boundaries for all properties
            hue = Math.Max(0, Math.Min(MaxDegrees, hue));
            sat = Math.Max(0, Math.Min(1, sat)) * 100; //Present value (0..100%)
            lum = (float)Math.Max(0, Math.Min(1, lum)) * 100; //Present value (0..100%)

        }
        //Color is in #FFrrggbb format (to be used with parser)
        public override string ToString()
        {
            // Each channel is cast to byte, which drops any fraction, so 254.9 prints as FE; alpha
            // is always written as FF.
            return "#" + "FF" + ((byte)Red).ToString("X2") + ((byte)Green).ToString("X2") + ((byte)Blue).ToString("X2");
        }

        private static void HslToRgb(double hue, double sat, double lum, out double red, out double green, out double blue)
        {
            hue = Math.Max(0, Math.Min(MaxDegrees, hue));
            sat = Math.Max(0, Math.Min(1, sat));
            lum = Math.Max(0, Math.Min(1, lum));

            // c is the upper bound of the output channels and temp the lower; hue 120, sat 1, lum
            // 0.5 gives c = 1 and temp = 0.
            double c = (lum < 0.5) ? lum * (1 + sat) : lum + sat - (lum * sat);

            double temp = 2 * lum - c;

            // normalize hue before conversion
            double normalHue = hue / 360d;

            // Each channel samples the hue at an offset: red one third ahead, green on it, blue
            // one third behind.
            var tempOut = new double[3]
                {
                    normalHue + (1d / 3d),
                    normalHue,
                    normalHue - (1d / 3d)
                };

            for (int i = 0; i < 3; i++)
            {
                //normalize if not between 0 and 1
                if (tempOut[i] < 0)
                {
                    // Wraps the offsets back into 0..1, so hue 0 puts blue at -1/3 + 1 = 2/3.
                    tempOut[i]++;
                }
                if (tempOut[i] > 1)
                {
                    tempOut[i]--;
                }

                // Piecewise ramp: rising from temp to c over the first sixth, flat at c up to one
                // half, falling back to temp by two thirds, then staying at temp. For hue 120 the
                // samples 2/3, 1/3 and 0 give temp, c and temp, so the result is (0, 255, 0).
                if (tempOut[i] * 6 < 1)
                {
                    tempOut[i] = temp + (c - temp) * 6 * tempOut[i];
                }
                else if ((tempOut[i] * 2) < 1)
                {
                    tempOut[i] = c;
                }
                else if ((tempOut[i] * 3) < 2)
                {
                    tempOut[i] = temp + (c - temp) * ((2d / 3d) - tempOut[i]) * 6;
                }
                else
                {
                    tempOut[i] = temp;
                }
            }

            //values between 0 and 256
            red = Math.Max(0, Math.Min(MaxByteValueAsDouble, tempOut[0] * MaxByteValueAsDouble));
            green = Math.Max(0, Math.Min(MaxByteValueAsDouble, tempOut[1] * MaxByteValueAsDouble));
            blue = Math.Max(0, Math.Min(MaxByteValueAsDouble, tempOut[2] * MaxByteValueAsDouble));
        }

    }
}
