namespace MCDXConverter12
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Xml;

    using Valbeza;
    using Valbeza.PersistentDataObjects;
    using Valbeza.Wpf;

    /// <summary>
    /// Represents a region.
    /// </summary>
    [Guid("B7EA59A2-5C68-4115-AC74-41A330B1A5E6")]
    [ComVisible(false)]
    public abstract class BaseRegion : IRegion, IRegion2
    {
        /// <summary>
        /// The Mathcad 14 conversion loss annotations.
        /// </summary>
        public List<string> AnnotationsCollection;

        /// <summary>
        /// The XML data of this instance.
        /// </summary>
        private readonly XmlElement _xmlRegionData;

        /// <summary>
        /// The new worksheet region.
        /// </summary>
        private readonly worksheetRegionType _newRegion;

        /// <summary>
        /// Indicates whether the region needs an image.
        /// </summary>
        protected bool IsRegionImageNeededStatus;

        /// <summary>
        /// Indicates whether the region is a component region.
        /// </summary>
        protected bool IsComponentRegionStatus;

        /// <summary>
        /// The path of the region image.
        /// </summary>
        protected string RegionImagePath = string.Empty;

        /// <summary>
        /// The path of the component region content image.
        /// </summary>
        protected string ComponentRegionContentImagePath = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseRegion"/> class.
        /// </summary>
        /// <param name="regionData">Xml string that defines the region.</param>
        protected BaseRegion(string regionData)
        {
            // Annotations stay empty unless something adds to them; GetAdaptedRegionAsImage then
            // substitutes a single Dummy entry.
            AnnotationsCollection = new List<string>();
            _newRegion = new worksheetRegionType();
            _xmlRegionData = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(regionData);
            // Parses the required attributes at construction time, so missing or malformed
            // region-id, align-y, left, top, width, height or show-border makes the constructor
            // throw.
            SetRegionAttributes();
        }

        /// <summary>
        /// Gets the XML data of this region.
        /// </summary>
        protected XmlElement XmlRegionData
        {
            get
            {
                return _xmlRegionData;
            }
        }

        /// <summary>
        /// Gets the new worksheet region.
        /// </summary>
        protected worksheetRegionType NewRegion
        {
            get
            {
                return _newRegion;
            }
        }

        /// <summary>
        /// Parsed from the "region-id" attribute and used as the key for temporary image files and
        /// for matching regions included in an area.
        /// </summary>
        protected uint RegionID { get; private set; }

        /// <summary>
        /// Hidden from COM (see IRegion); both accessors throw, the annotations are kept in
        /// AnnotationsCollection.
        /// </summary>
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

        /// <summary>
        /// Gets the Worksheet Region Type data object from the COM object.
        /// </summary>
        /// <param name = "settings">The DatabObjectHelper object for convertions.</param>
        /// <returns>The Worksheet Region Type data object.</returns>
        public virtual object GetAdaptedRegion(object settings)
        {
            // The base version yields null; subclasses that can convert their content override it,
            // and the others are expected to go through GetAdaptedRegionAsImage.
            return null;
        }

        /// <summary>
        /// Gets the Worksheet Region Type data object from the COM object.
        /// </summary>
        /// <param name="imagePath">Image path.</param>
        /// <returns>The Worksheet Region Type data object.</returns>
        public object GetAdaptedRegionAsImage(string imagePath)
        {
            NewRegion.Item = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(imagePath);
            // An empty annotation list is replaced by a single Dummy entry, so this field is never
            // empty on an image region.
            NewRegion.mc14conversionlossannotations = AnnotationsCollection.Count == 0
                                      ?
                                          new[] { MC14ConversionAnnotationType.Dummy.ToString() }
                                      :
                                          AnnotationsCollection.ToArray();

            // Re-applies position, size, tag and border from the XML after the picture is
            // attached, undoing any size changes made since construction, such as by
            // SetPictureRegionAttributes.
            SetRegionAttributes();
            return NewRegion;
        }

        /// <summary>
        /// The IsRegionImageNeeded.
        /// </summary>
        /// <returns>The TryIsRegionImageNeeded method.</returns>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool IsRegionImageNeeded()
        {
            try
            {
                return McdxConverterHelper.MCDXConverterComHelper.Invoke(TryIsRegionImageNeeded);
            }
            catch
            {
                // Unlike the setters, the query methods rethrow, so a failure reaches the COM
                // caller rather than returning false.
                throw;
            }
        }

        /// <summary>
        /// Indicates whether the region needs an image.
        /// </summary>
        /// <returns>Boolean value.</returns>
        private bool TryIsRegionImageNeeded()
        {
            try
            {
                return IsRegionImageNeededStatus;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the region as the parameter of the image.
        /// </summary>
        /// <param name="imagePath">The path of the region image.</param>
        public void AddRegionImage([MarshalAs(UnmanagedType.BStr)] string imagePath)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TryAddRegionImage, imagePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TryAddRegionImage method.
        /// </summary>
        /// <param name="imagePath">The path of the region image.</param>
        private void TryAddRegionImage(string imagePath)
        {
            try
            {
                // Registers the image under this region's ID so it can be cleaned up as a
                // temporary file. RegionImagePath is assigned only if registration succeeds.
                McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilePath(imagePath, RegionID);
                RegionImagePath = imagePath;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the Boolean value indicating whether this instance is a component region.
        /// </summary>
        /// <returns>The TryIsComponentRegion method.</returns>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool IsComponentRegion()
        {
            try
            {
                return McdxConverterHelper.MCDXConverterComHelper.Invoke(TryIsComponentRegion);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// TryGetIsComponentRegion method.
        /// </summary>
        /// <returns>Boolean value, indicating whether this instance is a component region.</returns>
        private bool TryIsComponentRegion()
        {
            try
            {
                return IsComponentRegionStatus;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the path of the component region content image.
        /// </summary>
        /// <param name="imagePath">The path of the component region content image.</param>
        public void AddComponentRegionContentImage([MarshalAs(UnmanagedType.BStr)] string imagePath)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TryAddComponentRegionContentImage, imagePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TryAddComponentRegionContentImage method.
        /// </summary>
        /// <param name="imagePath">The path of the component region content image.</param>
        private void TryAddComponentRegionContentImage(string imagePath)
        {
            try
            {
                // Registered without a region ID, unlike AddRegionImage.
                McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilePath(imagePath);
                ComponentRegionContentImagePath = imagePath;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the available region data.
        /// </summary>
        protected void SetPictureRegionAttributes()
        {
            foreach (XmlElement element in XmlRegionData.ChildNodes)
            {
                if (element.Name == "picture")
                {
                    // Assumes the picture element's first child is an element; a missing or
                    // non-element first child throws.
                    var pictureElement = (XmlElement)element.FirstChild;

                    // Display size wins only when both dimensions are present; otherwise the
                    // region's own width and height are used.
                    if (pictureElement.HasAttribute("display-width") && pictureElement.HasAttribute("display-height"))
                    {
                        NewRegion.SetWidth(float.Parse(pictureElement.GetAttribute("display-width"), CultureInfo.InvariantCulture));
                        NewRegion.SetHeight(float.Parse(pictureElement.GetAttribute("display-height"), CultureInfo.InvariantCulture));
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
        /// Sets the available region data.
        /// </summary>
        private void SetRegionAttributes()
        {
            RegionID = uint.Parse(XmlRegionData.GetAttribute("region-id"), CultureInfo.InvariantCulture);
            NewRegion.regionid = RegionID.ToString();
            // The vertical location comes from the align-y line, not from top. MC15TopOffset keeps
            // the difference; for example, align-y 120 and top 100 gives an offset of 20.
            var align = double.Parse(XmlRegionData.GetAttribute("align-y"), CultureInfo.InvariantCulture);

            NewRegion.Location = new Point(
                double.Parse(XmlRegionData.GetAttribute("left"), CultureInfo.InvariantCulture),
                align);

            NewRegion.MC15TopOffset = align - double.Parse(XmlRegionData.GetAttribute("top"), CultureInfo.InvariantCulture);

            NewRegion.SetWidth(float.Parse(XmlRegionData.GetAttribute("width"), CultureInfo.InvariantCulture));
            NewRegion.SetHeight(float.Parse(XmlRegionData.GetAttribute("height"), CultureInfo.InvariantCulture));
            NewRegion.convertedfrom = applicationVersionType.Mathcad11;
            NewRegion.convertedfromSpecified = true;

            // An empty tag leaves NewRegion.Tag unset rather than setting it to an empty string.
            var tag = XmlRegionData.GetAttribute("tag");
            if (tag.IsNotEmpty())
            {
                NewRegion.Tag = tag;
            }

            NewRegion.ShowBorder = Convert.ToBoolean(XmlRegionData.GetAttribute("show-border"));
        }
    }
}
