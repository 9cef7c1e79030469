/*
 * Converts a 3D plot region into a target plotType. The region's expression XML is first flattened
 * into candidate inputs. Those inputs are matched to the region's plot models by two propagation
 * attempts, with a direct fallback. Unsupported plots are filtered out, and the survivors become
 * either a contour object or a 3D plot object. Each dropped or approximated feature is recorded as
 * a conversion-loss annotation in a list that is passed through the helpers and attached to the
 * result at the end. ParseExpressions edits the region's Expressions node in place and may call
 * SetPlotsCollectionWithDefaultValues on it, so it must run before the plots collection is
 * counted.
 */
using Valbeza.Controls.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using static Valbeza.DebugTools;

namespace Valbeza.PersistentDataObjects
{
    public static partial class PlotTypeDataObjectsCreator
    {
        /// <summary>
        /// Entry point for 3D regions. When no plot survives filtering, it throws a conversion-loss
        /// exception that carries the gathered annotations as strings. Otherwise the type of the
        /// first surviving plot decides the output: a contour gets only that first equation, and
        /// any other type gets every surviving equation. Annotations are then added for a visible
        /// non-empty title, for each shown non-empty axis label except a contour's Z axis, and for
        /// embedded regions.
        /// </summary>
        public static plotType CreatePlotDataObjectForMC14Plot3D(IMathcad14Plot3DRegion plot3DRegionData, XmlElement xmlRegionData, IDataObjectHelper helper)
        {
            var annotationsList = new List<MC14ConversionAnnotationType>();
            // Fills annotationsList as a side effect. Keys of the result are positions in
            // PlotsCollection, and values are the matched equation XML.
            var supportedPlotsIdsAndEquations = GetSupportedPlotsIdsAndEquationsToConvert(plot3DRegionData, annotationsList);

            // Prime requires at least 1 plot, so 3D plot fails if there are no supported plots in the region
            if (supportedPlotsIdsAndEquations.Count == 0)
            {
                throw new MC14ConversionLossException(annotationsList.ConvertMC14ConversionLossAnnotationsToStringArray());
            }

            // Keys.ElementAt(0) and Values.ElementAt(0) read the first entry the dictionary
            // enumerates, so the contour branch gets the equation that belongs to this plot model.
            var firstPlotModel = plot3DRegionData.PlotsCollection[supportedPlotsIdsAndEquations.Keys.ElementAt(0)];
            var isContourPlot = firstPlotModel.PlotType == Mathcad14Plot3DType.Contour;
            var plotTypeDataObject = isContourPlot ?
                CreateContourPlotDataObject(firstPlotModel, supportedPlotsIdsAndEquations.Values.ElementAt(0), plot3DRegionData, helper) :
                CreatePlot3DDataObject(firstPlotModel, supportedPlotsIdsAndEquations, plot3DRegionData, helper);

            plotTypeDataObject.disablecalc = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegionData, "disable-calc");
            plotTypeDataObject.showaxisexpressions = !ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegionData, "hide-arguments");

            // Filtering annotations can only be attached now, because the target object did not
            // exist until the branch above created it.
            plotTypeDataObject.AddMC14ConversionLossAnnotations(annotationsList);

            if (!string.IsNullOrEmpty(plot3DRegionData.Title) && plot3DRegionData.TitlePosition != Mathcad14Plot3DTittlePosition.Hide)
            {
                plotTypeDataObject.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.Plot3DLabels);
            }

            foreach (var axis in plot3DRegionData.Axes)
            {
                if (!string.IsNullOrEmpty(axis.Label) && axis.ShowLabel)
                {
                    // For contours, FillAxesData gives the Z axis only a placeholder domain, and
                    // its label is left out of the annotation here.
                    var isZAxisInContourPlot = isContourPlot && axis.AxisType == Mathcad14AxesTypes.Z;
                    if (!isZAxisInContourPlot)
                    {
                        plotTypeDataObject.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.Plot3DLabels);
                    }
                }
            }

            if (plot3DRegionData.EmbeddedRegionsCount > 0)
            {
                plotTypeDataObject.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PlottingOnSubdividedRegions);
            }

            return plotTypeDataObject;
        }

        /// <summary>
        /// Pairs each supported plot with its parsed expression, keyed by plot position. Bar and
        /// patch plots are kept but annotated. Non-contour plots take priority: if any exist, all
        /// contours are dropped with one annotation. Only when every survivor is a contour is the
        /// first one kept, with an annotation when there were more. Example: plots [Surface,
        /// Contour, Bar] give plotExpressions {0, 2} and contours {1}, so the result is {0, 2} with
        /// BarPlot and ContourNotDisplayed annotations. With nothing supported, the empty
        /// dictionary is returned.
        /// </summary>
        private static IDictionary<int, XmlNode> GetSupportedPlotsIdsAndEquationsToConvert(IMathcad14Plot3DRegion plot3DRegionData, ICollection<MC14ConversionAnnotationType> annotationsList)
        {
            IDictionary<int, XmlNode> supportedPlotsIdsAndEquations = new Dictionary<int, XmlNode>();
            IDictionary<int, XmlNode> plotExpressions = new Dictionary<int, XmlNode>();
            IDictionary<int, XmlNode> contourPlotExpressions = new Dictionary<int, XmlNode>();
            // Parsed before the loop reads PlotsCollection.Count, so the loop sees the collection
            // as parsing leaves it. ElementAt(i) needs an entry at every plot position.
            var expressionsList = ParseExpressions(plot3DRegionData);
            for (var i = 0; i < plot3DRegionData.PlotsCollection.Count; ++i)
            {
                // IsSupportedPlot records its own annotations, so a rejected plot still leaves its
                // reason in the list.
                if (IsSupportedPlot(plot3DRegionData.PlotsCollection[i], annotationsList))
                {
                    var currentPlotExpression = expressionsList.ElementAt(i);
                    DevAssert(currentPlotExpression != null, $"plot expression cannot be null.");

                    var mc15PlotType = plot3DRegionData.PlotsCollection[i].PlotType;
                    switch (mc15PlotType)
                    {
                        case Mathcad14Plot3DType.Bar:
                            annotationsList.Add(MC14ConversionAnnotationType.BarPlot);
                            plotExpressions.Add(i, currentPlotExpression);
                            break;
                        case Mathcad14Plot3DType.Patch:
                            annotationsList.Add(MC14ConversionAnnotationType.PatchPlot);
                            plotExpressions.Add(i, currentPlotExpression);
                            break;
                        case Mathcad14Plot3DType.Contour:
                            contourPlotExpressions.Add(i, currentPlotExpression);
                            break;
                        // Surface, data-point and any other non-contour types are kept without an
                        // annotation.
                        default:
                            plotExpressions.Add(i, currentPlotExpression);
                            break;
                    }
                }
            }

            // Prime 3D only supports one contour plot
            if (plotExpressions.Count > 0)
            {
                if (contourPlotExpressions.Count > 0)
                {
                    annotationsList.Add(MC14ConversionAnnotationType.ContourNotDisplayed);
                }

                supportedPlotsIdsAndEquations = plotExpressions;
            }
            else if (contourPlotExpressions.Count > 0)
            {
                if (contourPlotExpressions.Count > 1)
                {
                    annotationsList.Add(MC14ConversionAnnotationType.MultipleContoursDefined);
                }

                // Keeps only the first contour enumerated; the others are covered by the
                // MultipleContoursDefined annotation.
                supportedPlotsIdsAndEquations = new Dictionary<int, XmlNode>(1)
                {
                    { contourPlotExpressions.Keys.ElementAt(0), contourPlotExpressions.Values.ElementAt(0) }
                };
            }

            return supportedPlotsIdsAndEquations;
        }
        #region Plot Expressions parsing login
        /// <summary>
        /// Turns the region's expression XML into one node per plot model. The flattened inputs go
        /// to algorithm one, then to algorithm two; each returns null unless it yields exactly one
        /// expression per plot. If both fail, the region gets SetPlotsCollectionWithDefaultValues
        /// with the input count, and the inputs are used almost as they are.
        /// </summary>
        private static IEnumerable<XmlNode> ParseExpressions(IMathcad14Plot3DRegion plot3DRegionData)
        {
            ICollection<XmlNode> inputsExpressionsList = new Collection<XmlNode>(); // their level will be provenance, parens, sequence, matrix or single element
            // Expression window of the region could change depending on presence of hidden spaces, so we will remove worksheet element
            if (plot3DRegionData.Expressions.FirstChild.LocalName == "provenance")
            {
                // A provenance wrapper is replaced by its last child inside the region's own
                // Expressions node, so the change stays on the region for later reads.
                var clonedExpressions = plot3DRegionData.Expressions.FirstChild.LastChild;
                plot3DRegionData.Expressions.ReplaceChild(clonedExpressions, plot3DRegionData.Expressions.FirstChild);
            }

            GetInputsExpressions(plot3DRegionData.Expressions, inputsExpressionsList);

            // Algorithm One
            var expressionsList = TryGetExpressions(inputsExpressionsList, plot3DRegionData.PlotsCollection, SpecialCasesHandlerForAlgorithmOne);
            if (expressionsList != null)
            {
                return expressionsList;
            }

            // Algorithm Two
            expressionsList = TryGetExpressions(inputsExpressionsList, plot3DRegionData.PlotsCollection, SpecialCasesHandlerForAlgorithmTwo);
            if (expressionsList != null)
            {
                return expressionsList;
            }

            // Default Answer
            plot3DRegionData.SetPlotsCollectionWithDefaultValues(inputsExpressionsList.Count);
            return GetExpressionsDirectlyFromInputs(inputsExpressionsList);
        }

        #region Shared Methods
        /// <summary>
        /// Recursively flattens the expression tree into the inputs list. A parens node is not kept
        /// itself; its children are visited with parensParent set. As a result, a sequence directly
        /// inside parens stays whole as one input, while a sequence anywhere else is split into its
        /// children. The flag reaches only the immediate children of the parens, because nested
        /// calls use the default false.
        /// </summary>
        private static void GetInputsExpressions(XmlNode expressions, ICollection<XmlNode> inputsExpressionsList, bool parensParent = false)
        {
            foreach (XmlNode exp in expressions.ChildNodes)
            {
                switch (exp.LocalName)
                {
                    // Parens element is now explicit, must be ignored, but its children will be parsed
                    case "parens":
                        GetInputsExpressions(exp, inputsExpressionsList, true);
                        break;
                    // One expression per sequence, unless it is the item of a parens
                    case "sequence":
                        {
                            if (parensParent)
                            {
                                inputsExpressionsList.Add(exp);
                            }
                            else
                            {
                                GetInputsExpressions(exp, inputsExpressionsList);
                            }

                            break;
                        }
                    // One expression per row of a column vector
                    case "matrix":
                        {
                            // An implicit sequence is a one-row matrix with several columns whose
                            // first cell has content and whose later cells are all placeholders.
                            // For example, a 1×3 matrix [sequence, placeholder, placeholder]
                            // qualifies, while [a, b, placeholder] does not.
                            bool isImplicitSequence = false;
                            if (exp.FirstChild.LocalName != "placeholder")
                            {
                                // If Parameter as types in START element is not defined, "cols" and "rows" attributes won't appear on Worksheet
                                var attributeCollection = exp.Attributes;
                                if (attributeCollection != null && attributeCollection["rows"] != null && attributeCollection["cols"] != null)
                                {
                                    // The attributes must hold integer text; other text makes
                                    // Int32.Parse throw, and the exception leaves this method
                                    // uncaught.
                                    var matrixRows = Int32.Parse(exp.Attributes["rows"].Value, CultureInfo.InvariantCulture);
                                    var matrixColumns = Int32.Parse(exp.Attributes["cols"].Value, CultureInfo.InvariantCulture);
                                    // We are able to consider 1 column vectors, implicit sequences will be consider as one problem
                                    if (matrixRows == 1 && matrixColumns > 1)
                                    {
                                        // The loop breaks at the first non-placeholder, leaving
                                        // the flag false. It stays true only if every cell from
                                        // index 1 on is a placeholder.
                                        for (var i = 1; i < exp.ChildNodes.Count; i++)
                                        {
                                            isImplicitSequence = exp.ChildNodes[i].LocalName == "placeholder";
                                            if (!isImplicitSequence)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (isImplicitSequence)
                            {
                                // The first cell is copied into a fresh document under a wrapper
                                // element, so the recursive call treats it as a top-level child: a
                                // sequence there is split, and anything else becomes one input.
                                var portableWorksheetDataInstance = new XmlDocument();
                                var sequenceWrappingMatrixWorksheetElement = portableWorksheetDataInstance.CreateElement(
                                    "math", "http://schemas.selnozo.com/worksheet30");
                                // Sequence is first child wrapped in worksheet element
                                sequenceWrappingMatrixWorksheetElement.AppendChild(portableWorksheetDataInstance.ImportNode(exp.FirstChild, deep: true));
                                GetInputsExpressions(sequenceWrappingMatrixWorksheetElement, inputsExpressionsList);
                            }
                            else if((exp.FirstChild.LocalName == "sequence") ||
                                (exp.FirstChild.LocalName == "parens" && exp.FirstChild.FirstChild.LocalName == "sequence"))
                            {
                                // Only the first child is visited; the matrix's other cells are
                                // not read. If that child is a parens, its sequence is split,
                                // because this call passes the default parensParent of false.
                                GetInputsExpressions(exp.FirstChild, inputsExpressionsList);
                            }
                            else
                            {
                                // Any other matrix, including one whose first cell is a
                                // placeholder, becomes a single input.
                                inputsExpressionsList.Add(exp);
                            }

                            break;
                        }
                    default:
                        // Single expression, matrix or operation (ID's are operations with no operands)
                        inputsExpressionsList.Add(exp);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs one propagation algorithm over the flattened inputs. Plain nodes map one-to-one to
        /// plots, while sequence and matrix inputs go to the handler, which may add one or several
        /// expressions or reject. Null comes back in four cases: the list is already full before
        /// another input is read, the handler rejects, the final count differs from the plot count,
        /// or any exception is thrown. Example: two plots with inputs [id, id, id] fail on the
        /// third input.
        /// </summary>
        private static ICollection<XmlNode> TryGetExpressions(IEnumerable<XmlNode> inputsExpressionsList, ICollection<IMathcad14Plot3DModel> plotsCollection,
            Func<XmlNode, ICollection<IMathcad14Plot3DModel>, ICollection<XmlNode>, bool> specialCasesHandlerFunction)
        {
            try
            {
                ICollection<XmlNode> expressionsList = new Collection<XmlNode>();
                var plotsCollectionElements = plotsCollection.Count;
                foreach (var inputExpr in inputsExpressionsList)
                {
                    // Pending values won't be propagated, inputsExpressionsList.Count != plotsCollection.Count could be true
                    if (expressionsList.Count >= plotsCollectionElements)
                    {
                        return null;
                    }

                    switch (inputExpr.LocalName)
                    {
                        case "sequence":
                        case "matrix":
                            // Because of the full-list check above, the handler is called only
                            // while fewer expressions than plots exist. This keeps its
                            // ElementAt(expressionsList.Count) lookup of the next plot in range.
                            if (!specialCasesHandlerFunction(inputExpr, plotsCollection, expressionsList))
                            {
                                return null;
                            }

                            break;
                        case "parens":
                            DevAssert(false, "Parens elements in 3d plot should have been removed already in previous steps.");
                            expressionsList.Add(inputExpr);
                            break;
                        default:
                            expressionsList.Add(inputExpr);
                            break;
                    }
                }

                // A handler can add several expressions at once, so this exact-count check also
                // catches overshoot from the last input.
                return expressionsList.Count == plotsCollection.Count ? expressionsList : null;
            }
            catch (Exception)
            {
                DevAssert(false, "unknown exception occurred in one of the 3d plot expressions parsing algorithms.");
                return null;
            }
        }
        #endregion
        #region Special Cases
        /// <summary>
        /// Algorithm one decides by the node's child count. One child gives that child alone. Two
        /// children are split into separate expressions if the plot at the next free position has
        /// quick plot enabled; otherwise the whole node is one expression. Three children give one
        /// expression, turned into a 3×1 matrix when a sequence feeds a contour. Zero or four-plus
        /// children are added one by one, so zero adds nothing. It never rejects.
        /// </summary>
        static private bool SpecialCasesHandlerForAlgorithmOne(XmlNode expression, ICollection<IMathcad14Plot3DModel> plotsCollection, ICollection<XmlNode> expressionsList)
        {
            var childNodesCount = expression.ChildNodes.Count;
            switch (childNodesCount)
            {
                case 1:
                    expressionsList.Add(expression.FirstChild);
                    break;
                case 2:
                    {
                        // The plot checked is the one at the position the next expression will
                        // take, which is the current list count.
                        bool quickPlotEnabled = plotsCollection.ElementAt(expressionsList.Count).QuickPlotEnable;
                        if (quickPlotEnabled)
                        {
                            foreach (XmlNode childNode in expression.ChildNodes)
                            {
                                expressionsList.Add(childNode);
                            }
                        }
                        else
                        {
                            expressionsList.Add(expression);
                        }

                        break;
                    }
                case 3:
                    if (plotsCollection.ElementAt(expressionsList.Count).PlotType == Mathcad14Plot3DType.Contour
                        && expression.LocalName == "sequence")
                    {
                        expression = CreateMatrixElement(expression.ChildNodes.Count, 1, expression.ChildNodes);
                    }

                    expressionsList.Add(expression);
                    break;
                // Sequence wrapped in parens or if any childNode is not a place holder
                default:
                    foreach (XmlNode childNode in expression.ChildNodes)
                    {
                        expressionsList.Add(childNode);
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Algorithm two keeps a single-child node as that child. Otherwise every leaf below the
        /// node is added in order, one leaf per plot. All those plots must share the quick plot
        /// setting of the plot at the current position; the first mismatch, or running out of
        /// plots, rejects the whole algorithm.
        /// </summary>
        static private bool SpecialCasesHandlerForAlgorithmTwo(XmlNode expression, ICollection<IMathcad14Plot3DModel> plotsCollection, ICollection<XmlNode> expressionsList)
        {
            if (expression.ChildNodes.Count != 1)
            {
                var quickPlotEnable = plotsCollection.ElementAt(expressionsList.Count).QuickPlotEnable;
                return AddBottomLevelExpressions(expression, plotsCollection, quickPlotEnable, expressionsList);
            }
            
            expressionsList.Add(expression.FirstChild);
            return true;
        }

        /// <summary>
        /// Recurses through parens, sequence and matrix nodes, and adds every other node as a leaf.
        /// Example: plots whose quick plot flags are [true, true, false] and a sequence (a, b, c)
        /// starting at position 0 accept a and b, then reject c. TryGetExpressions then returns
        /// null and the partial list is discarded.
        /// </summary>
        private static bool AddBottomLevelExpressions(XmlNode expressions, ICollection<IMathcad14Plot3DModel> plotsCollection, bool expectedQuickPlotEnableValue, ICollection<XmlNode> expressionsList)
        {
            switch (expressions.LocalName)
            {
                case "parens":
                case "sequence":
                case "matrix":
                    {
                        foreach (XmlNode child in expressions.ChildNodes)
                        {
                            if (!AddBottomLevelExpressions(child, plotsCollection, expectedQuickPlotEnableValue, expressionsList))
                            {
                                return false;
                            }
                        }
                        break;
                    }
                default:
                    {
                        // If we do not fit the plots collection elements or quick plot enables value are different from expected, nested sequence won't be considered as plots
                        if (expressionsList.Count < plotsCollection.Count &&
                            expectedQuickPlotEnableValue == plotsCollection.ElementAt(expressionsList.Count).QuickPlotEnable)
                        {
                            expressionsList.Add(expressions);
                        }
                        else
                        {
                            return false;
                        }

                        break;
                    }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Fallback mapping with one expression per flattened input. A sequence of N children
        /// becomes an N×1 matrix; other nodes pass through unchanged.
        /// </summary>
        private static IEnumerable<XmlNode> GetExpressionsDirectlyFromInputs(IEnumerable<XmlNode> inputsExpressionsList)
        {
            ICollection<XmlNode> expressionsList = new Collection<XmlNode>();
            foreach (var expression in inputsExpressionsList)
            {
                switch (expression.LocalName)
                {
                    case "sequence":
                        // This way we avoid problems regarding "quickPlotEnable" when default value is true
                        expressionsList.Add(CreateMatrixElement(expression.ChildNodes.Count, 1, expression.ChildNodes));
                        break;
                    case "parens":
                        DevAssert(false, "Parens elements in 3d plot should have been removed already in previous steps.");
                        expressionsList.Add(expression);
                        break;
                    default:
                        expressionsList.Add(expression);
                        break;
                }
            }
            return expressionsList;
        }

        /// <summary>
        /// Builds a detached matrix in a new XmlDocument with rows and cols attributes and deep
        /// copies of the children, so the source nodes are neither moved nor changed.
        /// </summary>
        private static XmlElement CreateMatrixElement(int numRows, int numCols, XmlNodeList childNodes)
        {
            var document = new XmlDocument();
            var xmlElement = document.CreateElement("matrix", "http://schemas.selnozo.com/math30");
            xmlElement.SetAttribute("rows", numRows.ToString());
            xmlElement.SetAttribute("cols", numCols.ToString());
            foreach (XmlNode childNode in childNodes)
            {
                xmlElement.AppendChild(document.ImportNode(childNode, deep: true));
            }
            return xmlElement;
        }
        #endregion
        /// <summary>
        /// Both checks always run, so a non-Cartesian vector-field plot records two annotations.
        /// </summary>
        private static bool IsSupportedPlot(IMathcad14Plot3DModel plot, ICollection<MC14ConversionAnnotationType> annotationsList)
        {
            var isSupportedPlot = true;
            if (plot.PlotType == Mathcad14Plot3DType.VectorField)
            {
                annotationsList.Add(MC14ConversionAnnotationType.VectorFieldPlot);
                isSupportedPlot = false;
            }
            if (plot.CoordinateSystem != CoordinateSystem.Cartesian)
            {
                annotationsList.Add(MC14ConversionAnnotationType.NonCartesianCoordinateSystem);
                isSupportedPlot = false;
            }

            return isSupportedPlot;
        }

        /// <summary>
        /// Builds an X, Y or Z axis object for each source axis and stores it on axes. Non-contour
        /// axes use the axis range, contour X and Y combine quick plot limits with the axis range,
        /// and the contour Z axis gets NaN limits that become placeholders. After the shared
        /// defaults, every axis except the contour Z gets its label and tick visibility from
        /// ShowNumbers, and contour axes also get their own axis line.
        /// </summary>
        private static void FillAxesData(IMathcad14Plot3DModel plotModel, axes3Type axes, IEnumerable<IMathcad14Plot3DAxis> axesList, IDataObjectHelper helper)
        {
            var isContourPlotType = plotModel.PlotType == Mathcad14Plot3DType.Contour;
            foreach (var axis in axesList)
            {
                axisBaseType axisType = null;
                var axesType = axis.AxisType;

                switch (axesType)
                {
                    case Mathcad14AxesTypes.X:
                        axes.xAxis = !isContourPlotType ? new xAxis() { xyDomain = CreateXYZDomain3DPlot(axis, helper) } :
                            new xAxis() { xyDomain = CreateXYDomainContour(plotModel.XMin, plotModel.XMax, plotModel.QuickPlotEnable, axis, helper) };
                        axisType = axes.xAxis;
                        break;
                    case Mathcad14AxesTypes.Y:
                        axes.yAxis = !isContourPlotType ? new yAxis() { xyDomain = CreateXYZDomain3DPlot(axis, helper) } :
                            new yAxis() { xyDomain = CreateXYDomainContour(plotModel.YMin, plotModel.YMax, plotModel.QuickPlotEnable, axis, helper) };
                        axisType = axes.yAxis;
                        break;
                    case Mathcad14AxesTypes.Z:
                        axes.zAxis = !isContourPlotType ? new zAxis() { zDomain = CreateXYZDomain3DPlot(axis, helper) } :
                            new zAxis() { zDomain = CreateAxisDomain(Double.NaN, Double.NaN, secondTickValue: null, helper: helper) };
                        axisType = axes.zAxis;
                        break;
                    default:
                        DevAssert(false, "Unexpected axis type.");
                        break;
                }

                // Must run before the adjustments below, which overwrite parts of the default grid
                // and axis line it creates.
                FillAxisBaseType(axisType, axesType);

                if (!isContourPlotType || axesType != Mathcad14AxesTypes.Z)
                {
                    if (isContourPlotType)
                    {
                        // Replaces the OnBothAxes line from the defaults with an OnZConstant line
                        // whose tick mark position is zero.
                        axisType.axisLine = new axisBaseTypeAxisLine() { position = axisBaseTypeAxisLinePosition.OnZConstant, positionticmark = 0.ToString(CultureInfo.InvariantCulture) };
                    }
                    axisType.axisGrid.gridLabels.display = axis.ShowNumbers;
                    axisType.axisGrid.tickMarks.display = axis.ShowNumbers;
                }
            }
        }
    }
}
