/*
 * Builds equation trees and runs them through each transform: tree to worksheet math XML and back,
 * tree or s-expression to RL, and s-expression to tree. Equal s-expressions before and after are
 * the check that a round trip lost nothing. In the editor's RL, each name carries its label, as in
 * mc_name{VARIABLE]. A tree's Tag becomes a handle on its eval. Malformed input in each direction
 * fails with FormatException or InvalidSExpression.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Transform;
using Valbeza.Xml;
using Xunit;

namespace Equation.Tests
{
    // The math of an equation region: the tree, the worksheet's math XML it is saved as, and the RL
    // the engine computes.
    public class MathTreeTests
    {
        // f(x):=x^2+1
        static MathNode FunctionDefinition()
        {
            // The left side is an Apply node of f to x. The XML writer turns it into a function
            // whose bound variables include x, as asserted in the round-trip test.
            return new MathNode("DEFINITION",
                new MathNode(DefaultDescriptorTable.Apply, MathNode.CreateIdentifier("f"), MathNode.CreateIdentifier("x")),
                new MathNode("ADDITION",
                    new MathNode("EXPONENT", MathNode.CreateIdentifier("x"), MathNode.CreateNumber("2")),
                    MathNode.CreateNumber("1")));
        }

        static MathNode ReadXml(string xml)
        {
            // Parses the string and converts it using the current worksheet namespace manager. The
            // refusal test relies on this to reject unknown, incomplete or unnamespaced math.
            return XmlNodeToMathNodeTransform.Default.Transform(XmlWorksheetData.XmlElementFromString(xml),
                new WorksheetXmlTransformArgs(XmlWorksheetData.McdxNameSpaceManager, null));
        }

        [Fact]
        public void DefinitionSurvivesTheWorksheetXmlAndBack()
        {
            var tree = FunctionDefinition();

            var xml = (XmlElement)MathNodeToXmlTransform.Default.Transform(tree);
            var back = XmlNodeToMathNodeTransform.Default.Transform(xml,
                new WorksheetXmlTransformArgs(XmlWorksheetData.McdxNameSpaceManager, null));

            Assert.Equal(XmlWorksheetData.MathNamespaceUri, xml.NamespaceURI);
            // The XPath needs the namespace manager to resolve ml. It finds x as a bound variable
            // of the function on the define's left side.
            Assert.NotNull(xml.SelectSingleNode("/ml:define/ml:function/ml:boundVars/ml:id[.='x']", XmlWorksheetData.McdxNameSpaceManager));
            Assert.Equal("(:= (f x) (+ (^ x 2) 1))", tree.SExpression);
            Assert.Equal(tree.SExpression, back.SExpression);
        }

        [Fact]
        public void EngineReceivesTheRlItsOwnTranslatorMakesForTheTypedText()
        {
            // The engine's translator needs runtime options on the thread. The regex turns each
            // mc_name{VARIABLE} in the editor's RL back into the bare name, and the two strings
            // must then match exactly.
            new Lorrevex.RuntimeOptions().SyncToThread();

            // The editor writes each name with its label, as the front end's readers take it.
            Assert.Equal((string)SelveBex.values.mcshowRL("f(x):=x^2+1"),
                Regex.Replace(MathNodeToRlTransformer.Default.Transform(FunctionDefinition()), @"mc_(\w+)\{VARIABLE\}", "$1"));
        }

        [Fact]
        public void TaggedNodesGiveTheEngineTheirHandlesAndEvaluationsAreEvals()
        {
            var eval = new MathNode("EVALUATION",
                new MathNode(DefaultDescriptorTable.Apply, MathNode.CreateIdentifier("f"), MathNode.CreateNumber("3")),
                MathNode.CreatePlaceholder()) { Tag = 2 };

            // Tag 2 is written after eval: as eight hex digits, 0x00000002. An s-expression
            // carries no tag, so the same math read from one gives a plain eval. The result
            // placeholder appears in neither RL.
            Assert.Equal("(eval:0x00000002 (mc_f{VARIABLE} (number 3)))", MathNodeToRlTransformer.Default.Transform(eval));
            Assert.Equal("(eval (mc_f{VARIABLE} (number 3)))", SExpressionToRlTransform.Default.Transform(eval.SExpression));
        }

        [Fact]
        public void IncompleteMathGivesTheEngineNothing()
        {
            // The placeholder on the right side makes the definition untranslatable, so the
            // transform returns NilRl rather than a partial RL.
            var rl = SExpressionToRlTransform.Default.Transform("(:= x @PLACEHOLDER)");

            Assert.Equal(MathNodeToRlTransformer.NilRl, rl);
            // IsValidRl refuses NilRl and also the unclosed text "(op_add x".
            Assert.False(MathNodeToRlTransformer.IsValidRl(rl));
            Assert.False(MathNodeToRlTransformer.IsValidRl("(op_add x"));
        }

        [Fact]
        public void MatrixElementsAreRowByRowInTheTreeAndColumnByColumnInXmlAndRl()
        {
            var tree = SExpressionToMathNodeTransform.Default.Transform("(:= m (@MATRIX 2 2 1 2 3 4))");

            var xml = MathNodeToXmlTransform.Default.Transform(tree);

            // The matrix's last child holds the elements. Its InnerText joins them column by
            // column, 1 3 2 4, while the s-expression lists them row by row.
            Assert.Equal("1324", xml.LastChild.InnerText);
            // Reading the XML back restores row order, so the s-expression survives the round trip
            // unchanged.
            Assert.Equal(tree.SExpression, ReadXml(xml.OuterXml).SExpression);
            Assert.Equal("(define mc_m{VARIABLE} (op_matrix 2 2 (list (number 1) (number 3) (number 2) (number 4))))",
                MathNodeToRlTransformer.Default.Transform(tree));
        }

        [Fact]
        public void UnknownMathIsRefused()
        {
            // An unknown element is refused, and its name appears in the exception message.
            var e = Assert.Throws<FormatException>(() => ReadXml("<ml:frobnicate xmlns:ml='" + XmlWorksheetData.MathNamespaceUri + "'/>"));
            Assert.Contains("frobnicate", e.Message);
            // A define with a name but no value is refused. So is math written without the math
            // namespace.
            Assert.Throws<FormatException>(() => ReadXml("<ml:define xmlns:ml='" + XmlWorksheetData.MathNamespaceUri + "'><ml:id>x</ml:id></ml:define>"));
            Assert.Throws<FormatException>(() => ReadXml("<define><id>x</id><real>1</real></define>"));
            // S-expressions with an unknown head or an unclosed list are refused while parsing. A
            // program parses, but the RL transform then refuses it.
            Assert.Throws<InvalidSExpression>(() => SExpressionToMathNodeTransform.Default.Transform("(@FROBNICATE x)"));
            Assert.Throws<InvalidSExpression>(() => SExpressionToMathNodeTransform.Default.Transform("(+ 1 2"));
            Assert.Throws<InvalidSExpression>(() => MathNodeToRlTransformer.Default.Transform(
                SExpressionToMathNodeTransform.Default.Transform("(@PROGRAM (@RETURN 1))")));
        }
    }
}
