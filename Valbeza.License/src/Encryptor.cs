/*
 * Encrypts and compares protected-content passwords with AES under the licence's key and init
 * vector, fetched anew on each call through CreateAes. While the licence's key and vector stay the
 * same, the same text encrypts to the same bytes, which lets MatchesEncrypted compare by
 * re-encrypting instead of decrypting. VersionOf maps every format version to V1, so
 * ShouldUpdateEncryption returns false and UpdateEncryption decrypts and re-encrypts with the same
 * scheme.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Valbeza.Services;

namespace Valbeza.License
{
    /// <summary>
    /// Encrypts passwords with AES, using the key and init vector that the granted licence carries
    /// (see <see cref="LicenseManager.GetEncryptionKey"/>). Without a licence there is no key, and
    /// encrypting or checking a password fails.
    /// </summary>
    public class Encryptor : IEncryptor
    {
        /// <summary>
        /// The only encryption there is; every format version was written with it.
        /// </summary>
        private const EncryptorVersion CurrentVersion = EncryptorVersion.V1;

        private readonly LicenseManager _licenseManager;

        public Encryptor(LicenseManager licenseManager)
        {
            _licenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));
        }

        public byte[] Encrypt(string text)
        {
            return Encrypt(text, CurrentVersion);
        }

        public bool MatchesEncrypted(byte[] encrypted, string text)
        {
            // Null input gives false before any licence lookup; otherwise a missing licence makes
            // CreateAes throw rather than this returning false.
            return encrypted != null && text != null && Encrypt(text).SequenceEqual(encrypted);
        }

        public bool ShouldUpdateEncryption(Version formatVersion)
        {
            return VersionOf(formatVersion) != CurrentVersion;
        }

        public byte[] UpdateEncryption(byte[] encrypted, Version formatVersion)
        {
            // Decrypting bytes that were not made with this key typically throws a
            // CryptographicException, because the padding then fails its check.
            return Encrypt(Decrypt(encrypted, VersionOf(formatVersion)), CurrentVersion);
        }

        private static EncryptorVersion VersionOf(Version formatVersion)
        {
            return EncryptorVersion.V1;
        }

        private byte[] Encrypt(string text, EncryptorVersion version)
        {
            using (var aes = CreateAes(version))
            using (var encryptor = aes.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                // With the default CBC mode and PKCS7 padding, the output is rounded up to the
                // 16-byte block with at least one pad byte: 5 bytes of UTF-8 give 16, and 16 give
                // 32.
                return encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
            }
        }

        private string Decrypt(byte[] encrypted, EncryptorVersion version)
        {
            using (var aes = CreateAes(version))
            using (var decryptor = aes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length));
            }
        }

        private Aes CreateAes(EncryptorVersion version)
        {
            var key = _licenseManager.GetEncryptionKey(version);
            var initVector = _licenseManager.GetEncryptionInitVector(version);
            if (key == null || initVector == null)
            {
                throw new InvalidOperationException("Protected content cannot be encrypted without a licence.");
            }
            var aes = Aes.Create();
            // The Key setter rejects any length other than 16, 24 or 32 bytes with a
            // CryptographicException.
            aes.Key = key;
            aes.IV = initVector;
            return aes;
        }
    }
}
