using System.Globalization;
using System.Windows.Media;

namespace Spirit.Controls
{
    public class ColorInfoToGreenGradientStartConverter : ColorInfoToRedGradientStartConverter
    {
        /// <summary>
        /// This is declared override, so calls through the base type run the green
        /// version.
        /// </summary>
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Color.FromRgb((byte)((ColorInfo)value).Red, 0, (byte)((ColorInfo)value).Blue);
        }
    }
}
