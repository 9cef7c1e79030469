/*
 * Opens a named element. WriteXml writes a start tag with the stored prefix, local name and
 * namespace. ReadXml moves the reader onto that element and throws a validation exception when it
 * can't be found. The one-argument constructor uses an empty prefix and an empty namespace, so it
 * matches only unqualified elements.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Valbeza.Controls.Core.Settings
{
    /// <summary>
    /// used to serialize an XmlSerializableStartElement
    /// </summary>
    internal class XmlSerializableStartElement : IXmlSerializable
    {
        private readonly string prefix;
        private readonly string localName;
        private readonly string ns;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="prefix">prefix</param>
        /// <param name="localName">localName</param>
        /// <param name="ns">ns</param>
        public XmlSerializableStartElement(string prefix, string localName, string ns)
        {
            this.prefix = prefix;
            this.ns = ns;
            this.localName = localName;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="localName">localName</param>        
        public XmlSerializableStartElement(string localName) : this(string.Empty, localName, string.Empty)
        {
        }
        public XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }
        public void ReadXml(XmlReader reader)
        {
            // A reader that has not started yet is moved to its first node, so the search below
            // has a current node to start from.
            if (reader.NodeType == XmlNodeType.None)
            {
                reader.Read();
            }
            // ReadToDescendant searches only below the current node; if it finds nothing, the
            // reader stops past that node and the check that follows throws.
            reader.ReadToDescendant(localName, ns);
            if(!reader.IsStartElement(localName, ns))
            {
                throw new XmlSchemaValidationException(string.Format("{0} element not found", localName));
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // This writes only the start tag, and XmlSerializableEndElement is what closes it.
            writer.WriteStartElement(prefix, localName, ns);
        }

    }
}
