using System.IO;

namespace Spirit
{
    /// <summary>
    /// The name a document shows for a file path: the file's name, or the given name when there is
    /// no path.
    /// </summary>
    internal static class FilePathToNameConverter
    {
        public static string Convert(string filePath, string defaultName)
        {
            return string.IsNullOrEmpty(filePath) ? defaultName : Path.GetFileName(filePath);
        }
    }
}
