/*
 * Binds calculation and presentation settings to the base serializer. Each gets its own type's
 * XmlSerializer and schema name, and stores the given object as the value to write.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Valbeza.Core.Serialization;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Serialization
{
   internal class CalculationSettingsXmlSerializable : SettingsXmlSerializable
   {
      public CalculationSettingsXmlSerializable(calculation settings) : base(calculation.XmlSerializer, Valbeza.Xml.SchemasManager.Calculation10)
      {
         // Set after the base constructor runs, so the object written is exactly the one passed
         // in, including null.
         _settings = settings;
      }
   }

   internal class PresentationSettingsXmlSerializable : SettingsXmlSerializable
   {
      public PresentationSettingsXmlSerializable(presentation settings) : base(presentation.XmlSerializer, Valbeza.Xml.SchemasManager.Presentation10)
      {
         _settings = settings;
      }
   }
}
