using System;
using System.Globalization;
using System.Windows.Markup;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Turns cultures into the XmlLanguage that WPF text elements take (proofing, fonts).
    /// </summary>
    public static class XmlLanguageHelper
    {
        /// <summary>
        /// The language used when none is known: WPF's own default, en-US.
        /// </summary>
        public static XmlLanguage FallbackXmlLanguage { get; } = XmlLanguage.GetLanguage("en-US");

        /// <summary>
        /// The XmlLanguage of the culture's IETF tag; the fallback for a null culture or a tag
        /// WPF does not accept.
        /// </summary>
        public static XmlLanguage ConvertCultureInfoToXmlLanguage(CultureInfo culture)
        {
            if (culture == null)
            {
                return FallbackXmlLanguage;
            }
            try
            {
                return XmlLanguage.GetLanguage(culture.IetfLanguageTag);
            }
            catch (ArgumentException)
            {
                return FallbackXmlLanguage;
            }
        }
    }
}
