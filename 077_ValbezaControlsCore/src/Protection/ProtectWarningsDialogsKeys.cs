/*
 * The resource key for the warning about an active OLE object.
 */
namespace Valbeza.Controls.Core.Protection
{
    public static class ProtectWarningsDialogsKeys
    {
        public const string ActiveOleWarningMessageKey = @"ActiveOleWarningMessage";
    }
}
