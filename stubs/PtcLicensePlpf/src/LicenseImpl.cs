// Stand-in for the licensing library that the installed product's licence source comes from
// (not served by any package registry). It grants nothing: every request for a licence is
// refused, it holds no encryption key and computes no host id.
using System;
using Valbeza.License;

namespace PtcLicensePlpf
{
    public class LicenseImpl : ILicenseProvider
    {
        public bool CheckOutLicense(out LicenseType licenseType, out DateTime? expirationDate)
        {
            licenseType = LicenseType.NotLicensed;
            expirationDate = null;
            return false;
        }

        public void ReturnLicense()
        {
        }

        public byte[] GetEncryptionKey(EncryptorVersion version)
        {
            return null;
        }

        public byte[] GetEncryptionInitVector(EncryptorVersion version)
        {
            return null;
        }

        public string GetHostId()
        {
            return null;
        }

        public LicenseInfo GetLicenseInfo()
        {
            return null;
        }

        public bool BorrowLicense(DateTime returnDate)
        {
            return false;
        }

        public void ReturnBorrowedLicense()
        {
        }
    }
}
