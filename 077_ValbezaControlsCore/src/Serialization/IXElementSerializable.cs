using System.Xml.Linq;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// This is our equivalent to the IXmlSerializable that uses XElement instead of XmlElement
    /// </summary>
    public interface IXElementSerializable
    {
        /// <summary>
        /// Implementing this interface is to be the equivalent of a call to the static method: XmlSerializer.Deserialize
        /// </summary>
        void ReadXml(XElement xElement);

        /// <summary>
        /// Implementing this interface is to be the equivalent of a call to the member function: XmlSerializer.Serialize
        /// </summary>
        void WriteXml(XElement xElement);
    }
}
