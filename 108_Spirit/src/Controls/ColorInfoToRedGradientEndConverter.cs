/*
 * Returns the value's colour with red forced to 255; the blue and green end converters override
 * Convert and reuse MaxByteValue.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Spirit.Controls
{
    public class ColorInfoToRedGradientEndConverter : IValueConverter
    {
        protected const byte MaxByteValue = 255;

        public virtual object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Color.FromRgb(MaxByteValue, (byte)((ColorInfo)value).Green, (byte)((ColorInfo)value).Blue);
        }

        public virtual object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            // Ignores its input and returns a fixed colour.
            return Colors.AliceBlue;
        }
    }
}
