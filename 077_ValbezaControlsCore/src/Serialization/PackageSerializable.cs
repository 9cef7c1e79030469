using System;
using System.Xml;
using System.Xml.Schema;
using Valbeza.Core.Serialization;
using Valbeza.Controls.Core.Settings;
using Valbeza.Core;
using System.IO.Packaging;
using Valbeza.Serialization;
using Valbeza.IO;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// Serializes/deserializes information to/from an OPC package.
    /// </summary>
    public class PackageSerializable : IPackageSerializable
    {
        private readonly string _uri;
        private readonly string _type;
        private readonly IPackagePartSerializable _packagePartSerializable;
        private readonly IPackageOperationsProvider _provider;

        /// <summary>
        /// Application properties path in the package.
        /// </summary>
        private const string ApplicationPropertiesUri = "/docProps/app.xml";
        /// <summary>
        /// Application properties content type.
        /// </summary>
        private const string ApplicationPropertiesType = "application/mathcad.extended-properties+xml";

        /// <summary>
        /// Presentation settings path in the package.
        /// </summary>
        private const string PresentationUri = "/mathcad/settings/presentation.xml";
        /// <summary>
        /// Presentation Type.
        /// </summary>
        private const string PresentationType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.settings.presentation+xml";

        /// <summary>
        /// Calcution settings path in the package.
        /// </summary>
        private const string CalculationUri = "/mathcad/settings/calculation.xml";
        /// <summary>
        /// Calculation settings type.
        /// </summary>
        private const string CalculationType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.settings.calculation+xml";

        /// <summary>
        /// Creates a serializer to serialize/deserialize information to/from is specified the package.
        /// </summary>
        /// <param name="uri">A package serializable URI.</param>
        /// <param name="type">A package serializable content type.</param>
        /// <param name="xmlSerializable">A serializes/deserializes information to/from an Xml.</param>
        /// <param name="packageOperationsProvider">A package provider.</param>
        private PackageSerializable(string uri, string type, IXmlAndXElementSerializable xmlSerializable,
            IPackageOperationsProvider packageOperationsProvider)
        {
            // The URI is used only by Write and the content type by both Read and Write, so a part
            // written with one serializer can be read back only by a serializer with the same
            // type.
            _type = type;
            _uri = uri;
            // Write-time validation failures go to the development assert handler, so a failed
            // validation on write reports through that handler instead of being handled here.
            _packagePartSerializable = new SerializableXmlPackagePart(xmlSerializable, SerializableXmlPackagePart.OnWriteValidationFailedDevAssert);
            _provider = packageOperationsProvider;
        }

        /// <summary>
        /// Writes serialized information to the package.
        /// </summary>
        /// <param name="package">A package to write.</param>
        /// <param name="useTempFile">True to write the information to the temporary file.</param>
        public void Write(Package package, bool useTempFile = false)
        {
            // Write always adds the part at this serializer's fixed URI and content type; the part
            // returned by the provider is what the XML content is written into.
            _packagePartSerializable.Write(_provider.AddPartToPackage(package, _uri, _type), useTempFile);
        }

        /// <summary>
        /// Reads the information from the package.
        /// </summary>
        /// <param name="package">A package to read.</param>
        public void Read(Package package)
        {
            // Reading looks the part up by content type only, not by URI, so a part whose content
            // type differs from this serializer's type is ignored.
            PackagePart part = _provider.GetSinglePartByContentType(package, _type);
            // When the package has no matching part, nothing is read and the serialized object
            // keeps the state it already had.
            if (part != null)
            {
                _packagePartSerializable.Read(part);
            }
        }

        /// <summary>
        /// The application properties  serializer.
        /// </summary>
        /// <param name="provider">A package operation provider.</param>
        /// <param name="helper">A serialization helper.</param>
        /// <returns>The application properties serializer.</returns>
        public static IPackageSerializable GetApplicationPropertiesSerializer(IPackageOperationsProvider provider,
            ISerializationHelper helper)
        {
            // The application properties serializable is wrapped in an adapter so it can be passed
            // as the IXmlAndXElementSerializable that the constructor requires.
            XmlToXElementSerializableAdapter contentSerializeHelper = new XmlToXElementSerializableAdapter(
                new global::Valbeza.Core.Serialization.ApplicationPropertiesXmlSerializable(helper));
            return new PackageSerializable(ApplicationPropertiesUri, ApplicationPropertiesType, contentSerializeHelper, provider);
        }

        /// <summary>
        /// The calculation settings serializer.
        /// </summary>
        /// <param name="document">A Mathcad document.</param>
        /// <returns>The calculation settings serializer.</returns>
        public static PackageSerializable GetCalculationSettingsSerializable(IEngineeringDocument document)
        {
            // The calculation settings are built with an explicit namespace string, and that
            // namespace goes with the part written at CalculationUri.
            PackageSerializable serializer =
                new PackageSerializable(CalculationUri, CalculationType,
                    new CalculationSettings(document, "http://schemas.vendor.example/mathcad/settings/calculation10"),
                    document.PackageOpsProvider);
            return serializer;
        }

        /// <summary>
        /// The presentation settings serializer.
        /// </summary>
        /// <param name="document">A Mathcad document.</param>
        /// <returns>The presentation settings serializer.</returns>
        public static PackageSerializable GetPresentationSettingsSerializable(IEngineeringDocument document)
        {
            // The presentation settings and the package operations provider both come from the
            // same document, so the part reads into and writes from that document's settings.
            PackageSerializable serializer =
                new PackageSerializable(PresentationUri, PresentationType,
                    new McdxPresentationSettings(document), document.PackageOpsProvider);
            return serializer;
        }
    }
}
