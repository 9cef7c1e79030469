/*
 * Turns legacy math XML into mathType objects for the converted worksheet. Most paths end in the
 * three-argument CreateFromMathXml, whether they start from an XML node, a markup string or an
 * input table's serialized matrix. That method runs MathTransformer and copies region attributes
 * such as disable-calc and error. It may also switch the shared calculation settings into
 * base-notation mode, and it attaches conversion-loss annotations from validation. The public
 * four-argument CreateFromMathXml first rewrites an indexed vector definition into a
 * LegacyInputTable call, marks solve-block regions and turns a stored error into an engine result.
 * CreateLegacyInputTableDefinition supplies the function those rewritten definitions call, and the
 * helper's ShouldCreateLegacyInputTable flag tells the caller it is needed.
 */
using System;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Tree.Transform;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Xml;
using Valbeza.Controls.Core.MC14Conversion;
using System.Linq;


namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Conversion task: ML4 math > ML5 AFM
    /// Creates math types from inner XML math nodes (math -> define|eval).
    /// </summary>
    public static class MathTypeCreator
    {
        /// <summary>
        /// Compared with the lowercased text of an id element to detect the start of a solve block.
        /// </summary>
        private const string Given = "given";
        /// <summary>
        /// Message key stored on the engine error built by SetResultEngineError.
        /// </summary>
        private const string fileRecalcNeededAfterConversion = "file_recalc_needed_after_conversion";

        /// <summary>
        /// Serializes the matrix into its own document. The matrix then serves as the whole math,
        /// or, when outputExpression is given, as the right side of a definition of
        /// outputExpression; the input-table annotation is added in both cases.
        /// </summary>
        public static object CreateMathFromInputTable(XmlNode outputExpression, matrix matrixData, XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
        {

            var xmlMatrix = new XmlDocument();
            using (var xmlNodeWriter = new XmlNodeWriter(xmlMatrix))
            {
                matrix.XmlSerializer.Serialize(xmlNodeWriter, matrixData);
            }

            var math = CreateFromMathXml(outputExpression != null ? CreateDefineExpressionXmlNode(outputExpression, xmlMatrix.DocumentElement, dataObjectHelper) : xmlMatrix.DocumentElement, dataObjectHelper, xmlRegionData);
            math.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.MC14_ANNOTATION_INPUT_TABLE_CONVERTED_TO_MATRIX_DEFINITION);
            return math;
        }

        /// <summary>
        /// Only the left side goes through MathTransformer. It is wrapped in a legacy define whose
        /// right side is a placeholder, and after the transform the placeholder, expected as the
        /// last child, is swapped for rhsValueXmlElement without change. The method returns null
        /// when the transformed define does not end in a placeholder.
        /// </summary>
        internal static XmlNode CreateDefineExpressionXmlNode(XmlNode lhsDefineExpression, XmlElement rhsValueXmlElement, DataObjectHelper helper)
        {
            var xmlDocument = new XmlDocument();

            var defineNode = XmlWorksheetData.CreateMathcad14MLElement(xmlDocument, "define");

            defineNode.AppendChild(xmlDocument.ImportNode(lhsDefineExpression, true));
            defineNode.AppendChild(XmlWorksheetData.CreateMathcad14MLElement(xmlDocument, "placeholder"));

            var transformer = new MathTransformer(defineNode, XmlWorksheetData.Mathcad14NameSpaceManager, null, helper.Mc14MathOperatorsPresentation);
            var xmlDocumentMath = new XmlDocument();
            // ImportNode gives a copy owned by a fresh document, so it can be edited without
            // touching the transformer's own XML.
            var math50Xml = xmlDocumentMath.ImportNode(transformer.Math50Xml, true);
            if (DebugTools.DevAssert(math50Xml.LastChild?.LocalName == "placeholder").Passed)
            {
                math50Xml.ReplaceChild(xmlDocumentMath.ImportNode(rhsValueXmlElement, true), math50Xml.LastChild);
            }
            else
            {
                // Something wrong. Better to return null and continue rather than break the whole flow.
                math50Xml = null;
            }
            return math50Xml;
        }

        /// <summary>
        /// True only when the markup parses to an element whose local name is placeholder, whatever
        /// its namespace.
        /// </summary>
        internal static bool IsPlaceholderXml(string xml)
        {
            var element = XmlWorksheetData.XmlElementFromString(xml);
            return element.LocalName.Equals("placeholder");
        }


        /// <summary>
        /// Solve-block marking acts on the region and needs the raw legacy node, so it runs before
        /// the conversion.
        /// </summary>
        public static mathType CreateFromInnerMathXml(XmlNode mathXml, regionBase region, DataObjectHelper helper, XmlElement xmlRegion)
        {
            SetSolveBlockMemberType(region, mathXml, xmlRegion);

            return CreateFromMathXml(mathXml, helper, xmlRegion);
        }

        internal static mathType CreateFromMathXml(XmlNode mathXml, IDataObjectHelper helper, XmlElement xmlRegion)
        {
            var mathPresentationTransformer = new MathTransformer(mathXml, XmlWorksheetData.Mathcad14NameSpaceManager, ResultManager.Instance, helper.Mc14MathOperatorsPresentation);
            var mathType = new mathType
            {
                InnerXml = new[] { mathPresentationTransformer.Math50Xml },
                resultRef = mathPresentationTransformer.ResultRefId,
                resultRefSpecified = mathPresentationTransformer.ResultRefIdSpecified
            };            

            // This code only switches base-notation mode on, never off, in the shared settings:
            // one converted math with a binary, octal or hexadecimal number turns it on for every
            // later region as well.
            if (helper.CalculationSettings != null && !helper.CalculationSettings.calculationBehavior.binocthexmode && MathNodeIsBaseNode(mathType.InnerXml.First(), mathXml))
            {
                helper.CalculationSettings.calculationBehavior.binocthexmode = true;
            }

            // Without xmlRegion, as in the two-argument overload, no region attributes, control
            // visibility or formatting override are applied.
            if (xmlRegion != null)
            {
                mathType.disablecalc = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegion, "disable-calc");
                mathType.error = ConverterUtils.GetMC14RegionAttributeValue(xmlRegion, "error");
                var mathContainsControl = mathXml.SelectSingleNode(".//ml:ComboBoxControl", XmlWorksheetData.McdxNameSpaceManager) != null
                    || mathXml.SelectSingleNode(".//ml:ListBoxScriptableControl", XmlWorksheetData.McdxNameSpaceManager) != null;
                // The left side is shown without arguments only when the math contains a combo box
                // or list box control and the region has hide-arguments set.
                mathType.visibilityLhsOfDefinition = mathContainsControl && ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegion, "hide-arguments") ? LhsOfDefinitionVisibility.ShowWithoutArguments : LhsOfDefinitionVisibility.Default;
                var xDocumentMath = XDocument.Parse(mathXml.OuterXml);
                // Symbolic keywords stay visible unless a symEval element carries
                // hide-keywords="true".
                mathType.symbolicEvalKeywordsVisibilityState = !MC14MathConversionValidation.ContainsAttributeWithValue("symEval", "hide-keywords", "true", xDocumentMath);

                if (helper != null)
                {
                    SetFormattingOverride(mathType, helper, xmlRegion);
                }
                else
                {
                    DebugTools.FailAssertion("Missing parameter for applying math formatting override on the created math type.");
                }
            }

           // Validation compares the legacy XML with the transformer's SExpression; each entry it
           // returns becomes one conversion-loss annotation.
           var mathValidationResult = MC14MathConversionValidation.MathValidate(mathXml, mathPresentationTransformer.SExpression);
            if (mathValidationResult != null && mathValidationResult.Count > 0)
                foreach (var result in mathValidationResult)
                {
                    mathType.AddMC14ConversionLossAnnotations(result);
                }



            return mathType;
        }

        /// <summary>
        /// Checks the converted node's text for a b, o or h suffix, and checks the legacy XML for a
        /// real with base 2, 8 or 16; for example, converted text ending in 1Fh matches.
        /// </summary>
        private static bool MathNodeIsBaseNode(XmlNode mathNode, XmlNode mathXml)
        {
            var innerText = mathNode.InnerText;
            var xDocumentMath = XDocument.Parse(mathXml.OuterXml);

            return EndsWithBinOctHex(innerText) || ContainsAttBase(xDocumentMath);
        }

        private static bool ContainsAttBase(XDocument xDocument)
        {
            return MC14MathConversionValidation.ContainsAttributeWithValue("real", "base", "2", xDocument) ||
                   MC14MathConversionValidation.ContainsAttributeWithValue("real", "base", "8", xDocument) ||
                   MC14MathConversionValidation.ContainsAttributeWithValue("real", "base", "16", xDocument);
        }

        private static bool EndsWithBinOctHex(string innerText)
        {
            // The ignoreCase argument is true, so B, O and H suffixes match as well.
            return innerText.EndsWith("b", true, System.Globalization.CultureInfo.InvariantCulture) ||
                innerText.EndsWith("o", true, System.Globalization.CultureInfo.InvariantCulture) ||
                innerText.EndsWith("h", true, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static mathType CreateFromMathXml(XmlNode node, IDataObjectHelper helper)
        {
            return CreateFromMathXml(node, helper, null);
        }

        /// <summary>
        /// Leaves formattingOverride untouched when no background colour can be read from the
        /// region.
        /// </summary>
        private static void SetFormattingOverride(mathType math, IDataObjectHelper helper, XmlElement xmlRegion)
        {
            string colorId;
            if (ConverterUtils.TryGetBackgroundColorFromXmlElement(xmlRegion, helper, out colorId))
            {
                math.formattingOverride = new mathFormattingType { BackgroundColor = colorId };
            }
        }

        /// <summary>
        /// The define wrapper is applied first and the eval wrapper goes around it, so with
        /// outputXml set and createEval true the markup is eval(define(output, input));
        /// disable-calc is read again from xmlRegionData after the annotations are added.
        /// </summary>
        internal static mathType ConvertFromXmlString(string outputXml, string inputXml, bool createEval, MC14ConversionAnnotationType[] type, XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
        {
            var mathXml = !string.IsNullOrEmpty(outputXml) ? CreateDefineMathXmlString(outputXml, inputXml) : inputXml;
            mathXml = createEval ? CreateEvalMathXmlString(mathXml) : mathXml;

            var math = CreateMathFromString(mathXml, dataObjectHelper, xmlRegionData);
            if (type != null)
            {
                foreach (var annotationType in type)
                    math.AddMC14ConversionLossAnnotations(annotationType);
            }
            math.disablecalc = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegionData, "disable-calc");
            return math;
        }

        private static string CreateEvalMathXmlString(string inner)
        {
            // The fragment is pasted in as raw text, so it must be well-formed XML whose ml:
            // prefix refers to the namespace declared here.
            return string.Format(@"<ml:eval xmlns:ml=""{0}"">{1}</ml:eval>", "http://schemas.selnozo.com/math30", inner);
        }

        internal static string CreateDefineMathXmlString(string outputXml, string result)
        {
            string definedOutput = outputXml;

            // Output and input are concatenated as raw text, output first, so together they form
            // the define's two children.
            return string.Format(@"<ml:define xmlns:ml=""{0}"">{1}{2}</ml:define>", "http://schemas.selnozo.com/math30", definedOutput, result);
        }

        internal static mathType CreateMathFromString(string innerXmlString, DataObjectHelper dataObjectHelper, XmlElement xmlRegion)
        {
            var mathXml = XmlWorksheetData.XmlElementFromString(innerXmlString);
            return CreateFromMathXml(mathXml, dataObjectHelper, xmlRegion);
        }

        internal static mathType CreateMathFromString(string innerXmlString, DataObjectHelper helper)
        {
            return CreateFromMathXml(XmlWorksheetData.XmlElementFromString(innerXmlString), helper);
        }

        /// <summary>
        /// A provenance wrapper is first unwrapped to its last child. A given id starts a solve
        /// block unless the region has disable-calc; in that case the region gets a bad-given
        /// annotation and no marker. A solver function ends a solve block only when calculation is
        /// enabled, and any other node leaves SolveBlockMemberType unchanged.
        /// </summary>
        private static void SetSolveBlockMemberType(regionBase region, XmlNode mathNode, XmlElement regionElement)
        {
            if (mathNode.LocalName == "provenance")
            {
                mathNode = mathNode.LastChild;
            }

            if (IsSolveBlockStartRegion(mathNode))
            {
                if(ConverterUtils.GetMC14RegionAttributeValueAsBoolean(regionElement, "disable-calc"))
                {
                    SolveBlockTypeDataObjectsCreator.SetBadGivenAnnotation(region);
                    return;
                }
                region.SolveBlockMemberType = SolveBlockMemberType.StartMarker;
                return;
            }

            if (IsSolveBlockEndRegion(mathNode))
            {
                if (!ConverterUtils.GetMC14RegionAttributeValueAsBoolean(regionElement, "disable-calc"))
                {
                    region.SolveBlockMemberType = SolveBlockMemberType.EndMarker;
                }
                return;
            }
        }

        /// <summary>
        /// The rewrite below edits mathXml in place, so the conversion that follows sees the
        /// LegacyInputTable form rather than the original definition.
        /// </summary>
        public static mathType CreateFromMathXml(XmlNode mathXml, regionBase region, DataObjectHelper helper, XmlElement regionElement)
        {
            var shouldCreateLegacyInputTable = ReplaceVectorByInputTableMethod(mathXml as XmlElement);
            
            //Must set regardless of other stuff
            helper.ShouldCreateLegacyInputTable |= shouldCreateLegacyInputTable;

            // FirstChild is the inner expression; the sibling resultFormat node is read from
            // mathXml further down.
            var math = CreateFromInnerMathXml(mathXml.FirstChild, region, helper, regionElement);
            // A legacy error on the region becomes an engine error result keyed by the region id.
            if (math.error != null)
                SetResultEngineError(math, region);

            math.resultFormat = GetResultFormat(mathXml);

            // Annotated only when the result holds a matrix and the result format asks for a
            // table.
            if (ResultContainsMatrix(mathXml) && math.resultFormat != null && math.resultFormat.table != null)
                math.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.MC14_ANNOTATION_FORMAT_MATH_RESULT_AS_TABLE);

            if (shouldCreateLegacyInputTable)
                math.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.MC14_ANNOTATION_INPUT_TABLE_REQUIRES_LEGACY_METHOD);

            return math;
        }

        /// <summary>
        /// Copies the children of the ws:resultFormat node into a results element in the worksheet
        /// namespace, then deserializes that as the legacy result format and converts it; with no
        /// resultFormat node the result is null.
        /// </summary>
        private static resultFormatType GetResultFormat(XmlNode node)
        {
            var resultFormatNode = node.SelectSingleNode(XmlQualifiedName.ToString("resultFormat", "ws"), XmlWorksheetData.Mathcad14NameSpaceManager);
            if (resultFormatNode == null)
                return null;

            var xml = new XmlDocument();

            var resultsElement = xml.CreateElement("results", "http://schemas.selnozo.com/worksheet30");
            foreach (XmlNode n in resultFormatNode.ChildNodes)
            {
                var importNode = xml.ImportNode(n, true);
                resultsElement.AppendChild(importNode);
            }
            return ResultFormatTypeCreator.CreateResultFormat((MC14resultFormatType)PresentationSettingsDataObjectCreator.DeserializeXmlElementToObjectData(MC14resultFormatType.XmlSerializer, resultsElement));
        }

        /// <summary>
        /// The region id becomes the result reference, so regionid must parse as an int or
        /// int.Parse throws; any stored result for that id is cleared before the error result is
        /// set.
        /// </summary>
        private static void SetResultEngineError(mathType math, regionBase region)
        {
            var engineError = new EngineError { Message = fileRecalcNeededAfterConversion, ResourceString = math.error };
            math.resultRef = int.Parse(region.regionid);
            math.resultRefSpecified = true;
            ResultManager.Instance.SetResultByRefId(math.resultRef, null);
            ResultManager.Instance.SetEngineResult(math.resultRef, new EngineResult(new EngineResult(), engineError));
        }

        /// <summary>
        /// Rewrites an indexed vector definition in place into a call of LegacyInputTable and
        /// returns true only when it does. The pattern is define(apply(indexer, id, index),
        /// sequence(values)), optionally inside provenance. Example: name v, index n and values a,
        /// b, c give v := LegacyInputTable(n, ORIGIN, matrix rows=3 cols=1 of a, b, c). An index
        /// sequence (r, c, ...) gives LegacyInputTable(r, c, matrix). If any pattern check fails,
        /// the XML stays unchanged.
        /// </summary>
        private static bool ReplaceVectorByInputTableMethod(XmlElement element)
        {
            bool inputTableMethodUsed = false;
            if (element != null && element.LocalName == "math")
            {
                // With a provenance wrapper, the expression is its last child.
                element = (XmlHelper.GetXmlElementIfLocalNameIsSuitable(element.FirstChild, "provenance") != null ? element.FirstChild.LastChild : element.FirstChild) as XmlElement;
                if (element != null)
                {
                    var defineElement = XmlHelper.GetXmlElementIfLocalNameIsSuitable(element, "define");
                    if (defineElement != null)
                    {
                        var applyElement = XmlHelper.GetXmlElementIfLocalNameIsSuitable(defineElement.FirstChild, "apply");
                        if (applyElement != null && applyElement.ChildNodes.Count > 2 && XmlHelper.GetXmlElementIfLocalNameIsSuitable(applyElement.FirstChild, "indexer") != null)
                        {
                            var idElement = XmlHelper.GetXmlElementIfLocalNameIsSuitable(applyElement.ChildNodes[1], "id");
                            if (idElement != null)
                            {
                                var rhs = applyElement.ChildNodes[2] as XmlElement;
                                if (rhs != null && defineElement.ChildNodes.Count > 1)
                                {
                                    var sequenceElement = XmlHelper.GetXmlElementIfLocalNameIsSuitable(defineElement.ChildNodes[1], "sequence");
                                    if (sequenceElement != null)
                                    {
                                        var doc = defineElement.OwnerDocument;
                                        if (doc != null)
                                        {
                                            // Children are copied to a list first so that they
                                            // survive RemoveAll and can then be moved into the
                                            // matrix.
                                            var originalChildren = sequenceElement.ChildNodes.Cast<XmlNode>().ToList();
                                            sequenceElement.RemoveAll();
                                            defineElement.RemoveChild(sequenceElement);
                                            var matrixElement = doc.CreateElement("matrix", "http://schemas.selnozo.com/math30");
                                            // One column with one row per value: three values give
                                            // rows=3, cols=1.
                                            matrixElement.SetAttribute("rows", originalChildren.Count.ToString());
                                            matrixElement.SetAttribute("cols", "1");
                                            foreach (var child in originalChildren)
                                            {
                                                matrixElement.AppendChild(child);
                                            }
                                            // RemoveAll drops the indexer, name and index from
                                            // apply; idElement and rhs are still held in variables
                                            // and are reused below.
                                            applyElement.RemoveAll();
                                            if (rhs.LocalName == "parens")
                                            {
                                                rhs = XmlNodeToMathNodeTransform.ScrapWrappingParenthesesFromExpression(rhs);
                                            }
                                            // A single index becomes (index, ORIGIN) in the
                                            // emptied sequence element, which is reused as the
                                            // argument list.
                                            if (rhs.LocalName == "id")
                                            {
                                                sequenceElement.AppendChild(rhs);
                                                var myOrigin = doc.CreateElement("id", "http://schemas.selnozo.com/math30");
                                                myOrigin.InnerText = "ORIGIN";
                                                sequenceElement.AppendChild(myOrigin);
                                            }
                                            else if (rhs.LocalName == "sequence")
                                            {
                                                sequenceElement = rhs;
                                                // Keeps only the first two items of an index
                                                // sequence, which become rows and cols.
                                                for (int i = rhs.ChildNodes.Count - 1; i >= 2; i--)
                                                {
                                                    rhs.RemoveChild(rhs.ChildNodes[i]);
                                                }
                                            }
                                            else
                                            {
                                                DebugTools.FailAssertion();
                                            }
                                            // The variable name moves in front of apply, so the
                                            // define reads name := LegacyInputTable(rows, cols,
                                            // matrix).
                                            defineElement.InsertBefore(idElement, applyElement);
                                            var myFunctionId = doc.CreateElement("id", "http://schemas.selnozo.com/math30");
                                            myFunctionId.InnerText = "LegacyInputTable";
                                            applyElement.AppendChild(myFunctionId);
                                            applyElement.AppendChild(sequenceElement);
                                            sequenceElement.AppendChild(matrixElement);
                                            inputTableMethodUsed = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return inputTableMethodUsed;
        }

        private static bool ResultContainsMatrix(XmlNode node)
        {
            // Looks for ml:result/ml:matrix under the first child, which holds the inner
            // expression.
            var matrixNode = node.FirstChild.SelectSingleNode(XmlQualifiedName.ToString("result", "ml") + "/" + XmlQualifiedName.ToString("matrix", "ml"), XmlWorksheetData.Mathcad14NameSpaceManager);
            return matrixNode != null;
        }

        private static bool IsSolveBlockStartRegion(XmlNode firstChild)
        {
            // ToLower makes the match case-insensitive, so Given and GIVEN count too.
            return firstChild.LocalName == "id" &&
                 firstChild.InnerText.ToLower() == Given;
        }

        private static bool IsSolveBlockEndRegion(XmlNode mathNode)
        {
            return SolveBlockXmlElements.ContainsSolverFunction(mathNode);
        }

        /// <summary>
        /// Builds the function region that rewritten definitions call. LegacyInputTable(rows, cols,
        /// sequence) fills result for each rowIndex in rows and colIndex in cols. It takes sequence
        /// items in turn, starting from ORIGIN, and uses 0 once they run out. The markup is used as
        /// it is, without MathTransformer, so the region gets no result reference or region
        /// attributes.
        /// </summary>
        public static worksheetRegionType CreateLegacyInputTableDefinition(DataObjectHelper dataObjectHelper, Point location)
        {
            var mathInnerXml = XmlWorksheetData.XmlElementFromString("<ml:define xmlns:ml=\"http://schemas.selnozo.com/math50\"><ml:function><ml:id labels=\"VARIABLE\" xml:space=\"preserve\">LegacyInputTable</ml:id><ml:boundVars><ml:id labels=\"VARIABLE\" xml:space=\"preserve\">rows</ml:id><ml:id labels=\"VARIABLE\" xml:space=\"preserve\">cols</ml:id><ml:id labels=\"VARIABLE\" xml:space=\"preserve\">sequence</ml:id></ml:boundVars></ml:function><ml:program><ml:localDefine><ml:id labels=\"VARIABLE\" xml:space=\"preserve\">sequenceIndex</ml:id><ml:id labels=\"SYSTEM\" label-is-contextual=\"true\" xml:space=\"preserve\">ORIGIN</ml:id></ml:localDefine><ml:for><ml:id labels=\"VARIABLE\" xml:space=\"preserve\">rowIndex</ml:id><ml:id labels=\"VARIABLE\" label-is-contextual=\"true\" xml:space=\"preserve\">rows</ml:id><ml:program><ml:for><ml:id labels=\"VARIABLE\" xml:space=\"preserve\">colIndex</ml:id><ml:id labels=\"VARIABLE\" label-is-contextual=\"true\" xml:space=\"preserve\">cols</ml:id><ml:program><ml:localDefine><ml:apply><ml:indexer/><ml:id labels=\"VARIABLE\" xml:space=\"preserve\">result</ml:id><ml:sequence><ml:id labels=\"*\" xml:space=\"preserve\">rowIndex</ml:id><ml:id labels=\"*\" xml:space=\"preserve\">colIndex</ml:id></ml:sequence></ml:apply><ml:program><ml:if><ml:test><ml:apply><ml:lessOrEqual/><ml:id labels=\"VARIABLE\" label-is-contextual=\"true\" xml:space=\"preserve\">sequenceIndex</ml:id><ml:apply><ml:id labels=\"FUNCTION\" label-is-contextual=\"true\" xml:space=\"preserve\">last</ml:id><ml:id labels=\"VARIABLE\" label-is-contextual=\"true\" xml:space=\"preserve\">sequence</ml:id></ml:apply></ml:apply></ml:test><ml:then><ml:program><ml:apply><ml:indexer/><ml:id labels=\"VARIABLE\" label-is-contextual=\"true\" xml:space=\"preserve\">sequence</ml:id><ml:id labels=\"VARIABLE\" label-is-contextual=\"true\" xml:space=\"preserve\">sequenceIndex</ml:id></ml:apply></ml:program></ml:then><ml:else><ml:program><ml:real>0</ml:real></ml:program></ml:else></ml:if></ml:program></ml:localDefine><ml:localDefine><ml:id labels=\"VARIABLE\" xml:space=\"preserve\">sequenceIndex</ml:id><ml:apply><ml:plus/><ml:id labels=\"VARIABLE\" label-is-contextual=\"true\" xml:space=\"preserve\">sequenceIndex</ml:id><ml:real>1</ml:real></ml:apply></ml:localDefine></ml:program></ml:for></ml:program></ml:for><ml:return><ml:id labels=\"VARIABLE\" label-is-contextual=\"true\" xml:space=\"preserve\">result</ml:id></ml:return></ml:program></ml:define>");
            var math = new mathType
            {
                InnerXml = new[] { mathInnerXml }
            };
            math.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.MC14_ANNOTATION_LEGACY_INPUT_TABLE_FUNCTION_DEFINITION);
            var legacyInputTableRegion = new worksheetRegionType { Location = location, Item = math };
            return legacyInputTableRegion;
        }
    }
}
