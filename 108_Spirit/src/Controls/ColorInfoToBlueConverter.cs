/*
 * Exposes the blue channel of a ColorInfo for a two-way binding, using the _colorInfo cache
 * inherited from the red converter.
 */
using System.Globalization;

namespace Spirit.Controls
{
    public class ColorInfoToBlueConverter : ColorInfoToRedConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            _colorInfo = (ColorInfo)value;
            return ((ColorInfo)value).Blue;
        }

        public override object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            if (value != null && value.ToString() != "")
            {
                return new ColorInfo(_colorInfo.Red, _colorInfo.Green, double.Parse(value.ToString()));
            }
            else
            {
                // 0d rather than 0 keeps the RGB constructor; an int literal would select the HSL
                // one.
                return new ColorInfo(_colorInfo.Red, _colorInfo.Green, 0d);
            }
        }
    }
}
