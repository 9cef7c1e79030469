using System.Xml.Linq;
using System.Xml.Serialization;
// ReSharper disable InconsistentNaming

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// This basic IXmlSerializable variant is to be used by elements that need to serialize child items that aren't actual XML objects
    /// An example of such an element is a table being used as a child of some other whiteboard item
    /// </summary>
    public interface IXmlAndXElementSerializable : IXmlSerializable, IXElementSerializable
    {
        /// <summary>
        /// Writes this object into an XDocument, so it can serialize as a whole document as well as
        /// into an existing XElement or XmlWriter.
        /// </summary>
        void WriteXml(XDocument xDocument);
    }
}
