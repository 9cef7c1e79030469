using System.Windows;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Properties attached to text elements: the key of the text style they were given.
    /// </summary>
    public static class TextElementAttachedProperties
    {
        public static readonly DependencyProperty StyleKeyProperty = DependencyProperty.RegisterAttached(
            "StyleKey", typeof(string), typeof(TextElementAttachedProperties), new FrameworkPropertyMetadata(null));

        public static string GetStyleKey(DependencyObject element)
        {
            return (string)element.GetValue(StyleKeyProperty);
        }

        public static void SetStyleKey(DependencyObject element, string value)
        {
            element.SetValue(StyleKeyProperty, value);
        }
    }
}
