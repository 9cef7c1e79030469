/*
 * Resource keys for the protect dialog's title, button and option labels; each value equals its
 * constant name.
 */
namespace Valbeza.Controls.Core.Protection
{
    public static class ProtectDialogKeys
    {
        public const string ProtectDialogTitle = @"ProtectDialogTitle";
        public const string ProtectButtonTitle = @"ProtectButtonTitle";
        public const string LockDisplayStateLabel = @"LockDisplayStateLabel";
        public const string ShowAreaBorderTitle = @"ShowAreaBorderTitle";
    }
}
