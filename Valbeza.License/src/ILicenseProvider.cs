using System;

namespace Valbeza.License
{
    /// <summary>
    /// The licence source that <see cref="LicenseManager"/> asks: the licensing library of the
    /// installed product.
    /// </summary>
    public interface ILicenseProvider
    {
        /// <summary>
        /// Asks for a licence. False when none is granted; otherwise the licence's type and
        /// expiration date.
        /// </summary>
        bool CheckOutLicense(out LicenseType licenseType, out DateTime? expirationDate);

        /// <summary>
        /// Gives a checked-out licence back.
        /// </summary>
        void ReturnLicense();

        /// <summary>
        /// The key (and init vector) that the granted licence carries for encrypting protected
        /// content; null when there is none.
        /// </summary>
        byte[] GetEncryptionKey(EncryptorVersion version);

        byte[] GetEncryptionInitVector(EncryptorVersion version);

        /// <summary>
        /// The host id the licensing library computes for this machine, or null.
        /// </summary>
        string GetHostId();

        /// <summary>
        /// What the granted licence says about itself; null when none is granted.
        /// </summary>
        LicenseInfo GetLicenseInfo();

        /// <summary>
        /// Borrows the licence checked out from a server until <paramref name="returnDate"/>;
        /// false when the server does not lend it.
        /// </summary>
        bool BorrowLicense(DateTime returnDate);

        /// <summary>
        /// Gives a borrowed licence back to its server.
        /// </summary>
        void ReturnBorrowedLicense();
    }
}
