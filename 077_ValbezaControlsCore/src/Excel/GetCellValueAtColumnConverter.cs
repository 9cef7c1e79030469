/*
 * A binding converter that treats the value as a row's column-keyed cell dictionary and the
 * parameter as column letters, returning the text of the matching cell or null when no cell
 * matches. Any other value, including null, passes through unchanged, and converting back throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Valbeza.Controls.Core.Excel
{
    public class GetCellValueAtColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var excelRow = value as IDictionary<string, ExcelCell>;
            if (excelRow != null)
            {
                excelRow.TryGetValue((string)parameter, out var cell);
                return cell?.Value;
            }
            else
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
