using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Valbeza.IO
{
    /// <summary>
    /// Paths of the program's folders and relative paths between files.
    /// </summary>
    public static class FileUtils
    {
        public static string GetAssemblyFolder(Assembly assembly)
        {
            return Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
        }

        /// <summary>
        /// The program's folder under the user's local application data.
        /// </summary>
        public static string GetLocalApplicationDataPath(bool appendTrailingSlash)
        {
            return ProgramFolder(Environment.SpecialFolder.LocalApplicationData, appendTrailingSlash);
        }

        /// <summary>
        /// The program's folder under the application data common to all users.
        /// </summary>
        public static string GetCommonConfigFolderPath(bool appendTrailingSlash)
        {
            return ProgramFolder(Environment.SpecialFolder.CommonApplicationData, appendTrailingSlash);
        }

        /// <summary>
        /// <paramref name="path"/> relative to the folder <paramref name="baseFolder"/>: "" for an
        /// empty folder, else the relative path when the file lies under the folder (or, with
        /// <paramref name="allowParentFolders"/>, anywhere on the same drive, reached through
        /// "..\"), else the full path.
        /// </summary>
        public static string EvaluateRelativePath(string baseFolder, string path, bool allowParentFolders)
        {
            if (string.IsNullOrEmpty(baseFolder))
            {
                return string.Empty;
            }
            var fullPath = Path.GetFullPath(path);
            var baseParts = Split(Path.GetFullPath(baseFolder));
            var pathParts = Split(fullPath);
            var common = 0;
            while (common < baseParts.Count && common < pathParts.Count
                   && string.Equals(baseParts[common], pathParts[common], StringComparison.OrdinalIgnoreCase))
            {
                common++;
            }
            var ups = baseParts.Count - common;
            if (common == 0 || ups > 0 && !allowParentFolders)
            {
                return fullPath;
            }
            var relative = Enumerable.Repeat("..", ups).Concat(pathParts.Skip(common));
            return string.Join(Path.DirectorySeparatorChar.ToString(), relative);
        }

        private static List<string> Split(string fullPath)
        {
            return fullPath.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private static string ProgramFolder(Environment.SpecialFolder root, bool appendTrailingSlash)
        {
            var name = Assembly.GetEntryAssembly()?.GetName().Name ?? "Valbeza";
            var folder = Path.Combine(Environment.GetFolderPath(root), name);
            return appendTrailingSlash ? folder + Path.DirectorySeparatorChar : folder;
        }
    }

    /// <summary>
    /// Writes a resource embedded in an assembly to a file.
    /// </summary>
    public static class EmbeddedResourceCopier
    {
        public static void Copy(Assembly assembly, string resourceName, string destinationPath)
        {
            using (var source = assembly.GetManifestResourceStream(resourceName))
            {
                if (source == null)
                {
                    throw new FileNotFoundException("No embedded resource " + resourceName + " in " + assembly.GetName().Name);
                }
                using (var destination = File.Create(destinationPath))
                {
                    source.CopyTo(destination);
                }
            }
        }
    }
}
