/*
 * The shared limit of 31 for password length in the protection dialogs.
 */
namespace Valbeza.Controls.Core.Protection
{
    public static class ProtectionDialogsCommon
    {
        public const int MaxPasswordLength = 31;
    }
}
