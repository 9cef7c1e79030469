using System;
using System.Globalization;
using System.Windows.Data;

namespace Spirit
{
    /// <summary>
    /// The number of calculation threads as the multithreading toggle: on when more than one.
    /// </summary>
    public class MultiThreadingValueToBooleanConverter : IValueConverter
    {
        public static bool Convert(int numberOfThreads) => numberOfThreads > 1;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is int threads && Convert(threads);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => BooleanToMultiThreadingValueConverter.Convert(value is bool on && on);
    }

    /// <summary>
    /// The multithreading toggle as a number of calculation threads: one per processor (at least
    /// two) when on, one when off.
    /// </summary>
    public class BooleanToMultiThreadingValueConverter : IValueConverter
    {
        public static int Convert(bool multithreading) => multithreading ? Math.Max(2, Environment.ProcessorCount) : 1;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value is bool on && on);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is int threads && MultiThreadingValueToBooleanConverter.Convert(threads);
    }
}
