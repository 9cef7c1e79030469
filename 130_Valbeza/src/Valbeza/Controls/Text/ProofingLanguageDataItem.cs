using System.Globalization;
using System.Windows.Markup;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// A proofing language as the spell checker names it.
    /// </summary>
    public class ProofingLanguageDataItem
    {
        /// <summary>
        /// The culture's name, such as en-US.
        /// </summary>
        public static string GetCultureName(CultureInfo culture)
        {
            return culture.Name;
        }
    }

    public static class XmlLanguageExtensions
    {
        /// <summary>
        /// The specific culture of the language (en-US for en).
        /// </summary>
        public static CultureInfo ConvertXmlLanguageToCultureInfo(this XmlLanguage language)
        {
            return language.GetSpecificCulture();
        }
    }
}
