/*
 * Abstract base for converted worksheet regions. The constructor parses the region's XML string
 * and fills a worksheetRegionType with the id, location, top offset and size, marked as converted
 * from applicationVersionType.Mathcad14. Subclasses set the IsRegionImageNeededStatus and
 * IsComponentRegionStatus flags and override GetAdaptedRegion to put their content into
 * NewRegion.Item; the base version returns null. When a region is stored as a picture instead,
 * GetAdaptedRegionAsImage fills Item with a PNG object and conversion-loss annotations. Image
 * paths passed to AddRegionImage and AddComponentRegionContentImage are registered with the shared
 * temporary file collector before they are kept.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;
using MCDXConverter.ConverterShared.TemporaryFilesCollector;
using Valbeza.PersistentDataObjects;
using Ptc.Wpf;
using Keys = Valbeza.PersistentDataObjects.Keys;

namespace MCDXConverter
{
    [Guid("A04ADDB6-BCB9-4fa2-BB5F-377C7A45BD19")]
    [ComVisible(false)]
    public abstract class BaseRegion : IRegion, IRegion2
    {
        /// <summary>
        /// Both image paths stay empty until the matching Add method is called, and they are only
        /// stored here for subclasses to read.
        /// </summary>
        protected string RegionImagePath = string.Empty;
        protected string ComponentRegionContentImagePath = string.Empty;
        /// <summary>
        /// Annotations gathered for this region. When the list is empty, GetAdaptedRegionAsImage
        /// falls back to a single TXTConversionLossBase annotation.
        /// </summary>
        public List<string> AnnotationsCollection;
        protected bool IsRegionImageNeededStatus;
        protected bool IsComponentRegionStatus;

        private readonly XmlElement _xmlRegionData;
        private readonly worksheetRegionType _newRegion;

        /// <summary>
        /// The XML is loaded and its attributes parsed during construction, so malformed region
        /// data or a missing numeric attribute throws here. CMcdxConverter.CreateRegion catches
        /// that and returns null.
        /// </summary>
        protected BaseRegion(string regionData)
        {
            AnnotationsCollection = new List<string>();
            _newRegion = new worksheetRegionType();
            _xmlRegionData = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(regionData);

            SetRegionAttributes();
        }

        protected XmlElement XmlRegionData
        {
            get { return _xmlRegionData; }
        }
        protected worksheetRegionType NewRegion
        {
            get { return _newRegion; }
        }
        
        /// <summary>
        /// Parsed from the region-id attribute. AddRegionImage also passes it to the collector when
        /// it registers the region image file.
        /// </summary>
        protected uint RegionID { get; private set; }

        /// <summary>
        /// Only the first picture element counts, because of the break. The first child of that
        /// element is taken as the image. Its display-width and display-height override the region
        /// size only when both are present; otherwise the region's own width and height attributes
        /// are applied again.
        /// </summary>
        protected void SetPictureRegionAttributes()
        {
            var regionDataNodeList = XmlRegionData.ChildNodes;
            foreach (XmlElement regionElement in regionDataNodeList)
            {
                if (regionElement.Name == "picture")
                {
                    var imageElement = (XmlElement)regionElement.FirstChild;
                    if (imageElement.HasAttribute("display-width")
                        && imageElement.HasAttribute("display-height"))
                    {
                        NewRegion.SetWidth(float.Parse(imageElement.GetAttribute("display-width"), CultureInfo.InvariantCulture));
                        NewRegion.SetHeight(float.Parse(imageElement.GetAttribute("display-height"), CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        NewRegion.SetWidth(float.Parse(XmlRegionData.GetAttribute("width"), CultureInfo.InvariantCulture));
                        NewRegion.SetHeight(float.Parse(XmlRegionData.GetAttribute("height"), CultureInfo.InvariantCulture));
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Every number is parsed with the invariant culture, so "12.5" is read the same under any
        /// locale. A missing attribute makes GetAttribute return an empty string, and the parse
        /// then throws.
        /// </summary>
        private void SetRegionAttributes()
        {
            RegionID = uint.Parse(XmlRegionData.GetAttribute("region-id"), CultureInfo.InvariantCulture);
            NewRegion.regionid = RegionID.ToString();
            // The Y of Location comes from align-y, not top, and MC15TopOffset keeps the
            // difference: align-y 120 and top 100 give an offset of 20.
            double positionY = double.Parse(XmlRegionData.GetAttribute("align-y"), CultureInfo.InvariantCulture);
            NewRegion.Location = new Point(double.Parse(XmlRegionData.GetAttribute("left"), CultureInfo.InvariantCulture), positionY);
            NewRegion.MC15TopOffset = positionY - double.Parse(XmlRegionData.GetAttribute("top"), CultureInfo.InvariantCulture);
            NewRegion.SetWidth(float.Parse(XmlRegionData.GetAttribute("width"), CultureInfo.InvariantCulture));
            NewRegion.SetHeight(float.Parse(XmlRegionData.GetAttribute("height"), CultureInfo.InvariantCulture));
            NewRegion.convertedfrom = applicationVersionType.Mathcad14;
            NewRegion.convertedfromSpecified = true;
        }

        #region Implementation of IRegion

        public string Annotation
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public virtual object GetAdaptedRegion(object settings)
        {
            return null;
        }

        public object GetAdaptedRegionAsImage(string imagePath)
        {
            NewRegion.Item = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(imagePath);
            NewRegion.mc14conversionlossannotations = AnnotationsCollection.Count == 0
                                                        ? new[] { MC14ConversionAnnotationType.TXTConversionLossBase.ToString() }
                                                        : AnnotationsCollection.ToArray();
            // SetRegionAttributes runs again after Item is set, so any size set earlier by
            // SetPictureRegionAttributes is replaced by the XML width and height.
            SetRegionAttributes();
            return NewRegion;
        }

        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool IsRegionImageNeeded()
        {
            return IsRegionImageNeededStatus;
        }

        public void AddRegionImage([MarshalAs(UnmanagedType.BStr)] string imagePath)
        {
            // This file is registered together with RegionID, while the component content image
            // below is registered without an id.
            McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilePath(imagePath, RegionID);
            RegionImagePath = imagePath;
        }

        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool IsComponentRegion()
        {
            return IsComponentRegionStatus;
        }

        public void AddComponentRegionContentImage([MarshalAs(UnmanagedType.BStr)] string imagePath)
        {
            McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilePath(imagePath);
            ComponentRegionContentImagePath = imagePath;
        }

        #endregion
    }
}
