namespace Valbeza.Controls.Core
{
    public static class FindReplaceStatusExtensions
    {
        /// <summary>
        /// A null status is not counted as empty.
        /// </summary>
        public static bool IsEmpty(this FindReplaceStatus? findReplaceStatus)
        {
            return findReplaceStatus != null && findReplaceStatus.Value.IsEmpty();
        }

        public static bool IsEmpty(this FindReplaceStatus findReplaceStatus)
        {
            return findReplaceStatus == FindReplaceStatus.Empty;
        }

        public static bool IsAtDocumentBoundary(this FindReplaceStatus findReplaceStatus)
        {
            // True if either boundary flag is set, even when other flags are also set.
            return findReplaceStatus.HasFlag(FindReplaceStatus.EndOfDocument) ||
                   findReplaceStatus.HasFlag(FindReplaceStatus.BeginningOfDocument);
        }
    }
}
