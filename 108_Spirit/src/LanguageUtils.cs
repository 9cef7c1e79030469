using System.Globalization;

namespace Spirit
{
    /// <summary>
    /// The program's user-interface language as it appears in addresses.
    /// </summary>
    public static class LanguageUtils
    {
        /// <summary>
        /// The UI culture's language ("en"), or with <paramref name="withRegion"/> its full name
        /// ("en-US").
        /// </summary>
        public static string GetCultureLanguage(bool withRegion)
        {
            var culture = CultureInfo.CurrentUICulture;
            return withRegion ? culture.Name : culture.TwoLetterISOLanguageName;
        }
    }
}
