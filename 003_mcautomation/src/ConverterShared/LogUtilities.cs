using System.IO;
using System.Runtime.InteropServices;

namespace ConverterShared
{
    [ComVisible(false)]
    public class LogUtilities
    {
        private const string _tempExceptionsLogFileName = "mathcad-mcdx-converter-exceptions-log.txt";
        private const string _exceptionsLogSuffix = "_exceptions_log.txt";

        private const string _tempLogFileName = "mathcad-mcdx-converter-log.xml";
        private const string _logSuffix = ".xml";

        /// <summary>
        /// Get the path to temporaty exceptions log file.
        /// </summary>
        public static string TempExceptionsLogFile => Path.Combine(Path.GetTempPath(), _tempExceptionsLogFileName);

        /// <summary>
        /// Get the path to base resulting exceptions log file.
        /// </summary>
        /// <param name="filePath">The path to resultig file.</param>
        /// <returns>Path to the log file.</returns>
        public static string GetExceptionsLogFile(string filePath) => GetExceptionsLogFile(filePath, 0);

        /// <summary>
        /// Get the path to resulting exceptions log file.
        /// Resulting exceptions log files could have numbers.
        /// For example: worksheet.mcdx_1_exceptions_log.txt.
        /// The suffix(number) shows the log index in sequence of logs.
        /// </summary>
        /// <param name="filePath">The path to resultig file.</param>
        /// <param name="index">Log index in the sequence.</param>
        /// <returns></returns>
        public static string GetExceptionsLogFile(string filePath, int index)
        {
            // Index 0 adds no number, e.g. "a.mcdx" gives "a.mcdx_exceptions_log.txt" and index 1
            // gives "a.mcdx_1_exceptions_log.txt".
            return filePath + (index != 0 ? "_" + index : string.Empty) + _exceptionsLogSuffix;
        }

        /// <summary>
        /// Get the path to temporaty log file.
        /// </summary>
        public static string TempLogFile => Path.Combine(Path.GetTempPath(), _tempLogFileName);
        
        /// <summary>
        /// Get the path to resulting log file.
        /// </summary>
        /// <param name="filePath">The path to resultig file.</param>
        public static string GetLogFile(string filePath) => filePath + _logSuffix;
    }
}
