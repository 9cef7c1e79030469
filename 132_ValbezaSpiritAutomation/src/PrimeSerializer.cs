/*
 * Reports the application and serialization format versions of the running build, read once from a
 * serialization helper set up for writing. AnalyzeFile hands back a new FileAnalyzerApi whose file
 * name and versions can be set only from inside this assembly.
 */
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Static holder for the application and serialization (format) versions, read once in the
    /// static constructor through a serialization helper set up for writing.
    /// </summary>
    public class PrimeSerializer
    {
        private static string _appVersion;
        private static string _serializationVersion;

        static PrimeSerializer()
        {
            // A static constructor runs once, before any static member is first used, so both
            // version strings stay fixed for the life of the process.
            var serializationHelper = new SerializationHelper();
            serializationHelper.InitializeForWrite(string.Empty);
            _appVersion = serializationHelper.AppVersion.ToString();
            _serializationVersion = serializationHelper.FormatVersion.ToString();
        }

        public static FileAnalyzerApi AnalyzeFile(string fileName)
        {
            var fileAnalyzerApi = new FileAnalyzerApi();

            return fileAnalyzerApi;
        }

        public static string CurrentAppVersion
        {
            get { return _appVersion; }
        }

        public static string CurrentSerializationVersion
        {
            get { return _serializationVersion; }
        }
    }


    /// <summary>
    /// The setters are internal, so only code in this assembly can fill the file name and versions;
    /// outside callers can only read them.
    /// </summary>
    public class FileAnalyzerApi
    {
        public string FileName
        {
            get;
            internal set;
        }

        public string AppVersion
        {
            get;
            internal set;
        }

        public string SerializationVersion
        {
            get;
            internal set;
        }
    }
}
