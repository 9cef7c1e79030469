using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.PersistentDataObjects;
using Xunit;

// Mono has crashed when two test classes loaded the WPF-facing assemblies at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Worksheet.Tests
{
    /// <summary>
    /// A region of a legacy worksheet (worksheet30/math30) turned into the data objects of the
    /// current format by 106's converters. Only math runs here: text and plot regions are built on
    /// WPF (FlowDocument, colours, Media3D). For the same reason the region passed is null: the
    /// region classes link to the package writer, whose interface names FlowDocument.
    /// </summary>
    public class LegacyConversionTests
    {
        private static XmlElement Region(string content)
        {
            var document = new XmlDocument();
            document.LoadXml("<region xmlns='http://schemas.selnozo.com/worksheet30' xmlns:ml='http://schemas.selnozo.com/math30'" +
                             " region-id='4' left='12' top='30'>" + content + "</region>");
            return document.DocumentElement;
        }

        private static mathType ConvertMath(XmlElement region)
        {
            return MathTypeCreator.CreateFromMathXml(region.FirstChild, null, new DataObjectHelper(), region);
        }

        // An evaluation with its stored result: the math comes out as math50, and the result is
        // kept by the result manager under the math's reference.
        [Fact]
        public void MathRegionBecomesMath50WithItsStoredResult()
        {
            var region = Region("<math><ml:eval><ml:apply><ml:plus/><ml:id xml:space='preserve'>a</ml:id><ml:real>2</ml:real></ml:apply>" +
                                "<ml:result><ml:real>5</ml:real></ml:result></ml:eval></math>");

            var math = ConvertMath(region);

            var math50 = math.InnerXml.Single();
            Assert.Equal("eval", math50.LocalName);
            Assert.Equal("<ml:apply xmlns:ml=\"http://schemas.selnozo.com/math50\"><ml:plus /><ml:id xml:space=\"preserve\">a</ml:id><ml:real>2</ml:real></ml:apply>",
                math50.FirstChild.OuterXml);
            Assert.True(math.resultRefSpecified);
            var stored = ResultManager.Instance.Results.Single(result => result.Key == math.resultRef).Value.First;
            Assert.Equal(5.0, ((IRealResultNode)stored.ResultNode).Value);
        }

        // The presentation settings are looked up in the legacy worksheet namespace: the operators,
        // the colour model and the math styles are found. Under Mono the text styles read next
        // (WPF) stop the conversion.
        [Fact]
        public void PresentationSettingsAreFoundInTheLegacyNamespace()
        {
            var document = new XmlDocument();
            document.LoadXml("<presentation xmlns='http://schemas.selnozo.com/worksheet30'><mathRendering equation-color='#000'>" +
                             "<operators derivative='partial'/><mathStyles>" + string.Concat(Enumerable.Repeat("<mathStyle font-size='10'/>", 10)) +
                             "</mathStyles></mathRendering><colorModel default-highlight-color='#ff0'/><results><general/></results></presentation>");
            var helper = new DataObjectHelper();

            try
            {
                PresentationSettingsDataObjectCreator.CreatePresentationSettingsFromMC14Xml(document.DocumentElement, helper,
                    new Dictionary<Mathcad14HeaderFooterType, string>(), out _, out _, out _, out _);
            }
            catch (FileNotFoundException)
            {
            }

            Assert.Equal(presentationMathRenderingOperatorsDerivative.partial, helper.Mc14MathOperatorsPresentation.getDerivativeStyle);
            Assert.Equal("#ff0", helper.MC14DefaultHighlightColor);
            Assert.Equal(10.0, helper.MC14VariableStyleFontSize);
        }

        private class FileInput : IMathcad14FileInput
        {
            public XmlElement OutputExpression { get; set; }
            public Mathcad14ComponentInputOutputFileFormat FileFormat { get; set; }
            public string FileName { get; set; }
            public bool UseCommaAsDecimal { get; set; }
            public bool UseRelativePath { get; set; }
            public string DataRangeAsString { get; set; }
            public string Worksheet { get; set; }
            public int StartAtRow { get; set; }
            public int StopAtRow { get; set; }
            public int StartAtColumn { get; set; }
            public int StopAtColumn { get; set; }
        }

        // A text file input that reads every row from column 2 on: READFILE takes its bounds by
        // position, so the default first row is written before the first column.
        [Fact]
        public void FileInputWithOnlyColumnBoundsKeepsTheRowBoundInItsPlace()
        {
            var region = Region("<component/>");
            var input = new FileInput
            {
                OutputExpression = Region("<ml:id xml:space='preserve'>d</ml:id>"),
                FileFormat = Mathcad14ComponentInputOutputFileFormat.Text, FileName = "data.txt",
                StartAtRow = 1, StopAtRow = -1, StartAtColumn = 2, StopAtColumn = -1
            };

            var math = InputOutputFileDataObjectCreator.CreateMathFromMC14FileInput(input, region, new DataObjectHelper());

            var arguments = math.InnerXml.Single().SelectNodes("//*[local-name()='sequence']/*").Cast<XmlNode>();
            Assert.Equal(new[] { "data.txt", "delimited", "1", "2" }, arguments.Select(argument => argument.InnerText));
        }

        // The buttons of one radio group become one control: each later button adds its caption,
        // as text, and the control grows by one row per button.
        [Fact]
        public void RadioButtonsOfAGroupAreMergedIntoOneGrowingControl()
        {
            var document = new XmlDocument();
            document.LoadXml("<define><id>r</id><RadioButtonScriptableControl Height='16'><Values><Value>One</Value></Values>" +
                             "</RadioButtonScriptableControl></define>");
            var first = new mathType { InnerXml = new XmlNode[] { document.DocumentElement } };
            var cache = new System.Collections.Hashtable();
            // Each button comes with the fresh data made for it alone.
            object Add(mathType math, string caption) => ScriptableControlTypeDataObjectCreator.AggregateRadioButtons(cache, math,
                new Mathcad14SelnozoControlButtonProperties(caption, false, false, false, false, false, false, false, 7, 0, "", ""),
                InputControlDataCreator.Create(InputControlDataCreator.ScriptableControl, InputControlTypes.ButtonScriptableControl));

            Assert.Same(first, Add(first, "One"));
            Assert.Null(Add(new mathType(), "Two & three"));
            Assert.Null(Add(new mathType(), "<b>Four</b>"));

            var control = (XmlElement)document.DocumentElement.ChildNodes[1];
            Assert.Equal(new[] { "One", "Two & three", "<b>Four</b>" }, control.FirstChild.ChildNodes.Cast<XmlNode>().Select(value => value.InnerText));
            Assert.Equal("48", control.GetAttribute("Height"));
        }

        // A region whose content is of no kind the converter knows is refused, naming it.
        [Fact]
        public void UnknownRegionTypeIsRefused()
        {
            var region = Region("<chart/>");

            var error = Assert.Throws<FormatException>(() => MathTypeCreator.CreateFromMathXml(region, null, new DataObjectHelper(), region));
            Assert.Contains("chart", error.Message);
        }
    }
}
