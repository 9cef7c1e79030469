/*
 * Resource keys for the unprotect dialog's title, button and question text, each equal to its
 * constant name.
 */
namespace Valbeza.Controls.Core.Protection
{
    public static class UnprotectDialogKeys
    {
        public const string UnprotectDialogTitle = @"UnprotectDialogTitle";
        public const string UnprotectButtonTitle = @"UnprotectButtonTitle";
        public const string UnprotectQuestion = @"UnprotectQuestion";
    }
}
