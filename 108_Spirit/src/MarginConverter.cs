/*
 * Multi-value converter that returns the page margins stored in the built-in page size table for a
 * page size (values[0]) and a margin type (values[1]).
 */
using System;
using System.Windows;
using System.Windows.Data;
using Valbeza.Controls.Core;
using static Valbeza.DebugTools;

namespace Spirit
{
    class MarginConverter : IMultiValueConverter
    {
        private MarginConverter() { }
        public static MarginConverter Instance = new MarginConverter();


        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            PageSize pageSize;
            if (values[0] is PageSize)
            {
                pageSize = (PageSize)values[0];
            }
            else
            {
                // A missing or non-PageSize first value falls back to UserDefine; the assertion
                // expects DependencyProperty.UnsetValue and passes the value's type name, or an
                // empty string for null.
                pageSize = PageSize.UserDefine;
                DevAssert(values[0] == DependencyProperty.UnsetValue, values[0]?.GetType().Name ?? "");
            }
            PageMarginType pageMarginType = (PageMarginType)values[1];
            return WorksheetPageLayout.BuiltInPageSizes[pageSize].PageMargins[pageMarginType];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
