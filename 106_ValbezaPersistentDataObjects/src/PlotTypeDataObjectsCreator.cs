/*
 * Builds the target objects for contour and 3D plots. A contour plot gets axes, contour styling
 * and one equation. A 3D plot gets one equation and one trace per supported plot, a square graph
 * size, and a camera matrix composed from the region's rotation, tilt, twist and zoom. Quick plot
 * equations are wrapped in a generated apply whose arguments carry only non-default range and grid
 * values. The static constructor checks the camera constants once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Xml;
using Valbeza.Controls.Core;
using static Valbeza.DebugTools;

namespace Valbeza.PersistentDataObjects
{
    public static partial class PlotTypeDataObjectsCreator
    {
        /// <summary>
        /// Function name applied to scatter quick plots; CreateMesh is used for every other quick
        /// plot.
        /// </summary>
        private const string CreateSpace = "CreateSpace";
        private const string CreateMesh = "CreateMesh";

        private static readonly Vector3D _xAxisVector = new Vector3D(1, 0, 0);
        private static readonly Vector3D _yAxisVector = new Vector3D(0, 1, 0);
        private static readonly Vector3D _zAxisVector = new Vector3D(0, 0, 1);

        /// <summary>
        /// Degrees per radian, used to turn Asin results into degrees for the rotation
        /// constructors.
        /// </summary>
        private const double RadiansToAngle = 360 / (2 * Math.PI);

        /// <summary>
        /// Default thickness is 1.0, while MC15 default trace thickness is 1.6. Must be reviewed if value changes.
        /// </summary>
        private const double MC15DefaultTraceThickness = 1.0;

        /// <summary>
        /// Special logic to handle initial arguments in contour plot
        /// </summary>
        private static plotType CreateContourPlotDataObject(IMathcad14Plot3DModel plotModel, XmlNode plotEquation, IMathcad14Plot3DRegion plot3DRegionData, IDataObjectHelper helper)
        {
            plotType plotTypeDataObject;
            axes3Type axes3TypeDataObject = new axes3Type();
            // X and Y domains come from this contour plot's quick plot limits combined with each
            // axis range.
            FillAxesData(plotModel, axes3TypeDataObject, plot3DRegionData.Axes, helper);

            // Styling is filled only when contours are shown or filled, and each part is switched
            // off on its own when its flag is false. With neither flag, only a None colour scheme
            // is set.
            var contourDataObject = plotModel.ShowContours || plotModel.IsFillContours ? new contourPlotTypeContour()
            {
                linestyle = plotModel.ShowContours ? ConvertLineStyle(plotModel.LineStyle) : traceLineStyle.None,
                colorscheme = plotModel.IsFillContours ? ConvertColorScheme(plotModel.ColorScheme) : colorSchemeType.None,
                color = ConvertColor(plotModel.LineColor, plotModel.UseLineColorMap),
                lineweight = ConvertLineSymbolWeight(plotModel.LineWeight),
            } : new contourPlotTypeContour()
            {
                colorscheme = colorSchemeType.None,
            };

            // Set after either branch, so numbering carries over even when contours are neither
            // shown nor filled.
            contourDataObject.showlables = plotModel.IsContourNumbered;

            // The equation gets a placeholder scaling, giving two math items. The graph size keeps
            // the region's aspect ratio, unlike the square 3D graph.
            var primeTypeContourPlot = new contourPlotType()
            {
                axes = axes3TypeDataObject,
                contour = contourDataObject,
                plotEquation = CreateAxisBaseTypePlotEquationsPlotEquation(plotEquation, GetEmptyEquationXml(), helper),
                graphsize = CreatePrimeGraphSizeFromMC15GraphSize(plot3DRegionData.Plot3DSize), 
            };

            plotTypeDataObject = new plotType
            {
                Item = primeTypeContourPlot,
            };

            return plotTypeDataObject;
        }

        /// <summary>
        /// Autoscaled axes take the quick plot limits, or NaN placeholders when quick plot is off.
        /// Fixed axes with quick plot take the overlap of both ranges: quick plot -5..5 and axis
        /// -2..8 give -2..5. Fixed axes without quick plot use the axis range.
        /// </summary>
        private static xyDomainType CreateXYDomainContour(double minQuickPlot, double maxQuickPlot, bool quickPlotDataEnabled, IMathcad14Plot3DAxis axis, IDataObjectHelper helper)
        {
            double min, max;

            if (axis.AutoScale)
            {
                if (quickPlotDataEnabled)
                {
                    min = minQuickPlot;
                    max = maxQuickPlot;
                }
                else
                {
                    min = Double.NaN;
                    max = Double.NaN;
                }
            }
            else
            {
                if (quickPlotDataEnabled)
                {
                    min = Math.Max(minQuickPlot, axis.MinimumValue);
                    max = Math.Min(maxQuickPlot, axis.MaximumValue);
                }
                else
                {
                    min = axis.MinimumValue;
                    max = axis.MaximumValue;
                }
            }

            return CreateAxisDomain(min, max, null, helper);
        }

        #region 3d Plot Data Conversion

        static PlotTypeDataObjectsCreator()
        {
            // Runs the camera assertions once, before the class is first used.
            DevAssertCameraTransformationValues();
        }

        /// <summary>
        /// Builds one equation per surviving plot, pairing each value with the key at the same
        /// index so that each equation meets its own plot model. The Select is lazy and runs at
        /// ToArray. Axes follow the first plot model, and the camera matrix uses the square graph
        /// height.
        /// </summary>
        private static plotType CreatePlot3DDataObject(IMathcad14Plot3DModel plotModel, IDictionary<int, XmlNode> supportedPlotIdsAndEquations, IMathcad14Plot3DRegion plot3DRegionData, IDataObjectHelper helper)
        {
            var plotEquations = supportedPlotIdsAndEquations.Values.Select((equationXml, index) =>
            {
                var plotId = supportedPlotIdsAndEquations.Keys.ElementAt(index);
                // The region's DefaultValuePlotsInCollectionWasSet value decides whether
                // CreatePlotEquation skips its special cases.
                return CreatePlotEquation(equationXml, plot3DRegionData.PlotsCollection[plotId], plot3DRegionData.DefaultValuePlotsInCollectionWasSet, helper);
            });

            var axes3TypeDataObject = new axes3Type();
            FillAxesData(plotModel, axes3TypeDataObject, plot3DRegionData.Axes, helper);

            var primeTraces = Create3DPlotTraces(plot3DRegionData.PlotsCollection, supportedPlotIdsAndEquations.Keys);
            var graphSize = CreateSquareShapedGraphSize(plot3DRegionData.Plot3DSize);

            return new plotType
            {
                Item = new Plot3DType()
                {
                    axes = axes3TypeDataObject,
                    traces = primeTraces,
                    plotEquations = plotEquations.ToArray(),
                    graphsize = graphSize,
                    CameraTransformMatrix = CreateCameraTransformMatrix(plot3DRegionData, graphSize.height),
                    CameraType = plot3DRegionData.Perspective ? Plot3DTypeCameraType.Perspective : Plot3DTypeCameraType.Orthographic
                }
            };
        }

        /// <summary>
        /// After scaling and clamping, both sides take the smaller one; a scaled 400 × 266.7
        /// becomes 266.7 × 266.7.
        /// </summary>
        private static SizeType CreateSquareShapedGraphSize(Size plot3DSize)
        {
            var graphSize = CreatePrimeGraphSizeFromMC15GraphSize(plot3DSize);
            var graphSideSize = Math.Min(graphSize.height, graphSize.width);
            
            graphSize.height = graphSize.width = graphSideSize;

            return graphSize;
        }

        /// <summary>
        /// Composes the camera transform and flattens it into a 4×4 matrix of doubles in row order.
        /// Rotation, tilt and twist are negated and applied about Z, Y and Z, between the fixed
        /// visual-to-logical and logical-to-visual transforms. Transform3DGroup applies its
        /// children in the order added, so reordering the Add calls changes the view.
        /// </summary>
        private static MatrixOfDoubles CreateCameraTransformMatrix(IMathcad14Plot3DRegion plot3DRegionData, double graphSizeHeight)
        {
            var transformGroup = new Transform3DGroup();

            // Applies this order for 4x4 martix: Visual To Logical -> Distance Adjustment ->  Rotate Plane -> Tilt -> Twist -> Logical To Visual
            var distanceAdjustmentTransform = CreatePrimeCameraAdjustmentTransform(plot3DRegionData.Perspective, plot3DRegionData.ViewingDistance, graphSizeHeight);
            transformGroup.Children.Add(PlotCommonConstants.Plot3DVisualToLogicalTransform);
            transformGroup.Children.Add(distanceAdjustmentTransform);
            transformGroup.Children.Add(new RotateTransform3D(new AxisAngleRotation3D(_zAxisVector, -plot3DRegionData.Rotation)));
            transformGroup.Children.Add(new RotateTransform3D(new AxisAngleRotation3D(_yAxisVector, -plot3DRegionData.Tilt)));
            transformGroup.Children.Add(new RotateTransform3D(new AxisAngleRotation3D(_zAxisVector, -plot3DRegionData.Twist)));
            transformGroup.Children.Add(PlotCommonConstants.Plot3DLogicalToVisualTransform);

            // Applies zoom factor not in 3D world, but in 2D by modifying last element of matrix 
            var zoomFactor = Math.Min(10, Math.Max(0.5, plot3DRegionData.Zoom));
            var matrix3D = transformGroup.Value;

            // [m11, m12, m13, m14]
            // [m21, m22, m23, m24]
            // [m31, m32, m33, m34]
            // [offsetX, offsetY, offsetZ, m44 * zoom]
            var matrixElements = new double[]
            {
                matrix3D.M11, matrix3D.M12, matrix3D.M13, matrix3D.M14,
                matrix3D.M21, matrix3D.M22, matrix3D.M23, matrix3D.M24,
                matrix3D.M31, matrix3D.M32, matrix3D.M33, matrix3D.M34,
                matrix3D.OffsetX, matrix3D.OffsetY, matrix3D.OffsetZ, matrix3D.M44 * zoomFactor,
            };
            // Rows and Columns are stored as text, and the 16 cells fill 4 × 4.
            var expectedCellsNum = 4;
            return new MatrixOfDoubles()
            {
                Rows = expectedCellsNum.ToString(),
                Columns = expectedCellsNum.ToString(),
                Cells = matrixElements,
            };
        }

        internal static void DevAssertCameraTransformationValues()
        {
            // Checks two fixed assumptions about the camera constants: the look direction is the
            // exact negation of the position, and up is +Y.
            var cameraPosition = PlotCommonConstants.Plot3DCameraPosition;
            var viewDirection = PlotCommonConstants.Plot3DCameraLookDirection;
            DevAssert(cameraPosition.X == -viewDirection.X && cameraPosition.Y == -viewDirection.Y && cameraPosition.Z == -viewDirection.Z,
                "Look Direction is assumed to be opposite from Camera Position");

            var upDirection = PlotCommonConstants.Plot3DCameraUpDirection;
            DevAssert(upDirection.X == 0 && upDirection.Y == 1 && upDirection.Z == 0, "Up Direction is assumed to be Y axis");
        }

        /// <summary>
        /// Finds an angle about Y that moves the camera into the YZ plane, then an angle about X
        /// that moves it onto the Z axis. Example: (1, 0, 1) gives 45°, and rotating by -45° about
        /// Y gives (0, 0, 1.414). The returned matrix applies the reverse X rotation, then the
        /// reverse Y rotation, then the translation, because WPF matrices use row vectors and apply
        /// the left operand of Multiply first.
        /// </summary>
        private static MatrixTransform3D CreatePrimeCameraAdjustmentTransform(bool isPerspectiveCamera, double viewingDistance, double graphSizeHeight)
        {
            var cameraPosition = PlotCommonConstants.Plot3DCameraPosition;
            var angleForRotationByYAxis = GetAngleForRotation(cameraPosition.X, cameraPosition.Z);

            var rotateByYAxis = new RotateTransform3D(new AxisAngleRotation3D(_yAxisVector, -angleForRotationByYAxis));
            cameraPosition = rotateByYAxis.Transform(cameraPosition);

            var angleForRotationByXAxis = GetAngleForRotation(cameraPosition.Y, cameraPosition.Z);
            var rotateByXAxis = new RotateTransform3D(new AxisAngleRotation3D(_xAxisVector, angleForRotationByXAxis));
            cameraPosition = rotateByXAxis.Transform(cameraPosition);
            // At this point, PrimePlotCameraPosition should be (0, 0, PrimePlotDistance)
            var zCameraPositionOffset = GetZCameraPositionOffset(isPerspectiveCamera, viewingDistance, cameraPosition.Z, graphSizeHeight);

            var rotateTransformXReverse = new RotateTransform3D(new AxisAngleRotation3D(_xAxisVector, -angleForRotationByXAxis));
            var rotateTransformYReverse = new RotateTransform3D(new AxisAngleRotation3D(_yAxisVector, angleForRotationByYAxis));
            var translateTransform = new TranslateTransform3D(zCameraPositionOffset, 0, 0);

            // Matrix3D should work the reverse way when multiplying things. https://docs.microsoft.com/en-us/windows/std/dxmath/ns-directxmath-xmmatrix
            return new MatrixTransform3D(Matrix3D.Multiply(Matrix3D.Multiply(rotateTransformXReverse.Value, rotateTransformYReverse.Value), translateTransform.Value)); 
        }

        private static double GetZCameraPositionOffset(bool isPerspectiveCamera, double mc15ViewingDistance, double primeCurrentZCameraPosition, double graphSizeHeight)
        {
            return 0.0;
        }

        /// <summary>
        /// Returns asin(leg1 / hypotenuse) in degrees, between -90 and 90, so the sign of leg2 is
        /// ignored. Legs 1 and 1 give 45, and legs 0 and -5 give 0. Two zero legs give 0/0 and
        /// therefore NaN.
        /// </summary>
        private static double GetAngleForRotation(double leg1, double leg2)
        {
            var distanceFromOrigin = Math.Sqrt(Math.Pow(leg1, 2) + Math.Pow(leg2, 2));
            return Math.Asin(leg1 / distanceFromOrigin) * RadiansToAngle;
        }

        /// <summary>
        /// Converts from xmlNode to plotEquation.
        /// Parameters can be added to xmlNode during conversion, which changes its Xml, so plot should have an own specialized conversion.
        /// </summary>
        private static plotEquation CreatePlotEquation(XmlNode equationXml, IMathcad14Plot3DModel equationPlotModel, bool skipSpecialCasesOnPlotEquationCreation, IDataObjectHelper helper)
        {
            var lastExpressionNodeReadFromXmlWorksheetData = equationXml;

            // Special cases are skipped when plot expressions are obtained without any propagation algorithm. Final expressions will belong to input set, that were not modified.
            // Propagation algorithms have been tested and approved, therefore they consider these special cases already.
            // The rest of them are incapable of considering it and this why Special Cases are executed as they were before propagations were implemented
            if (!skipSpecialCasesOnPlotEquationCreation)
            {
                // With quick plot on, the equation becomes an apply of CreateSpace for scatter
                // plots or CreateMesh otherwise. Its argument is the equation plus any non-default
                // range and grid values.
                if (equationPlotModel.QuickPlotEnable)
                {
                    XmlDocument document = new XmlDocument();
                    XmlElement applyId = document.CreateElement("apply", "http://schemas.selnozo.com/math30");
                    XmlElement replaceableId = document.CreateElement("id", "http://schemas.selnozo.com/math30");
                    replaceableId.InnerText = equationPlotModel.IsScatterPlot ? CreateSpace : CreateMesh;
                    applyId.AppendChild(replaceableId);

                    XmlNode idOrSequenceChildByPlottedRange = CreateIdOrSequenceChildByPlottedRange(lastExpressionNodeReadFromXmlWorksheetData, new QuickPlotValues(equationPlotModel), document);
                    applyId.AppendChild(idOrSequenceChildByPlottedRange);

                    lastExpressionNodeReadFromXmlWorksheetData = applyId;
                }
                else if (lastExpressionNodeReadFromXmlWorksheetData.LocalName == "sequence"
                         || lastExpressionNodeReadFromXmlWorksheetData.LocalName == "matrix")
                {
                    // Without quick plot, a one- or two-child sequence or matrix is reduced to its
                    // first child, and a three-child sequence becomes a 3×1 matrix. A three-child
                    // matrix or any other count stays as it is.
                    var numberOfInputs = lastExpressionNodeReadFromXmlWorksheetData.ChildNodes.Count;
                    bool unreadableMatrixChildCondition = numberOfInputs == 1 || numberOfInputs == 2;
                    if (unreadableMatrixChildCondition)
                    {
                        lastExpressionNodeReadFromXmlWorksheetData = lastExpressionNodeReadFromXmlWorksheetData.FirstChild;
                    }
                    else if (numberOfInputs == 3)
                    {
                        if (lastExpressionNodeReadFromXmlWorksheetData.LocalName == "sequence")
                        {
                            lastExpressionNodeReadFromXmlWorksheetData = CreateMatrixElement(numberOfInputs, 1, lastExpressionNodeReadFromXmlWorksheetData.ChildNodes);
                        }
                    }
                }
            }

            // The scaling slot is always a placeholder, so the math array has two items.
            return CreateAxisBaseTypePlotEquationsPlotEquation(lastExpressionNodeReadFromXmlWorksheetData, GetEmptyEquationXml(), helper);
        }
        #region QuickPlot Range equation creation
        /// <summary>
        /// Copies the quick plot settings and records whether they match the defaults: a range of
        /// exactly -5 to 5 and a grid count of 20 (19 + 1). Scatter plots compare only X; other
        /// plots need Y to match as well. Example: X and Y both -5..5 with 20 grids each set both
        /// flags true.
        /// </summary>
        private struct QuickPlotValues
        {
            private const double DefaultRangeStartValue = -5.0;
            private const double DefaultRangeEndValue = 5.0;
            private const double DefaultNumberOfGrids = 19.0;

            public readonly double XMin, XMax, YMin, YMax;
            public readonly int NumberOfGridsX, NumberOfGridsY;
            public readonly bool IsScatterPlot;
            public readonly bool IsRangeParamsDefaultValues, IsNumberOfGridsParamsDefaultValues;

            public QuickPlotValues(IMathcad14Plot3DModel plotModel)
            {
                XMin = plotModel.XMin;
                XMax = plotModel.XMax;
                YMin = plotModel.YMin;
                YMax = plotModel.YMax;
                NumberOfGridsX = plotModel.NumberOfGridsX;
                NumberOfGridsY = plotModel.NumberOfGridsY;
                IsScatterPlot = plotModel.IsScatterPlot;
                IsRangeParamsDefaultValues = XMin == DefaultRangeStartValue && XMax == DefaultRangeEndValue;
                IsNumberOfGridsParamsDefaultValues = NumberOfGridsX - 1 == DefaultNumberOfGrids;
                if (!IsScatterPlot)
                {
                    IsRangeParamsDefaultValues &= YMin == DefaultRangeStartValue && YMax == DefaultRangeEndValue;
                    IsNumberOfGridsParamsDefaultValues &= NumberOfGridsY - 1 == DefaultNumberOfGrids;
                }
            }
        }

        /// <summary>
        /// A plain node with all-default values becomes the argument as a copy. Otherwise the
        /// argument is a sequence: an id is wrapped, a sequence is copied whole, and a matrix
        /// contributes its children, with the non-default values appended after them. All nodes are
        /// imported into doc so they can join the new apply.
        /// </summary>
        private static XmlNode CreateIdOrSequenceChildByPlottedRange(XmlNode plotEquation, QuickPlotValues quickPlotValues, XmlDocument doc)
        {
            XmlNode idOrSequenceChildByPlottedRange;

            if (plotEquation.LocalName == "sequence" || plotEquation.LocalName == "matrix" ||
                !quickPlotValues.IsRangeParamsDefaultValues || !quickPlotValues.IsNumberOfGridsParamsDefaultValues)
            {
                idOrSequenceChildByPlottedRange = doc.CreateElement("sequence", "http://schemas.selnozo.com/math30");
                switch (plotEquation.LocalName)
                {
                    case "id":
                        idOrSequenceChildByPlottedRange.AppendChild(doc.ImportNode(plotEquation, true));
                        break;
                    case "sequence":
                        idOrSequenceChildByPlottedRange = doc.ImportNode(plotEquation, true);
                        break;
                    case "matrix":
                        foreach (XmlNode child in plotEquation.ChildNodes)
                        {
                            idOrSequenceChildByPlottedRange.AppendChild(doc.ImportNode(child, true));
                        }
                        break;
                    default:
                        DevAssert(false, "Unexpected element in 3d plot equation.");
                        idOrSequenceChildByPlottedRange.AppendChild(doc.ImportNode(plotEquation, true));
                        break;
                }
                FillSequenceChildParametersAccordingQuickPlotValues(idOrSequenceChildByPlottedRange, quickPlotValues, doc);
            }
            else
            {
                idOrSequenceChildByPlottedRange = doc.ImportNode(plotEquation, true);
            }

            return idOrSequenceChildByPlottedRange;
        }

        /// <summary>
        /// Appends xmin and xmax, then ymin and ymax for non-scatter plots, when the range is not
        /// default. It then appends the X grid count when grids are not default, and the Y count
        /// for non-scatter plots whose Y count differs. Example: a scatter plot with X -2..2 and 20
        /// grids appends only -2 and 2.
        /// </summary>
        private static void FillSequenceChildParametersAccordingQuickPlotValues(XmlNode sequenceChild, QuickPlotValues quickPlotValues, XmlDocument doc)
        {
            if (!quickPlotValues.IsRangeParamsDefaultValues)
            {
                AddRealElementChildToSequence(sequenceChild, quickPlotValues.XMin, doc);
                AddRealElementChildToSequence(sequenceChild, quickPlotValues.XMax, doc);
                if (!quickPlotValues.IsScatterPlot)
                {
                    AddRealElementChildToSequence(sequenceChild, quickPlotValues.YMin, doc);
                    AddRealElementChildToSequence(sequenceChild, quickPlotValues.YMax, doc);
                }
            }

            if (!quickPlotValues.IsNumberOfGridsParamsDefaultValues)
            {
                AddRealElementChildToSequence(sequenceChild, quickPlotValues.NumberOfGridsX, doc);
                if (!quickPlotValues.IsScatterPlot && quickPlotValues.NumberOfGridsX != quickPlotValues.NumberOfGridsY)
                {
                    AddRealElementChildToSequence(sequenceChild, quickPlotValues.NumberOfGridsY, doc);
                }
            }
        }

        private static void AddRealElementChildToSequence(XmlNode sequenceChild, double realValue, XmlDocument doc)
        {
            var element = doc.CreateElement("real", "http://schemas.selnozo.com/math30");
            // Invariant culture keeps the decimal point the same on any machine locale.
            element.InnerText = realValue.ToString(CultureInfo.InvariantCulture);
            sequenceChild.AppendChild(element);
        }
        #endregion

        /// <summary>
        /// Autoscaled axes get NaN limits, which become placeholders. Fixed axes use their range,
        /// and with manual grids the second tick sits one grid step above min: 0..10 with 6 grids
        /// gives 0 + 10 / 5 = 2. With one grid the divisor is zero, so the division gives infinity,
        /// or NaN when min equals max.
        /// </summary>
        private static xyDomainType CreateXYZDomain3DPlot(IMathcad14Plot3DAxis axis, IDataObjectHelper helper)
        {
            double min = Double.NaN;
            double max = Double.NaN;
            double? secondValue = null;

            if (!axis.AutoScale)
            {
                min = axis.MinimumValue;
                max = axis.MaximumValue;

                if (!axis.AutoGrid)
                {
                    secondValue = min + (max - min) / (axis.NumberGrids - 1);
                }
            }

            return CreateAxisDomain(min, max, secondValue, helper);
        }

        /// <summary>
        /// One trace per supported plot id, in the order the ids are enumerated, which matches the
        /// equation order in CreatePlot3DDataObject.
        /// </summary>
        private static trace3DType[] Create3DPlotTraces(IList<IMathcad14Plot3DModel> plotsCollection, ICollection<int> supportedPlotIds)
        {
            var primeTraces = new trace3DType[supportedPlotIds.Count];
            for(var index = 0; index < primeTraces.Length; ++index)
            {
                primeTraces[index] = Create3DPlotTrace3DType(plotsCollection[supportedPlotIds.ElementAt(index)]);
            }

            return primeTraces;
        }

        /// <summary>
        /// Derives line, symbol and fill flags from the plot type, or builds a style directly for
        /// wire bars and wire patches; otherwise the general rules apply. Surface fill is
        /// transparent when fill is off or a fill colour map is used, and is the fill colour
        /// otherwise.
        /// </summary>
        private static trace3DType Create3DPlotTrace3DType(IMathcad14Plot3DModel mc15Plot3DModel)
        {
            traceStyleType primeTraceStyle = null;
            bool noLines = true, noSymbols = true, noFill = true;

            switch (mc15Plot3DModel.PlotType)
            {
                case Mathcad14Plot3DType.Surface:
                    noLines = !mc15Plot3DModel.IsWireFrame && !mc15Plot3DModel.IsDrawLinesZ;
                    noSymbols = !mc15Plot3DModel.SurfaceDrawPoints;
                    noFill = !mc15Plot3DModel.IsFillSurface;
                    break;
                case Mathcad14Plot3DType.DataPoints:
                    noLines = !mc15Plot3DModel.IsScatterLines;
                    noSymbols = !mc15Plot3DModel.DataPointsDrawPoints;
                    noFill = true;
                    break;
                case Mathcad14Plot3DType.VectorField:
                    DevAssert(false, "Trace3DType values are not implemented yet for Vector Field, using default values.");
                    noLines = !mc15Plot3DModel.IsWireArrows;
                    noSymbols = true;
                    noFill = !mc15Plot3DModel.IsFillArrows;
                    break;
                case Mathcad14Plot3DType.Bar:
                    if (mc15Plot3DModel.IsWireBars)
                    {
                        // Wire bars use the line colour, a line style reduced to solid or none,
                        // the bucketed line weight and no symbol. The symbol weight is PointSize
                        // as given, not bucketed.
                        primeTraceStyle = CreateCustomTraceStyle(mc15Plot3DModel, 
                            ConvertColor(mc15Plot3DModel.LineColor, mc15Plot3DModel.UseLineColorMap),
                            Convert3DPlotLineStyle(mc15Plot3DModel.LineStyle), 
                            ConvertLineSymbolWeight(mc15Plot3DModel.LineWeight), 
                            traceSymbolType.None, mc15Plot3DModel.PointSize);
                    }
                    else
                    {
                        // In this branch the wire flag is false, so lines are off.
                        noLines = !mc15Plot3DModel.IsWireBars;
                        noSymbols = true;
                    }
                    noFill = !mc15Plot3DModel.IsFillBars;
                    break;
                case Mathcad14Plot3DType.Patch:
                    if (mc15Plot3DModel.IsWirePatches)
                    {
                        // Wire patches become filled circles with no line, with both weights taken
                        // from the bucketed line weight.
                        primeTraceStyle = CreateCustomTraceStyle(mc15Plot3DModel, 
                            ConvertColor(mc15Plot3DModel.LineColor, mc15Plot3DModel.UseLineColorMap), 
                            traceLineStyle.None, 
                            ConvertLineSymbolWeight(mc15Plot3DModel.LineWeight), 
                            traceSymbolType.FCircle, ConvertLineSymbolWeight(mc15Plot3DModel.LineWeight));
                    }
                    else
                    {
                        noLines = !mc15Plot3DModel.IsWirePatches;
                        noSymbols = true;
                    }
                    noFill = true;
                    break;
                default:
                    DevAssert(false, "Unexpected plot type in 3d plot trace type conversion.");
                    break;
            }

            primeTraceStyle = primeTraceStyle ?? CreateTraceStyleByGeneralRules(mc15Plot3DModel, noLines, noSymbols, noFill);
            return new trace3DType()
            {
                traceStyle = primeTraceStyle,
                SurfaceFill = noFill || mc15Plot3DModel.UseFillColorMap ? Brushes.Transparent.Color.ToString(CultureInfo.InvariantCulture) : ConvertColor(mc15Plot3DModel.FillColor, false)
            };
        }

        /// <summary>
        /// Converts *_Trace in MC15, for trace style values in Prime
        /// </summary>
        /// <param name="mc15Plot3DModel">Plot from object-provider</param>
        /// <param name="noLines">Line style set to none</param>
        /// <param name="noSymbols">Point style set to none</param>
        /// <param name="noFill">Fill? set to false</param>
        private static traceStyleType CreateTraceStyleByGeneralRules(IMathcad14Plot3DModel mc15Plot3DModel, bool noLines, bool noSymbols, bool noFill)
        {
            string color;
            traceLineStyle lineStyle;
            double lineWeight;

            // With neither lines nor symbols, the colour is black when fill is off, or the fill
            // colour otherwise (black under a fill colour map). The line is solid at the bucket of
            // the default trace thickness constant, where 1.0 gives extra thin.
            if (noLines && noSymbols)
            {
                color = noFill ? ConvertColor(mc15Plot3DModel.LineColor, true) : ConvertColor(mc15Plot3DModel.FillColor, mc15Plot3DModel.UseFillColorMap);
                lineStyle = traceLineStyle.Solid;
                lineWeight = ConvertLineSymbolWeight(MC15DefaultTraceThickness);
            }
            else
            {
                // With lines, colour and style come from the line settings; with only symbols,
                // colour comes from the point settings and the line is None.
                color = ConvertColor(noLines ? mc15Plot3DModel.PointColor : mc15Plot3DModel.LineColor, noLines ? mc15Plot3DModel.UsePointColorMap : mc15Plot3DModel.UseLineColorMap);
                lineStyle = noLines ? traceLineStyle.None : Convert3DPlotLineStyle(mc15Plot3DModel.LineStyle);
                lineWeight = ConvertLineSymbolWeight(mc15Plot3DModel.LineWeight);
            }
            var symbolStyle = noSymbols ? traceSymbolType.None : Convert3DPlotSymbolStyle(mc15Plot3DModel.PointSymbol);
            // Symbol size is always the bucketed PointSize, even when no symbol is drawn.
            var symbolSize = ConvertLineSymbolWeight(mc15Plot3DModel.PointSize);

            return CreateCustomTraceStyle(mc15Plot3DModel, color, lineStyle, lineWeight, symbolStyle, symbolSize);
        }

        private static traceStyleType CreateCustomTraceStyle(IMathcad14Plot3DModel mc15Plot3DModel, string color, traceLineStyle lineStyle, double lineWeight, traceSymbolType symbolStyle, double symbolWeight)
        {
            // Scatter plots get SCATTER and all others SURFACE.
            var value = mc15Plot3DModel.IsScatterPlot ? traceStyleEnumCommonType.SCATTER : traceStyleEnumCommonType.SURFACE;
            return new traceStyleType()
            {
                Value = value,
                color = color,
                linestyle = lineStyle,
                lineweight = lineWeight,
                symbol = symbolStyle,
                symbolweight = symbolWeight
            };
        }

        /// <summary>
        /// Any parsed style other than None is flattened to Solid.
        /// </summary>
        private static traceLineStyle Convert3DPlotLineStyle(Mathcad14Plot3DLineStyle lineStyleMC15)
        {
            var primeLineStyle = ConvertLineStyle(lineStyleMC15);
            if (primeLineStyle != traceLineStyle.None)
            {
                primeLineStyle = traceLineStyle.Solid;
            }

            return primeLineStyle;
        }

        /// <summary>
        /// All five known symbols map to a filled circle; an unknown value asserts and gives no
        /// symbol.
        /// </summary>
        private static traceSymbolType Convert3DPlotSymbolStyle(Mathcad14Plot3DPointSymbols pointSymbolMC15)
        {
            switch (pointSymbolMC15)
            {
                case Mathcad14Plot3DPointSymbols.Dots:
                    return traceSymbolType.FCircle;
                case Mathcad14Plot3DPointSymbols.Xs:
                    return traceSymbolType.FCircle;
                case Mathcad14Plot3DPointSymbols.Pluses:
                    return traceSymbolType.FCircle;
                case Mathcad14Plot3DPointSymbols.Boxes:
                    return traceSymbolType.FCircle;
                case Mathcad14Plot3DPointSymbols.Diamonds:
                    return traceSymbolType.FCircle;
                default:
                    DevAssert(false, "Unexpected symbol type in 3d plot conversion.");
                    return traceSymbolType.None;
            }
        }
        #endregion
    }
}
