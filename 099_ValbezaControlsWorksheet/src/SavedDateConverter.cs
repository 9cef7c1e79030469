/*
 * Formats a saved date for display using the format key in values[0]; a null date in values[1]
 * shows the current time instead.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Valbeza.Controls.Worksheet
{
    public class SavedDateConverter:IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var format = values[0] as string;
            var savedDate = (DateTime?) values[1];
            var date = savedDate.HasValue ? savedDate.GetValueOrDefault() : DateTime.Now;
            // An empty or null format key shows nothing, whatever the date.
            if(string.IsNullOrEmpty(format))
            {
                return "";
            }
            switch(format)
            {
            case "System_Short":
                {
                    // The two System keys follow the current culture's short and long date
                    // patterns.
                    return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture);
                }
            case "System_Long":
                {
                    return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern, CultureInfo.CurrentCulture);
                }
            case "yyyy_mm_dd":
                {
                    // Underscores become dashes and mm becomes MM, the month specifier, so this
                    // key formats as "yyyy-MM-dd".
                    return date.ToString(format.Replace("_", "-").Replace("mm", "MM"), CultureInfo.CurrentUICulture);
                }
            default:
                {
                    // Any other key is used as a custom pattern with underscores as slashes, e.g.
                    // "dd_mm_yyyy" becomes "dd/MM/yyyy".
                    return date.ToString(format.Replace("_", "/").Replace("mm", "MM"), CultureInfo.CurrentUICulture);
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
