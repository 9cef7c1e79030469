/*
 * Maps a ColorInfo to an opaque Color and back; the byte casts truncate any fractional channels.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Spirit.Controls
{
    public class ColorInfoToColorConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Color.FromRgb((byte)((ColorInfo)value).Red, (byte)((ColorInfo)value).Green, (byte)((ColorInfo)value).Blue);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The (double) on blue makes this call the RGB constructor, since three bytes would
            // bind to the HSL overload. The Color's alpha is dropped.
            return new ColorInfo(((Color)value).R, ((Color)value).G, (double)((Color)value).B);
        }
    }
}
