using System.Linq;
using System.Xml;
using Valbeza.Xml;

namespace Valbeza.Serialization
{
    /// <summary>
    /// Prepares worksheet XML documents for reading and validation, and builds the XPaths used
    /// to find their nodes.
    /// </summary>
    public static class SpiritResolver
    {
        /// <summary>
        /// Sets the named schema (see <see cref="SchemasManager"/>) as the one the document
        /// validates against.
        /// </summary>
        public static void InitializeDocument(this XmlDocument document, string schemaName)
        {
            document.Schemas = SchemasManager.GetSchemaData(data => data.SchemaName == schemaName).CompiledSchemaSet;
        }

        /// <summary>
        /// The document element when it is the worksheet-namespace element of that name; null
        /// otherwise.
        /// </summary>
        public static XmlNode WorksheetRootNode(XmlDocument document, XmlNamespaceManager namespaceManager, string rootNodeName)
        {
            return document.SelectSingleNode(SimpleXpathCreator("/", "ws", rootNodeName), namespaceManager);
        }

        /// <summary>
        /// The start followed by the prefixed names as steps, e.g. (".//", "ml", "apply", "id")
        /// gives ".//ml:apply/ml:id".
        /// </summary>
        public static string SimpleXpathCreator(string start, string prefix, params string[] names)
        {
            return start + string.Join("/", names.Select(name => prefix + ":" + name));
        }
    }
}
