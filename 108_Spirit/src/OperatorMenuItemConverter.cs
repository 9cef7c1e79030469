/*
 * Two WPF value converters. OperatorMenuItemConverter turns an operator string into menu content:
 * an image for strings tagged IMAGE#, otherwise an enlarged text block in a fixed math font.
 * FamilyNameToFontFamilyConverter maps a font family name to a FontFamily and back to its name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace Spirit
{ 
    class OperatorMenuItemConverter : IValueConverter
    {
        public static readonly double OperatorImageWidth = 80;
        public static readonly double OperatorImageHeight = 24;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            // Values that are not strings pass through unchanged.
            if (str == null)
                return value;
            if (str.StartsWith("IMAGE#"))
            {
                var image = new Image();
                image.Width = OperatorImageWidth;
                var bmp = new BitmapImage();
                bmp.BeginInit();
                // The text after the first '#' names the image file, so "IMAGE#sum.png" loads
                // "sum.png" from the images/operators folder of the resource assembly. Any text
                // after a second '#' is dropped.
                bmp.UriSource = new Uri(string.Format("pack://application:,,,/MathcadPrime;component/images/operators/{0}",
                                                      str.Split('#')[1]));
                bmp.EndInit();
                image.Source = bmp;
                image.Height = OperatorImageHeight;
                // Uniform scaling keeps the picture's aspect ratio inside the fixed 80 by 24 box.
                image.Stretch = Stretch.Uniform;
                return image;
            }
            else
            {
                var textBlock = new TextBlock();
                textBlock.Text = str;
                // Enlarges the glyph by 30% during layout, so the menu item grows with it.
                textBlock.LayoutTransform = new ScaleTransform(1.3,1.3);
                textBlock.FontFamily = new FontFamily("Mathcad UniMath Prime");
                return textBlock;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Converts a Font family name to an actual font family object.
    /// </summary>
    public class FamilyNameToFontFamilyConverter : IValueConverter
    {
        public virtual object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fontFamilyName = value as string;
            if (string.IsNullOrEmpty(fontFamilyName))
            {
                // UnsetValue lets the binding fall back to its FallbackValue or the property
                // default, rather than getting an empty family.
                return DependencyProperty.UnsetValue;
            }
            return new FontFamily(fontFamilyName);
        }

        public virtual object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FontFamily fontFamily = value as FontFamily;
            if (fontFamily == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // Source holds the family name, so ConvertBack returns what Convert was given.
            return fontFamily.Source;
        }
    }
}
