using System.Linq;

namespace Valbeza
{
    public static class StringExtensions
    {
        /// <summary>
        /// True when the text has a character outside ASCII or a backslash.
        /// </summary>
        public static bool ContainsUnicodeCharOrSlash(this string text)
        {
            return text != null && text.Any(c => c > 127 || c == '\\');
        }
    }
}
