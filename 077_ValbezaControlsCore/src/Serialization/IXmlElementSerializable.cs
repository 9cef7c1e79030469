using System.Xml;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// This is our equivalent to the IXmlSerializable that uses XmlElement instead of XElement
    /// NOTE: Since we are trying to uses the simpler XElement serialization, we are no longer using this, but just keeping this around
    /// in case its ever needed
    /// </summary>
    internal interface IXmlElementSerializable
    {
        /// <summary>
        /// Implementing this interface is to be the equivalent of a call to the static method: XmlSerializer.Deserialize
        /// </summary>
        void ReadXml(XmlElement xElement);
        
        /// <summary>
        /// Implementing this interface is to be the equivalent of a call to the member function: XmlSerializer.Serialize
        /// </summary>
        void WriteXml(XmlElement xElement);
    }
}
