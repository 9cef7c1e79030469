using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Valbeza.Controls.Core.Serialization;
using Ptc.EnumerableExtensions;
using Valbeza.PersistentDataObjects;

using McdxConverterHelper;

namespace MCDXConverter7
{
    /// <summary>
    /// <see cref="DocumentRegions"/> class is responsible for keeping document regions and their serialization.
    /// </summary>
    internal partial class DocumentRegions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentRegions"/> class.
        /// </summary>
        /// <param name="dataObjectHelper">The data object helper.</param>
        public DocumentRegions(DataObjectHelper dataObjectHelper)
        {
            _adaptedRegions = new List<worksheetRegionType>();
            _dataObjectHelper = dataObjectHelper;
        }

        /// <summary>
        /// Gets the list of adapted regions.
        /// </summary>
        public List<worksheetRegionType> AdaptedRegions
        {
            get { return _adaptedRegions; }
        }

        /// <summary>
        /// Performs adapted region processing before serialization.
        /// </summary>
        public void PreSerializationProcessRegions()
        {
            // Trims spare capacity before post-processing, which also receives the collected
            // region images.
            AdaptedRegions.TrimExcess();

            ConverterUtils.PreSerializationProcessRegions(AdaptedRegions, _dataObjectHelper, TemporaryFileCollector.RegionsImages);

            // Region ids are cleared last, after AreaRegion has used them to find its members, so
            // none remain in the output.
            ResetRegionsMc14RegionIds(AdaptedRegions.Cast<IRegionType>().ToList());
        }

        /// <summary>
        /// Performs the log of all conversion annotations.
        /// </summary>
        /// <param name="destinationFileName">Destination worksheet filename.</param>
        /// <param name="sourcelFileName">Source worksheet filename.</param>
        public void LogAnnotations(string destinationFileName, string sourcelFileName)
        {
            LogAnnotations(destinationFileName, sourcelFileName, AdaptedRegions.Cast<IRegionType>().ToList());
        }

        /// <summary>
        /// Performs the log of all conversion annotations.
        /// </summary>
        /// <param name="destinationFileName">Destination worksheet filename.</param>
        /// <param name="sourcelFileName">Source worksheet filename.</param>
        /// <param name="adaptedRegions">List of adapted regions.</param>
        public void LogAnnotations(string destinationFileName, string sourcelFileName, IList<IRegionType> adaptedRegions)
        {
            // Any failure writing the log is swallowed so logging never stops the conversion.
            try
            {
                // A null encoding makes XmlTextWriter write UTF-8 with no encoding attribute in
                // the declaration.
                using (XmlTextWriter writer = new XmlTextWriter(McdxConverterHelper.TempLogFile, null))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();

                    writer.WriteStartElement("ConversionLog");
                    writer.WriteStartAttribute("Date");
                    writer.WriteString(string.Format("{0}", DateTime.Now));
                    writer.WriteEndAttribute();

                    writer.WriteStartElement("WorksheetData");
                    writer.WriteStartAttribute("SourceVersion");
                    // The source version attribute is always written empty.
                    writer.WriteString(string.Format("{0}", string.Empty));
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("Source");
                    writer.WriteString(string.Format("{0}", sourcelFileName));
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("Destination");
                    writer.WriteString(string.Format("{0}", destinationFileName));
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();

                    writer.WriteStartElement("Worksheet");
                    writer.WriteStartAttribute("SourceRegionCount");
                    writer.WriteString(string.Format("{0}",
                                       AdaptedRegionsCounter(adaptedRegions)));
                    writer.WriteEndAttribute();

                    writer.WriteStartElement("RegionIssues");
                    LogRegionsAnnotations(writer, adaptedRegions);
                    writer.WriteEndElement();
                    // Closes Worksheet first, then ConversionLog.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Adds region.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <returns> <c>true</c> if region was successfully added, otherwise <c>false</c>.</returns>
        public bool AddRegion(IRegion region)
        {
            bool succeded = false;

            try
            {
                // A null result means the region gave no standalone output; areas instead merge
                // their members into the list.
                object newRegion = region.GetAdaptedRegion(_dataObjectHelper);

                if (null != newRegion)
                {
                    AdaptedRegions.Add((worksheetRegionType)newRegion);
                    succeded = true;
                }
                else if (region is AreaRegion)
                {
                    ((AreaRegion)region).InsertAdaptedAreaRegion(AdaptedRegions, _dataObjectHelper);
                    succeded = true;
                }
            }
            catch (MC14ConversionLossException ex)
            {
                ((BaseRegion)region).AnnotationsCollection.AddRange(ex.Messages);
            }
            catch (System.Exception)
            {
                ((BaseRegion)region).AnnotationsCollection.Add(MC14ConversionAnnotationType.GenericAnnotationForTotallyFailedConversion.ToString());
            }

            return succeded;
        }

        /// <summary>
        /// Adds the region as image.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <returns>
        /// <c>true</c> if region was successfully added, otherwise <c>false</c>.
        /// </returns>
        public bool AddRegionAsImage(IRegion region, string imagePath)
        {
            bool succeded = false;
            // Not wrapped in try, so exceptions here reach the caller.
            object newRegion = region.GetAdaptedRegionAsImage(imagePath);
            if (null != newRegion)
            {
                AdaptedRegions.Add((worksheetRegionType)newRegion);
                succeded = true;
            }

            return succeded;
        }

        private static void ResetRegionsMc14RegionIds(IEnumerable<IRegionType> regions)
        {
            regions.Each(reg => reg.regionid = null);
        }

        private readonly List<worksheetRegionType> _adaptedRegions;
        private readonly DataObjectHelper _dataObjectHelper;
    }
}
