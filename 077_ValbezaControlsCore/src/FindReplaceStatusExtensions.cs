/*
 * Helpers that test a find/replace status against its empty and document-boundary values.
 */
namespace Valbeza.Controls.Core
{
    public static class FindReplaceStatusExtensions
    {
        /// <summary>
        /// A null status counts as not empty, so this returns false for null rather than treating
        /// it as Empty.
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
            // True if the status is either document boundary value.
            return findReplaceStatus == FindReplaceStatus.EndOfDocument ||
                   findReplaceStatus == FindReplaceStatus.BeginningOfDocument;
        }
    }
}
