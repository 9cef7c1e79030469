using System;
using System.Globalization;
using System.Windows.Data;

namespace Spirit
{
    /// <summary>
    /// A document's name as its tab header. The header reads underscores as access keys, so each
    /// one is doubled to show as itself.
    /// </summary>
    public class DocNameToTabHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string)?.Replace("_", "__") ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
