/*
 * Turns an MC14 Excel component into an excelComponentType whose inner regions are stacked
 * vertically. The stack holds one equation per input range, then the embedded spreadsheet
 * container, then one equation per output range. Input equations tie a worksheet expression to an
 * Excel cell, and output equations tie a cell back to a worksheet expression. The running height
 * of the stack is saved as HeightAfterConversion, which ConverterUtils uses as the region height
 * instead of scaling the MC14 one.
 */
using System.Linq;
using System.Xml;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using System.Collections.Generic;

namespace Valbeza.PersistentDataObjects
{
    public class ExcelComponentTypeDataObjectCreator
    {
        /// <summary>
        /// Math markup that indexes the 'excel' id with a string, where the cell range is inserted
        /// at {0}.
        /// </summary>
        private const string ExcelCellRefFormat =
            "<ml:apply><ml:indexer /><ml:id xml:space=\"preserve\">excel</ml:id><ml:str xml:space=\"preserve\">{0}</ml:str></ml:apply>";

        /// <summary>
        /// Prefixed name 'ml:matrix', compared with a node's Name to detect several ranges held in
        /// one matrix.
        /// </summary>
        private static readonly string _mlMatrix = XmlQualifiedName.ToString("matrix", "ml");

        /// <summary>
        /// Vertical step between stacked equations, in grid cells.
        /// </summary>
        private const int TwoGridCellSpace = 2; // Gap Width Required Between a Single MatrixBase Element
        /// <summary>
        /// Set at the start of each CreateMC14ExcelComponentTypeDataObject call. The layout methods
        /// take their grid size from it, so they work only after that assignment.
        /// </summary>
        static DataObjectHelper _dataObjectHelper;
        public static excelComponentType CreateMC14ExcelComponentTypeDataObject(IS11NProvider s11NProvider,
            IMathcad14ExcelComponent excelComponent, XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
        {
            _dataObjectHelper = dataObjectHelper;
            var width = ConverterUtils.GetMC14RegionXmlWidth(xmlRegionData);
            var tableHeight = excelComponent.ExcelComponentSize.Height;
            var iconicView = (excelComponent.DrawAspect == Mathcad14DrawAspect.Icon);
            var hideArguments = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegionData, "hide-arguments");
            var disableCalc = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegionData, "disable-calc");
            // Input and output sections are hidden and disabled when the component shows as an
            // icon or hide-arguments is true; otherwise both are shown.
            var visualization = iconicView || hideArguments
                ?
                OleComponentSectionVisibility.HideAndDisable
                :
                OleComponentSectionVisibility.Show;

            double accumulatedHeight;
            // The initializer evaluates regions first, so accumulatedHeight already holds the
            // final stack height when HeightAfterConversion reads it.
            var dataObject = new excelComponentType()
            {
                regions = CreateExcelComponentRegions(s11NProvider, excelComponent.InputExpression, excelComponent.InputRanges,
                    excelComponent.OutputExpression, excelComponent.OutputRanges, excelComponent.StoragePath, iconicView, width,
                    tableHeight, out accumulatedHeight, dataObjectHelper),
                disablecalc = disableCalc,
                HeightAfterConversion = accumulatedHeight,
                InputSection = new oleComponentSectionType() { Visibility = visualization },
                OutputSection = new oleComponentSectionType() { Visibility = visualization }
            };
            return dataObject;
        }

        private static excelComponentRegionType[] CreateExcelComponentRegions(IS11NProvider s11NProvider,
            XmlElement inputExpression, string[] inputRanges, XmlElement outputExpression, string[] outputRanges,
            string excelObjectStoragePath, bool excelDisplayIsIcon, double tableWidth, double tableHeight,
            out double accumulatedHeight, DataObjectHelper helper)
        {
            var regions = new List<excelComponentRegionType>();
            double gridSize = _dataObjectHelper.PrimeGridCellWidth;
            // The stack starts one grid cell down. With grid 10, two input ranges in a matrix, a
            // 150-high table and one output range: the inputs sit at 10 and 30 and the height
            // reaches 50. The container then spans 50 to about 250, and after a one-cell gap the
            // output sits at 260, giving a total of 280.
            accumulatedHeight = gridSize;
            if (inputExpression != null)
            {
                IEnumerable<excelComponentRegionType> transformedInputElements = GetTransformedElements(s11NProvider, inputExpression, inputRanges, ref accumulatedHeight, true,helper);
                if (transformedInputElements != null)
                {
                    regions.AddRange(transformedInputElements);
                }
                else
                {
                    // Two grid cells are still reserved when no input equations are produced.
                    accumulatedHeight = accumulatedHeight + TwoGridCellSpace * gridSize;
                }
            }

            // MC15 uses this as the actual height of the table when it's displayed as an icon.
            var containerRegion = CreateExcelContainerRegion(s11NProvider, excelObjectStoragePath, excelDisplayIsIcon, tableWidth * 1.3333333730697632, tableHeight * 1.3333333730697632, ref accumulatedHeight);
            regions.Add(containerRegion);
            accumulatedHeight = accumulatedHeight + gridSize;
            if (outputExpression != null)
            {
                IEnumerable<excelComponentRegionType> transformedOutputElements = GetTransformedElements(s11NProvider, outputExpression, outputRanges, ref accumulatedHeight, false, helper);
                if (transformedOutputElements != null)
                {
                    regions.AddRange(transformedOutputElements);
                }
                else
                {
                    accumulatedHeight = accumulatedHeight + TwoGridCellSpace * gridSize;
                }
            }
            return regions.ToArray();
        }

        /// <summary>
        /// Return a collection of regions or null if no regions are specified.
        /// </summary>
        /// <returns>Collection of excel regions </returns>
        private static IEnumerable<excelComponentRegionType> GetTransformedElements(IS11NProvider s11NProvider, XmlElement expression,
                                                                                     string[] ranges, ref double accumulatedHeight,
                                                                                     bool isInput, DataObjectHelper helper)
        {
            IEnumerable<excelComponentRegionType> region = null;
            // Copied because ref parameters cannot be captured by the lambdas. Select is lazy, so
            // the equations are built only when the caller's AddRange enumerates them, at
            // positions fixed by this copy.
            double currentHeight = accumulatedHeight;
            double gridCellSize = _dataObjectHelper.PrimeGridCellWidth;
            int numOfRanges = ranges.Count();
            if (numOfRanges > 0)
            {
                // With a single range, each child of the expression is paired with the range at
                // its index, and all of them share the same height.
                if (numOfRanges == 1)
                {
                    region = expression.ChildNodes.Cast<object>().Select((t, idx) => CreateExcelComponentEquation(s11NProvider, expression.ChildNodes[idx], ranges[idx], isInput, currentHeight, gridCellSize, helper));
                }
                else if (expression.LastChild.Name == _mlMatrix)
                {
                    // With several ranges in a matrix, each matrix child gets the range at its
                    // index and sits two grid cells below the previous one.
                    region = expression.LastChild.ChildNodes.Cast<object>().Select((t, idx) => CreateExcelComponentEquation(s11NProvider, expression.LastChild.ChildNodes[idx], ranges[idx], isInput, currentHeight+(idx*TwoGridCellSpace*gridCellSize), gridCellSize, helper));
                }
                // Height grows by two cells per range whether or not equations were produced. With
                // no ranges the height is unchanged and null is returned.
                accumulatedHeight = accumulatedHeight + numOfRanges * TwoGridCellSpace * gridCellSize;
            }
            return region;
        }

        /// <summary>
        /// Left edge is 0 and the top is the running height, which then grows by the container's
        /// height.
        /// </summary>
        private static excelComponentRegionType CreateExcelContainerRegion(IS11NProvider s11NProvider,
            string storagePath, bool isIcon, double width, double height, ref double accumulatedHeight)
        {
            var region = new excelComponentRegionType();
            var excelContainer = new excelContainerType
            {
                S11NProvider = s11NProvider,
                StorageFileName = storagePath,
                IsIcon = isIcon
            };
            region.Item = excelContainer;
            region.S11NProvider = s11NProvider;
            region.top = accumulatedHeight;
            region.left = 0;

            region.SetHeight(height);
            region.SetWidth(width);
            accumulatedHeight = accumulatedHeight + height;
            return region;
        }

        private static excelComponentRegionType CreateExcelComponentEquation(IS11NProvider s11NProvider,
            XmlNode variableExpression, string cellName, bool isInput, double locationY, double locationX, DataObjectHelper helper)
        {
            // For an input, the Excel cell reference is the defined side and the worksheet
            // expression is the value. For an output the two roles are swapped.
            string xpr = (isInput) ? variableExpression.OuterXml : string.Format(ExcelCellRefFormat, cellName);
            string define = ((isInput) ? string.Format(ExcelCellRefFormat, cellName) : variableExpression.OuterXml);
            var region = new excelComponentRegionType();
            region.Item = MathTypeCreator.CreateMathFromString(MathTypeCreator.CreateDefineMathXmlString(define, xpr), helper);
            region.S11NProvider = s11NProvider;
            region.top = locationY;
            // The caller passes the grid cell width as locationX, so equations are indented by one
            // grid cell.
            region.left = locationX;

            return region;
        }
    }
}
