/*
 * Value converter whose ConvertBack returns the binding's converter parameter as the source value.
 * It also holds a table from underscore-named date-format keys to display patterns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Spirit
{
    public partial class SavedDateIsCheckedConverter : IValueConverter
    {
        /// <summary>
        /// Built per converter instance. The first four patterns take the current UI culture's date
        /// separator at that moment, so with "/" the key mm_dd_yyyy maps to mm/dd/yyyy. The
        /// yyyy_mm_dd entry always keeps hyphens.
        /// </summary>
        Dictionary<string, string> DateFormatsDictionary = new Dictionary<string, string>
        {
            { "mm_dd_yyyy",     "mm#dd#yyyy".Replace("#", CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator)},
            { "mm_dd_yy",       "mm#dd#yy".Replace("#", CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator)},
            { "dd_mm_yyyy",     "dd#mm#yyyy".Replace("#", CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator)},
            { "dd_mm_yy",       "dd#mm#yy".Replace("#", CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator)},
            { "yyyy_mm_dd", "yyyy-mm-dd" },
            { "System_Short",   "System Short Date" },
            { "System_Long",    "System Long Date" },
        };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter;
        }
    }
}
