using System;
using System.Globalization;
using System.Windows.Data;
using Valbeza.Wpf;

namespace Spirit
{
    /// <summary>
    /// A font size in device-independent pixels as the text of its size in points (one decimal),
    /// and back; text that is not a size gives nothing to the source.
    /// </summary>
    public class FontSizeToStringConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double dips
                ? Math.Round(WpfUtils.DipsToPoints(dips), 1).ToString(culture)
                : string.Empty;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return FontSizeValidationRule.ValidateFontSizeStringInput(value as string, culture, out var points)
                ? points.PointsToDips()
                : Binding.DoNothing;
        }
    }
}
