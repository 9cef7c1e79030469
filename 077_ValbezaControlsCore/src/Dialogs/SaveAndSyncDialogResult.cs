using System.Diagnostics.CodeAnalysis;

namespace Valbeza.Controls.Core.Dialogs
{
    /// <summary>
    /// Dialog results for the SAveAndSyncDialog.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    public enum SaveAndSyncDialogResult
    {
        /// <summary>
        /// None means the dialog has not returned a choice yet.
        /// </summary>
        None,
        /// <summary>
        /// Save and sync saves and also updates the linked data; Save without sync only saves.
        /// </summary>
        SaveAndSync,
        SaveWithoutSync,
        Cancel
    }
}
