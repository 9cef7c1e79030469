/*
 * Exposes saturation in percent; ConvertBack rebuilds through the HSL constructor, which the float
 * Lum argument selects, keeping the cached hue and luminance.
 */
using System.Globalization;

namespace Spirit.Controls
{
    public class ColorInfoToSatConverter : ColorInfoToRedConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            _colorInfo = (ColorInfo)value;
            return _colorInfo.Saturation;
        }

        public override object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            if (value != null && value.ToString() != "")
            {
                return new ColorInfo(_colorInfo.Hue, double.Parse(value.ToString()), _colorInfo.Lum);
            }
            else
            {
                // Null or empty text gives saturation 0, which is a grey at the cached luminance.
                return new ColorInfo(_colorInfo.Hue, 0, _colorInfo.Lum);
            }
        }
    }
}
