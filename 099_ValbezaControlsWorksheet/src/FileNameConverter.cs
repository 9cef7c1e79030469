/*
 * One-way multi-binding converter that shows the file name in values[0] when it is not empty and
 * otherwise passes values[1] through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Valbeza.Controls.Worksheet
{
    public class FileNameConverter : IMultiValueConverter
    {
        private FileNameConverter()
        {
        }

        /// <summary>
        /// Single shared instance; the private constructor means bindings use this field rather
        /// than creating their own.
        /// </summary>
        public static readonly FileNameConverter Instance = new FileNameConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string fileName = (string)values[0];

            return fileName.IsNotEmpty() ? fileName : values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("it is supposed to be one way binding");
        }
    }
}
