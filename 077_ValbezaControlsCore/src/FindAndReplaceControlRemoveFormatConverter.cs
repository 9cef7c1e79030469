/*
 * Passes values to the target unchanged. On the way back, it unwraps strings of the form "(@LABEL
 * VARIABLE x)" to the captured text "x", and returns other values as given.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Valbeza.Controls.Core
{
    public class FindAndReplaceControlRemoveFormatConverter : IValueConverter
    {
        private readonly Regex _variableRegex = new Regex(@"^\(@LABEL VARIABLE (?<varValue>.*)\)");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string stringValue && _variableRegex.IsMatch(stringValue))
            {
                var match = _variableRegex.Match(stringValue);
                // The greedy capture runs to the last closing parenthesis, so "(@LABEL VARIABLE
                // a(b))" gives "a(b)" and any text after that parenthesis is dropped.
                value = match.Success ? match.Groups["varValue"].ToString() : value;
            }
            return value;
        }
    }
}
