using System.Globalization;
using System.Runtime.InteropServices;

namespace Spirit
{
    /// <summary>
    /// The program's user-interface language as it appears in addresses, and as the chart
    /// component takes it.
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

        /// <summary>
        /// The chart component (native code) loads its localized resources by the thread's Win32
        /// UI language, which setting CurrentUICulture leaves alone: it is set to the UI culture's
        /// language here, after the culture is set.
        /// </summary>
        public static void SetChartAppL10N()
        {
            SetThreadUILanguage((ushort)(CultureInfo.CurrentUICulture.LCID & 0xFFFF));
        }

        [DllImport("kernel32.dll")]
        private static extern ushort SetThreadUILanguage(ushort langId);
    }
}
