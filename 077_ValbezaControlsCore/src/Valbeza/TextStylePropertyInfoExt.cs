using System.Windows;

namespace Valbeza
{
    /// <summary>
    /// One value a text style sets: the property, its value, and whether it comes from a style the
    /// style is based on.
    /// </summary>
    public class TextStylePropertyInfoExt
    {
        public TextStylePropertyInfoExt(DependencyProperty property, object value, bool isBasedOn)
        {
            Property = property;
            Value = value;
            IsBasedOn = isBasedOn;
        }

        public DependencyProperty Property { get; }

        public object Value { get; }

        public bool IsBasedOn { get; }
    }
}
