using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace WorkSheetConverterControl
{
    /// <summary>
    /// Adds Offset to the bound number (View/LogFileDisplay.xaml widens tree items by it); an
    /// unset width (NaN) or an unbounded one stays as it is.
    /// </summary>
    public class AdditiveNumericConverter : MarkupExtension, IMultiValueConverter
    {
        public double Offset { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) => this;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Length > 0 && values[0] is double value ? value + Offset : DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Themes a log message's border by its level: errors (ErrorCount above 0) red, completed or
    /// saved items green, others plain. The values are the MultiBinding's: the element's name,
    /// CompleteOK, ErrorCount and WasSaved. Gives a brush for brushes and a thickness for the
    /// border; with the parameter "PaddingLevel" the margin.
    /// </summary>
    public class LogPopupToLogLevelConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider) => this;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isError = ToInt(values, 2) > 0;
            bool isSuccess = !isError && (ToInt(values, 1) > 0 || (values.Length > 3 && values[3] is bool wasSaved && wasSaved));
            if (typeof(Brush).IsAssignableFrom(targetType))
            {
                return isError ? Brushes.MistyRose : isSuccess ? Brushes.Honeydew : (object)Brushes.Transparent;
            }
            if (targetType == typeof(Thickness))
            {
                double width = isError || isSuccess ? (Equals(parameter, "PaddingLevel") ? 2 : 1) : 0;
                return new Thickness(width);
            }
            return DependencyProperty.UnsetValue;
        }

        private static int ToInt(object[] values, int index)
        {
            return values.Length > index && values[index] is IConvertible value && int.TryParse(value.ToString(CultureInfo.InvariantCulture), out var number) ? number : 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
