// Reads and writes the region collections of the worksheet package parts (schema worksheet50):
// the main worksheet, a cached (included) worksheet, a header, a footer, and the containers
// holding both the default and the first-page headers or footers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// The regions of one package part, read from and written to the part's root element.
    /// </summary>
    public interface IRegionCollectionSerializer
    {
        /// <summary>
        /// Local name of the part's root element, in the worksheet namespace.
        /// </summary>
        string RootNodeName { get; }

        IEnumerable<IRegionType> Regions { get; }

        void Deserialize(XmlElement rootNode, bool useOverrides);

        /// <summary>
        /// Writes the regions as the document element of the document.
        /// </summary>
        void Serialize(IList<IRegionType> regions, XmlDocument document, bool useOverrides);
    }

    /// <summary>
    /// Namespaces and cached serializers of the region data. Without overrides, the formatting
    /// that single math regions override is neither written nor read.
    /// </summary>
    public static class RegionSerialization
    {
        public const string WorksheetNamespace = XmlWorksheetData.WorksheetNamespaceUri;
        public const string MathNamespace = XmlWorksheetData.MathNamespaceUri;

        private static readonly ConcurrentDictionary<Tuple<Type, string, bool>, XmlSerializer> _serializers =
            new ConcurrentDictionary<Tuple<Type, string, bool>, XmlSerializer>();

        public static XmlSerializer GetSerializer(Type type, string rootName, bool useOverrides)
        {
            return _serializers.GetOrAdd(Tuple.Create(type, rootName, useOverrides), key => CreateSerializer(key.Item1, key.Item2, key.Item3));
        }

        public static object Deserialize(Type type, XmlElement element, bool useOverrides)
        {
            using (var reader = new XmlNodeReader(element))
            {
                return GetSerializer(type, element.LocalName, useOverrides).Deserialize(reader);
            }
        }

        /// <summary>
        /// Replaces the document's content with the object, written as an element of that name.
        /// </summary>
        public static void Serialize(object data, string rootName, XmlDocument document, bool useOverrides)
        {
            var written = new XmlDocument();
            using (var writer = written.CreateNavigator().AppendChild())
            {
                GetSerializer(data.GetType(), rootName, useOverrides).Serialize(writer, data);
            }
            document.RemoveAll();
            document.AppendChild(document.ImportNode(written.DocumentElement, true));
        }

        private static XmlSerializer CreateSerializer(Type type, string rootName, bool useOverrides)
        {
            var overrides = new XmlAttributeOverrides();
            if (!useOverrides)
            {
                var ignore = new XmlAttributes { XmlIgnore = true };
                overrides.Add(typeof(mathType), nameof(mathType.formattingOverride), ignore);
                overrides.Add(typeof(plotEquation), nameof(plotEquation.formattingOverride), ignore);
            }
            return new XmlSerializer(type, overrides, new Type[0], new XmlRootAttribute(rootName) { Namespace = WorksheetNamespace }, WorksheetNamespace);
        }
    }

    /// <summary>
    /// The content of a worksheet part: its regions and the marks of a converted worksheet.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class worksheetType
    {
        [XmlArray("regions")]
        [XmlArrayItem("region")]
        public worksheetRegionType[] regions { get; set; }

        [XmlAttribute("converted-from")]
        public applicationVersionType convertedfrom { get; set; }

        [XmlIgnore]
        public bool convertedfromSpecified { get; set; }

        [XmlAttribute("msg-id")]
        public worksheetMessageIdType msgId { get; set; }
    }

    /// <summary>
    /// The regions of a header or footer, and the marks of a converted worksheet.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class headerFooterRegions
    {
        [XmlArray("regions")]
        [XmlArrayItem("region")]
        public headerFooterRegionType[] regions { get; set; }

        [XmlAttribute("converted-from")]
        public applicationVersionType convertedfrom { get; set; }

        [XmlIgnore]
        public bool convertedfromSpecified { get; set; }
    }

    /// <summary>
    /// Reads and writes a worksheet part (root element "worksheet").
    /// </summary>
    public class worksheetRegionCollectionSerializer : IRegionCollectionSerializer
    {
        public worksheetType RegionCollection { get; private set; } = new worksheetType();

        public virtual string RootNodeName => "worksheet";

        public IEnumerable<IRegionType> Regions => RegionCollection.regions ?? new worksheetRegionType[0];

        public void Deserialize(XmlElement rootNode, bool useOverrides)
        {
            RegionCollection = (worksheetType)RegionSerialization.Deserialize(typeof(worksheetType), rootNode, useOverrides);
        }

        public void Serialize(IList<IRegionType> regions, XmlDocument document, bool useOverrides)
        {
            RegionCollection.regions = (regions ?? new IRegionType[0]).Cast<worksheetRegionType>().ToArray();
            RegionSerialization.Serialize(RegionCollection, RootNodeName, document, useOverrides);
        }
    }

    /// <summary>
    /// Reads and writes the cached copy of an included worksheet (root element
    /// "cachedWorksheet").
    /// </summary>
    public class cachedWorksheetRegionCollectionSerializer : worksheetRegionCollectionSerializer
    {
        public override string RootNodeName => "cachedWorksheet";
    }

    /// <summary>
    /// Reads and writes a header or footer part.
    /// </summary>
    public abstract class headerFooterRegionCollectionSerializer : IRegionCollectionSerializer
    {
        public headerFooterRegions RegionCollection { get; private set; } = new headerFooterRegions();

        public abstract string RootNodeName { get; }

        public IEnumerable<IRegionType> Regions => RegionCollection.regions ?? new headerFooterRegionType[0];

        public void Deserialize(XmlElement rootNode, bool useOverrides)
        {
            RegionCollection = (headerFooterRegions)RegionSerialization.Deserialize(typeof(headerFooterRegions), rootNode, useOverrides);
        }

        public void Serialize(IList<IRegionType> regions, XmlDocument document, bool useOverrides)
        {
            RegionCollection.regions = (regions ?? new IRegionType[0]).Cast<headerFooterRegionType>().ToArray();
            RegionSerialization.Serialize(RegionCollection, RootNodeName, document, useOverrides);
        }
    }

    public class headerRegionCollectionSerializer : headerFooterRegionCollectionSerializer
    {
        public override string RootNodeName => "header";
    }

    public class footerRegionCollectionSerializer : headerFooterRegionCollectionSerializer
    {
        public override string RootNodeName => "footer";
    }

    /// <summary>
    /// The default and first-page headers, in one part.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class headersContainerType
    {
        [XmlElement("header")]
        public headerFooterRegions header { get; set; }

        [XmlElement("firstPageHeader")]
        public headerFooterRegions firstPageHeader { get; set; }
    }

    /// <summary>
    /// The default and first-page footers, in one part.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class footersContainerType
    {
        [XmlElement("footer")]
        public headerFooterRegions footer { get; set; }

        [XmlElement("firstPageFooter")]
        public headerFooterRegions firstPageFooter { get; set; }
    }

    /// <summary>
    /// Content of a headers part: its container.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class headersContainerWrapper
    {
        [XmlElement("container")]
        public headersContainerType Container { get; set; } = new headersContainerType();
    }

    /// <summary>
    /// Content of a footers part: its container.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class footersContainerWrapper
    {
        [XmlElement("container")]
        public footersContainerType Container { get; set; } = new footersContainerType();
    }

    /// <summary>
    /// Reads and writes the part holding the default and first-page headers (root element
    /// "headers"). Its regions are the default headers followed by the first-page ones.
    /// </summary>
    public class headersContainerRegionCollectionSerializer : IRegionCollectionSerializer
    {
        public headersContainerWrapper ContainerWrapper { get; private set; } = new headersContainerWrapper();

        public string RootNodeName => "headers";

        public IEnumerable<IRegionType> Regions =>
            (ContainerWrapper.Container?.header?.regions ?? new headerFooterRegionType[0])
            .Concat(ContainerWrapper.Container?.firstPageHeader?.regions ?? new headerFooterRegionType[0]);

        public void Deserialize(XmlElement rootNode, bool useOverrides)
        {
            ContainerWrapper = (headersContainerWrapper)RegionSerialization.Deserialize(typeof(headersContainerWrapper), rootNode, useOverrides);
        }

        /// <summary>
        /// Writes the container as set; the regions given are those it already holds.
        /// </summary>
        public void Serialize(IList<IRegionType> regions, XmlDocument document, bool useOverrides)
        {
            RegionSerialization.Serialize(ContainerWrapper, RootNodeName, document, useOverrides);
        }
    }

    /// <summary>
    /// Reads and writes the part holding the default and first-page footers (root element
    /// "footers"). Its regions are the default footers followed by the first-page ones.
    /// </summary>
    public class footersContainerRegionCollectionSerializer : IRegionCollectionSerializer
    {
        public footersContainerWrapper ContainerWrapper { get; private set; } = new footersContainerWrapper();

        public string RootNodeName => "footers";

        public IEnumerable<IRegionType> Regions =>
            (ContainerWrapper.Container?.footer?.regions ?? new headerFooterRegionType[0])
            .Concat(ContainerWrapper.Container?.firstPageFooter?.regions ?? new headerFooterRegionType[0]);

        public void Deserialize(XmlElement rootNode, bool useOverrides)
        {
            ContainerWrapper = (footersContainerWrapper)RegionSerialization.Deserialize(typeof(footersContainerWrapper), rootNode, useOverrides);
        }

        /// <summary>
        /// Writes the container as set; the regions given are those it already holds.
        /// </summary>
        public void Serialize(IList<IRegionType> regions, XmlDocument document, bool useOverrides)
        {
            RegionSerialization.Serialize(ContainerWrapper, RootNodeName, document, useOverrides);
        }
    }
}
