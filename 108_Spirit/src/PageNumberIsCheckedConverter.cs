/*
 * Value converter that turns an IPageNumberControl into its TemplateKey and any other value into
 * null. Converting back returns the binding's converter parameter unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Valbeza.Controls.Worksheet;

namespace Spirit
{
    public class PageNumberIsCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IPageNumberControl)
            {
                return (value as IPageNumberControl).TemplateKey;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter;
        }
    }
}
