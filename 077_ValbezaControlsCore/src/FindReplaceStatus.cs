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
        InvalidOperation,
        /// <summary>The query was not carried out here (a box that never replaces).</summary>
        No
    }
}
