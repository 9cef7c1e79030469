using System;
using System.Globalization;
using System.Windows.Data;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Binds an enum value to a check box or radio button: checked when the value's name is the
    /// converter parameter; checking gives that enum value back, unchecking changes nothing.
    /// </summary>
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }
            return string.Equals(value.ToString(), parameter.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool isChecked && isChecked && parameter != null)
            {
                return Enum.Parse(Nullable.GetUnderlyingType(targetType) ?? targetType, parameter.ToString());
            }
            return Binding.DoNothing;
        }
    }
}
