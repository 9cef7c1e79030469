/*
 * Checks and filters strings against the characters XML allows, reading a valid surrogate pair as
 * one two-char unit; both public methods walk the text through IsXmlCharAt and step on by the
 * length it reports.
 */
using System.Text;
using System.Xml;

namespace Valbeza
{
    /// <summary>
    /// Checks and cleans text that goes into XML: only characters that XML 1.0 allows are kept.
    /// </summary>
    public static class XmlStringExtensions
    {
        public static bool IsValidXmlString(this string text)
        {
            // A null string counts as valid.
            if (text == null)
            {
                return true;
            }
            for (var i = 0; i < text.Length; i++)
            {
                if (!IsXmlCharAt(text, i, out var length))
                {
                    return false;
                }
                // Skips the low half of a pair, so i moves two places in all.
                i += length - 1;
            }
            return true;
        }

        /// <summary>
        /// The text without the characters XML does not allow (control characters, lone surrogates).
        /// </summary>
        public static string StripInvalidXmlChars(this string text)
        {
            if (text == null)
            {
                return null;
            }
            var result = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                if (IsXmlCharAt(text, i, out var length))
                {
                    result.Append(text, i, length);
                }
                // A rejected char has length 1, so it is dropped and the walk moves one place.
                i += length - 1;
            }
            return result.ToString();
        }

        static bool IsXmlCharAt(string text, int index, out int length)
        {
            length = 1;
            if (XmlConvert.IsXmlChar(text[index]))
            {
                return true;
            }
            // IsXmlSurrogatePair takes the low char first, so the next char is passed before this
            // one; a high surrogate at the end, or a lone low one, fails.
            if (index + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[index + 1], text[index]))
            {
                length = 2;
                return true;
            }
            return false;
        }
    }
}
