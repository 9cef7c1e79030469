/*
 * Builds the paths of the converter's log files. Temporary logs get fixed names in the user's temp
 * folder. Per-file logs are named by appending a suffix to a given path.
 */
using ProductInfo;

namespace ConverterShared
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class LogUtilities
    {
        private const string _tempExceptionsLogFileName = "mathcad-mcdx-converter-exceptions-log.txt";
        private const string _exceptionsLogSuffix = "_exceptions_log.txt";

        public static string TempExceptionsLogFile
        {
            get
            {
                return System.IO.Path.Combine(System.IO.Path.GetTempPath(), _tempExceptionsLogFileName);
            }
        }

        public static string GetExceptionsLogFile(string filePath)
        {
            return GetExceptionsLogFile(filePath, 0);
        }

        public static string GetExceptionsLogFile(string filePath, int index)
        {
            // Index 0 adds nothing, so "C:\out\a.mcdx" gives "C:\out\a.mcdx_exceptions_log.txt",
            // while index 2 gives "C:\out\a.mcdx_2_exceptions_log.txt".
            return filePath + (index != 0 ? "_" + index.ToString() : string.Empty) + _exceptionsLogSuffix;
        }

        private const string _tempLogFileName = "mathcad-mcdx-converter-log.xml";

        public static string TempLogFile
        {
            get
            {
                return System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                    _tempLogFileName);
            }
        }

        private const string _logSuffix = ".xml";

        public static string GetLogFile(string filePath)
        {
            // Appends rather than replaces the extension: "a.mcdx" gives "a.mcdx.xml".
            return filePath + _logSuffix;
        }
    }
}
