using System;

namespace Valbeza.Services
{
    /// <summary>
    /// Encrypts the passwords of protected regions, and checks a typed password against a saved
    /// one without decrypting it for the caller.
    /// </summary>
    public interface IEncryptor
    {
        byte[] Encrypt(string text);

        bool MatchesEncrypted(byte[] encrypted, string text);

        /// <summary>
        /// True when passwords saved by a worksheet of that format version were encrypted in
        /// another way than the current one.
        /// </summary>
        bool ShouldUpdateEncryption(Version formatVersion);

        /// <summary>
        /// The password saved by a worksheet of that format version, encrypted the current way.
        /// </summary>
        byte[] UpdateEncryption(byte[] encrypted, Version formatVersion);
    }
}
