using System.Xml;
using Valbeza.PersistentDataObjects;

namespace Valbeza.EquationEditor.Tree.Transform
{
    /// <summary>
    /// What reading math XML needs besides the XML: the namespaces of the worksheet it comes from
    /// (its "ml" prefix names the math namespace), and how that worksheet shows its operators.
    /// </summary>
    public class WorksheetXmlTransformArgs
    {
        public WorksheetXmlTransformArgs(XmlNamespaceManager namespaceManager, IWorksheetMathPresentation mathPresentation)
        {
            NamespaceManager = namespaceManager;
            MathPresentation = mathPresentation;
        }

        public XmlNamespaceManager NamespaceManager { get; }

        /// <summary>
        /// Null when the worksheet says nothing: derivatives are then ordinary derivatives.
        /// </summary>
        public IWorksheetMathPresentation MathPresentation { get; }

        /// <summary>
        /// The math namespace of the worksheet.
        /// </summary>
        public string MathNamespaceUri => NamespaceManager?.LookupNamespace("ml");
    }
}
