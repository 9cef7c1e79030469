using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Spirit.Controls
{
    public class AlphaColorToBackgroundConverter : IValueConverter
    {
        //Max value permitted for a color byte
        private const byte MaxByteValue = 255;

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Any colour that is not fully opaque gets the brush passed as the converter
                // parameter.
                if (((Color)value).A != MaxByteValue)
                {
                    return parameter; // Color with transparency
                }
            }
            // A null value is treated like a colour with transparency.
            return value == null ? parameter : new SolidColorBrush((Color)value);
        }
        public object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            return Colors.White;
        }
    }
}
