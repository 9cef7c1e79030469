/*
 * Runs manageApp's ModifyApplicationSettings.Main by reflection, with the verb-and-path arguments
 * an installer passes, against a fresh temporary folder per test. The tests cover writing and
 * removing COM registration under the current user's registry hive, deleting old versioned
 * shortcuts by name, creating the application data folder, writing licence settings into two
 * config files, and the exception for an unmatched argument count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace ManageApp.Tests
{
    // Each verb runs through the program's Main, as the installer starts it.
    public class ModifyApplicationSettingsTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name gives each test instance its own folder, and Dispose deletes it
        /// with everything in it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ManageApp.Tests." + Guid.NewGuid().ToString("N"));

        public ModifyApplicationSettingsTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private static void Run(params string[] args)
        {
            // Main is non-public, so it is found through reflection; the true argument makes a
            // missing type throw at once.
            var main = Type.GetType("manageApp.ModifyApplicationSettings, manageApp", true)
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // Invoke wraps anything Main throws in TargetInvocationException. Rethrowing the inner
            // exception through ExceptionDispatchInfo keeps its stack trace, and Assert.Throws
            // sees the real exception type.
            try { main.Invoke(null, new object[] { args }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        [Fact]
        public void ComRegistriesAreWrittenThenRemovedUnderCurrentUser()
        {
            // The keys the verbs create under HKCU are deleted afterwards; keys that were there stay.
            var parents = new[] { @"Software", @"Software\Classes", @"Software\Classes\TypeLib", @"Software\Classes\CLSID",
                @"Software\Classes\Interface", @"Software\Classes\Record", @"Software\VALBEZA", @"Software\VALBEZA\Mathcad Prime" };
            // Records the existing subkeys of each parent so cleanup removes only the ones the
            // verbs added. A missing parent counts as having none.
            var before = parents.ToDictionary(p => p, p => Registry.CurrentUser.OpenSubKey(p)?.GetSubKeyNames() ?? new string[0]);
            var exe = Path.Combine(_dir, "MathcadPrime.exe");
            const string server = @"Software\Classes\CLSID\{A00E8B95-D415-433F-A04E-D298A54A7BB7}\LocalServer32";
            try
            {
                Run("applycomregistries", Path.Combine(_dir, "a.tlb"), exe, _dir);
                // The default value of the LocalServer32 key holds the executable path.
                Assert.Equal(exe, Registry.CurrentUser.OpenSubKey(server).GetValue(null));
                Assert.Equal(_dir, Registry.CurrentUser.OpenSubKey(@"Software\VALBEZA\Mathcad Prime\Mathcad Prime 1.0").GetValue("InstallPath"));

                Run("removecomregistries", Path.Combine(_dir, "a.tlb"), exe, _dir);
                // Removal clears the server value but leaves the key itself in place.
                Assert.Null(Registry.CurrentUser.OpenSubKey(server).GetValue(null));
                Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\VALBEZA\Mathcad Prime\Mathcad Prime 1.0"));
            }
            finally
            {
                // Parents are walked deepest first, and each added subkey is removed with its
                // whole tree. The false argument makes a key that is already gone no error.
                foreach (var parent in parents.Reverse())
                    using (var key = Registry.CurrentUser.OpenSubKey(parent, true))
                        foreach (var name in key?.GetSubKeyNames().Except(before[parent], StringComparer.OrdinalIgnoreCase) ?? new string[0])
                            key.DeleteSubKeyTree(name, false);
            }
        }

        [Fact]
        public void RemoveLinksDeletesEveryOldXmcdLinkOnly()
        {
            var names = new[] { "XMCD Converter.lnk", "Mathcad XMCD 7.0.0.0.lnk", "XMCD 9.0.0.0.lnk", "Prime 8.0.0.0.lnk", "XMCD 8.0.0.0.txt" };
            foreach (var name in names)
                File.WriteAllText(Path.Combine(_dir, name), string.Empty);

            Run("removelinks", _dir);

            // Only the two .lnk files with XMCD and a version number are deleted. The link without
            // a version, the link without XMCD and the .txt file stay.
            Assert.Equal(new[] { "Prime 8.0.0.0.lnk", "XMCD 8.0.0.0.txt", "XMCD Converter.lnk" },
                Directory.GetFiles(_dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void CreateAppDataFoldersCreatesTheFolder()
        {
            // A rooted first component replaces the common application data folder.
            // Under Mono the ACL calls are not supported, so only the first level is created here.
            var folder = Path.Combine(_dir, "VALBEZA");

            Run("createappdatafolders", folder, "Mathcad Prime");

            Assert.True(Directory.Exists(folder));
        }

        [Fact]
        public void SetLicenseWritesTheSettingsIntoBothConfigs()
        {
            var config = Path.Combine(_dir, "App.config");
            var copy = Path.Combine(_dir, "System", "App.V7.config");
            var xml = new XDocument(new XElement("configuration",
                new XElement("applicationSettings", new XElement("S", Setting("LicenseType", "None"), Setting("Other", "keep"))),
                new XElement("userSettings", new XElement("S", Setting("LicensePath", "")))));
            xml.Save(config);
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            xml.Save(copy);

            // Besides the config named in the arguments, the copy at System\App.V7.config is
            // rewritten as well.
            Run("setlicense", "Floating", "Server", "7788@localhost", "System", config, _dir);

            foreach (var file in new[] { config, copy })
            {
                var values = XDocument.Load(file).Descendants("setting").ToDictionary(s => (string)s.Attribute("name"), s => s.Element("value").Value);
                // Exactly three settings remain. LicenseType and LicensePath are replaced,
                // whichever section holds them, and Other keeps its value.
                Assert.Equal(new Dictionary<string, string> { ["LicenseType"] = "Floating", ["Other"] = "keep", ["LicensePath"] = "7788@localhost" }, values);
            }
        }

        private static XElement Setting(string name, string value) =>
            new XElement("setting", new XAttribute("name", name), new XElement("value", value));

        [Fact]
        public void AnyOtherArgumentCountThrows()
        {
            // Five arguments match no verb, so Main throws NotImplementedException.
            Assert.Throws<NotImplementedException>(() => Run("a", "b", "c", "d", "e"));
        }
    }
}
