/*
 * Helpers for file access: releasing a file stream, blocking on a wait handle with a timeout, and
 * sniffing a file's contents to decide whether it is a zip-based package, judged by its leading
 * "PK" bytes and extension, or an XML worksheet. Both sniffing methods open the file for reading
 * with full sharing through PackageOperationsProvider, turn any exception into a false result, and
 * release the stream in a finally block. The nested Extension class holds the extension constants
 * the checks compare against.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Valbeza.IO;

namespace Valbeza.Controls.Core
{
    public class FileManager
    {
        /// <summary>
        /// Accepts null so finally blocks can call it even when opening the file threw before the
        /// stream was assigned.
        /// </summary>
        public static void EnsureStreamRelease(FileStream stream)
        {
            // Close handles open file.
            // Dispose required if input is not a file.   
            if (stream != null)
            {
                stream.Close();
                stream.Dispose();
            }
        }

        public static void WaitFor(int seconds, WaitHandle handle)
        {
            WaitHandle[] waiter = new WaitHandle[] { handle };
            // Seconds become milliseconds, e.g. 5 gives 5000; a negative value passes through
            // unscaled, so -1 stays Timeout.Infinite and waits forever.
            int waitTime = seconds < 0 ? seconds : seconds * 1000;
            // A timeout returns false, which is turned into an exception, so callers get no
            // boolean result.
            bool signaled = WaitHandle.WaitAll(waiter, waitTime, false);
            if (!signaled)
                throw new Exception("The wait for save has timed out");
        }

        public static bool IsPackage(string path, string extension)
        {
            // Defaults to accepting any zip file regardless of extension.
            return IsPackage(path, extension, false);
        }

        public static bool IsPackage(string path, string extension, bool mcdxOnly)
        {
            FileStream fs = null;
            byte[] sniff = new byte[2]; // "PK" chars
            bool isPlainContentTypes = false;

            try
            {
                fs = PackageOperationsProvider.OpenFileStreamForReadWithFullShare(path);
                // An empty .mcdx or .mctx file counts as a package without any bytes being read.
                if (fs.Length == 0 && IsPrimeExtension(extension))
                {
                    isPlainContentTypes = true;
                }
                else
                {
                    // A file shorter than two bytes leaves the unread bytes at zero, so head
                    // cannot equal "PK" and the result stays false.
                    fs.Read(sniff, 0, 2);
                    string head = System.Text.Encoding.ASCII.GetString(sniff);
                    if (head != null && head == "PK")
                    {
                        // With mcdxOnly set, a zip file qualifies only with a prime extension;
                        // otherwise any zip, such as a .docx, returns true.
                        if (!mcdxOnly || IsPrimeExtension(extension))
                        {
                            isPlainContentTypes = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Swallow unavailable path etc. and just
                // return false.
            }
            finally
            {
                EnsureStreamRelease(fs);
            }

            return isPlainContentTypes;
        }

        public static bool IsWorksheet(string path)
        {
            bool isWorksheet;

            FileStream fs = null;

            try
            {
                fs = PackageOperationsProvider.OpenFileStreamForReadWithFullShare(path);
                using (XmlReader reader = XmlReader.Create(fs))
                {
                    // IsStartElement first skips the declaration, whitespace and comments, so
                    // these calls test the root element's name against five names; an empty or
                    // non-XML file throws and gives false.
                    isWorksheet = reader.IsStartElement("worksheet")
                                  || reader.IsStartElement("header")
                                  || reader.IsStartElement("footer")
                                  || reader.IsStartElement("first-page-header")
                                  || reader.IsStartElement("first-page-footer");
                }
            }
            catch (Exception)
            {
                isWorksheet = false;
            }
            finally
            {
                EnsureStreamRelease(fs);
            }

            return isWorksheet;
        }

        public static bool IsPrimeExtension(string extension)
        {
            // Ordinal, case-insensitive match that expects the leading dot, e.g. ".MCDX" matches
            // but "mcdx" does not.
            return String.Equals(extension, Extension.Mcdx, StringComparison.OrdinalIgnoreCase)
                   || String.Equals(extension, Extension.Mctx, StringComparison.OrdinalIgnoreCase);
        }

        public class Extension
        {
            public const string Xmcd = ".xmcd";
            public const string Mcdx = ".mcdx";
            public const string Mctx = ".mctx";
            public const string Rtf = ".rtf";
            public const string Xps = ".xps";
            public const string Dita = ".dita";
            public const string Pdf = ".pdf";
            public const string All = ".*";
        }
    }
}
