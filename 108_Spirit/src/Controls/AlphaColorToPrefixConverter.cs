/*
 * Splits the alpha prefix off a colour's text form: Convert returns the first three characters of
 * the value's string, so a ColorInfo rendering "#FF1A2B3C" gives "#FF", and a null value also
 * yields "#FF".
 */
using System.Globalization;
using System.Windows.Data;

namespace Spirit.Controls
{
    public class AlphaColorToPrefixConverter : IValueConverter
    {
        private const string AlphaDefaultValue = "#FF";

        // Required by Multibinding class
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                return value.ToString().Substring(0, 3);
            }
            return AlphaDefaultValue;
        }

        public object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
