/*
 * Chooses which header or footer control to show: the custom control in values[3] replaces the
 * default in values[2] only on sheet 1 when the flag in values[1] is set.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Valbeza.Controls.Worksheet
{
    public class HeaderFooterSelectorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than four inputs yields null rather than an index error.
            if (values == null || values.Length < 4)
            {
                return null;
            }

            // Non-int or non-bool inputs fall back to 0 and false, so the default control is
            // chosen.
            int sheetNumber = values[0] is int ? (int)values[0] : 0;
            bool isRemoved = values[1] is bool && (bool)values[1];

            var customSheetControl = values[3] as IHeaderFooterControl;
            if (sheetNumber == 1 && isRemoved && customSheetControl != null)
            {
                return customSheetControl;
            }

            return values[2] as IHeaderFooterControl;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("HeaderFooterSelectorConverter does not support backward conversion");
        }
    }
}
