/*
 * Runs legacy math XML through MathTransformer and checks the result. The output must use the
 * current math namespace and give the expected s-expression. Any stored result must be moved into
 * ResultManager under a reference id. The tests also check that MC14MathConversionValidation flags
 * a file-read function. Finally, a scriptable control's written XML must have the shape the
 * converters read and must read back into the same data.
 */
using System.Linq;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Transform;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Xml;
using Xunit;

namespace Equation.Tests
{
    // Legacy worksheets' math (math30) converted to the worksheet's math (math50), as the legacy
    // converters (106) ask for it.
    public class LegacyMathTests
    {
        /// <summary>
        /// Declares the ml prefix on the legacy namespace. Each input splices it into its root
        /// element so the ml: names resolve.
        /// </summary>
        const string Math30 = "xmlns:ml='http://schemas.selnozo.com/math30'";

        [Fact]
        public void LegacyEvaluationBecomesMath50AndKeepsItsStoredResult()
        {
            var legacy = XmlWorksheetData.XmlElementFromString(
                "<ml:eval " + Math30 + "><ml:apply><ml:plus/><ml:id labels='VARIABLE'>a</ml:id><ml:real>1</ml:real></ml:apply>"
                + "<ml:result><ml:real>4</ml:real></ml:result></ml:eval>");

            var transformer = new MathTransformer(legacy, XmlWorksheetData.Mathcad14NameSpaceManager, ResultManager.Instance, null);

            Assert.Equal(XmlWorksheetData.MathNamespaceUri, transformer.Math50Xml.NamespaceURI);
            // The converted math holds no ml:result element, so the stored value is kept only in
            // ResultManager.
            Assert.Null(transformer.Math50Xml.SelectSingleNode("//ml:result", XmlWorksheetData.McdxNameSpaceManager));
            Assert.Equal("(= (+ (@LABEL VARIABLE a) 1))", transformer.SExpression);
            Assert.True(transformer.ResultRefIdSpecified);
            // ResultRefId keys the entry in the shared ResultManager instance. Single fails if
            // that id is missing or repeated. The first stored value must hold the real 4 from the
            // legacy result.
            var stored = ResultManager.Instance.Results.Single(r => r.Key == transformer.ResultRefId).Value.First;
            Assert.Equal(4.0, ((IRealResultNode)stored.ResultNode).Value);
        }

        [Fact]
        public void DefinitionWithPlaceholderKeepsItLast()
        {
            // The converters swap the last child of a converted definition for a value they made.
            var legacy = XmlWorksheetData.XmlElementFromString("<ml:define " + Math30 + "><ml:id>v</ml:id><ml:placeholder/></ml:define>");

            var math50 = new MathTransformer(legacy, XmlWorksheetData.Mathcad14NameSpaceManager, null, null).Math50Xml;

            Assert.Equal("placeholder", math50.LastChild.LocalName);
            // Feeding the converted math back through the transformer gives @PLACEHOLDER in the
            // s-expression, so the converted definition still reads as math.
            Assert.Equal("(:= v @PLACEHOLDER)", new MathTransformer(math50, XmlWorksheetData.Mathcad14NameSpaceManager, null, null).SExpression);
        }

        [Fact]
        public void FileFunctionsAreReportedAsConversionLosses()
        {
            var legacy = XmlWorksheetData.XmlElementFromString(
                "<ml:define " + Math30 + "><ml:id>d</ml:id><ml:apply><ml:id>READPRN</ml:id><ml:str>data.txt</ml:str></ml:apply></ml:define>");

            // Assert.Single requires exactly one annotation, so the READPRN call is reported as a
            // file read and as nothing else.
            Assert.Equal(MC14ConversionAnnotationType.FileReadFunction,
                Assert.Single(MC14MathConversionValidation.MathValidate(legacy, null)));
        }

        [Fact]
        public void ScriptableControlIsWrittenAsTheConvertersReadIt()
        {
            // The radio and list controls hold WPF layout values, which Mono lacks; a button has
            // the same written form.
            var data = (ButtonScriptableControlData)InputControlDataCreator.Create(
                InputControlDataCreator.ScriptableControl, InputControlTypes.ButtonScriptableControl);
            // The data gets one caption and the VBSCRIPT engine type before it is wrapped in a
            // node. The assertions below look for both in the written XML and in the data read
            // back.
            data.Values.Add("One");
            data.EngineType = InputControlEngineTypes.VBSCRIPT;
            var control = InputControlNodeCreator.Create(InputControlTypes.ButtonScriptableControl, data, null);
            var definition = new MathNode("DEFINITION", MathNode.CreateIdentifier("r"), control);

            var xml = MathNodeToXmlTransform.Default.Transform(definition);
            // As 106's AggregateRadioButtonsData reads a control: the define's second child, its
            // first caption the first child of its first child, its settings attributes.
            var element = (XmlElement)xml.ChildNodes[1];
            // Reading the XML back gives the definition again. Its second child is the control
            // node whose data is compared below.
            var back = (ButtonScriptableControlData)XmlNodeToMathNodeTransform.Default.Transform(xml, null).Children[1].InputControlData;

            Assert.Equal("ButtonScriptableControl", element.LocalName);
            Assert.Equal("One", element.ChildNodes[0].ChildNodes[0].InnerText);
            // The attribute is written as VBScript. Reading it back gives
            // InputControlEngineTypes.VBScript, which is a different member from the VBSCRIPT that
            // was set.
            Assert.Equal("VBScript", element.GetAttribute("EngineType"));
            Assert.Equal(InputControlEngineTypes.VBScript, back.EngineType);
            Assert.Equal("One", back.Values.Single());
            // Asking for a slider node with button data gives null rather than a node.
            Assert.Null(InputControlNodeCreator.Create(InputControlTypes.SliderScriptableControl, data, null));
        }
    }
}
