using System;
using System.IO;
using System.IO.Packaging;
using System.Windows.Documents;
using System.Xml;

namespace Valbeza.Serialization
{
    /// <summary>
    /// What writing (S11N, serialization) and reading a worksheet part share: the package part,
    /// the serialization helper and the part's XML document.
    /// </summary>
    public interface IBaseS11NProvider
    {
        PackagePart PackagePart { get; }

        ISerializationHelper Helper { get; }

        XmlNamespaceManager NameSpaceManager { get; }

        XmlDocument XmlContentDocument { get; }

        /// <summary>
        /// True when region overrides are written and read.
        /// </summary>
        bool UseOverrides { get; }
    }

    /// <summary>
    /// Writes a worksheet part; the Pack methods store content in parts of their own and return
    /// the id the region keeps to find it again.
    /// </summary>
    public interface IS11NProvider : IBaseS11NProvider
    {
        string PackExternalObject(string sourceFileName, string objectUniqueId, ExternalObjectType objectType);

        string PackIncludedWorksheet(string fullFilePath, DateTime lastSavedDate, string includedUniqueId, Func<Package, string, PackagePart> writePackagePart);

        string PackFlowDocument(FlowDocument flowDocument, string flowUniqueId);

        string PackProtectedPart(Stream content, string uniqueId, string regionType);
    }

    /// <summary>
    /// Kinds of objects packed from files: a plain file, a chart, or an object of unknown kind.
    /// </summary>
    public enum ExternalObjectType
    {
        NAM_UNKNOWN,
        File,
        eoChart
    }

    /// <summary>
    /// The picture an image region hands over to be packed.
    /// </summary>
    public class ImagePackagingInformation
    {
    }
}
