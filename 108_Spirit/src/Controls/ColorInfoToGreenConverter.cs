/*
 * Exposes the green channel of a ColorInfo for a two-way binding, and on the way back rebuilds the
 * colour from the _colorInfo cached by the last Convert.
 */
using System.Globalization;

namespace Spirit.Controls
{
    public class ColorInfoToGreenConverter : ColorInfoToRedConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            _colorInfo = (ColorInfo)value;
            return ((ColorInfo)value).Green;
        }

        public override object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            if (value != null && value.ToString() != "")
            {
                return new ColorInfo(_colorInfo.Red, double.Parse(value.ToString()), _colorInfo.Blue);
            }
            else
            {
                // Blue is a double, so the RGB constructor is chosen even with an int 0 here.
                return new ColorInfo(_colorInfo.Red, 0, _colorInfo.Blue);
            }
        }
    }
}
