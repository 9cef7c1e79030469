/*
 * Shows a colour's six hex digits for editing and turns the edited digits back into a ColorInfo;
 * AlphaColorToPrefixConverter supplies the "#FF" part.
 */
using System.Globalization;
using System.Windows.Data;

namespace Spirit.Controls
{
    public class ColorToStringConverter : IValueConverter
    {
        private const string AlphaColor = "#FF";
        private const int ColorValueLength = 6;

        //Required by multibinding class.
        //AlphaColorToPrefixConverter class holds the reference
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            return value.ToString().Substring(3);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Short input is left-padded with zeros, so "ABC" becomes "#FF000ABC": red 0, green
            // 10, blue 188.
            return new ColorInfo(AlphaColor + "" + ((string)value)?.PadLeft(ColorValueLength, '0'));
        }
    }
}
