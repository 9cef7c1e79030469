/*
 * Wraps an IXmlSerializable so it can also be read from and written to LINQ to XML nodes. The
 * XmlReader and XmlWriter methods forward straight to the wrapped object, while the XElement and
 * XDocument overloads create a reader or writer over the node and go through those same methods.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// Adapter of IXmlSerializable to IXElementSerializable in order to keep backward compatibility.
    /// </summary>
    public class XmlToXElementSerializableAdapter : IXmlAndXElementSerializable
    {
        public XmlToXElementSerializableAdapter(IXmlSerializable xmlSerializable)
        {
            _xmlSerializable = xmlSerializable;
        }
        #region [IXmlAndXElementSerializable] and harmonizing implementations

        public XmlSchema GetSchema()
        {
            return _xmlSerializable.GetSchema();
        }

        public void ReadXml(XmlReader reader)
        {
            _xmlSerializable.ReadXml(reader);
        }

        public void WriteXml(XmlWriter writer)
        {
            _xmlSerializable.WriteXml(writer);
        }

        public void ReadXml(XElement xElement)
        {
            // The reader is disposed as soon as the wrapped ReadXml returns.
            using (XmlReader reader = xElement.CreateReader())
            {
                this.ReadXml(reader);
            }
        }

        public void WriteXml(XElement xElement)
        {
            this.WriteXmlToXContainer(xElement);
        }

        public void WriteXml(XDocument xDocument)
        {
            this.WriteXmlToXContainer(xDocument);
        }

        private void WriteXmlToXContainer(XContainer xContainer)
        {
            // Disposing the writer flushes what was written into the container, so the node is
            // complete only after this block ends.
            using (XmlWriter writer = xContainer.CreateWriter())
            {
                this.WriteXml(writer);
            }
        }

        private readonly IXmlSerializable _xmlSerializable;

        #endregion
    }
}
