using System;
using System.IO;

namespace Valbeza
{
    /// <summary>
    /// Where the program's settings are kept.
    /// </summary>
    public static class UserSettingsProvider
    {
        /// <summary>
        /// The folder of the settings common to all users (the installer's
        /// CommonApplicationData\VALBEZA\Mathcad Prime).
        /// </summary>
        public static string CommonConfigFolderName =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VALBEZA", "Mathcad Prime");
    }
}
