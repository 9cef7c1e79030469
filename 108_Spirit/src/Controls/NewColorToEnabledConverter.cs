/*
 * Returns true when the two bound values' texts differ after their first three characters, so only
 * the rrggbb digits are compared; "#FF1A2B3C" against "#801A2B3C" gives false.
 */
using System.Globalization;
using System.Windows.Data;

namespace Spirit.Controls
{
    public class NewColorToEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            return values[0].ToString().Substring(3) != values[1].ToString().Substring(3);
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
