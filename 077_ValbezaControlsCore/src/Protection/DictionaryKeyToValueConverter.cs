/*
 * WPF value converter that looks the bound value up as a key in the dictionary passed as
 * ConverterParameter; the static Instance lets XAML share one converter object.
 */
using System;
using System.Collections;
using System.Windows.Data;

namespace Valbeza.Controls.Core.Protection
{
    public class DictionaryKeyToValueConverter : IValueConverter
    {
        public static readonly DictionaryKeyToValueConverter Instance = new DictionaryKeyToValueConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A ConverterParameter that is not an IDictionary throws InvalidCastException here.
            return ((IDictionary)parameter)[value];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
