using System.Xml.Linq;
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Core.Settings
{
    /// <summary>
    /// This class kind of "detaches" the serialization of its members from the class name, so that members of this
    /// class are serialized like of members of the XElement in which this class instance is serialized.
    /// Example:
    ///   - without this class, a member, say XDocument, property of a class would be serialized in:
    /// <TheMemberProperyName>
    ///   <XDocument-class-contents/>
    /// </TheMembProperyName>
    ///   - with this class, the same member would serialize like this:
    /// <TheMemberPropertyName>
    ///  <XDocument-class-properties-and-node-name/>
    /// </TheMemberPropertyName>
    ///
    /// NOTE that this class does NOT serialize its own members in a way to which those can be deserialized by 
    /// this class.
    /// </summary>
    public class SerializableAsElementContents : IXElementSerializable
    {
        private XElementSerializable Serializable { get; set; }
        public SerializableAsElementContents(XElementSerializable serializable)
        {
            Serializable = serializable;
        }

        /// <summary>
        /// Forwards straight to the wrapped serializer's content methods, so its attributes land on
        /// the host element and no element of its own is written. A null inner serializer does
        /// nothing.
        /// </summary>
        public void ReadXml(XElement xElement)
        {
            if (Serializable != null)
            {
                Serializable.ReadElementContents(xElement);
            }
        }

        public void WriteXml(XElement xElement)
        {
            if (Serializable != null)
                Serializable.WriteElementContents(xElement);
        }
    }
}
