using System;

namespace Valbeza.Controls
{
    /// <summary>
    /// Contains URL information.
    /// </summary>
    public class Urls
    {
        /// <summary>
        /// Default server help path.
        /// </summary>
        public const String DefaultWebServerHelpPathDir = "https://support.vendor.example/help/mathcad/";

        /// <summary>
        /// Mathcad express upgrade.
        /// </summary>
        public const String MathcadExpressUpgrade = "https://www.vendor.example/go/mathcadexpressupgrade";
    }
}
