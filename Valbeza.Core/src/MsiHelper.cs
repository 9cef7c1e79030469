using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Valbeza
{
    /// <summary>
    /// Reads the Windows Installer's records of installed products (msi.dll).
    /// </summary>
    public static class MsiHelper
    {
        /// <summary>
        /// The upgrade code that the program's installer gives every version of the product. The
        /// installer is not part of this tree; its package must carry this code.
        /// </summary>
        public static readonly Guid MathcadPrimeUpgradeCode = new Guid("9b51995b-1790-45b0-9a55-56fc436b80fd");

        /// <summary>
        /// Installer properties of a product; the names are the installer's property names.
        /// </summary>
        public enum InstallProperty
        {
            InstalledProductName,
            VersionString
        }

        private const uint ErrorSuccess = 0;
        private const uint ErrorMoreData = 234;

        /// <summary>
        /// The product codes of the installed products that share the upgrade code.
        /// </summary>
        public static IList<string> EnumRelatedProducts(Guid upgradeCode)
        {
            var productCodes = new List<string>();
            var buffer = new StringBuilder(39);
            for (uint index = 0; MsiEnumRelatedProducts(upgradeCode.ToString("B"), 0, index, buffer) == ErrorSuccess; index++)
            {
                productCodes.Add(buffer.ToString());
            }
            return productCodes;
        }

        /// <summary>
        /// The value of an installer property of an installed product, or null.
        /// </summary>
        public static string GetProductInfo(string productCode, InstallProperty property)
        {
            uint length = 256;
            var buffer = new StringBuilder((int)length);
            var result = MsiGetProductInfo(productCode, property.ToString(), buffer, ref length);
            if (result == ErrorMoreData)
            {
                buffer = new StringBuilder((int)++length);
                result = MsiGetProductInfo(productCode, property.ToString(), buffer, ref length);
            }
            return result == ErrorSuccess ? buffer.ToString() : null;
        }

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiEnumRelatedProducts(string lpUpgradeCode, uint dwReserved, uint iProductIndex, StringBuilder lpProductBuf);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiGetProductInfo(string szProduct, string szProperty, StringBuilder lpValueBuf, ref uint pcchValueBuf);
    }
}
