using System;
using System.Globalization;
using System.Windows.Data;

namespace Valbeza.Controls.Worksheet
{
    public class PageNumberConverter : IMultiValueConverter
    {
        private string _fallbackValue = String.Empty;

        public string FallbackValue
        {
            get { return _fallbackValue; }
            set { _fallbackValue = value; }
        }

        /// <summary>
        /// Converts an input in the following form to the output 
        /// Input:
        ///     values[0] - format (page {0} of {1})
        ///     values[1] - current page number
        ///     values[2] - number of pages
        ///     values[3] - Optional. Specifies the starting page number. One (1)-based index. The first page is 1, second is 2...
        ///     values[4] - Optional. Represents the count of pages to skip being counted from the starting page number
        /// Output:
        ///     values[1] + values[3] - 1, values[2] + values[3] - 1 + values[4] based on format specified
        /// </summary>
        /// <param name="values"> values to convert. Mandatory - format, current page number and number of pages</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>formatted string</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int pageNumber, totalPagesCount;
            // A current page of 0 means the page is not known yet, so FallbackValue is shown.
            if (object.Equals(values[1], 0))
            {
                return FallbackValue;
            }

            var format = (string) values[0];
            var firstPageNumber = (int) values[1];
            var lastPageNumber = (int) values[2];

            // Offsets are applied only when exactly five values are bound. With four values,
            // values[3] is ignored.
            if(values.Length == 5)
            {
                var startingPageOffset = (int) values[3] - 1;
                var skipPageCount = (int) values[4];

                // E.g. current page 2, 5 pages, starting at 3, skipping 1: page 2+2=4 and total
                // 5+2+1=8.
                pageNumber = firstPageNumber + startingPageOffset;
                totalPagesCount = lastPageNumber + startingPageOffset + skipPageCount;
            }
            else
            {
                pageNumber = firstPageNumber;
                totalPagesCount = lastPageNumber;
            }

            return string.Format(format, pageNumber, totalPagesCount);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("It is not possible to convert the formatted page number string back into the format, current page number and total page numbers");
        }
    }
}
