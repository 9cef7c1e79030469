using System.IO;

namespace Valbeza.IO
{
    /// <summary>
    /// File-system operations as a service, so that tests can put in their own.
    /// </summary>
    public interface IFileOperationsProvider
    {
        string CurrentDirectory { get; set; }

        bool FileExists(string path);

        bool DirectoryExists(string path);

        /// <summary>
        /// Creates the folder (and its parents); null when it could not be created.
        /// </summary>
        DirectoryInfo CreateDirectory(string path);

        string[] GetFiles(string directory, string searchPattern);

        string GetFullPath(string path);

        string GetExtension(string path);

        TextReader GetFileReader(string path);

        TextWriter GetFileWriter(string path);
    }

    /// <summary>
    /// <see cref="IFileOperationsProvider"/> on the real file system.
    /// </summary>
    public class FileOperationsProvider : IFileOperationsProvider
    {
        public string CurrentDirectory
        {
            get => Directory.GetCurrentDirectory();
            set => Directory.SetCurrentDirectory(value);
        }

        public bool FileExists(string path) => File.Exists(path);

        public bool DirectoryExists(string path) => Directory.Exists(path);

        public DirectoryInfo CreateDirectory(string path)
        {
            try
            {
                return Directory.CreateDirectory(path);
            }
            catch (IOException)
            {
                return null;
            }
            catch (System.UnauthorizedAccessException)
            {
                return null;
            }
        }

        public string[] GetFiles(string directory, string searchPattern) => Directory.GetFiles(directory, searchPattern);

        public string GetFullPath(string path) => Path.GetFullPath(path);

        public string GetExtension(string path) => Path.GetExtension(path);

        public TextReader GetFileReader(string path) => new StreamReader(path);

        public TextWriter GetFileWriter(string path) => new StreamWriter(path);
    }
}
