/*
 * Combines two bound values into one flag for a WPF multi-binding. The binding is one-way, because
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Valbeza.Controls.Worksheet
{
    public class CombinedInvalidConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool? fullPartialResult = values[0] as bool?;
            bool? endValue = values[1] as bool?;

            // The as-casts turn a null or non-bool value into false, so the result is true only
            // when both values are boxed true.
            bool result = (fullPartialResult.GetValueOrDefault() && endValue.GetValueOrDefault());

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
