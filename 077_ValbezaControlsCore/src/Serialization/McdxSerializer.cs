using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Xml;
using System.Xml.Schema;
using Valbeza.IO;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// Writes the regions of a worksheet part: takes them from the serialization strategy, writes
    /// them through the part's region collection serializer, validates the XML and saves it into
    /// the part. Content that regions pack (files, documents, protected data) goes into parts of
    /// its own, related to this part; the relationship id is what the region keeps.
    /// Counterpart of <see cref="McdxDeserializer"/>.
    /// </summary>
    public class McdxSerializer : IS11NProvider
    {
        private const string MediaFolder = "/mathcad/media/";
        private const string XamlFolder = "/mathcad/xaml/";
        private const string ProtectedFolder = "/mathcad/protected/";
        private const string IncludeRelationshipType = "http://schemas.valbeza.com/mathcad/relationships/include";
        private const string ObjectRelationshipType = "http://schemas.valbeza.com/mathcad/relationships/object";

        private readonly PackagePart _packagePart;
        private readonly ISerializationStrategy _serializationStrategy;
        private readonly ISerializationHelper _serializationHelper;
        private readonly IRegionCollectionSerializer _regionCollectionSerializer;
        private readonly Action<XmlSchemaException> _onWriteValidationFailed;
        private readonly IPackageOperationsProvider _packageOperationsProvider;
        private XmlDocument _xmlContentDocument;

        public McdxSerializer(PackagePart part, ISerializationStrategy serializationStrategy, ISerializationHelper serializationHelper, IRegionCollectionSerializer regionCollectionSerializer)
            : this(part, serializationStrategy, serializationHelper, regionCollectionSerializer, SerializableXmlPackagePart.OnWriteValidationFailedDevAssert, true, null)
        {
        }

        /// <summary>
        /// A null validation handler makes the first schema error throw; a null provider means
        /// <see cref="PackageOperationsProvider.Instance"/>.
        /// </summary>
        public McdxSerializer(PackagePart part, ISerializationStrategy serializationStrategy, ISerializationHelper serializationHelper,
            IRegionCollectionSerializer regionCollectionSerializer, Action<XmlSchemaException> onWriteValidationFailed, bool useOverrides,
            IPackageOperationsProvider packageOperationsProvider)
        {
            _packagePart = part ?? throw new ArgumentNullException(nameof(part));
            _serializationStrategy = serializationStrategy;
            _serializationHelper = serializationHelper;
            _regionCollectionSerializer = regionCollectionSerializer;
            _onWriteValidationFailed = onWriteValidationFailed;
            _packageOperationsProvider = packageOperationsProvider ?? PackageOperationsProvider.Instance;
            UseOverrides = useOverrides;
        }

        /// <summary>
        /// Writes the regions into the part, replacing its content. Each region the strategy
        /// gives is attached to this serializer, so what it packs goes next to this part.
        /// </summary>
        public void Serialize(PackagePart part, bool useTempFile = false)
        {
            _xmlContentDocument = new XmlDocument();
            IList<IRegionType> regions = _serializationStrategy.GetRegions(this) ?? new List<IRegionType>();
            foreach (var region in regions)
            {
                region.S11NProvider = this;
            }

            _regionCollectionSerializer.Serialize(regions, _xmlContentDocument, UseOverrides);
            _serializationStrategy.SerializeRegionsEpilog(_xmlContentDocument);

            _xmlContentDocument.Schemas = SchemasManager.Worksheet50.CompiledSchemaSet;
            _xmlContentDocument.Validate(OnValidation);

            if (useTempFile)
            {
                SerializationHelperUtils.SaveToPartUsingTemporaryFile(tempFile => _xmlContentDocument.Save(tempFile), part);
            }
            else
            {
                using (var stream = part.GetStream(FileMode.Create))
                {
                    _xmlContentDocument.Save(stream);
                }
            }
        }

        private void OnValidation(object sender, ValidationEventArgs args)
        {
            if (_onWriteValidationFailed == null)
            {
                throw args.Exception;
            }
            _onWriteValidationFailed(args.Exception);
        }

        #region IS11NProvider

        public PackagePart PackagePart => _packagePart;

        public ISerializationHelper Helper => _serializationHelper;

        public XmlNamespaceManager NameSpaceManager => XmlWorksheetData.McdxNameSpaceManager;

        public XmlDocument XmlContentDocument => _xmlContentDocument;

        public bool UseOverrides { get; }

        /// <summary>
        /// Copies the file into a media part; returns the id of the relationship to it.
        /// </summary>
        public string PackExternalObject(string sourceFileName, string objectUniqueId, ExternalObjectType objectType)
        {
            var target = AddPart(MediaFolder + objectUniqueId + Path.GetExtension(sourceFileName), ContentTypeOf(sourceFileName));
            using (var source = PackageOperationsProvider.OpenFileStreamForReadWithFullShare(sourceFileName))
            using (var stream = target.GetStream(FileMode.Create))
            {
                source.CopyTo(stream);
            }
            return Relate(target, ObjectRelationshipType);
        }

        /// <summary>
        /// Writes the included worksheet's part once per file and save date; returns the id of
        /// the relationship to it.
        /// </summary>
        public string PackIncludedWorksheet(string fullFilePath, DateTime lastSavedDate, string includedUniqueId, Func<Package, string, PackagePart> writePackagePart)
        {
            var key = new Pair<string, DateTime>(fullFilePath, lastSavedDate);
            var helper = _serializationHelper as SerializationHelper;
            var cached = helper?.GetCachedWorksheetPath(key);
            Uri partUri = cached?.Second;
            if (partUri == null)
            {
                partUri = writePackagePart(_packagePart.Package, includedUniqueId).Uri;
                helper?.AddCachedPartPath(key, new Pair<string, Uri>(includedUniqueId, partUri));
            }
            return Relate(_packagePart.Package.GetPart(partUri), IncludeRelationshipType);
        }

        /// <summary>
        /// Saves the document as a XAML package into a part of its own; returns the id of the
        /// relationship to it. Needs WPF's presentation assemblies.
        /// </summary>
        public string PackFlowDocument(FlowDocument flowDocument, string flowUniqueId)
        {
            var target = AddPart(XamlFolder + flowUniqueId + ".xamlpackage", "application/octet-stream");
            using (var stream = target.GetStream(FileMode.Create))
            {
                new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd).Save(stream, DataFormats.XamlPackage);
            }
            return Relate(target, ObjectRelationshipType);
        }

        /// <summary>
        /// Stores the content obfuscated in a part of its own (read back by
        /// <see cref="McdxDeserializer.UnpackProtectedPart"/>); returns the id of the relationship
        /// to it.
        /// </summary>
        public string PackProtectedPart(Stream content, string uniqueId, string regionType)
        {
            var target = AddPart(ProtectedFolder + uniqueId + ".bin", "application/octet-stream");
            using (var stream = target.GetStream(FileMode.Create))
            {
                SerializationHelperUtils.CopyObfuscatedStream(content, stream);
            }
            return Relate(target, ObjectRelationshipType);
        }

        #endregion

        private PackagePart AddPart(string partUri, string contentType)
        {
            return _packageOperationsProvider.AddPartToPackage(_packagePart.Package, partUri, contentType);
        }

        private string Relate(PackagePart target, string relationshipType)
        {
            return _packagePart.CreateRelationship(PackUriHelper.GetRelativeUri(_packagePart.Uri, target.Uri), TargetMode.Internal, relationshipType).Id;
        }

        private static string ContentTypeOf(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".png":
                    return "image/png";
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                default:
                    return "application/octet-stream";
            }
        }
    }
}
