using System;
using System.Linq;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Transform;
using Valbeza.PersistentDataObjects;

namespace Valbeza.PersistentData
{
    /// <summary>
    /// Converts the math of a legacy worksheet (math30) into the worksheet's math (math50): the
    /// legacy XML read into a math tree, the tree written as math50 and as an s-expression. A result
    /// the legacy worksheet stored with an evaluation goes to the result manager as an old result;
    /// its reference is <see cref="ResultRefId"/>.
    /// </summary>
    public class MathTransformer
    {
        public MathTransformer(XmlNode mathXml, XmlNamespaceManager namespaceManager, IResultManager resultManager,
            IWorksheetMathPresentation mathPresentation)
        {
            var tree = XmlNodeToMathNodeTransform.Default.Transform(mathXml,
                new WorksheetXmlTransformArgs(namespaceManager, mathPresentation));
            MathNode = tree;
            Math50Xml = MathNodeToXmlTransform.Default.Transform(tree);
            SExpression = tree.SExpression;
            ResultRefId = -1;
            if (resultManager != null)
            {
                StoreLegacyResult(mathXml as XmlElement, resultManager);
            }
        }

        /// <summary>
        /// The math as a tree.
        /// </summary>
        public MathNode MathNode { get; }

        /// <summary>
        /// The math as math50, the root element of a document of its own.
        /// </summary>
        public XmlNode Math50Xml { get; }

        public string SExpression { get; }

        public int ResultRefId { get; private set; }

        public bool ResultRefIdSpecified { get; private set; }

        private void StoreLegacyResult(XmlElement math, IResultManager resultManager)
        {
            while (math != null && math.LocalName == "provenance")
            {
                math = math.ChildNodes.OfType<XmlElement>().LastOrDefault();
            }
            var result = math?.LocalName == "eval"
                ? math.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "result")
                : null;
            var value = result?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (value == null)
            {
                return;
            }
            IResultNode resultNode;
            try
            {
                resultNode = new XmcdToIResultNodeTransform(new SimpleResultNodeFactory()).Transform(value);
            }
            catch (FormatException)
            {
                // A result of a kind the program does not read is not kept; the math is recalculated.
                return;
            }
            ResultRefId = resultManager.CreateOldResultRefId(resultNode, null);
            ResultRefIdSpecified = IResultManagerHelper.IsResultRefIdSpecified(ResultRefId);
        }
    }
}
