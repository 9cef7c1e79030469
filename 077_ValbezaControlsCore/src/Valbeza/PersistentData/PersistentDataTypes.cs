// The worksheet file format's classes of the Valbeza.PersistentData namespace (schema
// worksheet50): areas, spec tables, spreadsheet (Excel) components and containers, chart
// containers, OLE objects, header/footer fields and protected items. The region classes of
// Valbeza.PersistentDataObjects (106_ValbezaPersistentDataObjects/Schema, compiled with this
// assembly) hold them as items.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Valbeza.Controls.Core.Protection;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.PersistentData
{
    /// <summary>
    /// The saved state of a collapsible area.
    /// </summary>
    public interface IAreaType
    {
        bool IsCollapsed { get; set; }

        bool IsBorderVisible { get; set; }

        ProtectionData ProtectionDataWrapper { get; set; }
    }

    /// <summary>
    /// A collapsible area: its regions, height and state.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class AreaType : RegionCollectionPreSerializer, IAreaType, IProtectableDataType
    {
        [XmlArray("regions")]
        [XmlArrayItem("region")]
        public worksheetRegionType[] regions
        {
            get { return Regions?.Cast<worksheetRegionType>().ToArray(); }
            set { Regions = value; }
        }

        [XmlAttribute("area-height")]
        public double AreaHeight { get; set; }

        [XmlAttribute("is-collapsed")]
        [DefaultValue(false)]
        public bool IsCollapsed { get; set; }

        [XmlAttribute("is-border-visible")]
        [DefaultValue(false)]
        public bool IsBorderVisible { get; set; }

        [XmlIgnore]
        public ProtectionData ProtectionDataWrapper { get; set; }

        /// <summary>
        /// <see cref="ProtectionDataWrapper"/> as written; none when the area is not protected.
        /// </summary>
        [XmlElement("protection")]
        public protectionType protection
        {
            get
            {
                var data = ProtectionDataWrapper;
                return data == null ? null : new protectionType { password = data.EncryptedPassword, timestamp = data.Timestamp.GetValueOrDefault(), showtimestamp = data.ShowTimestamp, level = data.Level };
            }
            set { ProtectionDataWrapper = value == null ? null : new ProtectionData(value.password, value.timestamp, value.showtimestamp, value.level); }
        }

        [XmlIgnore]
        public bool Protect => ProtectionDataWrapper != null;

        [XmlIgnore]
        public string XmlRootElementName => "area";
    }

    /// <summary>
    /// A region's protection: the password as already encrypted (none without one), when it was
    /// protected, whether that time is shown, and what is blocked.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class protectionType
    {
        [XmlAttribute("password")]
        public byte[] password { get; set; }

        [XmlAttribute("timestamp")]
        public DateTime timestamp { get; set; }

        [XmlAttribute("show-timestamp")]
        [DefaultValue(false)]
        public bool showtimestamp { get; set; }

        [XmlAttribute("level")]
        public ProtectionLevel level { get; set; }
    }

    /// <summary>
    /// A spec table: a list of definitions.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class worksheetRegionTypeSpectable : IMC14AnnotationProvider
    {
        [XmlElement("math")]
        public mathType[] math { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; } = new List<string>();

        public void AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType annotation)
        {
            AddMC14ConversionLossAnnotations(new[] { annotation });
        }

        public void AddMC14ConversionLossAnnotations(IEnumerable<MC14ConversionAnnotationType> annotations)
        {
            MC14ConversionLossAnnotationsLocal.AddRange(annotations.Select(annotation => annotation.ToString()).Where(name => !MC14ConversionLossAnnotationsLocal.Contains(name)).Distinct());
        }
    }

    /// <summary>
    /// Whether a section of a spreadsheet component is shown.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum OleComponentSectionVisibility
    {
        Show,
        Hide,
        HideAndDisable,

        /// <summary>
        /// The same value as <see cref="Show"/>.
        /// </summary>
        [XmlIgnore]
        visible = Show,

        /// <summary>
        /// The same value as <see cref="Hide"/>.
        /// </summary>
        [XmlIgnore]
        hidden = Hide,

        /// <summary>
        /// The same value as <see cref="Show"/>.
        /// </summary>
        [XmlIgnore]
        Visible = Show,

        /// <summary>
        /// The same value as <see cref="Hide"/>.
        /// </summary>
        [XmlIgnore]
        Hidden = Hide
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class oleComponentSectionType
    {
        [XmlAttribute("visibility")]
        public OleComponentSectionVisibility Visibility { get; set; }

        /// <summary>
        /// The section's height; older documents don't give it.
        /// </summary>
        [XmlAttribute("height")]
        public double Height { get; set; }

        [XmlIgnore]
        public bool HeightSpecified { get; set; }
    }

    /// <summary>
    /// A spreadsheet component: its container and the definitions of its input and output cells.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class excelComponentType : ICalculationHideable
    {
        [XmlArray("regions")]
        [XmlArrayItem("region")]
        public excelComponentRegionType[] regions { get; set; }

        [XmlElement("inputSection")]
        public oleComponentSectionType InputSection { get; set; }

        [XmlElement("outputSection")]
        public oleComponentSectionType OutputSection { get; set; }

        [XmlAttribute("disable-calc")]
        [DefaultValue(false)]
        public bool disablecalc { get; set; }

        [XmlAttribute("result-ref")]
        public int resultRef { get; set; }

        [XmlIgnore]
        public bool resultRefSpecified { get; set; }

        [XmlIgnore]
        public IEnumerable<IRegionType> Regions
        {
            get { return regions; }
            set { regions = value?.Cast<excelComponentRegionType>().ToArray(); }
        }

        /// <summary>
        /// Height of the stacked regions made by the legacy conversion.
        /// </summary>
        [XmlIgnore]
        public double HeightAfterConversion { get; set; }

        [XmlIgnore]
        public bool IsCalculationDisabled => disablecalc;
    }

    /// <summary>
    /// A region of a spreadsheet component: its container or a cell definition.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class excelComponentRegionType : regionBase
    {
        [XmlElement("excelContainer", typeof(excelContainerType))]
        [XmlElement("chartContainer", typeof(chartContainerType))]
        [XmlElement("math", typeof(mathType))]
        public object ItemElement
        {
            get { return ItemValue; }
            set { ItemValue = value; }
        }
    }

    /// <summary>
    /// An embedded OLE object kept in a storage file that is packed when written.
    /// </summary>
    public abstract class oleStorageType : S11NProviderLink, Valbeza.Controls.Core.Ole.IOleObjectPersistentData
    {
        private string _itemidref;

        protected oleStorageType()
        {
        }

        /// <summary>
        /// Takes the sizing of a model; a made-up viewport size is kept aside and not written.
        /// </summary>
        protected oleStorageType(IOleSizeData sizeData)
        {
            AutoResize = sizeData.AutoResize;
            if (sizeData.HasFakeOleViewportSize)
            {
                FakeOleViewportSize = sizeData.OleViewportSize;
            }
            else if (!sizeData.OleViewportSize.IsEmpty)
            {
                OleViewportSize = new SizeType { width = sizeData.OleViewportSize.Width, height = sizeData.OleViewportSize.Height };
            }
        }

        [XmlAttribute("auto-resize")]
        [DefaultValue(false)]
        public bool AutoResize { get; set; }

        /// <summary>
        /// The object's own size as its server reported it.
        /// </summary>
        [XmlElement("ole-viewport-size")]
        public SizeType OleViewportSize { get; set; }

        /// <summary>
        /// A size made up for an object whose own size is unknown (the region's size).
        /// </summary>
        [XmlIgnore]
        public System.Windows.Size? FakeOleViewportSize { get; set; }

        System.Windows.Size IOleSizeData.OleViewportSize
        {
            get
            {
                if (OleViewportSize != null && (OleViewportSize.width != 0 || OleViewportSize.height != 0))
                {
                    return new System.Windows.Size(OleViewportSize.width, OleViewportSize.height);
                }
                return FakeOleViewportSize ?? System.Windows.Size.Empty;
            }
            set { OleViewportSize = value.IsEmpty ? null : new SizeType { width = value.Width, height = value.Height }; }
        }

        bool IOleSizeData.HasFakeOleViewportSize
        {
            get { return FakeOleViewportSize.HasValue && (OleViewportSize == null || (OleViewportSize.width == 0 && OleViewportSize.height == 0)); }
            set
            {
                if (!value)
                {
                    FakeOleViewportSize = null;
                }
            }
        }

        /// <summary>
        /// The file holding the object's storage.
        /// </summary>
        [XmlIgnore]
        public string StorageFileName { get; set; }

        /// <summary>
        /// Id of the part that holds the packed storage; packs the storage file on first read.
        /// </summary>
        [XmlAttribute("item-idref")]
        public string itemidref
        {
            get
            {
                if (_itemidref == null && !string.IsNullOrEmpty(StorageFileName) && File.Exists(StorageFileName))
                {
                    _itemidref = ((IS11NProvider)this).PackExternalObject(StorageFileName, Guid.NewGuid().ToString("N"), ExternalObjectType.File);
                }
                return _itemidref;
            }
            set { _itemidref = value; }
        }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class excelContainerType : oleStorageType
    {
        public excelContainerType()
        {
        }

        public excelContainerType(IOleSizeData sizeData) : base(sizeData)
        {
        }

        [XmlAttribute("is-icon")]
        [DefaultValue(false)]
        public bool IsIcon { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class chartContainerType : oleStorageType
    {
        public chartContainerType()
        {
        }

        public chartContainerType(IOleSizeData sizeData) : base(sizeData)
        {
        }

        /// <summary>
        /// The size in pixels that the chart was drawn at.
        /// </summary>
        [XmlElement("size-in-pixels")]
        public IntegerSizeType SizeInPixels { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class IntegerSizeType
    {
        [XmlAttribute("width")]
        public int width { get; set; }

        [XmlAttribute("height")]
        public int height { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class chartComponentType
    {
        [XmlArray("regions")]
        [XmlArrayItem("region")]
        public excelComponentRegionType[] regions { get; set; }

        [XmlElement("inputSection")]
        public oleComponentSectionType InputSection { get; set; }

        [XmlAttribute("result-ref")]
        public int resultRef { get; set; }

        [XmlIgnore]
        public bool resultRefSpecified { get; set; }

        [XmlIgnore]
        public IEnumerable<IRegionType> Regions
        {
            get { return regions; }
            set { regions = value?.Cast<excelComponentRegionType>().ToArray(); }
        }
    }

    /// <summary>
    /// An OLE object region.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class oleObjectRegionType : oleStorageType
    {
        public oleObjectRegionType()
        {
        }

        public oleObjectRegionType(IOleSizeData sizeData) : base(sizeData)
        {
        }
    }

    /// <summary>
    /// Kinds of header and footer fields.
    /// </summary>
    [XmlType(IncludeInSchema = false, Namespace = RegionSerialization.WorksheetNamespace)]
    public enum ItemChoiceType1
    {
        datefield,
        filenamefield,
        filepathfield,
        pagenumberfield,

        /// <summary>
        /// The same value as <see cref="datefield"/>.
        /// </summary>
        [XmlIgnore]
        dateSaved = datefield,

        /// <summary>
        /// The same value as <see cref="filenamefield"/>.
        /// </summary>
        [XmlIgnore]
        fileName = filenamefield,

        /// <summary>
        /// The same value as <see cref="filepathfield"/>.
        /// </summary>
        [XmlIgnore]
        filePath = filepathfield,

        /// <summary>
        /// The same value as <see cref="pagenumberfield"/>.
        /// </summary>
        [XmlIgnore]
        pageNumber = pagenumberfield
    }

    /// <summary>
    /// A header or footer field (date, file name, file path or page number) and its formatted
    /// text.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class fieldType
    {
        [XmlElement("text")]
        public textType text { get; set; }

        [XmlAttribute("kind")]
        public ItemChoiceType1 ItemElementName { get; set; }

        /// <summary>
        /// The template of a page number or saved date field; an empty placeholder for the file
        /// name and file path fields.
        /// </summary>
        [XmlElement("pageNumber", typeof(fieldTypePageNumber))]
        [XmlElement("dateSaved", typeof(fieldTypeDateSaved))]
        [XmlElement("placeholder", typeof(object))]
        public object Item { get; set; }
    }

    /// <summary>
    /// The page number templates a header or footer offers.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum pageNumberTemplate
    {
        Number,
        NumberOfTotal,
        PageNumber,
        PageNumberOfTotal
    }

    /// <summary>
    /// The date formats of a saved date field (the names say the order of day, month and year).
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum dateSavedTemplate
    {
        mm_dd_yyyy,
        mm_dd_yy,
        dd_mm_yyyy,
        dd_mm_yy,
        yyyy_mm_dd,
        System_Short,
        System_Long
    }

    /// <summary>
    /// A page number field: its template.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class fieldTypePageNumber
    {
        /// <summary>
        /// For each template, the key of its text in the header and footer resources.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> EnumSerializationValues = new Dictionary<string, string>
        {
            { nameof(pageNumberTemplate.Number), "PageNumberTemplate.Number" },
            { nameof(pageNumberTemplate.NumberOfTotal), "PageNumberTemplate.NumberOfTotal" },
            { nameof(pageNumberTemplate.PageNumber), "PageNumberTemplate.PageNumber" },
            { nameof(pageNumberTemplate.PageNumberOfTotal), "PageNumberTemplate.PageNumberOfTotal" }
        };

        [XmlAttribute("template")]
        public pageNumberTemplate template { get; set; }

        [XmlIgnore]
        public bool templateSpecified { get; set; }
    }

    /// <summary>
    /// A saved date field: its date format.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class fieldTypeDateSaved
    {
        [XmlAttribute("template")]
        public dateSavedTemplate template { get; set; }

        [XmlIgnore]
        public bool templateSpecified { get; set; }
    }

    /// <summary>
    /// Data that can be stored protected.
    /// </summary>
    public interface IProtectableDataType
    {
        bool Protect { get; }

        /// <summary>
        /// Name of the element the data is written as.
        /// </summary>
        string XmlRootElementName { get; }
    }

    /// <summary>
    /// Protected data, kept in a part of its own (see IS11NProvider.PackProtectedPart).
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class ProtectedItemType : S11NProviderLink
    {
        private string _itemidref;
        private IProtectableDataType _dataToProtect;

        /// <summary>
        /// Element name of the protected data.
        /// </summary>
        [XmlAttribute("item-type")]
        public string itemtype { get; set; }

        /// <summary>
        /// Id of the part holding the data; packs the data, written as its element, on first read.
        /// </summary>
        [XmlAttribute("item-idref")]
        public string itemidref
        {
            get
            {
                if (_itemidref == null && _dataToProtect != null && S11NProvider != null)
                {
                    var document = new XmlDocument();
                    RegionSerialization.Serialize(_dataToProtect, itemtype, document, S11NProvider.UseOverrides);
                    using (var content = new MemoryStream())
                    {
                        document.Save(content);
                        _itemidref = ((IS11NProvider)this).PackProtectedPart(content, Guid.NewGuid().ToString("N"), itemtype);
                    }
                }
                return _itemidref;
            }
            set { _itemidref = value; }
        }

        [XmlIgnore]
        public IDeS11NProvider DeS11NProvider { get; set; }

        /// <summary>
        /// The data; read from the packed part on first use, as the region item that itemtype names.
        /// </summary>
        [XmlIgnore]
        public IProtectableDataType DataToProtect
        {
            get
            {
                if (_dataToProtect == null && _itemidref != null && DeS11NProvider != null)
                {
                    var document = new XmlDocument();
                    using (var content = DeS11NProvider.UnpackProtectedPart(_itemidref))
                    {
                        document.Load(content);
                    }
                    var type = typeof(worksheetRegionType).GetProperty(nameof(worksheetRegionType.ItemElement)).GetCustomAttributes(typeof(XmlElementAttribute), false)
                        .Cast<XmlElementAttribute>().First(element => element.ElementName == itemtype).Type;
                    DataToProtect = (IProtectableDataType)RegionSerialization.Deserialize(type, document.DocumentElement, DeS11NProvider.UseOverrides);
                }
                return _dataToProtect;
            }
            set
            {
                _dataToProtect = value;
                Attach(value);
            }
        }
    }
}
