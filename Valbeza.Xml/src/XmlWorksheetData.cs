using System;
using System.Xml;

namespace Valbeza.Xml
{
    /// <summary>
    /// Namespaces of the worksheet XML (the current format and the legacy 14 format), element
    /// factories for math elements, and the application and format versions written into saved
    /// worksheets.
    /// </summary>
    public static class XmlWorksheetData
    {
        public const string WorksheetNamespaceUri = "http://schemas.selnozo.com/worksheet50";
        public const string MathNamespaceUri = "http://schemas.selnozo.com/math50";
        public const string UnitsNamespaceUri = "http://schemas.selnozo.com/units10";
        public const string CalculationNamespaceUri = "http://schemas.vendor.example/mathcad/settings/calculation10";
        public const string Mathcad14WorksheetNamespaceUri = "http://schemas.selnozo.com/worksheet30";
        public const string Mathcad14MathNamespaceUri = "http://schemas.selnozo.com/math30";

        /// <summary>
        /// Version of this application, written into the worksheets it saves.
        /// </summary>
        public static readonly Version CurrentAppVersion = new Version(10, 0, 0, 0);

        public static readonly string AppVersionName = CurrentAppVersion.ToString(2);

        /// <summary>
        /// Version of the worksheet package format this application writes.
        /// </summary>
        public static readonly Version CurrentFormatVersion = new Version(SchemasManager.Worksheet50.Schema.Version);

        /// <summary>
        /// Prefixes of the current format: the worksheet namespace is also the default one.
        /// </summary>
        public static readonly XmlNamespaceManager McdxNameSpaceManager = CreateManager(
            string.Empty, WorksheetNamespaceUri,
            "ws", WorksheetNamespaceUri,
            "ml", MathNamespaceUri,
            "u", UnitsNamespaceUri,
            "cl", CalculationNamespaceUri);

        public static readonly XmlNamespaceManager Mathcad14NameSpaceManager = CreateManager(
            "ws", Mathcad14WorksheetNamespaceUri,
            "ml", Mathcad14MathNamespaceUri);

        public static XmlElement CreateMLElement(XmlDocument document, string localName, string namespaceUri)
        {
            return document.CreateElement("ml", localName, namespaceUri);
        }

        public static XmlElement CreateMcdxMLElement(XmlDocument document, string localName)
        {
            return CreateMLElement(document, localName, MathNamespaceUri);
        }

        public static XmlElement CreateMathcad14MLElement(XmlDocument document, string localName)
        {
            return CreateMLElement(document, localName, Mathcad14MathNamespaceUri);
        }

        /// <summary>
        /// The root element of the XML text, in a document of its own.
        /// </summary>
        public static XmlElement XmlElementFromString(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        private static XmlNamespaceManager CreateManager(params string[] prefixesAndUris)
        {
            var manager = new XmlNamespaceManager(new NameTable());
            for (int i = 0; i < prefixesAndUris.Length; i += 2)
            {
                manager.AddNamespace(prefixesAndUris[i], prefixesAndUris[i + 1]);
            }
            return manager;
        }
    }
}
