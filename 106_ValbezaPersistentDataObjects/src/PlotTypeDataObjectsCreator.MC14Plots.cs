/*
 * Converts a 2D plot region into a target plotType holding either an XY plot or a polar plot. Axis
 * objects are built first, with grid, label, axis line, markers and an empty equation container.
 * FillPlotBaseType then walks the traces; each step makes one trace, one legend label and a result
 * and range equation, appended through AddResultEquation and AddRangeEquation. Style converters
 * map source trace, line and symbol settings onto target enums and record an annotation wherever a
 * feature has no equivalent. Axis-level annotations come back as lists, while trace-level ones are
 * added directly to the plot object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Serialization;
using Valbeza.Xml;
using static Valbeza.DebugTools;

namespace Valbeza.PersistentDataObjects
{
    public static partial class PlotTypeDataObjectsCreator
    {
        /// <summary>
        /// Chooses polar or XY, fills traces and legend, scales the graph size and wraps the
        /// result. originpositioning is true for crossed axes, and also for a non-polar plot with
        /// bar, solid bar or stem traces on Y, or on Y2 when shown. MathRegionDefinition is added
        /// only when labels are visible and the helper's IsMathDefault is false.
        /// </summary>
        public static plotType CreateMC14PlotDataObject(IMathcad14Plot2D plot2D, XmlElement regionDataXml, DataObjectHelper helper, IS11NProvider s11NProvider)
        {
            var originPositioning = plot2D.AxesStyle == Mathcad14AxesStyles.CrossedAxes;
            plotBaseType plotTypeDataObject;
            if (plot2D.IsPolar)
            {
                plotTypeDataObject = CreatePolarPlotType(plot2D.Title, plot2D.IsTitleVisible, plot2D.ShowTitle, plot2D.Axes, plot2D.NumberFormat, helper, s11NProvider);
            }
            else
            {
                plotTypeDataObject =
                    CreateXyPlotType(plot2D.Title, plot2D.IsTitleVisible, plot2D.ShowTitle, plot2D.Axes, originPositioning, plot2D.NumberFormat, helper, s11NProvider);
            }

            // Must follow plot creation, because it creates the legend and appends equations to
            // axes whose equation containers the creators above set up.
            FillPlotBaseType(plotTypeDataObject, plot2D.IsLegendVisible, plot2D.ShowLegend, plot2D.IsPolar, plot2D.ShowY2, plot2D.Axes, helper, s11NProvider);

            plotTypeDataObject.graphsize = CreatePrimeGraphSizeFromMC15GraphSize(plot2D.PlotSize);

            if (PlotHasVisibleLabels(plot2D) && !helper.IsMathDefault)
            {
                plotTypeDataObject.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.MathRegionDefinition);
            }

            return new plotType
            {
                Item = plotTypeDataObject,
                originpositioning = originPositioning || (!plot2D.IsPolar && existBarSolidBarStemTrace(plot2D.Axes, plot2D.ShowY2)),
                showaxisexpressions = plot2D.ShowExpressions,
                disablecalc = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(regionDataXml, "disable-calc")
            };
        }
        // Plot axes in Prime are on the outer edge so bar plots (and also solid bar and stem) get cut off.
        private static bool existBarSolidBarStemTrace(IEnumerable<IMathcad14Plot2DAxis> axesList, bool useY2)
        {
            // Single throws unless exactly one axis of the type exists, so the region must carry a
            // Y axis, and a Y2 axis when useY2 is set.
            var traces = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.Y).AxisExpressionsWithTraces;
            if (useY2)
            {
                var secondYAxis = axesList.Single(elem => elem.AxisType == Mathcad14AxesTypes.Y2);
                if (secondYAxis != null)
                {
                    traces.AddRange(secondYAxis.AxisExpressionsWithTraces);
                }
            }

            // Other styles, including error traces, leave origin positioning to the crossed-axes
            // flag.
            return traces.Any(elem => elem.Trace.TraceStyle == Mathcad14TraceStyles.BarTrace ||
                elem.Trace.TraceStyle == Mathcad14TraceStyles.SolidBarTrace || elem.Trace.TraceStyle == Mathcad14TraceStyles.StemTrace);
        }

        /// <summary>
        /// The plot-title test sits inside the Any lambda, so with an empty axis list it never runs
        /// and only the legend counts.
        /// </summary>
        private static bool PlotHasVisibleLabels(IMathcad14Plot2D plot2D)
        {
            return plot2D.IsLegendVisible
                   ||
                   plot2D.Axes.Any(
                       axis =>
                           axis.ShowTitle && !string.IsNullOrEmpty(axis.Title) ||
                           plot2D.IsTitleVisible && !string.IsNullOrEmpty(plot2D.Title));
        }

        /// <summary>
        /// Builds the XY plot with one X axis and one Y axis object. Crossed axes put both lines on
        /// both axes; otherwise X goes to LeftTop and Y to RightBottom. The Y object is filled from
        /// the Y and Y2 source axes together, so markers of both end up on it, and a Y2 axis must
        /// exist even when unused. The two annotation lists are merged with Union, which drops
        /// duplicates, and are stored as strings.
        /// </summary>
        private static xyPlotType CreateXyPlotType(string title, bool IsTitleVisible, Mathcad14ShowTitle showTitle, IEnumerable<IMathcad14Plot2DAxis> axesList, bool isCrossedAxes, IMathcad14ResultFormat numberFormat, DataObjectHelper helper, IS11NProvider s11NProvider)
        {
            var xAxis = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.X);
            var xAxesPosition = isCrossedAxes ? axisBaseTypeAxisLinePosition.OnBothAxes : axisBaseTypeAxisLinePosition.LeftTop;
            var xAxisTypeDataObject = new xAxis()
            {
                xyDomain = CreateXyDomainType(xAxis.LowerLimit, xAxis.UpperLimit, xAxis.HasLogScale, xAxis.IsDefaultLowerLimit,
                    xAxis.IsDefaultUpperLimit, helper),
            };
            // The null second slot means X has no partner axis, and CreateMarkers skips it.
            var xJetConversionAnnotations = FillAxisBaseType(xAxisTypeDataObject, new[] { xAxis, null }, xAxesPosition, numberFormat, false, helper,
                s11NProvider);

            var yAxis = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.Y);
            var yAxesPosition = isCrossedAxes ? axisBaseTypeAxisLinePosition.OnBothAxes : axisBaseTypeAxisLinePosition.RightBottom;
            var yAxisTypeDataObject = new yAxis()
            {
                xyDomain = CreateXyDomainType(yAxis.LowerLimit, yAxis.UpperLimit, yAxis.HasLogScale, yAxis.IsDefaultLowerLimit,
                    yAxis.IsDefaultUpperLimit, helper),
            };
            var y2Axis = axesList.Single(elem => elem.AxisType == Mathcad14AxesTypes.Y2);
            var yJetConversionAnnotations = FillAxisBaseType(yAxisTypeDataObject, new[] { yAxis, y2Axis }, yAxesPosition, numberFormat, false, helper,
                s11NProvider);

            var xyPlotTypeDataObject = new xyPlotType()
            {
                axes = new xyPlotTypeAxes()
                {
                    xAxis = xAxisTypeDataObject,
                    yAxis = new[] { yAxisTypeDataObject},
                },
                MC14ConversionLossAnnotationsLocal = xJetConversionAnnotations.Union(yJetConversionAnnotations)
                    .Select(annot => annot.ToString()).ToList()
            };

            if (title.IsNotEmpty())
            {
                xyPlotTypeDataObject.plotTitle = CreatePlotTitle(title, IsTitleVisible, showTitle, s11NProvider);
            }

            return xyPlotTypeDataObject;
        }

        /// <summary>
        /// Builds the polar plot. The angular domain always comes from null limits, whatever the
        /// source angular axis holds, while the radial domain comes from CreateRadialDomainType.
        /// isPolar makes FillAxisBaseType skip markers and annotate them instead. Neither call
        /// passes a serialization provider, so any axis label text gets the default null.
        /// </summary>
        private static polarPlotType CreatePolarPlotType(string title, bool IsTitleVisible, Mathcad14ShowTitle showTitle,
            IEnumerable<IMathcad14Plot2DAxis> axesList, IMathcad14ResultFormat numberFormat, DataObjectHelper helper, IS11NProvider s11NProvider)
        {
            var angularAxis = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.Angular);
            var angularAxisTypeDataObject = new polarPlotTypeAxesAngularAxis()
            {
                angularDomain = CreateXyDomainType(null, null, false, false, false, helper),
            };
            var angularConvertingAnnotations = FillAxisBaseType(angularAxisTypeDataObject, new[] { angularAxis, null }, axisBaseTypeAxisLinePosition.OnBothAxes, numberFormat, true, helper);

            var radialAxis = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.Radial);
            var radialAxisTypeDataObject = new polarPlotTypeAxesRadialAxis()
            {
                radialDomain = CreateRadialDomainType(radialAxis, helper),
            };
            var radialConvertingAnnotations = FillAxisBaseType(radialAxisTypeDataObject, new[] { radialAxis, null }, axisBaseTypeAxisLinePosition.OnBothAxes, numberFormat, isPolar: true, helper: helper);

            var polarTypeDataObject = new polarPlotType()
            {
                axes = new polarPlotTypeAxes()
                {
                    angularAxis = angularAxisTypeDataObject,
                    radialAxis = radialAxisTypeDataObject,
                },
                MC14ConversionLossAnnotationsLocal = angularConvertingAnnotations.Union(radialConvertingAnnotations).
                    Select(annot => annot.ToString()).ToList()
            };

            if (title.IsNotEmpty())
            {
                polarTypeDataObject.plotTitle = CreatePlotTitle(title, IsTitleVisible, showTitle, s11NProvider);
            }

            return polarTypeDataObject;
        }

        private static plotTitleType CreatePlotTitle(string title, bool IsTitleVisible, Mathcad14ShowTitle showTitle, IS11NProvider s11NProvider)
        {
            var plotTitleType = CreatePlotTitleType(title, IsTitleVisible, s11NProvider);
            // Any value other than ShowTitleBelow maps to the top boundary; visibility travels
            // separately in display.
            plotTitleType.titleposition = showTitle == Mathcad14ShowTitle.ShowTitleBelow ? "PlotBoundaryBottom" : "PlotBoundaryTop";

            return plotTitleType;
        }

        private static plotTitleType CreatePlotTitleType(string titleText, bool displayTitle, IS11NProvider s11NProvider)
        {
            return new plotTitleType()
            {
                display = displayTitle,
                title = CreateTextType(titleText, s11NProvider),
            };
        }

        /// <summary>
        /// Wraps plain text in a FlowDocument with one centred paragraph holding a single run,
        /// marked to be saved inline with the given provider.
        /// </summary>
        private static textType CreateTextType(string text, IS11NProvider s11NProvider)
        {
            var document = new FlowDocument();
            var blockCollection = document.Blocks;
            var p = new Paragraph(new Run(text))
            {
                TextAlignment = TextAlignment.Center,
            };
            blockCollection.Add(p);

            return new textType()
            {
                SaveInline = true,
                S11NProvider = s11NProvider,
                Document = document,
            };
        }

        /// <summary>
        /// Creates the legend and picks the range and result axes: angular and radial for polar, X
        /// and Y otherwise. It then hands their trace lists to FillPlotTypeFromAxisWithTraces,
        /// which fills the legend created here. Y2 is used only for XY plots with useY2 set. Its
        /// traces are appended after the Y traces, so they pair with later range entries, and the
        /// plot gets a RangeExpressionsSecondYAxis annotation.
        /// </summary>
        private static void FillPlotBaseType(this plotBaseType plotBaseType, bool IsLegendVisible, Mathcad14ShowLegend showLegend, bool isPolar, bool useY2,
            IEnumerable<IMathcad14Plot2DAxis> axisList, DataObjectHelper helper, IS11NProvider s11NProvider)
        {
            plotBaseType.legend = new plotBaseTypeLegend();
            var xAxis = axisList.Single(elem => elem.AxisType == (isPolar ? Mathcad14AxesTypes.Angular : Mathcad14AxesTypes.X));
            var yAxis = axisList.Single(elem => elem.AxisType == (isPolar ? Mathcad14AxesTypes.Radial : Mathcad14AxesTypes.Y));
            var axisY2 = isPolar || !useY2 ? null : axisList.Single(elem => elem.AxisType == Mathcad14AxesTypes.Y2);

            var yTraces = yAxis.AxisExpressionsWithTraces;
            var xTraces = xAxis.AxisExpressionsWithTraces;

            if (axisY2 != null)
            {
                yTraces.AddRange(axisY2.AxisExpressionsWithTraces);
                plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.RangeExpressionsSecondYAxis);
            }

            FillPlotTypeFromAxisWithTraces(plotBaseType, IsLegendVisible, showLegend, isPolar, yTraces, xTraces, helper, s11NProvider);
        }

        /// <summary>
        /// Fills the shared axis settings from axes[0]; axes[1] is read only for markers. Grid
        /// frequency is the default tick count for the axis type. The tick mark position is the
        /// middle tick when the lines cross, else "-1": 11 ticks give (11 - 1) / 2 = 5, and 5
        /// radial ticks give 2. Grid colour comes from the axis only when grid lines are shown. The
        /// returned list holds only this axis's annotations.
        /// </summary>
        private static IList<MC14ConversionAnnotationType> FillAxisBaseType(this axisBaseType axisBaseType, IMathcad14Plot2DAxis[] axes, axisBaseTypeAxisLinePosition axisPosition, IMathcad14ResultFormat numberFormat, bool isPolar, DataObjectHelper helper, IS11NProvider s11NProvider = null)
        {
            var conversionLossList = new List<MC14ConversionAnnotationType>();

            int ticks = GetTickMarksDefault(axes[0].AxisType);
            axisBaseType.axisGrid = new axisGridType()
            {
                gridFrequency = new axisGridTypeGridFrequency() { Value = ticks.ToString(CultureInfo.InvariantCulture) },
                gridLabels = new axisGridTypeGridLabels() { display = axes[0].IsNumbered },
                tickMarks = new axisGridTypeTickMarks() { display = true }
            };

            var gridLinesDisplay = axes[0].HasGridLines;
            var gridColor = gridLinesDisplay ? ConverterUtils.Mc14ColorToString(axes[0].GridColor) : PlotCommonConstants.GridlinesDefaultColorHex;
            axisBaseType.axisGrid.gridLines = new axisGridTypeGridLines() { display = gridLinesDisplay, color = gridColor };

            if (axes[0].Title.IsNotEmpty())
            {
                axisBaseType.axisLabel = CreatePlotTitleType(axes[0].Title, axes[0].ShowTitle, s11NProvider);
                // Only a Y axis label is vertical. A Y2 title is never read here, because only
                // axes[0] supplies the label.
                axisBaseType.axisLabel.isvertical = axes[0].AxisType == Mathcad14AxesTypes.Y;
            }

            axisBaseType.axisLine = new axisBaseTypeAxisLine()
            {
                position = axisPosition,
                legendWidthSpecified = true,
                legendWidth = 10,
                positionticmark = axisPosition == axisBaseTypeAxisLinePosition.OnBothAxes ? ((ticks - 1) / 2).ToString(CultureInfo.InvariantCulture) : "-1"
            };

            if (isPolar)
            {
                if (axes[0].ShowMarkers)
                {
                    conversionLossList.Add(MC14ConversionAnnotationType.ExplicitMarkersArgumentOutsideAxisDomain);
                }
            }
            else
            {
                CreateMarkers(axisBaseType, axes, helper);
            }
            
            axisBaseType.numberFormat = ResultFormatTypeCreator.CreateResultFormat(numberFormat);
            // A fresh empty container that AddEquation fills later; equations cannot be added
            // before this runs.
            axisBaseType.plotEquations = new axisBaseTypePlotEquations();
            axisBaseType.rank = "1";
            return conversionLossList;
        }

        /// <summary>
        /// Collects markers from every non-null axis that shows markers. Each of the two marker
        /// slots counts only when its first child is not a placeholder, and the slot index 0 or 1
        /// is passed on. Example: Y with only marker 1 filled plus Y2 with both filled gives three
        /// markers.
        /// </summary>
        private static void CreateMarkers(this axisBaseType axisBaseType, IMathcad14Plot2DAxis[] axes, DataObjectHelper helper)
        {
            var markerList = new List<axisBaseTypeMarker>();
            foreach(var axis in axes)
            {
                if(axis == null)
                {
                    continue;
                }
                if(axis.ShowMarkers)
                {
                    var markersArray = new[] { axis.Marker1, axis.Marker2 };
                    for (var i = 0; i < markersArray.Length; i++)
                    {
                        if (markersArray[i].FirstChild.LocalName != "placeholder")
                        {
                            markerList.Add(ValueTypeCreator.CreateMarkerType(axis, i, helper));
                        }
                    }

                }
            }
            axisBaseType.markers = markerList.ToArray();
        }

        /// <summary>
        /// An unknown type asserts and returns 0, which integer division turns into a middle tick
        /// of 0.
        /// </summary>
        private static int GetTickMarksDefault(Mathcad14AxesTypes type)
        {
            switch (type)
            {
                case Mathcad14AxesTypes.X:
                case Mathcad14AxesTypes.Y:
                case Mathcad14AxesTypes.Z:
                    return 11;

                case Mathcad14AxesTypes.Radial:
                    return 5;

                case Mathcad14AxesTypes.Angular:
                    return 13;

                default:
                    DevAssert(false, null);
                    return 0;
            }
        }

        /// <summary>
        /// A limit marked as default reaches the value creator as null instead of its element, so
        /// only custom limits carry their expression.
        /// </summary>
        private static xyDomainType CreateXyDomainType(XmlElement lowLimit, XmlElement upperLimit, bool hasLogScale, bool isDefaultLowerLimit, bool isDefaultUpperLimit, DataObjectHelper helper)
        {
            var xyDomainTypeDataObject = new xyDomainType()
            {
                startValue = ValueTypeCreator.CreateValueTypeByMathXmlElement(isDefaultLowerLimit ? null : lowLimit, helper),
                endValue = ValueTypeCreator.CreateValueTypeByMathXmlElement(isDefaultUpperLimit ? null : upperLimit, helper),
                scaletype = hasLogScale ? scaleType.log : scaleType.linear
            };
            return xyDomainTypeDataObject;
        }

        private static xyDomainType CreateRadialDomainType(IMathcad14Plot2DAxis radialAxis, DataObjectHelper helper)
        {
            var customLowerLimit = radialAxis.LowerLimit;
            var useCustomLowerLimit = !radialAxis.IsDefaultLowerLimit;
            if (!useCustomLowerLimit && customLowerLimit != null && !radialAxis.HasLogScale && radialAxis.ShowNegativeRadii
                && customLowerLimit.FirstChild != null && customLowerLimit.FirstChild.LocalName == "real" && customLowerLimit.FirstChild.FirstChild != null)
            {
                try
                {
                    var realValue = Convert.ToDouble(customLowerLimit.FirstChild.FirstChild.Value);
                    if (realValue < 0)
                    {
                        useCustomLowerLimit = true;
                    }
                }
                catch
                {
                    // ignore, if not a valid number
                }
            }

            return CreateXyDomainType(radialAxis.LowerLimit, radialAxis.UpperLimit, radialAxis.HasLogScale,
                !useCustomLowerLimit, radialAxis.IsDefaultUpperLimit, helper);
        }

        /// <summary>
        /// Adds a range equation to the X axis of an XY plot or the angular axis of a polar plot.
        /// XY equations get a placeholder scaling when none is given, so their math has two items;
        /// angular ones get no scaling and have one. Other plot types are left unchanged.
        /// </summary>
        public static void AddRangeEquation(this plotBaseType plotBaseType, XmlNode expressionXmlNode, XmlNode scalingXmlNode, DataObjectHelper helper)
        {
            var xyPlotBaseType = plotBaseType as xyPlotType;
            if (xyPlotBaseType != null)
            {
                if (scalingXmlNode == null)
                {
                    scalingXmlNode = XmlWorksheetData.CreateMLElement(new XmlDocument(), "placeholder", "http://schemas.selnozo.com/math50");
                }

                xyPlotBaseType.axes.xAxis.AddEquation(expressionXmlNode, scalingXmlNode, helper);
            }

            var polarPlotType = plotBaseType as polarPlotType;
            if (polarPlotType != null)
            {
                polarPlotType.axes.angularAxis.AddEquation(expressionXmlNode, null, helper);
            }
        }

        /// <summary>
        /// Adds to the first Y axis or to the radial axis. A missing scaling becomes a placeholder,
        /// so both kinds always get two math items.
        /// </summary>
        public static void AddResultEquation(this plotBaseType plotBaseType, XmlNode expressionXmlNode, XmlNode scalingXmlNode, DataObjectHelper helper)
        {
            if (scalingXmlNode == null)
            {
                scalingXmlNode = XmlWorksheetData.CreateMLElement(new XmlDocument(), "placeholder", "http://schemas.selnozo.com/math50");
            }

            var xyPlotBaseType = plotBaseType as xyPlotType;
            if (xyPlotBaseType != null)
            {
                xyPlotBaseType.axes.yAxis[0].AddEquation(expressionXmlNode, scalingXmlNode, helper);
            }

            var polarPlotType = plotBaseType as polarPlotType;
            if (polarPlotType != null)
            {
                polarPlotType.axes.radialAxis.AddEquation(expressionXmlNode, scalingXmlNode, helper);
            }
        }

        /// <summary>
        /// One math item when scaling is null; otherwise the expression followed by the scaling.
        /// </summary>
        private static plotEquation CreateAxisBaseTypePlotEquationsPlotEquation(XmlNode exp, XmlNode scaling, IDataObjectHelper helper)
        {
            var plotEquation = new plotEquation
            {
                math = scaling == null ?
                new[]
                {
                    MathTypeCreator.CreateFromMathXml(exp, helper)
                } : new[]
                {
                    MathTypeCreator.CreateFromMathXml(exp, helper),
                    MathTypeCreator.CreateFromMathXml(scaling, helper)
                }
            };
            return plotEquation;
        }

        /// <summary>
        /// Appends to the axis equation array, creating it when null. plotEquations must already
        /// exist, which FillAxisBaseType ensures, and Concat copies the array on every call.
        /// </summary>
        private static void AddEquation(this axisBaseType axisBaseType, XmlNode expressionXmlNode, XmlNode scalingXmlNode, DataObjectHelper helper)
        {
            var plotEquation = CreateAxisBaseTypePlotEquationsPlotEquation(expressionXmlNode, scalingXmlNode, helper);
            if (axisBaseType.plotEquations.plotEquation == null)
            {
                axisBaseType.plotEquations.plotEquation = new[] { plotEquation };
            }
            else
            {
                axisBaseType.plotEquations.plotEquation = axisBaseType.plotEquations.plotEquation.Concat(new[] { plotEquation }).ToArray();
            }
        }

        /// <summary>
        /// Walks the result expressions with a parallel range index, making one trace, one label
        /// and one equation pair per step. An error trace followed by another error trace is joined
        /// with it into one augment equation and one trace, styled from the first. Example: results
        /// [E1, E2, L3] with ranges [r1, r2, r3] join E1 and E2 with r1. rangeIndex becomes 1
        /// because 0 + 2 &lt; 3, and both indices then advance, so L3 pairs with r3. Range entries
        /// past the end give result-only equations.
        /// </summary>
        private static void FillPlotTypeFromAxisWithTraces(this plotBaseType plotBaseType, bool IsLegendVisible, Mathcad14ShowLegend showLegend, bool isPolar,
            IList<IMathcad14AxisExpressionWithTrace> resultAxisExpressionWithTrace, IList<IMathcad14AxisExpressionWithTrace> rangeAxisExpressionWithTrace, DataObjectHelper helper, IS11NProvider s11NProvider)
        {
            var traceList = new List<trace2DType>();
            var labelList = new List<textType>();

            var resultExpressionListCount = resultAxisExpressionWithTrace.Count;
            var rangeExpressionListCount = rangeAxisExpressionWithTrace.Count;
            for (int resultIndex = 0, rangeIndex = 0; resultIndex < resultExpressionListCount;)
            {
                var resultAxisExpressionPair = resultAxisExpressionWithTrace[resultIndex];
                var rangeAxisExpressionPair = rangeIndex < rangeExpressionListCount ? rangeAxisExpressionWithTrace[rangeIndex] : null;

                var traceDataObject = CreatePlotBaseTypeTrace(plotBaseType, isPolar, resultAxisExpressionPair.Trace);
                // In polar plots every style converts to LINE, so no polar trace takes this path.
                if (IsErrorTraceStyle(traceDataObject))
                {
                    plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.ErrorTraces);
                    ++resultIndex;
                    if (resultIndex < resultExpressionListCount)
                    {
                        var resultAxisExpressionPair2 = resultAxisExpressionWithTrace[resultIndex];
                        // A trace object is built for the next entry only to test its style; that
                        // conversion can add the entry's annotations to the plot too.
                        if (IsErrorTraceStyle(CreatePlotBaseTypeTrace(plotBaseType, isPolar, resultAxisExpressionPair2.Trace)))
                        {
                            AddEquationsToBothAxes(plotBaseType, CombineErrorTracesArgumentIntoAugment(resultAxisExpressionPair, resultAxisExpressionPair2),
                                rangeAxisExpressionPair == null ? null : rangeAxisExpressionPair.Expression, helper);
                            if (rangeIndex + 2 < rangeExpressionListCount)
                            {
                                ++rangeIndex;
                            }
                        }
                        else
                        {
                            AddEquationsToBothAxes(plotBaseType, CombineErrorTracesArgumentIntoAugment(resultAxisExpressionPair, null),
                                rangeAxisExpressionPair == null ? null : rangeAxisExpressionPair.Expression, helper);
                            // Undoes the look-ahead, so the non-error entry gets its own step.
                            --resultIndex;
                        }
                    }
                    else
                    {
                        AddEquationsToBothAxes(plotBaseType, CombineErrorTracesArgumentIntoAugment(resultAxisExpressionPair, null),
                            rangeAxisExpressionPair == null ? null : rangeAxisExpressionPair.Expression, helper);
                    }
                }
                else
                {
                    AddEquationsToBothAxes(plotBaseType, resultAxisExpressionPair.Expression,
                        rangeAxisExpressionPair == null ? null : rangeAxisExpressionPair.Expression, helper);

                }

                traceList.Add(traceDataObject);
                var labelTypeDataObject = CreateTextType(traceDataObject.traceLabel, s11NProvider);
                labelList.Add(labelTypeDataObject);

                ++resultIndex;
                ++rangeIndex;
            }

            plotBaseType.traces = traceList.ToArray();
            plotBaseType.legend.display = IsLegendVisible;
            plotBaseType.legend.position = ConvertShowLegendFromMC14(showLegend);
            plotBaseType.legend.legendlabelitems = labelList.ToArray();
        }

        /// <summary>
        /// NoLegend maps to Below, since whether the legend shows is set separately from
        /// IsLegendVisible. Unknown values throw ArgumentException.
        /// </summary>
        private static plotBaseTypeLegendPosition ConvertShowLegendFromMC14(Mathcad14ShowLegend showLegend)
        {
            switch (showLegend)
            {
                case Mathcad14ShowLegend.NoLegend:
                case Mathcad14ShowLegend.ShowLegendBelow:
                    return plotBaseTypeLegendPosition.Below;

                case Mathcad14ShowLegend.ShowLegendBottomLeft:
                    return plotBaseTypeLegendPosition.BottomLeft;

                case Mathcad14ShowLegend.ShowLegendBottomRight:
                    return plotBaseTypeLegendPosition.BottomRight;

                case Mathcad14ShowLegend.ShowLegendTopLeft:
                    return plotBaseTypeLegendPosition.TopLeft;

                case Mathcad14ShowLegend.ShowLegendTopRight:
                    return plotBaseTypeLegendPosition.TopRight;

                default:
                    throw new ArgumentException("Unknown Mathcad14ShowLegend value");
            }
        }

        /// <summary>
        /// Builds an apply of augment over a sequence of the first child of each expression, with a
        /// placeholder when there is no second. The XML is built as a string whose root math
        /// element wraps the apply, which fits the wrapper shape AddEquationsToBothAxes expects.
        /// </summary>
        private static XmlElement CombineErrorTracesArgumentIntoAugment(IMathcad14AxisExpressionWithTrace first, IMathcad14AxisExpressionWithTrace second)
        {
            var secondExprString = second != null ? second.Expression.FirstChild.OuterXml : "<ml:placeholder />";
            var xmlWorksheetDataString =
                $"<math optimize=\"false\" disable-calc=\"false\"><ml:apply xmlns:ml=\"http://schemas.selnozo.com/math30\"> <ml:id xml:space=\"preserve\">augment</ml:id> <ml:sequence>{first.Expression.FirstChild.OuterXml}{secondExprString}</ml:sequence></ml:apply></math>";

            return XmlWorksheetData.XmlElementFromString(xmlWorksheetDataString);
        }

        /// <summary>
        /// Both arguments are wrapper elements, and only their first child is added. The result
        /// side always ends up with a placeholder scaling, and the range side is skipped when null.
        /// </summary>
        private static void AddEquationsToBothAxes(this plotBaseType plotBaseType, XmlElement resultExpression, XmlElement rangeExpression, DataObjectHelper helper)
        {
            plotBaseType.AddResultEquation(resultExpression.FirstChild, null, helper);
            if (rangeExpression != null)
            {
                plotBaseType.AddRangeEquation(rangeExpression.FirstChild, null, helper);
            }
        }

        /// <summary>
        /// Converts one source trace into a style. Several converters add annotations to the plot
        /// as a side effect. The point count is fixed at 500, and the legend label is copied from
        /// the source.
        /// </summary>
        private static trace2DType CreatePlotBaseTypeTrace(this plotBaseType plotBaseType, bool isPolar, IMathcad14Plot2DTraces traceMC14)
        {
            var traceStyle = new traceStyleType()
            {
                color = ConverterUtils.Mc14ColorToString(traceMC14.TraceColor),
                Value = plotBaseType.ConvertTraceStyleValue(isPolar, traceMC14.TraceStyle),
                symbolfrequency = plotBaseType.ConvertSymbolFrequency(traceMC14.SymbolFrequency),
                lineweight = ConvertLineOrSymbolWeight(traceMC14.LineWeight, traceMC14.TraceStyle),
                symbolweight = ConvertLineOrSymbolWeight(traceMC14.SymbolWeight, traceMC14.TraceStyle),
                symbol = ConvertTraceSymbol(traceMC14.TraceSymbol, traceMC14.TraceStyle),
                linestyle = ConvertLineStyle(traceMC14.LineStyle, traceMC14.TraceStyle),
            };

            HandleTraceStyleSpecialCases(traceStyle, traceMC14);

            var trace2DTypeDataObject = new trace2DType
            {
                numofpoints = 500.ToString(),
                traceStyle = traceStyle,
                traceLabel = traceMC14.LegendLabel,
            };

            return trace2DTypeDataObject;
        }

        /// <summary>
        /// Runs after the per-field conversion and overrides it. A line trace with differing line
        /// and symbol weights gets the line weight for both. A dot trace without a symbol, or a
        /// draw trace without a line, gets a filled circle with exceedingly thin symbol and line
        /// weights.
        /// </summary>
        private static void HandleTraceStyleSpecialCases(traceStyleType traceStyle, IMathcad14Plot2DTraces traceMC14)
        {
            // special handling when thickness are different and draw lines
            if (traceMC14.TraceStyle == Mathcad14TraceStyles.LineTrace && traceMC14.LineWeight != traceMC14.SymbolWeight)
            {
                traceStyle.symbolweight = traceStyle.lineweight;
            }

            // Add symbol and thickness to symbols from none and none
            if ((traceMC14.TraceStyle == Mathcad14TraceStyles.DotTrace && traceMC14.TraceSymbol == Mathcad14TraceSymbols.None) ||
                (traceMC14.TraceStyle == Mathcad14TraceStyles.DrawTrace && traceMC14.LineStyle == Mathcad14LineStyles.LineNone)
                )
            {
                traceStyle.symbol = traceSymbolType.FCircle;
                traceStyle.symbolweight = PlotCommonConstants.GetPlotLineThickness(PlotCommonConstants.PlotLineTicknessType.ExceedinglyThin);
                traceStyle.lineweight = traceStyle.symbolweight;
            }
        }

        //rounding logic could be used here
        private static double ConvertLineOrSymbolWeight(uint weightMC14, Mathcad14TraceStyles traceStyleMC14)
        {
            // Step, error, stem and solid bar traces always get the extra thin weight. Other
            // styles bucket the weight: 0–1 extra thin, 2–3 medium, 4–6 extra thick and 7–9
            // exceedingly thick, so 5 gives extra thick. Ten or more asserts and returns 0.0.
            switch (traceStyleMC14)
            {
                case Mathcad14TraceStyles.StepTrace:
                case Mathcad14TraceStyles.ErrorTrace:
                case Mathcad14TraceStyles.StemTrace:
                case Mathcad14TraceStyles.SolidBarTrace:
                    return PlotCommonConstants.GetPlotLineThickness(PlotCommonConstants.PlotLineTicknessType.ExtraThin);

                default:
                    switch (weightMC14)
                    {
                        case 0:
                        case 1:
                            return PlotCommonConstants.GetPlotLineThickness(PlotCommonConstants.PlotLineTicknessType.ExtraThin);

                        case 2:
                        case 3:
                            return PlotCommonConstants.GetPlotLineThickness(PlotCommonConstants.PlotLineTicknessType.Medium);

                        case 4:
                        case 5:
                        case 6:
                            return PlotCommonConstants.GetPlotLineThickness(PlotCommonConstants.PlotLineTicknessType.ExtraThick);

                        case 7:
                        case 8:
                        case 9:
                            return PlotCommonConstants.GetPlotLineThickness(PlotCommonConstants.PlotLineTicknessType.ExceedinglyThick);

                        default:
                            DevAssert(false, null);
                            return 0.0;
                    }
            }
        }

        /// <summary>
        /// Always returns 1; any other source frequency is recorded as a TraceSymbolFrequency loss.
        /// </summary>
        private static uint ConvertSymbolFrequency(this plotBaseType plotBaseType, uint frequencyMC14)
        {
            // don't convert
            if (frequencyMC14 != 1)
            {
                plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.TraceSymbolFrequency);
            }

            return 1;
        }

        private static bool IsErrorTraceStyle(trace2DType trace)
        {
            return trace.traceStyle.Value == traceStyleEnumCommonType.ERRORTRACE;
        }

        /// <summary>
        /// Polar plots map every known style to LINE, adding a style-specific annotation for all
        /// but line and dot. XY plots keep stem, error and bar, map solid bar to bar as well, and
        /// turn step and draw into LINE with annotations. An unmatched style asserts and falls back
        /// to LINE.
        /// </summary>
        private static traceStyleEnumCommonType ConvertTraceStyleValue(this plotBaseType plotBaseType, bool isPolar, Mathcad14TraceStyles traceStyleMC14)
        {
            if (isPolar)
            {
                switch (traceStyleMC14)
                {
                    case Mathcad14TraceStyles.LineTrace:
                    case Mathcad14TraceStyles.DotTrace:
                        return traceStyleEnumCommonType.LINE;
                }

                // bar and stem trace not supported in Prime 3 polar plots
                if (traceStyleMC14 == Mathcad14TraceStyles.BarTrace)
                {
                    plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PolarBarTrace);
                    return traceStyleEnumCommonType.LINE;
                }
                else if (traceStyleMC14 == Mathcad14TraceStyles.SolidBarTrace)
                {
                    plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PolarSolidBarTrace);
                    return traceStyleEnumCommonType.LINE;
                }
                else if (traceStyleMC14 == Mathcad14TraceStyles.ErrorTrace)
                {
                    plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PolarErrorTrace);
                    return traceStyleEnumCommonType.LINE;
                }
                else if (traceStyleMC14 == Mathcad14TraceStyles.StemTrace)
                {
                    plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PolarStemTrace);
                    return traceStyleEnumCommonType.LINE;
                }
                else if (traceStyleMC14 == Mathcad14TraceStyles.StepTrace)
                {
                    plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PolarStepTrace);
                    return traceStyleEnumCommonType.LINE;
                }
                else if (traceStyleMC14 == Mathcad14TraceStyles.DrawTrace)
                {
                    plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PolarDrawTrace);
                    return traceStyleEnumCommonType.LINE;
                }
            }
            else
            {
                switch (traceStyleMC14)
                {
                    case Mathcad14TraceStyles.LineTrace:
                    case Mathcad14TraceStyles.DotTrace:
                        return traceStyleEnumCommonType.LINE;
                    case Mathcad14TraceStyles.StepTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.CartesianStepTrace);
                        return traceStyleEnumCommonType.LINE;
                    case Mathcad14TraceStyles.DrawTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.CartesianDrawTrace);
                        return traceStyleEnumCommonType.LINE;
                    case Mathcad14TraceStyles.StemTrace:
                        return traceStyleEnumCommonType.STEMTRACE;
                    case Mathcad14TraceStyles.ErrorTrace:
                        return traceStyleEnumCommonType.ERRORTRACE;
                    case Mathcad14TraceStyles.BarTrace:
                        return traceStyleEnumCommonType.BARTRACE;
                    case Mathcad14TraceStyles.SolidBarTrace:
                        return traceStyleEnumCommonType.BARTRACE;
                }
            }

            DevAssert(false, null);
            return traceStyleEnumCommonType.LINE;
        }

        /// <summary>
        /// Bar, solid bar, step, stem and error traces always get solid lines, and dot traces get
        /// none, whatever the source line style. Other traces map one-to-one, and an unknown value
        /// asserts and gives None.
        /// </summary>
        private static traceLineStyle ConvertLineStyle(Mathcad14LineStyles lineStyleMC14, Mathcad14TraceStyles traceStyleMC14)
        {
            switch (traceStyleMC14)
            {
                case Mathcad14TraceStyles.ErrorTrace:
                case Mathcad14TraceStyles.BarTrace:
                case Mathcad14TraceStyles.StepTrace:
                case Mathcad14TraceStyles.StemTrace:
                case Mathcad14TraceStyles.SolidBarTrace:
                    return traceLineStyle.Solid;

                case Mathcad14TraceStyles.DotTrace:
                    return traceLineStyle.None;
            }

            switch (lineStyleMC14)
            {
                case Mathcad14LineStyles.LineSolid:
                    return traceLineStyle.Solid;

                case Mathcad14LineStyles.LineDotted:
                    return traceLineStyle.Dotted;

                case Mathcad14LineStyles.LineDashed:
                    return traceLineStyle.Dashed;

                case Mathcad14LineStyles.LineDashDot:
                    return traceLineStyle.DashDotted;

                case Mathcad14LineStyles.LineNone:
                    return traceLineStyle.None;
            }

            DevAssert(false, null);
            return traceLineStyle.None;
        }

        /// <summary>
        /// The same five styles force no symbol. Otherwise symbols map by name, except Cross, which
        /// becomes Asterisk.
        /// </summary>
        private static traceSymbolType ConvertTraceSymbol(Mathcad14TraceSymbols symbolMC14, Mathcad14TraceStyles traceStyleMC14)
        {
            switch (traceStyleMC14)
            {
                case Mathcad14TraceStyles.ErrorTrace:
                case Mathcad14TraceStyles.BarTrace:
                case Mathcad14TraceStyles.StepTrace:
                case Mathcad14TraceStyles.StemTrace:
                case Mathcad14TraceStyles.SolidBarTrace:
                    return traceSymbolType.None;
            }

            switch (symbolMC14)
            {
                case Mathcad14TraceSymbols.Cross:
                    return traceSymbolType.Asterisk;
                case Mathcad14TraceSymbols.Plus:
                    return traceSymbolType.Plus;
                case Mathcad14TraceSymbols.FCircle:
                    return traceSymbolType.FCircle;
                case Mathcad14TraceSymbols.FSquare:
                    return traceSymbolType.FSquare;
                case Mathcad14TraceSymbols.FDiamond:
                    return traceSymbolType.FDiamond;
                case Mathcad14TraceSymbols.FTriangle:
                    return traceSymbolType.FTriangle;
                case Mathcad14TraceSymbols.Circle:
                    return traceSymbolType.Circle;
                case Mathcad14TraceSymbols.Square:
                    return traceSymbolType.Square;
                case Mathcad14TraceSymbols.Diamond:
                    return traceSymbolType.Diamond;
                case Mathcad14TraceSymbols.Triangle:
                    return traceSymbolType.Triangle;
                case Mathcad14TraceSymbols.None:
                    return traceSymbolType.None;
                default:
                    break;
            }

            DevAssert(false, null);
            return traceSymbolType.None;
        }

        /// <summary>
        /// Scales both sides by the same constant, then clamps each to the minimum graph size; a
        /// width of 300 becomes about 400 before the clamp. The 3D and contour paths use it too.
        /// </summary>
        internal static SizeType CreatePrimeGraphSizeFromMC15GraphSize(Size mc15GraphSize)
        {
            return new SizeType()
            {
                height = Math.Max(mc15GraphSize.Height * 1.3333333730697632, PlotCommonConstants.PlotsGraphMinHeight),
                width = Math.Max(mc15GraphSize.Width * 1.3333333730697632, PlotCommonConstants.PlotsGraphMinWidth),
            };
        }
    }
}
