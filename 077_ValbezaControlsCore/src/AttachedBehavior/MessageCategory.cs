using System.Diagnostics.CodeAnalysis;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    /// <summary>
    /// Category of service message behavior.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public enum MessageCategory
    {
        /// <summary>
        /// General is the default category, with no OLE-specific meaning.
        /// </summary>
        General,
        /// <summary>
        /// General error - depends on error code.
        /// </summary>
        OleServerError,

        ServerBusy,

        /// <summary>
        /// Error message sent when an error occur when updating the OleObject fallback.
        /// </summary>
        Render,

        /// <summary>
        /// Warning message sent when OleObject fallback is not synchronized with the object.
        /// Occurs when the object has not been updated after editing.
        /// </summary>
        UnsynchronizedResults,

        /// <summary>
        /// Warning that the object's values may have been changed outside the worksheet's
        /// assignments (for example, edited while shown by its server).
        /// </summary>
        ConflictAssignment,

        /// <summary>
        /// An error about the object's data (for example, results saved that will not be valid
        /// when the document is opened again).
        /// </summary>
        Error,

        /// <summary>
        /// A notification that is only a warning.
        /// </summary>
        WarningNotification
    }
}
