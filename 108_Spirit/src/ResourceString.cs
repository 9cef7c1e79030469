/*
 * Holds a string that XAML can set as element content through Value, and optionally wraps it in a
 * format pattern; String and ToString return the formatted text when StringFormat is set, else
 * Value.
 */
using System.Windows;
using System.Windows.Markup;
using Valbeza;

namespace Spirit
{
    [ContentProperty("Value")]
    public class ResourceString
    {
        [Localizability(LocalizationCategory.Text, Readability = Readability.Readable, Modifiability = Modifiability.Modifiable)]
        public string Value { get; set; }

        [Localizability(LocalizationCategory.Text, Readability = Readability.Readable, Modifiability = Modifiability.Modifiable)]
        public string StringFormat { get; set; }

        public string String
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            // When StringFormat fails IsNotEmpty, Value is returned unchanged.
            if (!StringFormat.IsNotEmpty())
                return Value;

            // Value fills placeholder {0}, so "Hello {0}" with Value "world" gives "Hello world".
            return string.Format(StringFormat, Value);
        }
    }
}
