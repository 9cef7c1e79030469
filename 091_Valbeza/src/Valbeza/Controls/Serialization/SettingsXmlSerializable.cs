/*
 * Base IXmlSerializable for a settings object: it writes or reads _settings with the given
 * XmlSerializer and looks up its schema by name. Subclasses set _settings, and validation is
 * requested on both write and read.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Serialization
{
   internal class SettingsXmlSerializable : IXmlSerializable, IShouldValidate
   {
      protected object _settings;
      private readonly string _schemaName;
      private readonly XmlSerializer _xmlSerializer;

      public SettingsXmlSerializable(XmlSerializer xmlSerializer, string schemaName)
      {
         _xmlSerializer = xmlSerializer;
         _schemaName = schemaName;
      }
      public XmlSchema GetSchema()
      {
         return SchemasManager.GetSchemaData(data => data.SchemaName == _schemaName).Schema;
      }
      public void ReadXml(XmlReader reader)
      {
        // Reading replaces _settings with the deserialized object.
        _settings = _xmlSerializer.Deserialize( reader );
      }

      public void WriteXml(XmlWriter writer)
      {
         // WriteStartDocument requires a writer still at the start of output; otherwise XmlWriter
         // throws.
         writer.WriteStartDocument();
         _xmlSerializer.Serialize( writer, _settings );
         writer.WriteEndDocument();
      }


      public bool ShouldValidateOnWrite { get { return true; } }
      public bool ShouldValidateOnRead { get { return true; } }
   }
}
