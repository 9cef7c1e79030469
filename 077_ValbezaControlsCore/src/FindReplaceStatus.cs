namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Outcome codes for find and replace; several report failure rather than a match.
    /// </summary>
    public enum FindReplaceStatus
    {
        Empty,
        EndOfDocument,
        BeginningOfDocument,
        ExecuteReplaceInScopeFailed,
        ExecuteReplaceFailed,
        NotFound,
        InvalidOperation
    }
}
