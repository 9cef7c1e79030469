/*
 * Returns the value's colour with red forced to 0; the subclasses override Convert to zero green
 * or blue instead.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Spirit.Controls
{
    public class ColorInfoToRedGradientStartConverter : IValueConverter
    {
        public virtual object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Color.FromRgb(0, (byte)((ColorInfo)value).Green, (byte)((ColorInfo)value).Blue);
        }

        public virtual object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            // A fixed colour is returned whatever comes back from the target.
            return Colors.AliceBlue;
        }
    }
}
