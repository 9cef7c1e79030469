/*
 * Status values used for an item's conversion step, its save step and its combined Status.
 */
namespace WorkSheetConverterControl
{
    public enum ConverterStatus {
        None,
        InProgress,
        CompleteOK,
        Error,
        Queued,
        NoLicense
    }
}
