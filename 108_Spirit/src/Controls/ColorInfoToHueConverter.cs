/*
 * Exposes hue in degrees; ConvertBack rebuilds the colour through the HSL constructor, keeping the
 * cached saturation and luminance.
 */
using System.Globalization;

namespace Spirit.Controls
{
    public class ColorInfoToHueConverter : ColorInfoToRedConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            _colorInfo = (ColorInfo)value;
            return _colorInfo.Hue;
        }

        public override object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            // Workaround for specific value for greyscale
            if (_colorInfo.Lum == 0 || _colorInfo.Lum == 100)
            {
                // At luminance 0 or 100, HslToRgb yields black or white for any hue, so a hue edit
                // would have no effect. Moving to 50 makes the edit visible, and the cached value
                // stays changed afterwards.
                _colorInfo.Lum = 50;
            }
            if (value != null && value.ToString() != "")
            {
                return new ColorInfo(double.Parse(value.ToString()), _colorInfo.Saturation, _colorInfo.Lum);
            }
            else
            {
                return new ColorInfo(0, _colorInfo.Saturation, _colorInfo.Lum);
            }
        }
    }
}
