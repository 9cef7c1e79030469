// The worksheet file format's text, picture and included-worksheet classes (schema worksheet50).
// Text content is a WPF FlowDocument, written inline as XAML or packed into a part of its own;
// pictures are packed from their files.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Serialization;
using Valbeza.Serialization;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Data that holds regions of its own (text with embedded regions, areas). Regions is what the
    /// program sets and reads; derived classes write it as their typed regions array.
    /// </summary>
    public abstract class RegionCollectionPreSerializer : S11NProviderLink, IHasPreSerialize
    {
        private IList<IRegionType> _regions;

        [XmlIgnore]
        public IEnumerable<IRegionType> Regions
        {
            get { return _regions; }
            set
            {
                _regions = value?.ToList();
                _regions?.Each(region => Attach(region));
            }
        }

        /// <summary>
        /// Brings the nested regions' items into their saved form.
        /// </summary>
        public virtual void PreSerialize()
        {
            if (_regions == null)
            {
                return;
            }
            foreach (var region in _regions)
            {
                (region.Item as IHasPreSerialize)?.PreSerialize();
            }
        }
    }

    /// <summary>
    /// A text region or paragraph: a FlowDocument, either inline (Any, as XAML) or packed into a
    /// part of its own (itemidref), and the regions embedded in it.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class textType : RegionCollectionPreSerializer, IMC14AnnotationProvider
    {
        private FlowDocument _document;
        private XmlElement _any;
        private string _itemidref;

        /// <summary>
        /// The inline content: the document's XAML.
        /// </summary>
        [XmlAnyElement]
        public XmlElement Any
        {
            get
            {
                if (_any == null && SaveInline && _document != null)
                {
                    _any = ToXml(_document);
                }
                return _any;
            }
            set { _any = value; }
        }

        [XmlArray("regions")]
        [XmlArrayItem("region")]
        public textEmbeddedRegionType[] regions
        {
            get { return Regions?.Cast<textEmbeddedRegionType>().ToArray(); }
            set { Regions = value; }
        }

        /// <summary>
        /// Id of the part that holds the packed content.
        /// </summary>
        [XmlAttribute("item-idref")]
        public string itemidref
        {
            get
            {
                if (_itemidref == null && !SaveInline && _document != null && S11NProvider != null)
                {
                    _itemidref = ((IS11NProvider)this).PackFlowDocument(_document, Guid.NewGuid().ToString("N"));
                }
                return _itemidref;
            }
            set { _itemidref = value; }
        }

        /// <summary>
        /// True for a paragraph (text block), false for a text region.
        /// </summary>
        [XmlAttribute("is-text-block")]
        [DefaultValue(false)]
        public bool istextblock { get; set; }

        /// <summary>
        /// True when the content is written inline instead of in a part of its own.
        /// </summary>
        [XmlIgnore]
        public bool SaveInline { get; set; }

        /// <summary>
        /// Reads packed content.
        /// </summary>
        [XmlIgnore]
        public IDeS11NProvider DeS11NProvider { get; set; }

        /// <summary>
        /// The content; read from the inline XAML or the packed part on first use, an empty
        /// document when there is neither.
        /// </summary>
        [XmlIgnore]
        public FlowDocument Document
        {
            get
            {
                if (_document == null)
                {
                    if (_any != null)
                    {
                        _document = FromXml(_any);
                    }
                    else if (_itemidref != null && DeS11NProvider != null)
                    {
                        FlowDocument document = null;
                        DeS11NProvider.UnpackFlowDocument(ref document, _itemidref);
                        _document = document;
                    }
                    if (_document == null)
                    {
                        _document = new FlowDocument();
                    }
                }
                return _document;
            }
            set
            {
                _document = value;
                _any = null;
                _itemidref = null;
            }
        }

        /// <summary>
        /// Number of lines the legacy text showed; 0 for an empty text.
        /// </summary>
        [XmlIgnore]
        public int VisualNumberOfLines { get; set; }

        /// <summary>
        /// Fonts the text uses.
        /// </summary>
        [XmlIgnore]
        public List<string> FontNames { get; } = new List<string>();

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; } = new List<string>();

        public void AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType annotation) => MC14Annotations.Add(this, annotation);

        public void AddMC14ConversionLossAnnotations(IEnumerable<MC14ConversionAnnotationType> annotations) => MC14Annotations.Add(this, annotations);

        public void AddAnnotation(MC14ConversionAnnotationType annotation) => AddMC14ConversionLossAnnotations(annotation);

        public void AddFontName(string fontName)
        {
            if (!FontNames.Contains(fontName))
            {
                FontNames.Add(fontName);
            }
        }

        /// <summary>
        /// Brings the document into its saved form (inline XAML or a packed part) and does the
        /// same for the embedded regions.
        /// </summary>
        public override void PreSerialize()
        {
            base.PreSerialize();
            if (_document == null)
            {
                return;
            }
            if (SaveInline)
            {
                _any = ToXml(_document);
            }
            else if (S11NProvider != null)
            {
                _itemidref = null;
                _ = itemidref;
            }
        }

        /// <summary>
        /// Offset of the position from the start of the document, in symbols.
        /// </summary>
        public static int GetOffsetToPosition(FlowDocument document, TextPointer position)
        {
            return document.ContentStart.GetOffsetToPosition(position);
        }

        /// <summary>
        /// The position at an offset (in symbols) from the start of the document.
        /// </summary>
        public static TextPointer GetPositionAtOffset(FlowDocument document, int offset)
        {
            return document.ContentStart.GetPositionAtOffset(offset);
        }

        private static XmlElement ToXml(FlowDocument document)
        {
            var xml = new XmlDocument();
            xml.LoadXml(XamlWriter.Save(document));
            return xml.DocumentElement;
        }

        private static FlowDocument FromXml(XmlElement element)
        {
            using (var reader = new XmlNodeReader(element))
            {
                var content = XamlReader.Load(reader);
                return content as FlowDocument ?? new FlowDocument((Block)content);
            }
        }
    }

    /// <summary>
    /// Which image format a picture is stored in.
    /// </summary>
    [XmlType(IncludeInSchema = false, Namespace = RegionSerialization.WorksheetNamespace)]
    public enum ItemChoiceType
    {
        image,
        png,
        jpg
    }

    /// <summary>
    /// A picture region: the image, packed from its file, in one of the formats of
    /// <see cref="ItemChoiceType"/>.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class pictureType : S11NProviderLink
    {
        private basePictureType _item;

        public pictureType()
        {
        }

        /// <summary>
        /// A picture of the image file at the location.
        /// </summary>
        public pictureType(Uri source)
        {
            Source = source;
        }

        [XmlElement("image", typeof(basePictureType))]
        [XmlElement("png", typeof(basePictureType))]
        [XmlElement("jpg", typeof(pictureTypeJpg))]
        [XmlChoiceIdentifier("ItemElementName")]
        public basePictureType Item
        {
            get { return _item; }
            set
            {
                _item = value;
                Attach(value);
            }
        }

        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }

        /// <summary>
        /// The image file the picture is packed from.
        /// </summary>
        [XmlIgnore]
        public Uri Source { get; set; }
    }

    /// <summary>
    /// The stored image: the id of the part that holds it.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class basePictureType : S11NProviderLink
    {
        private string _itemidref;

        /// <summary>
        /// Packs the picture's image file on first read when the picture has one.
        /// </summary>
        [XmlAttribute("item-idref")]
        public string itemidref
        {
            get
            {
                var source = (S11NProvider as pictureType)?.Source;
                if (_itemidref == null && source != null)
                {
                    _itemidref = ((IS11NProvider)this).PackExternalObject(source.LocalPath, Guid.NewGuid().ToString("N"), ExternalObjectType.File);
                }
                return _itemidref;
            }
            set { _itemidref = value; }
        }

        [XmlAttribute("display-width")]
        public double displaywidth { get; set; }

        [XmlIgnore]
        public bool displaywidthSpecified { get; set; }

        [XmlAttribute("display-height")]
        public double displayheight { get; set; }

        [XmlIgnore]
        public bool displayheightSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class pictureTypeJpg : basePictureType
    {
        /// <summary>
        /// JPEG quality, 0 (lowest) to 100.
        /// </summary>
        [XmlAttribute("quality")]
        public string quality { get; set; }
    }

    /// <summary>
    /// An included worksheet: the file, when it was saved, the packed copy used as cache and the
    /// errors and warnings met while including it.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class includeWorksheetType : IMC14AnnotationProvider, ICalculationHideable
    {
        [XmlElement("error")]
        public includeWorksheetErrorWarningData[] error { get; set; }

        [XmlElement("warning")]
        public includeWorksheetErrorWarningData[] warning { get; set; }

        [XmlAttribute("href")]
        public string href { get; set; }

        [XmlAttribute("last-saved-date")]
        public string lastsaveddate { get; set; }

        [XmlAttribute("used-cache")]
        public bool usedcache { get; set; }

        [XmlAttribute("item-idref")]
        public string itemidref { get; set; }

        [XmlAttribute("disable-calc")]
        [DefaultValue(false)]
        public bool disablecalc { get; set; }

        [XmlIgnore]
        public bool IsCalculationDisabled => disablecalc;

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; } = new List<string>();

        public void AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType annotation) => MC14Annotations.Add(this, annotation);

        public void AddMC14ConversionLossAnnotations(IEnumerable<MC14ConversionAnnotationType> annotations) => MC14Annotations.Add(this, annotations);
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class includeWorksheetErrorWarningData
    {
        [XmlAttribute("code")]
        public string code { get; set; }

        [XmlAttribute("file-name")]
        public string fileName { get; set; }

        [XmlAttribute("indexes")]
        public string indexes { get; set; }
    }
}
