using System.Xml.Linq;
using Valbeza.Xml;

namespace Valbeza.Controls.Core.Serialization
{ 
    /// <summary>
    /// Brings result parts from older files, which had no namespaces, into the result10 and math50
    /// layout that the reader expects.
    /// </summary>
    internal static class  Result10Repairer
    {
        #region private fields
        private const string TargetNamespaceUri = "http://schemas.selnozo.com/result10";
        #endregion

        public static void RepairXDocument(XDocument xDocument)
        {
            // Anything other than a resultsList root is asserted and left unchanged.
            if (DebugTools.DevAssert(xDocument != null &&
                                     xDocument.Root != null &&
                                     xDocument.Root.Name.LocalName == "resultsList") == AssertionE.Failed)
                return;
            //The old resul.xml didn't have namespaces (files prior to Mathcad Prime 4.0 M020)
            if (string.IsNullOrEmpty(xDocument.Root.Name.Namespace.NamespaceName))
            {
                // Order matters: UpdateResultNode looks for result elements in result10, which
                // they only have after UpdateNameSpace has run. Files whose root already has a
                // namespace are not touched.
                UpdateNameSpace(xDocument);
                UpdateResultNode(xDocument);
            }

            //Results and errorMaps found in this result.xml don't belong to
            //a matchcad document(we don't know the document we only get the result.xml in the package).
            //All those results will be transformed into activityBlock when reading the xml corresponding (see Mathcad document
            //transform). 
        }

        private static void UpdateNameSpace(XDocument document)
        {
            XmlHelper.UpdateNameSpace(document.Elements(), TargetNamespaceUri);
        }

        private static void UpdateResultNode(XDocument document)
        {
            //Find all resultNode and replace the namespace to math50
            foreach(XElement resultNode in document.Descendants(ResultDataSerializer.GetXNameWithResultNameSpace(ResultSerializer.Result)))
            {
                // Moves result elements into math50, where ReadXml looks for them.
                resultNode.Name = XName.Get(resultNode.Name.LocalName, "http://schemas.selnozo.com/math50");
            }
        }
    }
}
