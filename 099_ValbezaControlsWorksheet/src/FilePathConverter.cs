/*
 * One-way multi-binding converter that shows a rooted path in values[0] unchanged, and otherwise
 * shows a shortened form prefixed with an ellipsis and a backslash.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace Valbeza.Controls.Worksheet
{
    public class FilePathConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var filePath = (string)values[0];
            // The file name in values[1] is optional and is used only when the path is empty or
            // was dropped after an exception.
            var fileName = (values.Length > 1) ? (string)values[1] : null;

            try
            {
                if (filePath.IsNotEmpty() && Path.IsPathRooted(filePath))
                {
                    return filePath;
                }
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(string.Format("{0} : {1}", ex.Message, filePath));
                // Clearing the path makes the fallback below use the file name, so a path that
                // cannot be checked still yields "...\" plus the file name.
                filePath = null;
            }

            // A relative path such as "docs\a.txt" becomes "...\docs\a.txt".
            return string.Format(@"...\{0}", filePath.IsNotEmpty() ? filePath : fileName);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("it is supposed to be one way binding");
        }
    }
}
