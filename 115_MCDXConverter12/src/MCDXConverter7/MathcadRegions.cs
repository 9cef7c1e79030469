/*
 * Defines the base class for regions built from an XML string, plus ExcelComponent, a component
 * region that also carries input and output expressions, ranges, a storage path, a size and a draw
 * aspect. The base constructor parses the XML and fills a worksheetRegionType with ID, position,
 * size, tag and border. Subclasses set status flags and, in GetAdaptedRegion, attach their content
 * as the region's Item. The COM caller queries IsRegionImageNeeded and IsComponentRegion and
 * supplies images through AddRegionImage or AddComponentRegionContentImage, with each image path
 * registered as a temporary file. GetAdaptedRegionAsImage instead replaces the content with a PNG
 * picture and stamps conversion-loss annotations.
 */
using System;
using System.Xml;
using System.Windows;
using System.Collections.Generic;
using Valbeza;
using Ptc.Wpf;
using Ptc.Serialization;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Ptc.CDC;
using McdxConverterHelper;
using Valbeza.Controls;
using Valbeza.Controls.Serialization;

namespace MCDXConverter7
{
    [System.Runtime.InteropServices.GuidAttribute("A2FF9316-B653-4436-BC2A-D9288AC92C67")]
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class BaseRegion : IRegion, IRegion2
    {
        /// <summary>
        /// Within this class it is only read, by GetAdaptedRegionAsImage, which writes a single
        /// None entry when the list is empty.
        /// </summary>
        public List<string> AnnotationsCollection;
        
        protected BaseRegion(string regionData)
        {
            AnnotationsCollection = new List<string>();
            _newRegion = new worksheetRegionType();

            // The XML must be parsed before SetRegionAttributes, which reads every position
            // attribute from it. A missing or malformed attribute throws from the constructor, and
            // CreateRegion turns that into a null result.
            _xmlRegionData = McdxConverterUtilities.LoadStringToXml(regionData);
            SetRegionAttributes();
        }

        protected XmlElement XmlRegionData { get { return _xmlRegionData; } }

        protected worksheetRegionType NewRegion { get { return _newRegion; } }
        protected uint RegionID { get; private set; }

        /// <summary>
        /// Some picture region width and height is obtained from PNG picture data.
        /// Other picture regions like plot 2D or embedded document regions need this to be set explicitly.
        /// </summary>
        protected void SetPictureRegionAttributes()
        {
            // Iterating ChildNodes as XmlElement requires every child to be an element. Only the
            // first child named picture is used, and its first child is cast to an element as
            // well.
            foreach (XmlElement element in XmlRegionData.ChildNodes)
            {
                if (element.Name == "picture")
                {
                    XmlElement pictureDefinitionElement = (XmlElement)element.FirstChild;

                    // Explicit display sizes take precedence; when either one is missing, the
                    // region's own width and height attributes are used instead.
                    if (pictureDefinitionElement.HasAttribute("display-width") &&
                        pictureDefinitionElement.HasAttribute("display-height"))
                    {
                        _newRegion.SetWidth(float.Parse(pictureDefinitionElement.GetAttribute("display-width"), System.Globalization.CultureInfo.InvariantCulture));
                        _newRegion.SetHeight(float.Parse(pictureDefinitionElement.GetAttribute("display-height"), System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        _newRegion.SetWidth(float.Parse(XmlRegionData.GetAttribute("width"), System.Globalization.CultureInfo.InvariantCulture));
                        _newRegion.SetHeight(float.Parse(XmlRegionData.GetAttribute("height"), System.Globalization.CultureInfo.InvariantCulture));
                    }

                    break;
                }
            }
        }

        private void SetRegionAttributes()
        {
            // region-id must parse as an unsigned integer. It is kept both as RegionID, for
            // tagging the region image path, and as the string regionid on the output region.
            RegionID = uint.Parse(XmlRegionData.GetAttribute("region-id"), System.Globalization.CultureInfo.InvariantCulture);
            _newRegion.regionid = RegionID.ToString();
            double alignY = double.Parse(XmlRegionData.GetAttribute("align-y"), System.Globalization.CultureInfo.InvariantCulture);

            _newRegion.Location = new System.Windows.Point(double.Parse(XmlRegionData.GetAttribute("left"), System.Globalization.CultureInfo.InvariantCulture), alignY);
            // Location uses align-y as its Y, and MC15TopOffset stores how far align-y lies below
            // top; for example, top 100 and align-y 112 give an offset of 12.
            _newRegion.MC15TopOffset = alignY - double.Parse(XmlRegionData.GetAttribute("top"), System.Globalization.CultureInfo.InvariantCulture);
            _newRegion.SetWidth(float.Parse(XmlRegionData.GetAttribute("width"), System.Globalization.CultureInfo.InvariantCulture));
            _newRegion.SetHeight(float.Parse(XmlRegionData.GetAttribute("height"), System.Globalization.CultureInfo.InvariantCulture));

            _newRegion.convertedfrom = applicationVersionType.Mathcad14;
            _newRegion.convertedfromSpecified = true;

            string region_tag = XmlRegionData.GetAttribute("tag");
            if (region_tag.IsNotEmpty())
            {
                _newRegion.Tag = region_tag;
            }

            // Convert.ToBoolean accepts only "True" or "False" in any case. A missing attribute
            // gives an empty string, which throws FormatException.
            _newRegion.ShowBorder = Convert.ToBoolean(XmlRegionData.GetAttribute("show-border"));
        }

        #region IRegion interface implementation

        /// <summary>
        /// The base returns null; subclasses override it to attach their content as Item and return
        /// NewRegion.
        /// </summary>
        public virtual object GetAdaptedRegion(object settings) { return null; }

        public object GetAdaptedRegionAsImage(string imagePath)
        {
            // The region's content is replaced by a PNG picture built from the image file, not by
            // the region's own data.
            _newRegion.Item = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(imagePath);

            _newRegion.mc14conversionlossannotations = AnnotationsCollection.Count == 0 ? new[] { MC14ConversionAnnotationType.None.ToString() } : AnnotationsCollection.ToArray();

            // Reapplies the ID, position, size, tag and border from the XML after the picture is
            // attached.
            SetRegionAttributes();
            return _newRegion;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        public bool IsRegionImageNeeded()
        {
            return IsRegionImageNeededStatus;
        }

        public void AddRegionImage([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string imagePath)
        {
            // Unlike the component content image, this path is registered together with the
            // RegionID.
            TemporaryFileCollector.AddTemporaryFilePath(imagePath, RegionID);
            RegionImagePath = imagePath;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        public bool IsComponentRegion()
        {
            return IsComponentRegionStatus;
        }

        public void AddComponentRegionContentImage([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string imagePath)
        {
            TemporaryFileCollector.AddTemporaryFilePath(imagePath);
            ComponentRegionContentImagePath = imagePath;
        }

        #endregion


        /// <summary>
        /// Both flags default to false, and subclasses set them in their constructors;
        /// ExcelComponent, for example, sets both to true.
        /// </summary>
        protected bool IsRegionImageNeededStatus;
        protected bool IsComponentRegionStatus;
        protected string RegionImagePath = string.Empty;
        protected string ComponentRegionContentImagePath = string.Empty;

        private readonly XmlElement _xmlRegionData;
        private readonly worksheetRegionType _newRegion;

    }

    [System.Runtime.InteropServices.GuidAttribute("AF681F08-874F-49B2-95D4-DFD64E0F5791")]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ExcelComponent : BaseRegion, IExcelComponent, IMathcad14ExcelComponent
    {
        public ExcelComponent(string regionData)
            : base(regionData)
        {
            IsComponentRegionStatus = true;
            IsRegionImageNeededStatus = true;
        }

        #region IExcelComponent interface implementation

        public XmlElement InputExpression { get; private set; }
        public void SetInputExpression([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string input)
        {
            InputExpression = McdxConverterUtilities.LoadStringToXml(input);
        }

        public XmlElement OutputExpression { get; private set; }
        public void SetOutputExpression([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string output)
        {
            OutputExpression = McdxConverterUtilities.LoadStringToXml(output);
        }

        //Read only access to these data from tests to validate excel component input/output has been retrived correctly
        public string[] InputRanges { get; private set; }
        public void SetInputRanges([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray)] string[] inputRanges)
        {
            // The array reference is stored as passed, without copying.
            InputRanges = inputRanges;
        }

        public string[] OutputRanges { get; private set; }
        public void SetOutputRanges([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray)] string[] outputRanges)
        {
            OutputRanges = outputRanges;
        }

        public string StoragePath { get; private set; }
        public void SetStoragePath([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string storagePath)
        {
            TemporaryFileCollector.AddTemporaryFilePath(storagePath);
            StoragePath = storagePath;
        }

        // keep in points as MC needs them for the object display box
        public Size ExcelComponentSize { get; private set; }
        public void SetExcelComponentSize(double width, double height)
        {
            // Both dimensions pass through DipsToPoints before being stored, so ExcelComponentSize
            // is in points rather than in the units the caller passes.
            ExcelComponentSize = new Size(WpfUtils.DipsToPoints(width), WpfUtils.DipsToPoints(height));
        }

        public Mathcad14DrawAspect DrawAspect { get; private set; }
        public void SetDrawAspect(DrawAspect drawAspect)
        {
            // The DrawAspect value is cast directly to Mathcad14DrawAspect, so the two enums must
            // share numeric values.
            DrawAspect = (Mathcad14DrawAspect)drawAspect;
        }

        #endregion

        /// <summary>
        /// Serializes the excel comp data object into the MC15 data object (which includes the excel component reference object)
        /// </summary>
        public override object GetAdaptedRegion(object settings)
        {
            // settings is expected to be the document's DataObjectHelper; because of the as casts,
            // any other type arrives as null instead of throwing, and the same applies to
            // NewRegion as IS11NProvider.
            NewRegion.Item = ExcelComponentTypeDataObjectCreator.CreateMC14ExcelComponentTypeDataObject(
                NewRegion as IS11NProvider, this, XmlRegionData, 
                settings as DataObjectHelper); 
            return NewRegion;
        }

    }
}
