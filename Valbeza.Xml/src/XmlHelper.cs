using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;

namespace Valbeza.Xml
{
    /// <summary>
    /// Small helpers over XML nodes and XAML copies.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// The node as an element when it is one with that local name; otherwise null.
        /// </summary>
        public static XmlElement GetXmlElementIfLocalNameIsSuitable(XmlNode node, string localName)
        {
            return node is XmlElement element && element.LocalName == localName ? element : null;
        }

        public static void AddAttribute(this XmlElement element, string name, string value)
        {
            XmlAttribute attribute = element.OwnerDocument.CreateAttribute(name);
            attribute.Value = value;
            element.Attributes.Append(attribute);
        }

        /// <summary>
        /// Appends a child element holding the text, as a CDATA section when asked (free text that
        /// may hold markup); a null text gives an empty element.
        /// </summary>
        public static XmlElement AddChild(this XmlElement element, string name, string text, bool asCData)
        {
            XmlDocument document = element.OwnerDocument;
            XmlElement child = document.CreateElement(name);
            if (text != null)
            {
                child.AppendChild(asCData ? document.CreateCDataSection(text) : document.CreateTextNode(text));
            }
            element.AppendChild(child);
            return child;
        }

        public static XElement XmlNodeToXElement(XmlNode node)
        {
            using (XmlReader reader = new XmlNodeReader(node))
            {
                return XElement.Load(reader);
            }
        }

        /// <summary>
        /// Lower-cases the values of the named attributes of the given elements.
        /// </summary>
        public static void UpdateToLowerCase(IEnumerable<XElement> elements, params string[] attributeNames)
        {
            foreach (XElement element in elements)
            {
                foreach (string attributeName in attributeNames)
                {
                    XAttribute attribute = element.Attribute(attributeName);
                    if (attribute != null)
                    {
                        attribute.Value = attribute.Value.ToLowerInvariant();
                    }
                }
            }
        }

        /// <summary>
        /// Moves each element, and its descendants that share its namespace, into the given
        /// namespace; elements of other namespaces inside them keep theirs.
        /// </summary>
        public static void UpdateNameSpace(IEnumerable<XElement> elements, string namespaceUri)
        {
            XNamespace target = namespaceUri;
            foreach (XElement element in elements.ToList())
            {
                XNamespace source = element.Name.Namespace;
                foreach (XElement item in element.DescendantsAndSelf().Where(e => e.Name.Namespace == source).ToList())
                {
                    item.Name = target + item.Name.LocalName;
                }
            }
        }

        /// <summary>
        /// A writer for XamlWriter.Save into the stream, in UTF-8 without a byte order mark.
        /// </summary>
        public static StreamWriter CreateStreamWriterForXamlCopy(Stream stream, bool leaveOpen)
        {
            return new StreamWriter(stream, new UTF8Encoding(false), 1024, leaveOpen);
        }

        /// <summary>
        /// A deep copy of a WPF object, made by writing it as XAML and reading that back.
        /// </summary>
        public static object CreateXamlCopy(object source)
        {
            return XamlReader.Parse(XamlWriter.Save(source));
        }
    }
}
