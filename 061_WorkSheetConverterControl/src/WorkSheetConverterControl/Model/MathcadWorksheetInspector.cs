/*
 * Works out which Mathcad release produced a worksheet by reading a version marker chosen by file
 * extension. Binary .mcd/.mct files carry it in a fixed-position header; XML files carry it in the
 * root element's version attribute, and the compressed extensions are gzip-decompressed first.
 * Both paths map the raw marker to a release label through a fixed table. An unknown marker,
 * unknown extension, missing file or read error yields null.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace WorkSheetConverterControl.Model
{
    class MathcadWorksheetInspector
    {
        // Extract relevant version information to call out
        // are new file formats getting introduced
        //   HTML attribute "version"  <html version="number">
        //   Xml element attribute "version" <XmlElement version="number">
        public static string GetSourceFileVersion(string sourcePath)
        {
            if (!File.Exists(sourcePath))
                return null;

            string mcadVersion = null;
            try
            {
                // The extension is lower-cased so "A.MCD" and "a.mcd" take the same branch;
                // unlisted extensions fall through the switch and leave null.
                string extension = Path.GetExtension(sourcePath).ToLower();
                switch (extension)
                {
                    case ".mcd":
                    case ".mct":
                        using (var reader = new StreamReader(sourcePath))
                        {
                            // Only the first 11 characters are read. Characters 0-4 must be
                            // ".MCAD" and characters 7-10 hold the four-character code; 5-6 are
                            // skipped. In a shorter file the unread slots stay '\0', which matches
                            // no case below, so the result stays null.
                            char[] buffer = new char[11];
                            int numRead = reader.Read(buffer, 0, 11);
                            string header = new string(buffer, 0, 5);
                            string version = new string(buffer, 7, 4);
                            if (header == ".MCAD")
                            {
                                switch (version)
                                {
                                    case "0402":
                                        mcadVersion = "6";  // Mathcad
                                        break;
                                    case "0600":
                                        mcadVersion = "7";  // Mathcad 7/8
                                        break;
                                    case "0800":
                                        mcadVersion = "8";  // Mathcad 8.0
                                        break;
                                    case "0900":
                                        mcadVersion = "2000";  // Mathcad 2000
                                        break;
                                    case "1000":
                                        mcadVersion = "2001";  // Mathcad 2001
                                        break;
                                    case "1005":
                                        mcadVersion = "2001i";  // Mathcad 2001i
                                        break;
                                    case "1100":
                                        mcadVersion = "11";  // Mathcad 11
                                        break;
                                    case "1202":
                                        mcadVersion = "12";  // Mathcad 12  New version in Mathcad 15
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case ".xmcdz":
                    case ".xmctz":
                        // Disposing the outer using also closes the file once the decompressed XML
                        // has been read.
                        using (var fileStream = new FileStream(sourcePath, FileMode.Open, FileAccess.Read))
                        {
                            using (var gzipStream = new GZipStream(fileStream, CompressionMode.Decompress))
                            {
                                mcadVersion = ReadVersionFromXml(gzipStream);
                            }
                        }
                        break;
                    case ".xmcd":
                    case ".xmct":
                        using (var fileStream = new FileStream(sourcePath, FileMode.Open, FileAccess.Read))
                        {
                            mcadVersion = ReadVersionFromXml(fileStream);
                        }
                        break;
                }
            }
            catch (Exception) { }

            return mcadVersion;
        }

        /// <summary>
        /// Loads the whole stream, then reads only the root element's version attribute; version
        /// attributes on nested elements are ignored, and a missing or unknown value returns null.
        /// </summary>
        private static string ReadVersionFromXml(Stream stream)
        {
            string mcadVersion = null;

            // Load file into XML Document, and extract the VALBEZA version attribute
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            XPathDocument doc;
            using (var xmlReader = XmlReader.Create(stream, settings))
            {
                doc = new XPathDocument(xmlReader);
            }
            // For a root like <root version="3.0.3"> this selects "3.0.3", which maps to "14/15";
            // MoveNext is false when the attribute is absent.
            XPathExpression expr = XPathExpression.Compile("/*/@version");
            XPathNodeIterator iterator = doc.CreateNavigator().Select(expr);

            if (iterator.MoveNext())
            {
                switch (iterator.Current.Value)
                {
                    case "1.0.4":
                            mcadVersion = "12";
                            break;
                    case "2.0.2":
                        mcadVersion = "13";
                        break;
                    case "3.0.3":
                        mcadVersion = "14/15";
                        break;
                    default:
                        break;
                }
            }

            return mcadVersion;
        }
    }
}
