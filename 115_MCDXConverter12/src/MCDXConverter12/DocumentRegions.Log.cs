using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter12
{
    /// <summary>
    /// The region part of the conversion log that LogAnnotations writes: the converter program's log
    /// shows these entries under Info.
    /// </summary>
    partial class DocumentRegions
    {
        /// <summary>
        /// The regions that stand for a region of the source worksheet; the text regions the
        /// conversion adds itself are marked as made in version 4.0 and are not counted.
        /// </summary>
        private static int AdaptedRegionsCounter(IList<IRegionType> adaptedRegions)
        {
            return adaptedRegions.OfType<regionBase>()
                .Count(region => !(region.convertedfromSpecified && region.convertedfrom == applicationVersionType.v4_0));
        }

        /// <summary>
        /// One element per loss annotation of a region, named after the annotation and carrying
        /// the region's id; None and Dummy mark a region without a known loss and are left out.
        /// </summary>
        private static void LogRegionsAnnotations(XmlWriter writer, IList<IRegionType> adaptedRegions)
        {
            foreach (var region in adaptedRegions)
            {
                foreach (var annotation in region.mc14conversionlossannotations ?? new string[0])
                {
                    if (annotation == MC14ConversionAnnotationType.None.ToString() || annotation == MC14ConversionAnnotationType.Dummy.ToString())
                    {
                        continue;
                    }
                    writer.WriteStartElement(XmlConvert.EncodeLocalName(annotation));
                    writer.WriteAttributeString("RegionId", region.regionid);
                    writer.WriteEndElement();
                }
            }
        }
    }
}
