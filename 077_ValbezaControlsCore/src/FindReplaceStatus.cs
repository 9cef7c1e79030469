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
        No,
        // The find bar's states: nothing asked yet, no place to search from, a search that
        // stopped at an end of the document (so the next one wraps), and one that found nothing.
        None = 8,
        NothingSelected = 16,
        FoundTextAtTheEnd = EndOfDocument,
        FoundTextAtTheBeginning = BeginningOfDocument,
        FoundNothing = NotFound
    }
}
