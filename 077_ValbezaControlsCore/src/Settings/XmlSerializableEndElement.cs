/*
 * Closes the current element. WriteXml writes an end tag, and ReadXml consumes an end tag only
 * when the reader is on one, otherwise leaving the reader where it is.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Valbeza.Controls.Core.Settings
{
    /// <summary>
    /// used to serialize an XmlSerializableEndElement
    /// </summary>
    internal class XmlSerializableEndElement : IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            // Callers must not ask this class for a schema, because the call throws.
            throw new NotImplementedException();
        }
        public void ReadXml(XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteEndElement();
        }

    }

}
