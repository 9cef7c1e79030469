/*
 * Exposes luminance in percent and rebuilds the colour through the HSL constructor, keeping the
 * cached hue and saturation.
 */
using System.Globalization;

namespace Spirit.Controls
{
    public class ColorInfoToLumConverter : ColorInfoToRedConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            _colorInfo = (ColorInfo)value;
            return _colorInfo.Lum;
        }

        public override object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            if (value != null && value.ToString() != "")
            {
                // float.Parse yields a float, which selects the HSL constructor; the int 0 below
                // does the same and gives black.
                return new ColorInfo(_colorInfo.Hue, _colorInfo.Saturation, float.Parse(value.ToString()));
            }
            else
            {
                return new ColorInfo(_colorInfo.Hue, _colorInfo.Saturation, 0);
            }
        }
    }
}
