/*
 * Keeps per-conversion state in static helpers: a list of temporary file paths with an optional
 * map from region id to image path, and counters of reasons a worksheet conversion must stop.
 * During a conversion, callers register files and report causes. ConversionShouldBeAborted reads
 * the counters, and LogConversionTerminationCauses writes the annotated causes as XML to the path
 * exposed by TempLogFile. McdxConverterHelper.Release deletes the files and resets both stores for
 * the next run. Because all of this state is static, every caller in the process shares it until
 * Release runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using FileUtilities;
using MCDXSerializer.MCDXClasses.SerializableClasses;
using ConverterShared; 
using Microsoft.Win32;
using Valbeza;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentDataObjects;
using Valbeza.PersistentDataObjects.Mathcad14;

namespace MCDXConverter7
{
    [ComVisible(false)]
    internal static class McdxConverterHelper
    {
        /// <summary>
        /// Releases the temporary files and the conversion termination causes.
        /// </summary>
        public static void Release()
        {
            // Deletes the collected files and clears the region image map, then zeroes both cause
            // counters, so ConversionShouldBeAborted is false until a new cause is reported.
            TemporaryFileCollector.Release();
            AbortConversionHelper.Release();
        }

        /// <summary>
        /// Path of the conversion log file.
        /// </summary>
        public static string TempLogFile
        {
            // Delegates to LogUtilities, so the abort log written by
            // LogConversionTerminationCauses goes to this same path.
            get { return LogUtilities.TempLogFile; }
        }

        internal static class McdxConverterUtilities
        {
            #region Public functions

            /// <summary>
            /// Loads string to XmlElement
            /// </summary>
            /// <param name="stringData">XML as a string.</param>
            public static XmlElement LoadStringToXml(string stringData)
            {
                var xmlDocument = new XmlDocument();

                // A null string leaves the document empty, so DocumentElement and the returned
                // value are null; a non-null string that is not well-formed XML makes LoadXml
                // throw XmlException.
                if (stringData != null)
                {
                    xmlDocument.LoadXml(stringData);
                }

                return xmlDocument.DocumentElement;
            }

            #endregion //Public functions

            #region Private/Internal methods

            #endregion //Private/Internal methods
        }

        internal static class TemporaryFileCollector
        {
            #region Public functions

            #region Public properties

            #endregion //Public properties

            #region Public methods

            /// <summary>
            /// Returns the live dictionary held in the field, so entries added by
            /// AddTemporaryFilePath(filePath, regionId) are visible here until Release clears them.
            /// </summary>
            public static IDictionary<uint, string> RegionsImages
            {
                get { return RegionsImagesDictionary; }
            }
            /// <summary>
            /// Adds the temporary file path.
            /// </summary>
            /// <param name="filePath">The file path.</param>
            public static void AddTemporaryFilePath(string filePath)
            {
                // Null or empty paths are ignored, and List.Contains uses ordinal, case-sensitive
                // string equality, so two paths that differ only in case are both stored.
                if (!string.IsNullOrEmpty(filePath)
                    && !TemporaryFileCollection.Contains(filePath))
                {
                    TemporaryFileCollection.Add(filePath);
                }
            }

            /// <summary>
            /// Adds the temporary file path.
            /// </summary>
            /// <param name="filePath">The file path.</param>
            /// <param name="regionId">Region uid.</param>
            public static void AddTemporaryFilePath(string filePath, uint regionId)
            {
                // The region mapping is added only for a path that was not already collected; if
                // the same path was collected earlier, nothing is recorded for regionId.
                if (!string.IsNullOrEmpty(filePath)
                    && !TemporaryFileCollection.Contains(filePath))
                {
                    TemporaryFileCollection.Add(filePath);

                    // The first path registered for a region wins. Example: adding a.png and then
                    // b.png for region 5 collects both for deletion, while RegionsImages[5] stays
                    // a.png.
                    if (!RegionsImagesDictionary.ContainsKey(regionId))
                    {
                        RegionsImagesDictionary.Add(regionId, filePath);
                    }
                }
            }

            /// <summary>
            /// Adds the temporary files paths.
            /// </summary>
            /// <param name="filesPaths">The files paths.</param>
            public static void AddTemporaryFilesPaths(string[] filesPaths)
            {
                // A null array is ignored; each element goes through the single-path overload, so
                // null, empty and duplicate entries are skipped one by one.
                if (filesPaths != null)
                {
                    for (int i = 0; i < filesPaths.Length; i++)
                    {
                        AddTemporaryFilePath(filesPaths[i]);
                    }
                }
            }

            /// <summary>
            /// Releases the temporary file collector.
            /// </summary>
            public static void Release()
            {
                foreach(string temporaryFilePath in TemporaryFileCollection)
                {
                    if(File.Exists(temporaryFilePath))
                    {
                        // Any exception from changing attributes or deleting is swallowed, so one
                        // locked file does not stop the remaining deletions; such a file stays on
                        // disk but is still dropped from the list below.
                        try
                        {
                            //Some files can be read only
                            if ((File.GetAttributes(temporaryFilePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                // File.Delete throws on a read-only file, so the attribute is
                                // reset to Normal first, which also clears every other attribute
                                // before the delete.
                                File.SetAttributes(temporaryFilePath, FileAttributes.Normal);
                            }
                            File.Delete(temporaryFilePath);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Clearing after the loop rather than inside it avoids changing the list while it
                // is being enumerated; TrimExcess then releases the capacity the list grew to.
                TemporaryFileCollection.Clear();
                TemporaryFileCollection.TrimExcess();
                
                RegionsImagesDictionary.Clear();
            }

            #endregion //Public methods

            #endregion //Public functions

            #region Private/Internal methods

            #endregion //Private/Internal methods

            #region Private/Internal fields

            /// <summary>
            /// Paths scheduled for deletion, kept in insertion order; uniqueness comes from the
            /// Contains checks in the add methods, not from the collection type.
            /// </summary>
            private static readonly List<string> TemporaryFileCollection = new List<string>();
            private static readonly IDictionary<uint, string> RegionsImagesDictionary = new Dictionary<uint, string>();

            #endregion //Private/Internal fields

        }

        internal static class AbortConversionHelper
        {
            #region Public functions

            #region Public properties

            /// <summary>
            /// Determines whether worksheet can be converted or not
            /// </summary>
            public static bool ConversionShouldBeAborted
            {
                get
                {
                    // True once at least one cause of either kind has been reported since the last
                    // Release.
                    return _counterOfUnAnnotatedCauses != 0 || _counterOfAnnotatedCauses.Count > 0;
                }
            }

            #endregion //Public properties

           
            /// <summary>
            /// Reports on conversion termination. Call the this method in order to abort process of converting worksheet and return source file back to user.
            /// </summary>
            public static void ReportOnConversionTermination()
            {
                // Counts a cause that has no annotation type; such causes abort the conversion but
                // are never written by LogConversionTerminationCauses.
                ++_counterOfUnAnnotatedCauses;
            }

            /// <summary>
            /// Reports on conversion termination. Call the this method in order to abort process of converting worksheet and return source file back to user. 
            /// The logging with the specific message will be done automatically.
            /// </summary>
            public static void ReportOnConversionTermination(MC14ConversionAnnotationType annotationType)
            {
                // Each type's count is updated by reading, removing and re-adding the entry. The
                // first report of a type stores 1; a second report reads 1, removes the entry and
                // stores 2.
                uint counter = 0;

                if (_counterOfAnnotatedCauses.Count > 0 && _counterOfAnnotatedCauses.ContainsKey(annotationType))
                {
                    _counterOfAnnotatedCauses.TryGetValue(annotationType, out counter);
                    _counterOfAnnotatedCauses.Remove(annotationType);
                }
                // Prefix increment stores the previous count plus one; counter stays 0 when the
                // type was absent, so a new type stores 1.
                _counterOfAnnotatedCauses.Add(annotationType, ++counter);
            }


            /// <summary>
            /// Logs the conversion termination causes.
            /// </summary>
            public static void LogConversionTerminationCauses()
            {               
                // Nothing is written when only unannotated causes exist, so in that case the log
                // file is neither created nor overwritten.
                if (_counterOfAnnotatedCauses.Count > 0)
                {
                    // Creates or overwrites TempLogFile. The null encoding makes the writer use
                    // UTF-8, and the using block closes the file even if a lookup below throws.
                    using (var writer = new XmlTextWriter(TempLogFile, null))
                    {
                        writer.Formatting = Formatting.Indented;
                        writer.WriteStartDocument();
                        writer.WriteStartElement("ConversionLog");
                        writer.WriteStartAttribute("Date");
                        writer.WriteString(string.Format("{0}", DateTime.Now));//{ 8 / 26 / 2016 2 : 59 : 49 PM }
                        writer.WriteEndAttribute();

                        writer.WriteStartElement("Worksheet");
                        writer.WriteStartAttribute("SourceRegionCount");
                        // SourceRegionCount is always written as the literal -1.
                        writer.WriteString(string.Format("{0}", -1));
                        writer.WriteEndAttribute();

                            writer.WriteStartElement("Errors");
                                foreach (var cause in _counterOfAnnotatedCauses)
                                {
                                    // The annotation text for the type is a composite format
                                    // string whose {0} receives the report count; the same
                                    // formatted text goes to DebugTools here and into the Text
                                    // attribute below.
                                    DebugTools.LogMessage(string.Format(MC14ConversionAnnotation.GetMC14ConversionAnnotationByType(cause.Key), cause.Value));

                                    // The descriptor supplies the category key, which is written
                                    // as CategoryCode and also used to look up the Category
                                    // description.
                                    ConversionAnnotationMessage conversionAnnotationInfo = MC14ConversionAnnotation.GetConversionAnnotationDescriptor(cause.Key);
                                    writer.WriteStartElement("FatalError");

                                    writer.WriteStartAttribute("CategoryCode");
                                    writer.WriteString(conversionAnnotationInfo.CategoryKey);
                                    writer.WriteEndAttribute();

                                    writer.WriteStartAttribute("Category");
                                    writer.WriteString(MC14ConversionAnnotation.GetCategoryDesription(conversionAnnotationInfo.CategoryKey));
                                    writer.WriteEndAttribute();

                                    writer.WriteStartAttribute("Code");
                                    writer.WriteString(string.Format("{0}", cause.Key));
                                    writer.WriteEndAttribute();

                                    writer.WriteStartAttribute("Text");
                                    writer.WriteString(string.Format(MC14ConversionAnnotation.GetMC14ConversionAnnotationByType(cause.Key), cause.Value));
                                    writer.WriteEndAttribute();
                                    
                                    // One FatalError element is written per distinct annotation
                                    // type; repeated reports of that type are folded into the
                                    // count inside its Text.
                                    writer.WriteEndElement(); // FatalError
                                }
                            writer.WriteEndElement(); // Errors
                       writer.WriteEndElement(); // Worksheet
                       writer.WriteEndElement(); // ConversionLog
                       writer.WriteEndDocument();
                    }
                }
            }

            public static void Release()
            {
                // Resets both counters so that ConversionShouldBeAborted becomes false; the
                // dictionary is replaced with a new empty instance.
                _counterOfUnAnnotatedCauses = 0;
                _counterOfAnnotatedCauses = new Dictionary<MC14ConversionAnnotationType, uint>(0);
            }

            #endregion //Public functions

            #region Private/Internal fields

            private static uint _counterOfUnAnnotatedCauses = 0;

            private static IDictionary<MC14ConversionAnnotationType, uint> _counterOfAnnotatedCauses =
                new Dictionary<MC14ConversionAnnotationType, uint>(0);
            #endregion //Private/Internal fields

        }
    }

    #region Axis class

    /// <summary>
    /// Exposed to COM with a fixed GUID, so native callers can pass axis kinds to CreatePlot3DAxis.
    /// </summary>
    [Guid("AD51E455-8325-49BE-83EF-C7C248A14270")]
    [ComVisible(true)]
    public enum AxisType
    {
        X, Y, Y2, Angular, Radial, Z
    }

    /// <summary>
    /// Pairs an axis expression element with the 2D plot traces it belongs to; both values are
    /// fixed at construction and returned as given.
    /// </summary>
    [ComVisible(false)]
    public struct AxisExpressionWithTrace : IMathcad14AxisExpressionWithTrace
    {
        readonly XmlElement _expression;
        readonly IMathcad14Plot2DTraces _trace;

        public AxisExpressionWithTrace(XmlElement expression, IMathcad14Plot2DTraces trace)
        {
            _expression = expression;
            _trace = trace;
        }

        public XmlElement Expression { get { return _expression; } }

        public IMathcad14Plot2DTraces Trace { get { return _trace; } }
    }

    #endregion //Axis class   

    #region BackPlane section


    /// <summary>
    /// Exposed to COM with a fixed GUID, so native callers can pass plane kinds to
    /// CreatePlot3DBackPlane.
    /// </summary>
    [Guid("AFBCC753-05F0-4BE0-9A37-BEC1E80C12E0")]
    [ComVisible(true)]
    public enum BackPlaneType
    {
        Xy, Yz, Xz
    }
    #endregion


}
