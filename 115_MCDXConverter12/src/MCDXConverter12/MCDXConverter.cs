using System;
using System.ComponentModel;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using MCDXConverter12.Utilities;

using ConverterShared;
using System.IO;

using Valbeza.Controls.Core.Serialization;
using System.Windows.Forms;
using System.Linq;


namespace MCDXConverter12
{
    #region namespace importation

    using Valbeza.Controls.Core;
    using Valbeza.PersistentDataObjects;
    using Valbeza.Services;
    using Valbeza.Serialization;
    #endregion

    #region Enumerations


    /// <summary>
    /// Type of axis in a 2D plot
    /// </summary>
    [Guid("B845EF68-061C-4C16-A2C9-AD2DB871C744"), ComVisible(true)]
    public enum AxisType : int
    {
        /// <summary>
        /// X
        /// </summary>
        X = 0,
        /// <summary>
        /// Y
        /// </summary>
        Y = 1,
        /// <summary>
        /// Y2
        /// </summary>
        Y2 = 2,
        /// <summary>
        /// Angular
        /// </summary>
        Angular = 3,
        /// <summary>
        /// Radial
        /// </summary>
        Radial = 4,
        /// <summary>
        /// Z
        /// </summary>
        Z = 5
    }

    /// <summary>
    /// Type of Plane in 3D
    /// </summary>
    [Guid("B8AF7779-22CA-4628-88BD-3B26275D0F50"), ComVisible(true)]
    public enum BackPlaneType : int
    {
        /// <summary>
        /// XY Plane
        /// </summary>
        Xy = 0,
        /// <summary>
        /// YZ Plane
        /// </summary>
        Yz = 1,
        /// <summary>
        /// XZ Plane
        /// </summary>
        Xz = 2
    }

    #endregion


    /// <summary>
    /// helper methods regarding MCD - COM API
    /// </summary>
    [ComVisible(false)]
    static partial class McdxConverterHelper
    {
        /// <summary>
        /// Releases the resource occupied during the maintaining of the resource collection.
        /// </summary>
        public static void Release()
        {
            // Temporary files are deleted before the abort causes are reset; the two releases
            // share no state, so their order only keeps the file cleanup running first when a
            // conversion ends.
            TemporaryFileCollector.Release();
            AbortConversionHelper.Release();
        }

        /// <summary>
        /// Gets the TempLogFile path
        /// </summary>
        public static string TempLogFile
        {
            // The path is owned by the shared logging utilities, so every writer of the conversion
            // log uses the same file as LogConversionTerminationCauses.
            get => ConverterShared.LogUtilities.TempLogFile;
        }

        #region Extension Methods

        /// <summary>
        /// Manipulations on xml-fragments
        /// </summary>
        internal static class McdxConverterUtilities
        {
            /// <summary>
            /// Loads the string to XML.
            /// </summary>
            /// <param name="stringData">The string data.</param>
            /// <returns></returns>
            public static XmlElement LoadStringToXml(string stringData)
            {
                // A null string gives back a null element, because an XmlDocument that has loaded
                // nothing has no DocumentElement. An empty or malformed string is passed to
                // LoadXml, which throws.
                XmlDocument xmlDoc = new XmlDocument();
                if (stringData != null)
                    xmlDoc.LoadXml(stringData);
                // Callers must check for null, since nothing is loaded when stringData is null.
                return xmlDoc.DocumentElement;
            }
        }
        #endregion

        #region Temporary Resource Administration

        /// <summary>
        /// Administration of resources created temporarily during the converting process.
        /// </summary>
        internal static class TemporaryFileCollector
        {
            /// <summary>
            /// Represents the all paths of temporarily images collection.
            /// </summary>
            static readonly List<string> TemporaryFileCollection = new List<string>();

            /// <summary>
            /// Represents the all paths of temporarily images collection.
            /// </summary>
            static readonly IDictionary<uint, string> RegionsImagesDictionary = new Dictionary<uint, string>();

            /// <summary>
            /// Gets the regions images.
            /// </summary>
            /// <value>The regions images.</value>
            public static IDictionary<uint, string> RegionsImages { get { return RegionsImagesDictionary; } }

            /// <summary>
            /// Adds the temporary file path.
            /// </summary>
            /// <param name="filePath">The file path.</param>
            public static void AddTemporaryFilePath(string filePath)
            {
                // Null and empty paths are ignored and a path is listed only once, so Release
                // never tries to delete the same file twice.
                if (!string.IsNullOrEmpty(filePath) && !TemporaryFileCollection.Contains(filePath))
                    TemporaryFileCollection.Add(filePath);
            }

            /// <summary>
            /// Adds the temporary file path.
            /// </summary>
            /// <param name="filePath">The file path.</param>
            /// <param name="regionID">The region ID.</param>
            public static void AddTemporaryFilePath(string filePath, uint regionID)
            {
                // The region mapping is recorded only when the path is new. A path already
                // collected through the single-argument overload is therefore never mapped to a
                // region.
                if (!string.IsNullOrEmpty(filePath) && !TemporaryFileCollection.Contains(filePath))
                {
                    TemporaryFileCollection.Add(filePath);
                    // The first image registered for a region ID is kept; later paths for the same
                    // ID are still deleted on Release but are not mapped.
                    if (!RegionsImagesDictionary.ContainsKey(regionID))
                        RegionsImagesDictionary.Add(regionID, filePath);
                }
            }

            /// <summary>
            /// Adds the temporary files paths.
            /// </summary>
            /// <param name="filesPaths">The files paths.</param>
            public static void AddTemporaryFilesPaths(string[] filesPaths)
            {
                // A null array is accepted and does nothing. Null or empty entries are filtered
                // out by AddTemporaryFilePath.
                if (null != filesPaths)
                    foreach (string path in filesPaths)
                        AddTemporaryFilePath(path);
            }

            /// <summary>
            /// Releases this instance.
            /// </summary>
            public static void Release()
            {
                // remove all image files
                foreach (string filepath in TemporaryFileCollection)
                {
                    // Paths whose files are already gone are skipped, which is the expected case
                    // when a path was registered before the file was written.
                    if (File.Exists(filepath))
                    {
                        // Each file is handled in its own try, so one locked or inaccessible file
                        // does not stop the rest from being deleted.
                        try
                        {
                            // modify attributes if the file is read only
                            if ((File.GetAttributes(filepath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                File.SetAttributes(filepath, FileAttributes.Normal);

                            // File.Delete refuses read-only files, which is why the read-only
                            // attribute is cleared first.
                            File.Delete(filepath);
                        }
                        catch (Exception)
                        {
                            // just do nothing;
                            //ignores all exceptions, as it's a conversion end, and we just want clean up to happen, all files should be deleted due to multiple conversion.
                        }
                    }
                }
                // The lists are cleared even when some deletions failed, so files that could not
                // be deleted are no longer tracked after this call.
                TemporaryFileCollection.Clear();
                // TrimExcess gives back the capacity grown during a large conversion, since these
                // static lists live for the whole process.
                TemporaryFileCollection.TrimExcess();
                // clear ahash table
                RegionsImagesDictionary.Clear();
            }
        }
        #endregion

        #region Conversion Abort Administration

        /// <summary>
        /// Administration of the causes for aborting the converting process.
        /// </summary>
        internal static class AbortConversionHelper
        {
            /// <summary>
            /// Counts the causes reported without an annotation type. These count towards aborting
            /// but are never written to the log file.
            /// </summary>
            private static uint _counterOfUnAnnotatedCauses = 0;
            // hash table representing the causes and their counter.
            private static IDictionary<MC14ConversionAnnotationType, uint> _counterOfAnnotatedCauses = new Dictionary<MC14ConversionAnnotationType, uint>(0);

            /// <summary>
            /// Whether the conversion should be aborted.
            /// </summary>
            public static bool ConversionShouldBeAborted
            {
                // Either kind of reported cause is enough to abort; a single unannotated report
                // makes this true.
                get { return _counterOfUnAnnotatedCauses != 0 || _counterOfAnnotatedCauses.Count > 0; }
            }

            /// <summary>
            /// Reports on a conversion termination cause.
            /// </summary>
            public static void ReportOnConversionTermination()
            {
                // This counter is uint and is not checked for overflow, so it would wrap back to
                // zero only after 2^32 reports.
                _counterOfUnAnnotatedCauses++;
            }

            /// <summary>
            /// Reports on a conversion termination cause.
            /// </summary>
            /// <param name="annotationType">The annotation type of the cause.</param>
            public static void ReportOnConversionTermination(MC14ConversionAnnotationType annotationType)
            {
                // The counter starts at 0 and is incremented before it is stored, so the first
                // report of a type stores 1. Example: three reports of the same type leave the
                // value 3.
                uint counter = 0;
                // The entry is removed and added again with the new count because IDictionary.Add
                // throws on a key that already exists.
                if (_counterOfAnnotatedCauses.Count > 0 && _counterOfAnnotatedCauses.ContainsKey(annotationType))
                {
                    _counterOfAnnotatedCauses.TryGetValue(annotationType, out counter);
                    _counterOfAnnotatedCauses.Remove(annotationType);
                }

                // add the termination cause 
                _counterOfAnnotatedCauses.Add(annotationType, ++counter);
            }

            /// <summary>
            /// Writes one FatalError element for each annotated cause. Nothing is written when only
            /// unannotated causes were reported, and no existing file is touched in that case.
            /// </summary>
            public static void LogConversionTerminationCauses()
            {
                if (_counterOfAnnotatedCauses.Count > 0)
                {
                    // XmlTextWriter opens the path with FileMode.Create, so any earlier log at
                    // this path is overwritten. A null encoding makes it write UTF-8.
                    using (XmlTextWriter xmltextWriter = new XmlTextWriter(McdxConverterHelper.TempLogFile,
                      null))
                    {
                        xmltextWriter.Formatting = Formatting.Indented;

                        // begin writting log file
                        xmltextWriter.WriteStartDocument();
                        // The three nested start elements opened here are closed in reverse order
                        // at the end of the method: Errors, then Worksheet, then ConversionLog.
                        xmltextWriter.WriteStartElement("ConversionLog");
                        xmltextWriter.WriteStartAttribute("Date");
                        // DateTime.Now is formatted with the current culture, so the text of this
                        // attribute depends on the machine's regional settings.
                        xmltextWriter.WriteString(string.Format("{0}", DateTime.Now));
                        xmltextWriter.WriteEndAttribute();

                        xmltextWriter.WriteStartElement("Worksheet");
                        xmltextWriter.WriteStartAttribute("SourceRegionCount");
                        // The source region count is always written as -1 here.
                        xmltextWriter.WriteString(string.Format("{0}", -1));
                        xmltextWriter.WriteEndAttribute();


                        // write-out errors in log file
                        xmltextWriter.WriteStartElement("Errors");


                        // The causes come out in the dictionary's enumeration order, not sorted by
                        // type.
                        foreach (KeyValuePair<MC14ConversionAnnotationType, uint> pair in _counterOfAnnotatedCauses)
                        {
                            // write on application-log
                            Valbeza.DebugTools.LogMessage(
                                string.Format(MC14ConversionAnnotation.GetMC14ConversionAnnotationByType(pair.Key), pair.Value));

                            // A descriptor is looked up for every cause type found here; its
                            // CategoryKey fills both category attributes.
                            ConversionAnnotationMessage annotationMessage =
                              MC14ConversionAnnotation.GetConversionAnnotationDescriptor(pair.Key);
                            // log it in the file

                            xmltextWriter.WriteStartElement("FatalError");

                            xmltextWriter.WriteStartAttribute("CategoryCode");
                            xmltextWriter.WriteString(annotationMessage.CategoryKey);
                            xmltextWriter.WriteEndAttribute();

                            xmltextWriter.WriteStartAttribute("Category");
                            xmltextWriter.WriteString(MC14ConversionAnnotation.GetCategoryDesription(annotationMessage.CategoryKey));
                            xmltextWriter.WriteEndAttribute();

                            xmltextWriter.WriteStartAttribute("Code");
                            // The "{0}" format writes the enum name of the cause, or its number
                            // when the value has no name.
                            xmltextWriter.WriteString(string.Format("{0}", pair.Key));
                            xmltextWriter.WriteEndAttribute();

                            xmltextWriter.WriteStartAttribute("Text");
                            // The annotation text is used as a format string with the count as
                            // {0}, so any other placeholder or an unbalanced brace in it makes
                            // string.Format throw.
                            xmltextWriter.WriteString(
                                string.Format(MC14ConversionAnnotation.GetMC14ConversionAnnotationByType(pair.Key), pair.Value));
                            xmltextWriter.WriteEndAttribute();


                            // end of write
                            xmltextWriter.WriteEndElement();
                        }


                        // end "errors"
                        xmltextWriter.WriteEndElement();

                        // end "Worksheet"
                        xmltextWriter.WriteEndElement();
                        // end "ConversionLog"
                        xmltextWriter.WriteEndElement();

                        // WriteEndDocument closes any elements still open, so the explicit
                        // WriteEndElement calls above only make the nesting plain to read.
                        xmltextWriter.WriteEndDocument();
                    }
                }
            }

            /// <summary>
            /// Releases this instance.
            /// </summary>
            public static void Release()
            {
                // A new empty dictionary is assigned instead of clearing the old one, so a
                // reference taken earlier keeps its old counts.
                _counterOfUnAnnotatedCauses = 0;
                _counterOfAnnotatedCauses = new Dictionary<MC14ConversionAnnotationType, uint>(0);
            }
        }
        #endregion

    }
}
