/*
 * Finds installed products, checks their current license settings, and installs received licenses.
 * ProductInfo holds a product name and a display name, whether a license exists and whether one
 * should be requested. It orders products by name and then by the version that ends the display
 * name. ProductSpy builds the product list from Windows Installer data for the products in its
 * map. Later it saves license text under a common configuration folder and writes that file's path
 * into the all-users configuration XML. For standard-path, non-trial licenses it also records the
 * product code against each license hash code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Valbeza;

namespace LicenseWizard.Model {
    public class ProductInfo : INotifyPropertyChanged, IComparable<ProductInfo>, IEquatable<ProductInfo> {
        public event PropertyChangedEventHandler PropertyChanged;

        // Notify UI elements that something changed.
        public void FirePropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ProductName Name { get; private set; }

        public string FullName { get; private set; }

        private bool _isLicenseRequested;

        public ProductInfo(ProductName product, String fullName) {
            Name = product;
            FullName = fullName;
        }

        public bool HasLicense { get; set; }

        public bool IsLicenseRequested {
            get { return _isLicenseRequested; }
            set
            {
                // Raises PropertyChanged only on an actual change; HasLicense and CanConfigure
                // raise nothing when set.
                if (_isLicenseRequested != value)
                {
                    _isLicenseRequested = value;
                    FirePropertyChanged("IsLicenseRequested");
                }
            }
        }

        /// <summary>
        /// Derived from HasLicense on each read, so it never needs its own notification.
        /// </summary>
        public bool NeedsLicense { get { return !HasLicense; } }

        public bool CanConfigure { get; set; }

        /// <summary>
        /// Matches the name passed to FirePropertyChanged, so listeners can compare PropertyName
        /// against it.
        /// </summary>
        public static class PropertyNames {
            public const string IsLicenseRequested = "IsLicenseRequested";
        }

        /// <summary>
        /// Equality is the ordering's tie, so two products with the same Name and the same trailing
        /// version are equal even if the rest of their full names differ. The Contains check in
        /// FindProducts relies on this.
        /// </summary>
        public bool Equals(ProductInfo other) {
            return CompareTo(other) == 0;
        }

        public int CompareTo(ProductInfo other) {
            // A null other throws here, when other.Name is read.
            DebugTools.DevAssert(Name != ProductName.None && other.Name != ProductName.None, null);
            // compare versions off of last name
            String version = FullName.Split().Last();
            String otherVersion = other.FullName.Split().Last();

            Version xv = new Version(version);
            Version yv = new Version(otherVersion);

            // The enum order of Name decides first, and versions only break ties; for example,
            // equal names with 9.0 and 10.1 give -1.
            if (Name < other.Name) return -1;
            if (Name > other.Name) return 1;
            return xv.CompareTo(yv);
        }
    }

    public static class ProductSpy {
        /// <summary>
        /// Runs FindProducts on every read, so each access queries the installer again and returns
        /// a fresh list.
        /// </summary>
        public static ICollection<ProductInfo> InstalledProducts {
            get {
                return FindProducts();
            }
        }

        private static ICollection<ProductInfo> FindProducts() {
            var products = new List<ProductInfo>();

            // Maps a single product name to its installer upgrade code; the loops below would
            // handle more entries the same way.
            var productMap = new Dictionary<ProductName, Guid> {
                { ProductName.MathcadPrime, MsiHelper.MathcadPrimeUpgradeCode }
            };

            foreach (var kvp in productMap) {
                var productName = kvp.Key;
                var upgradeCode = kvp.Value;
                // Each related product code stands for one installation under that upgrade code,
                // and its display name and version are read from installer properties.
                var productCodes = MsiHelper.EnumRelatedProducts(upgradeCode);

                foreach (var productCode in productCodes) {
                    var productDisplayName = MsiHelper.GetProductInfo(productCode, MsiHelper.InstallProperty.InstalledProductName);
                    var productVersion = MsiHelper.GetProductInfo(productCode, MsiHelper.InstallProperty.VersionString);

                    if (productName == ProductName.MathcadPrime && !IsSupportedVersion(productVersion))
                        continue;

                    if (productDisplayName.IsNotEmpty()) {
                        var product = new ProductInfo(productName, productDisplayName) {
                            HasLicense = CheckLicense(productName),
                            CanConfigure = true
                        };
                        // CanConfigure was just set to true, so a license is requested exactly
                        // when CheckLicense found none.
                        product.IsLicenseRequested = product.NeedsLicense && product.CanConfigure;

                        // Contains uses Equals, so a second installation with the same name and
                        // version is dropped.
                        if (!products.Contains(product)) {
                            products.Add(product);
                        }
                    } else {
                        DebugTools.FailAssertion("No product name for product code {0}, product {1}", productCode, productName);
                    }
                }
            }

            // Sort uses CompareTo, giving name order then ascending version.
            products.Sort();
            return products;
        }

        // only handles Mathcad Prime for now
        private static bool IsSupportedVersion(string productVersion)
        {
            var minSupportedMajorVersion = new Version(12, 0, 0, 0);

            Version productVer;
            return Version.TryParse(productVersion, out productVer) && productVer >= minSupportedMajorVersion; 
        }

        // Install a license file for product.
        public static void InstallLicense(ProductInfo product, global::Valbeza.License.LicenseUriType licensePathForm, string licenseFile, CollectedData data) {
            // Any other product name is flagged through DebugTools and nothing is written.
            if (product.Name != ProductName.MathcadPrime)
            {
                DebugTools.FailAssertion(product.Name.ToString());
                return;
            }

            UpdateConfigFile(licensePathForm, licenseFile, data);
        }

        // Write license to a file
        public static string SaveLicense(string licenseContent) {
            if (!System.IO.Directory.Exists(LicenseDirectory)) {
                System.IO.Directory.CreateDirectory(LicenseDirectory);
            }

            string licenseFile = System.IO.Path.Combine(LicenseDirectory, "MathcadLicense.dat");
            int rev = 1;

            // Picks the first unused name: the base file, then ".1.dat", ".2.dat" and so on. If
            // the first two exist the text goes to the ".2.dat" file, so no earlier license file
            // is overwritten.
            while (System.IO.File.Exists(licenseFile)) {
                licenseFile = System.IO.Path.Combine(LicenseDirectory, String.Format("MathcadLicense.{0}.dat", rev));
                rev++;
            }

            using (var stream = new System.IO.FileStream(licenseFile, System.IO.FileMode.Create)) {
                using (var writer = new System.IO.StreamWriter(stream)) {
                    // WriteLine appends a line break after the license text.
                    writer.WriteLine(licenseContent);
                }
                stream.Close();
            }

            // return path to newly persisted license file.
            return licenseFile;
        }

        public static string LicenseDirectory
        {
            get
            {
                // A "license" subfolder of the common configuration folder from
                // UserSettingsProvider, shared by SaveLicense.
                return System.IO.Path.Combine(ConfigurationDirectory, "license");
            }
        }

        private static string ConfigurationDirectory
        {
            get
            {
                return UserSettingsProvider.CommonConfigFolderName;
            }
        }

#region Mathcad Prime config updates

        private static void UpdateConfigFile(global::Valbeza.License.LicenseUriType licensePathForm, string licensePath, CollectedData data)
        {
            var configFilePath = global::Valbeza.Properties.SettingsHelper.GetAllUsersMathcadPrimeConfigFile(true);

            var xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(configFilePath);

            // Takes the first element whose tag is the license settings namespace name; the file
            // must contain one, or the ChildNodes access below throws on null.
            var nameSpaceNode = xmlDoc.GetElementsByTagName(global::Valbeza.Properties.SettingsHelper.LicenseSettingsNamespace).Item(0) as System.Xml.XmlElement;
            var userSettings = nameSpaceNode.ChildNodes;
            // Every child is cast to XmlElement, so any non-element child node makes the loop
            // throw InvalidCastException. Settings with other name attributes are left untouched.
            foreach (System.Xml.XmlElement setting in userSettings) {
                var attribute = setting.GetAttribute("name");
                switch (attribute) {
                    case "LicensePathForm":
                        UpdateSettingValue(xmlDoc, setting, licensePathForm.ToString());
                        break;
                    case "LicensePath":
                        UpdateSettingValue(xmlDoc, setting, licensePath);
                        break;
                }
            }

            // Saved before the product-code step, so the new path persists even if reading hash
            // codes afterwards fails.
            xmlDoc.Save(configFilePath);
            
            // if we update the license on the fly, we must also update license registry entries for the product code (if user didn't choose a trial)
            var isStandardUriForm = licensePathForm == global::Valbeza.License.LicenseUriType.StandardUriForm;
            var isTrialRequest = data.IsTrialRequest;
            var productCode = data.ProductCode;

            // All three must hold: a hosted or combined form, a missing product code or a trial
            // request each skip the product-code update.
            if (isStandardUriForm && productCode != null && !isTrialRequest) {
                var productCodeString = data.ProductCode.ToString();

                // Each hash code read from the saved license file is assigned the product code
                // string via LicenseConfigProvider.SetProductCode.
                var hashCodes = global::Valbeza.License.LicenseManager.GetLicenseHashCodesFromFile(licensePath);
                if (hashCodes.IsNotEmpty()) {
                    hashCodes.Each(code => {
                        global::Valbeza.License.LicenseConfigProvider.SetProductCode(code, productCodeString);
                    });
                }
            }
        }

        private static void UpdateSettingValue(System.Xml.XmlDocument xmlDoc, System.Xml.XmlElement setting, String value) {
            // The setting must already have a value child; it is swapped for a new element holding
            // the text rather than edited in place.
            var oldValueNode = setting.GetElementsByTagName("value").Item(0) as System.Xml.XmlElement;
            var newValueNode = xmlDoc.CreateElement("value");
            newValueNode.InnerText = value;
            setting.ReplaceChild(newValueNode, oldValueNode);
        }

#endregion

        // Check if product has a valid license.
        private static bool CheckLicense(ProductName product) {
            // Only the mapped product is checked; any other name is flagged through DebugTools and
            // reported as unlicensed.
            if (product == ProductName.MathcadPrime)
            {
                return CheckMathcadPrimeLicense();
            }

            DebugTools.FailAssertion(product.ToString());
            return false;
        }

        private static bool CheckMathcadPrimeLicense()
        {
            try
            {
                global::Valbeza.License.LicenseUriType licensePathForm;
                string licensePath;
                // No stored license setting counts as unlicensed.
                if (!global::Valbeza.Properties.SettingsHelper.GetMathcadPrimeLicenseUriTypeAndPath(out licensePathForm, out licensePath))
                {
                    return false;
                }

                // A standard path must name an existing file, while the hosted and combined forms
                // only need a non-empty value.
                switch (licensePathForm) {
                    case global::Valbeza.License.LicenseUriType.StandardUriForm:
                        return System.IO.File.Exists(licensePath);
                    case global::Valbeza.License.LicenseUriType.HostedUriForm:
                    case global::Valbeza.License.LicenseUriType.CombinedPathValueForm:
                        return !String.IsNullOrEmpty(licensePath);
                    default:
                        return false;
                }
            } catch (Exception /*ignore*/) {
                // Any exception while reading the settings or probing the file is treated as no
                // license.
                return false;
            }
        }
    }
}
