/*
 * Returns the value's colour with blue forced to 255, the counterpart of the blue start converter,
 * which forces it to 0.
 */
using System.Globalization;
using System.Windows.Media;

namespace Spirit.Controls
{
    public class ColorInfoToBlueGradientEndConverter : ColorInfoToRedGradientEndConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Color.FromRgb((byte)((ColorInfo)value).Red, (byte)((ColorInfo)value).Green, MaxByteValue);
        }
    }
}
