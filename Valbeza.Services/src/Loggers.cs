using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Valbeza.Services
{
    public interface IApplicationLogger
    {
        /// <summary>
        /// Writes a log file for the category and returns its path, or null when it could not be written.
        /// </summary>
        string WriteToLog(string category, string message);

        /// <summary>
        /// The path of the log file written last, or null.
        /// </summary>
        string GetLastApplicationLogPath();
    }

    public interface IExceptionLogger
    {
        /// <summary>
        /// The folder that logs go to; null means the application's default log folder.
        /// </summary>
        string LogFolder { get; set; }

        /// <summary>
        /// Writes the exception to a log file and returns its path, or null when it could not be written.
        /// </summary>
        string LogException(Exception exception);

        /// <summary>
        /// The path of the log file written last, or null.
        /// </summary>
        string GetLastApplicationLogPath();
    }

    /// <summary>
    /// Writes each log to its own file in the log folder.
    /// </summary>
    public class ApplicationLogger : IApplicationLogger
    {
        private string _lastLogPath;

        /// <summary>
        /// The folder that logs go to; null means <see cref="DefaultLogFolder"/>.
        /// </summary>
        public string LogFolder { get; set; }

        public static string DefaultLogFolder
        {
            get
            {
                var name = Assembly.GetEntryAssembly()?.GetName().Name ?? "Valbeza";
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), name, "Logs");
            }
        }

        public string WriteToLog(string category, string message)
        {
            var path = Write(category, message);
            if (path != null)
            {
                _lastLogPath = path;
            }
            return path;
        }

        public string GetLastApplicationLogPath()
        {
            return _lastLogPath;
        }

        protected string Write(string category, string text)
        {
            try
            {
                var folder = LogFolder ?? DefaultLogFolder;
                Directory.CreateDirectory(folder);
                var stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture);
                var path = Path.Combine(folder, $"{category}_{stamp}_{Guid.NewGuid():N}.log");
                File.WriteAllText(path, text);
                return path;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Writes each exception, with its inner exceptions and stack traces, to its own log file.
    /// </summary>
    public class ExceptionLogger : ApplicationLogger, IExceptionLogger
    {
        /// <summary>
        /// The program whose exceptions these are; its name starts the log files' names.
        /// </summary>
        public string SubProduct { get; set; }

        public string LogException(Exception exception)
        {
            return WriteToLog(SubProduct == null ? "Exception" : SubProduct + "_Exception", $"{DateTime.Now:O}{Environment.NewLine}{exception}");
        }
    }
}
