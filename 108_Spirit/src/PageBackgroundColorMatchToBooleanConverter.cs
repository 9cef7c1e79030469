/*
 * Converter that returns true when the value and the converter parameter have the same string
 * form, for example value Blue and parameter "Blue". It returns false when either is null or the
 * strings differ, and ConvertBack always returns null.
 */
using System;
using System.Windows.Data;

namespace Spirit
{
    internal class PageBackgroundColorMatchToBooleanConverter : IValueConverter
    {
        private PageBackgroundColorMatchToBooleanConverter() { }
        public static PageBackgroundColorMatchToBooleanConverter Instance = new PageBackgroundColorMatchToBooleanConverter();


        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((value == null) || (parameter == null))
            {
                return false;
            }

            // The comparison is ordinal and case-sensitive.
            if (parameter.ToString() == value.ToString())
            {
                return true;
            }

            return false;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
