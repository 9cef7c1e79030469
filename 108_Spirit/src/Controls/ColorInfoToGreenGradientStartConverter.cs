using System.Globalization;
using System.Windows.Media;

namespace Spirit.Controls
{
    public class ColorInfoToGreenGradientStartConverter : ColorInfoToRedGradientStartConverter
    {
        /// <summary>
        /// This is declared virtual, not override, so calls through the base type still run the red
        /// version.
        /// </summary>
        public virtual object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Color.FromRgb((byte)((ColorInfo)value).Red, 0, (byte)((ColorInfo)value).Blue);
        }
    }
}
