/*
 * Builds the math-rendering settings element from three child serializers bound to one engineering
 * document. The math styles and math formatting children share this element's namespace. The
 * results child uses the separately supplied results namespace.
 */
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Serialization;
using System.Xml.Linq;

namespace Valbeza.Controls.Core.Settings;

public class MathRendering : XElementSerializable
{
    public const string LocalName = "mathRendering";
    private readonly IEngineeringDocument _document;
    private readonly XNamespace _namespace;
    private readonly XNamespace _resultsNS;

    public MathRendering(IEngineeringDocument document, XName name, string resultsNS)
            : base(name)
    {
        _document = document;
        // Only the namespace part of the given name is kept, and both the styles child and the
        // formatting child reuse it.
        _namespace = name.Namespace;
        _resultsNS = resultsNS;
    }

    protected override void CreateChildren(XElement? thisElement = null) =>
            Children = new object[]
                       {
                               new MathStyles(_document, _namespace),
                               new MathFormatSerializer("formatting", _namespace.NamespaceName,
                                                        _document.MathFormat, true),
                               new ResultsSerializer(_document, _resultsNS)
                       };
}
