/*
 * Value converter that turns a MessageBoxImage passed as the converter parameter into a bitmap of
 * the matching system icon. The bound value itself is ignored.
 */
using Valbeza.Wpf;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Valbeza.Controls.Core
{
    [ValueConversion(typeof(string), typeof(BitmapSource))]
    public class SystemIconConverter : IValueConverter
    {
        public static SystemIconConverter Instance = new SystemIconConverter();

        public object Convert(object value, Type type, object parameter, CultureInfo culture) {
            // Any failure, such as a parameter that is not a MessageBoxImage, yields null instead
            // of an exception.
            try {
                var icon = ImageUtils.MessageBoxImageToIcon((MessageBoxImage) parameter);
                var source = ImageUtils.GetImageSourceFromIcon(icon, 0);

                return source;
            } catch(Exception) {
                return null;
            }
        }

        public object ConvertBack(object value, Type type, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
