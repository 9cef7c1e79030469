/*
 * Maps an OPC core-properties metadata part to and from IMetadataModel for the MetadataSerializer
 * base. Reading scans the direct children of the root and keeps only creator and revision. Writing
 * builds a cp:coreProperties root holding creator, lastModifiedBy and revision.
 */
using Valbeza.Serialization;
using System.Globalization;
using System.Xml;

namespace Valbeza.Controls.Core.Serialization
{
    public class SpiritMetadataSerializer : MetadataSerializer
    {
        private const string schemaNamespaceURI = @"http://schemas.openxmlformats.org/package/2006/metadata/core-properties";

        protected override void CreateSchemas(XmlDocument xmlMetadata)
        {
            // Registers the core-properties schema on the document through SpiritResolver.
            SpiritResolver.InitializeDocument(xmlMetadata, @"OpenPackagingConventions_XMLSchema.opc-coreProperties.xsd");
        }

        protected override void FillInMetadataModel(XmlDocument xmlMetadata, IMetadataModel metadataModel)
        {
            // The prefixes bound here serve only the XPath query below; the cp prefix must map to
            // schemaNamespaceURI for the query to find the root.
            XmlNamespaceManager nsManager = new XmlNamespaceManager(xmlMetadata.NameTable);
            nsManager.AddNamespace(@"cp", schemaNamespaceURI);
            nsManager.AddNamespace(@"dc", @"http://purl.org/dc/elements/1.1/");
            nsManager.AddNamespace(@"dcterms", @"http://purl.org/dc/terms/");
            nsManager.AddNamespace(@"dcmitype", @"http://purl.org/dc/dcmitype/");
            nsManager.AddNamespace(@"xsi", @"http://www.w3.org/2001/XMLSchema-instance");

            XmlNodeList elementsToFilter = xmlMetadata.SelectNodes(@"/cp:coreProperties/*", nsManager);
            foreach (XmlNode element in elementsToFilter)
            {
                string elementName = element.Name;
                string elementValue = element.InnerText;

                // The switch tests element.Name, which is the prefixed name as written in the
                // file. It therefore recognises creator and revision only under the dc and cp
                // prefixes, and all other elements are ignored.
                switch (elementName)
                {
                    case @"dc:creator":
                        metadataModel.Creator = elementValue;
                        break;
                    case @"cp:revision":
                        // The value is parsed with the invariant culture: text such as "3" gives
                        // Version 3, while non-numeric text throws FormatException.
                        metadataModel.Version = int.Parse(elementValue, CultureInfo.InvariantCulture);
                        break;
                }
            }
        }

        protected override void FillInXmlMetadata(XmlDocument xmlMetadata, IMetadataModel metadataModel)
        {
            XmlNode root = xmlMetadata.CreateNode(XmlNodeType.Element, @"cp", "coreProperties", schemaNamespaceURI);
            // AppendChild returns the node it added, and the children below are attached to that
            // document root in order.
            root = xmlMetadata.AppendChild(root);

            XmlNode node = xmlMetadata.CreateNode(XmlNodeType.Element, @"dc", @"creator", @"http://purl.org/dc/elements/1.1/");
            node.InnerText = metadataModel.Creator;
            root.AppendChild(node);

            node = xmlMetadata.CreateNode(XmlNodeType.Element, @"cp", @"lastModifiedBy", schemaNamespaceURI);
            node.InnerText = metadataModel.LastModified;
            root.AppendChild(node);

            node = xmlMetadata.CreateNode(XmlNodeType.Element, @"cp", @"revision", schemaNamespaceURI);
            node.InnerText = metadataModel.Version.ToString();
            root.AppendChild(node);
        }
    }
}
