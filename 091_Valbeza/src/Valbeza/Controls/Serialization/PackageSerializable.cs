/*
 * Writes one XML settings part into a package. Each factory pairs a fixed part URI and content
 * type with a settings serializable, wrapped by XmlToXElementSerializableAdapter and then
 * SerializableXmlPackagePart. Write asks the operations provider to add the part and writes the
 * XML into it. Read always throws NotSupportedException. EngineeringDocument calls the three
 * factories for application properties, calculation settings and presentation settings.
 */
using System;
using System.IO.Packaging;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Core.Serialization;
using Valbeza.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Serialization
{
   internal class PackageSerializable : IPackageSerializable
   {
      private const string ApplicationPropertiesUri = "/docProps/app.xml";
      private const string ApplicationPropertiesType = "application/mathcad.extended-properties+xml";

      private const string PresentationUri = "/mathcad/settings/presentation.xml";
      private const string PresentationType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.settings.presentation+xml";
      private const string CalculationUri = "/mathcad/settings/calculation.xml";
      private const string CalculationType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.settings.calculation+xml";

      private readonly string _uri;
      private readonly string _type;
      private readonly IPackagePartSerializable _packagePartSerializable;
      private readonly IPackageOperationsProvider _provider;

      /// <summary>
      /// Private, so instances come only from the factories, each with a matching URI and content
      /// type.
      /// </summary>
      private PackageSerializable(string uri, string type, IXmlAndXElementSerializable xmlSerializable, IPackageOperationsProvider packageOperationsProvider)
      {
         _type = type;
         _uri = uri;
         _packagePartSerializable = new SerializableXmlPackagePart(xmlSerializable);
         _provider = packageOperationsProvider;
      }

      /// <summary>
      /// The part is added and written in one step. useTempFile is passed through, and
      /// EngineeringDocument leaves it false.
      /// </summary>
      public void Write(Package package, bool useTempFile = false)
      {
         _packagePartSerializable.Write(_provider.AddPartToPackage(package, _uri, _type), useTempFile);
      }

      public void Read(Package package)
      {
         throw new NotSupportedException("Reading settings from a package is not supported.");
      }

      /// <summary>
      /// Builds the /docProps/app.xml part from the given helper, which EngineeringDocument has
      /// already initialized for writing.
      /// </summary>
      internal static IPackageSerializable GetApplicationPropertiesSerializer(IPackageOperationsProvider provider, ISerializationHelper helper)
      {
         var xmlToXElementSerializableAdapter = new XmlToXElementSerializableAdapter(new ApplicationPropertiesXmlSerializable(helper));
         return new PackageSerializable(ApplicationPropertiesUri, ApplicationPropertiesType, xmlToXElementSerializableAdapter, provider);
      }

      public static PackageSerializable GetCalculationSettingsSerializable(IPackageOperationsProvider provider, calculation settings)
      {
         var xmlToXElementSerializableAdapter = new XmlToXElementSerializableAdapter(new CalculationSettingsXmlSerializable(settings));
         return new PackageSerializable(CalculationUri, CalculationType, xmlToXElementSerializableAdapter, provider);
      }

      public static PackageSerializable GetPresentationSettingsSerializable(IPackageOperationsProvider provider, presentation settings)
      {
         var xmlToXElementSerializableAdapter = new XmlToXElementSerializableAdapter(new PresentationSettingsXmlSerializable(settings));
         return new PackageSerializable(PresentationUri, PresentationType, xmlToXElementSerializableAdapter, provider);
      }
   }
}
