/*
 * Builds log file paths for the converter: two fixed file names in the user's temp folder, and
 * per-file names formed by appending a suffix to a given path. The per-file methods only join
 * strings, so the input path keeps its own extension and is not checked.
 */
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

        public static string TempExceptionsLogFile
        {
            get
            {
                return Path.Combine(Path.GetTempPath(), _tempExceptionsLogFileName);
            }
        }

        public static string GetExceptionsLogFile(string filePath)
        {
            return GetExceptionsLogFile(filePath, 0);
        }

        public static string GetExceptionsLogFile(string filePath, int index)
        {
            // Index 0 adds nothing: doc.mcd gives doc.mcd_exceptions_log.txt, while index 2 gives
            // doc.mcd_2_exceptions_log.txt.
            return filePath + (index != 0 ? "_" + index.ToString() : string.Empty) + _exceptionsLogSuffix;
        }

        public static string TempLogFile
        {
            get
            {
                return Path.Combine(Path.GetTempPath(), _tempLogFileName);
            }
        }

        public static string GetLogFile(string filePath)
        {
            return filePath + _logSuffix;
        }
    }
}
