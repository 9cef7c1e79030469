using System;
using System.Configuration;
using System.IO;
using System.Linq;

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

        /// <summary>
        /// True once <see cref="CopyPrevUserConfig"/> has brought the user settings of an earlier
        /// release of the same major version over to this one.
        /// </summary>
        public static bool IsConfigCopiedForMOR { get; private set; }

        /// <summary>
        /// When this version has no user settings file yet, copies the one of the newest earlier
        /// version of the same major version (the folders beside this version's settings folder),
        /// so that a maintenance release keeps the user's settings.
        /// </summary>
        public static void CopyPrevUserConfig(Version currentVersion)
        {
            try
            {
                var configPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
                var versionFolder = Path.GetDirectoryName(configPath);
                var productFolder = Path.GetDirectoryName(versionFolder);
                if (File.Exists(configPath) || !Directory.Exists(productFolder))
                {
                    return;
                }

                var previous = Directory.GetDirectories(productFolder)
                    .Select(folder => Version.TryParse(Path.GetFileName(folder), out var version) ? new { folder, version } : null)
                    .Where(item => item != null && item.version.Major == currentVersion.Major && item.version < currentVersion
                                   && File.Exists(Path.Combine(item.folder, Path.GetFileName(configPath))))
                    .OrderByDescending(item => item.version)
                    .FirstOrDefault();
                if (previous == null)
                {
                    return;
                }

                Directory.CreateDirectory(versionFolder);
                File.Copy(Path.Combine(previous.folder, Path.GetFileName(configPath)), configPath);
                IsConfigCopiedForMOR = true;
            }
            catch (ConfigurationException)
            {
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
