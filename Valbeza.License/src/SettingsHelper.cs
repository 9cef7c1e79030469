using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Valbeza.License;

namespace Valbeza.Properties
{
    /// <summary>
    /// The licence settings of the all-users configuration file, in the settings file format
    /// (configuration/userSettings/&lt;section&gt;/setting[@name]/value) that the installer's
    /// setlicense step also writes.
    /// </summary>
    public static class SettingsHelper
    {
        public const string LicenseSettingsNamespace = "Valbeza.License.Properties.Settings";

        private const string ConfigFileName = "MathcadPrime.config";
        private const string LicensePathFormSetting = "LicensePathForm";
        private const string LicensePathSetting = "LicensePath";

        /// <summary>
        /// The all-users configuration file; with <paramref name="create"/>, a missing one is
        /// written with empty licence settings.
        /// </summary>
        public static string GetAllUsersMathcadPrimeConfigFile(bool create)
        {
            var path = Path.Combine(UserSettingsProvider.CommonConfigFolderName, ConfigFileName);
            if (create && !File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                new XDocument(new XElement("configuration",
                    new XElement("userSettings",
                        new XElement(LicenseSettingsNamespace,
                            Setting(LicensePathFormSetting, LicenseUriType.Undefined.ToString()),
                            Setting(LicensePathSetting, string.Empty))))).Save(path);
            }
            return path;
        }

        /// <summary>
        /// The configured licence form and path; false when either is not set.
        /// </summary>
        public static bool GetMathcadPrimeLicenseUriTypeAndPath(out LicenseUriType licenseUriType, out string licensePath)
        {
            licenseUriType = LicenseUriType.Undefined;
            licensePath = null;
            var path = GetAllUsersMathcadPrimeConfigFile(false);
            if (!File.Exists(path))
            {
                return false;
            }
            var settings = XDocument.Load(path).Descendants(LicenseSettingsNamespace).Elements("setting").ToList();
            string Value(string name) => settings.FirstOrDefault(s => (string)s.Attribute("name") == name)?.Element("value")?.Value;
            licensePath = Value(LicensePathSetting);
            return Enum.TryParse(Value(LicensePathFormSetting), out licenseUriType)
                   && licenseUriType != LicenseUriType.Undefined
                   && !string.IsNullOrEmpty(licensePath);
        }

        private static XElement Setting(string name, string value)
        {
            return new XElement("setting", new XAttribute("name", name), new XAttribute("serializeAs", "String"), new XElement("value", value));
        }
    }
}
