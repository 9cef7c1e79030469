/*
 * Returns the value's colour with green forced to 255, the counterpart of the green start
 * converter, which forces it to 0.
 */
using System.Globalization;
using System.Windows.Media;

namespace Spirit.Controls
{
    public class ColorInfoToGreenGradientEndConverter : ColorInfoToRedGradientEndConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Color.FromRgb((byte)((ColorInfo)value).Red, MaxByteValue, (byte)((ColorInfo)value).Blue);
        }
    }
}
