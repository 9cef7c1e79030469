/*
 * Reads and writes the integration part of a document package. This part is stored at a fixed URI
 * with a fixed content type and holds the XML list of regions that carry input/output tags. The
 * constructor builds an IntegrationElementsSerializer over the region container and wraps it in a
 * SerializableXmlPackagePart, and Write and Read both delegate to that wrapper. The public
 * constants give the namespace, element and attribute names that the element serializer uses.
 */
using System.IO.Packaging;
using System.Xml.Linq;
using System.Xml.Schema;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Core.Serialization
{
    public class IntegrationDataSerializer : IPackageSerializable
    {
        #region Ctors and property

        public IntegrationDataSerializer(
            IEngineeringDocument document,
            IIORegionContainer area)
        {
            _documentArea = area;
            _document = document;

            var serializableXElement = new IntegrationElementsSerializer(_documentArea, document.DocumentSerializationHelper);
            // The second argument is the handler for a failed validation on write, so a schema
            // mismatch while saving reaches a DevAssert.
            _partSerializer = new SerializableXmlPackagePart(serializableXElement, SerializableXmlPackagePart.OnWriteValidationFailedDevAssert);
        }

        #endregion

        #region [IPackageSerializable]

        public void Write(Package package, bool useTempFile = false)
        {
            // The part is created at IntegrationUri with IntegrationType before anything is
            // written, and Read later finds it by that same content type.
            _partSerializer.Write(this._document.PackageOpsProvider.AddPartToPackage(package, IntegrationUri, IntegrationType),
                useTempFile);
        }

        public void Read(Package package)
        {
            // The part is looked up by content type, not by URI. A package without it yields null,
            // and then nothing is read and the tags already on the regions are left as they are.
            var packagePart = this._document.PackageOpsProvider.GetSinglePartByContentType(package, IntegrationType);
            if (packagePart != null)
            {
                _partSerializer.Read(packagePart);
            }
        }

        #endregion

        #region Implementation

        private readonly IIORegionContainer _documentArea;
        private readonly IEngineeringDocument _document;
        //don't rename below, we MUST stay with the same file extension (mathcad)
        private const string IntegrationUri = "/" + "mathcad" + "/" + "integration.xml";
        private const string IntegrationType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.integration+xml";
        private readonly SerializableXmlPackagePart _partSerializer;

        #endregion

        #region Constants

        public const string Integration10 = "http://schemas.valbeza.com/integration10";
        public const string Regions = "regions";
        public const string Region = "region";
        public const string RegionId = "region-id";
        public const string IOTagType = "ioTagType";
        public const string InputAliases = "inputAliases";
        public const string OutputAliases = "outputAliases";
        public const string Alias = "alias";

        #endregion

        /// <summary>
        /// Qualifies a local name with the Integration10 namespace; for example, Region becomes the
        /// "region" element in that namespace, which is how both reading and writing match
        /// elements.
        /// </summary>
        public static XName GetXNameWithIntegrationNameSpace(string name)
        {
            return XName.Get(name, Integration10);
        }
    }
}
