/*
 * Joins filter pairs with "|" through each pair's ToString, which returns only FilterString, so
 * Extension never appears in the combined filter string.
 */
namespace Valbeza.Controls.Core
{
    public struct FileDialogFilterPair
    {
        public string FilterString;
        public string Extension;

        public override string ToString()
        {
            return this.FilterString;
        }
    }

    public static class FileDialogFilterExtensions
    {
        public static string ToFilterString(this System.Collections.Generic.IEnumerable<FileDialogFilterPair> filterList)
        {
            return string.Join("|", filterList);
        }
    }
}
