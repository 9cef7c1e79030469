/*
 * Collects the fixed web addresses that the application opens, such as upgrade, support, learning
 * and start pages. The start page address has a {0} format placeholder that callers fill in with
 * string.Format. The two help directory paths are built once, when the class is first used, from
 * the current application version cut to two parts, so the help location follows the running
 * release.
 */
using Valbeza.Xml;

namespace Valbeza.Controls.Core
{
    public static class Urls
    {
        public const string MathcadExpressUpgrade = "https://www.vendor.example/go/mathcadexpressupgrade";
        public const string MathcadSupportCenter = "https://support.vendor.example/support/mathcad_supportCenter.htm";
        public const string MathcadWebsiteAddress = "www.vendor.example/products/Mathcad";
        public const string MathcadLearningConnector = "https://learningconnector.vendor.example/search/all?product=Mathcad%20Prime";
        public const string MathcadNewUsers = "https://learningconnector.vendor.example/playlist/PL1638953274949/get-started-with-mathcad";
        public const string MathcadStartPageAddress = "www.vendor.example/{0}/mathcad/start-page";
        public static readonly string DefaultMathcadPrimeWebServerHelpPathDir = $"https://support.vendor.example/help/mathcad/r{XmlWorksheetData.CurrentAppVersion.ToString(2)}/";
        public static readonly string DefaultEngNbWebServerHelpPathDir = $"https://support.vendor.example/help/engineering_notebook/r{XmlWorksheetData.CurrentAppVersion.ToString(2)}/";
        public static readonly string DefaultUrlParam = "?utm_source=mathcad";
    }
}
