using Microsoft.Win32;

namespace Valbeza.License
{
    /// <summary>
    /// The licence entries kept in the registry for the current user.
    /// </summary>
    public static class LicenseConfigProvider
    {
        private const string ProductCodesKey = @"Software\VALBEZA\Mathcad Prime\License\ProductCodes";

        /// <summary>
        /// Records the product code that the licence with this hash code was bought under.
        /// </summary>
        public static void SetProductCode(string licenseHashCode, string productCode)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(ProductCodesKey))
            {
                key.SetValue(licenseHashCode, productCode);
            }
        }
    }
}
