using System;
using Valbeza.Services;

namespace Valbeza.Controls.Core.Protection
{
    /// <summary>
    /// What protection to apply to a region.
    /// </summary>
    [Flags]
    public enum ProtectionLevel
    {
        None = 0,
        /// <summary>
        /// The region's content cannot be activated (edited).
        /// </summary>
        ActivationBlocked = 1,
        /// <summary>
        /// The region cannot be selected.
        /// </summary>
        SelectionBlocked = 2,
        /// <summary>
        /// The region's display state (collapsed or expanded) cannot be changed.
        /// </summary>
        GrowShrinkBlocked = 4,
        Default = ActivationBlocked
    }

    /// <summary>
    /// The protection of a region: its level, the encrypted password (none when it is protected
    /// without one) and when it was protected. Immutable.
    /// </summary>
    public class ProtectionData
    {
        /// <summary>
        /// An empty or null password protects without a password. A password is encrypted by the
        /// registered <see cref="IEncryptor"/>.
        /// </summary>
        public ProtectionData(string password, DateTime timestamp, bool showTimestamp, ProtectionLevel protectionLevel)
        {
            EncryptedPassword = string.IsNullOrEmpty(password) ? null : GetEncryptor().Encrypt(password);
            Timestamp = timestamp;
            ShowTimestamp = showTimestamp;
            Level = protectionLevel;
        }

        /// <summary>
        /// The protection as a worksheet saved it: the password already encrypted (none for null or
        /// empty).
        /// </summary>
        public ProtectionData(byte[] encryptedPassword, DateTime timestamp, bool showTimestamp, ProtectionLevel protectionLevel)
        {
            EncryptedPassword = encryptedPassword != null && encryptedPassword.Length > 0 ? encryptedPassword : null;
            Timestamp = timestamp;
            ShowTimestamp = showTimestamp;
            Level = protectionLevel;
        }

        /// <summary>
        /// The protection read from a worksheet of that format version, with its password encrypted
        /// the current way.
        /// </summary>
        public ProtectionData(ProtectionData source, Version formatVersion)
        {
            EncryptedPassword = source.HasPassword ? GetEncryptor().UpdateEncryption(source.EncryptedPassword, formatVersion) : null;
            Timestamp = source.Timestamp;
            ShowTimestamp = source.ShowTimestamp;
            Level = source.Level;
        }

        public byte[] EncryptedPassword { get; }

        public bool HasPassword => EncryptedPassword != null && EncryptedPassword.Length > 0;

        public DateTime? Timestamp { get; }

        public bool ShowTimestamp { get; }

        public ProtectionLevel Level { get; }

        private static IEncryptor GetEncryptor()
        {
            return AppServiceRegistry.GetService<IEncryptor>()
                ?? throw new InvalidOperationException("No encryptor is registered for protection passwords.");
        }
    }

    public static class ProtectionDataExtension
    {
        /// <summary>
        /// The level of the protection; None for no protection (null).
        /// </summary>
        public static ProtectionLevel ProtectionLevel(this ProtectionData protectionData)
        {
            return protectionData?.Level ?? Protection.ProtectionLevel.None;
        }

        public static bool IsProtected(this ProtectionLevel level)
        {
            return level != Protection.ProtectionLevel.None;
        }

        public static bool IsActivationProtected(this ProtectionLevel level)
        {
            return (level & Protection.ProtectionLevel.ActivationBlocked) != 0;
        }

        public static bool IsSelectionProtected(this ProtectionLevel level)
        {
            return (level & Protection.ProtectionLevel.SelectionBlocked) != 0;
        }

        public static bool IsDisplayStateProtected(this ProtectionLevel level)
        {
            return (level & Protection.ProtectionLevel.GrowShrinkBlocked) != 0;
        }
    }
}
