/*
 * Turns incoming regions into serializable worksheet regions, keeps them in order in one list, and
 * writes an XML conversion log afterward. AddRegion and AddRegionAsImage append adapted regions as
 * they arrive; AddRegion records adaptation failures as annotations on the source region instead
 * of throwing. PreSerializationProcessRegions prepares the list just before saving, and
 * LogAnnotations runs after saving.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using MCDXSerializer;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using static MCDXConverter12.McdxConverterHelper;

namespace MCDXConverter12
{
    partial class DocumentRegions
    {
        /// <summary>
        /// Insertion order is output order; the list is handed out directly by AdaptedRegions, so
        /// callers can change it.
        /// </summary>
        private readonly List<worksheetRegionType> _adaptedRegions;
        private readonly DataObjectHelper _dataObjectHelper;

        public DocumentRegions(DataObjectHelper dataObjectHelper)
        {
            _adaptedRegions = new List<worksheetRegionType>();
            _dataObjectHelper = dataObjectHelper;
        }

        public List<worksheetRegionType> AdaptedRegions
        {
            get { return _adaptedRegions; }
        }

        public void PreSerializationProcessRegions()
        {
            AdaptedRegions.TrimExcess();
            // Receives the image paths gathered by TemporaryFileCollector together with the shared
            // DataObjectHelper.
            ConverterUtils.PreSerializationProcessRegions(AdaptedRegions, _dataObjectHelper, TemporaryFileCollector.RegionsImages);
            // Calls ResetRegionId once per region; the lambda ignores each region, so only the
            // count matters: three regions mean three resets.
            ResetRegionsMc14RegionIds(AdaptedRegions.Cast<IRegionType>().ToList());
        }

        public void LogAnnotations(string destinationFileName, string sourcelFileName)
        {
            LogAnnotations(destinationFileName, sourcelFileName, AdaptedRegions.Cast<IRegionType>().ToList());
        }

        public void LogAnnotations(string destinationFileName, string sourcelFileName, IList<IRegionType> adaptedRegions)        
        {
            try
            {
                // Writes to a single temp path each time, replacing the previous log; any failure
                // while writing is swallowed, so logging never fails the conversion.
                using (XmlTextWriter writer = new XmlTextWriter(McdxConverterHelper.TempLogFile, null))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();

                    // Produces ConversionLog with a Date attribute, holding WorksheetData with
                    // Source and Destination attributes and then Worksheet, whose RegionIssues
                    // child receives the per-region entries.
                    writer.WriteStartElement("ConversionLog");
                    writer.WriteStartAttribute("Date");
                    writer.WriteString(string.Format("{0}", DateTime.Now));
                    writer.WriteEndAttribute();

                    writer.WriteStartElement("WorksheetData");

                    writer.WriteStartAttribute("SourceVersion");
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
                    writer.WriteString(string.Format("{0}", AdaptedRegionsCounter(adaptedRegions)));
                    writer.WriteEndAttribute();
 
                    writer.WriteStartElement("RegionIssues");

                    LogRegionsAnnotations(writer, adaptedRegions);

                    writer.WriteEndElement();

                    writer.WriteEndElement();

                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                }
            }
            catch (Exception) { }
        }

        public bool AddRegion(IRegion region)
        {
            bool result = false;
            try
            {
                // Regions whose adapter returns null are not added unless they are AreaRegion,
                // which inserts its own entries into the list; other null results return false.
                var adaptedRegion = region.GetAdaptedRegion(_dataObjectHelper);
                if (adaptedRegion != null)
                {
                    AdaptedRegions.Add((worksheetRegionType)adaptedRegion);
                    result = true;
                }
                else if (region is AreaRegion)
                {
                    ((AreaRegion)region).InsertAdaptedAreaRegion(AdaptedRegions, _dataObjectHelper);
                    result = true;
                }
            }
            catch (MC14ConversionLossException lossEx)
            {
                ((BaseRegion)region).AnnotationsCollection.AddRange(lossEx.Messages);
            }
            catch (Exception)
            {
                ((BaseRegion)region).AnnotationsCollection.Add(default(MC14ConversionAnnotationType).ToString());
            }
            // A thrown conversion loss attaches its messages to the region's annotations, and any
            // other exception adds one default annotation; both leave the result false.
            return result;
        }
        
        public bool AddRegionAsImage(IRegion region, string imagePath)
        {
            bool result = false;
            // No exceptions are caught here; they propagate to TryAddRegionAsImage, which turns
            // them into false.
            var adaptedRegion = region.GetAdaptedRegionAsImage(imagePath);
            if (adaptedRegion != null)
            {
                AdaptedRegions.Add((worksheetRegionType)adaptedRegion);
                result = true;
            }
            return result;
        }

        private static void ResetRegionsMc14RegionIds(IEnumerable<IRegionType> regions)
        {
            regions.Each(r => MathParameters.Instance.ResetRegionId());
        }
    }
}
