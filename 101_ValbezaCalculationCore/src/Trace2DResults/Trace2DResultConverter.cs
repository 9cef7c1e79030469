/*
 * Turns a one-column packed plot result into a Trace2DResultNode. ConvertToVectorsForm unpacks the
 * X and Y matrices, their units and the plot type. It then has the shared helper validate units,
 * point count, column count and value kinds, reads both matrices into vectors, and wraps them with
 * the axis limits. Any failing step stops the conversion, returns null and reports an error code
 * through the out parameter. The helper's current trace type decides both the preset type and
 * whether Y is read by columns or by rows.
 */
using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults
{
    public class Trace2DResultConverter
    {
        /// <summary>
        /// Every packed value sits in column 0, and the constants below are row indices within that
        /// column.
        /// </summary>
        private const int FirstColumnIndex = 0;

        //Trace2d results are stored in this order
        private const int XResultIdx = 0;
        private const int YResultIdx = 1;
        private const int XMinValueIdx = 2;
        private const int XMaxValueIdx = 3;
        private const int YMinValueIdx = 4;
        private const int YMaxValueIdx = 5;
        private const int PlotTypeIdx = 6;

        public Trace2DResultConverter(ITrace2DConverterHelper helper)
        {
            _helper = helper;
        }

        /// <summary>
        /// The steps run in a fixed order, so the first failing step decides the error code: plot
        /// type and matrix shapes first, then units, point count and Y columns, then converter
        /// creation, then value kinds.
        /// </summary>
        public ITrace2DResultNode ConvertToVectorsForm(IMatrixResultNode matrix, out string errorMessageCode)
        {
            IMatrixResultNode xResult;
            IMatrixResultNode yResult;
            Trace2DResultType uiType;
            IList<Unit> xResultUnits;
            IList<Unit> yResultUnits;
            errorMessageCode = TryParseResult(
                matrix,
                out xResult,
                out yResult,
                out xResultUnits,
                out yResultUnits,
                out uiType);
            if(errorMessageCode.IsNotEmpty())
                return null;

            bool xIsDiscrete;
            bool yIsDiscrete;
            TraceType traceTypePreset = GetTraceTypePreset(
                xResultColumns: xResult.Columns,
                yResultColumns:yResult.Columns );

            // The larger of the two counts is checked against the helper's point limit; for
            // example, X with 10 and Y with 12 gives 12.
            int numberOfPoints = System.Math.Max(xResult.Count, yResult.Count);
            errorMessageCode = _helper.ValidateColumnsAndUnits(numberOfPoints, yResult.Columns, xResultUnits, traceTypePreset );
            if (errorMessageCode.IsNotEmpty())
                return null;

            IMatrixToVectorsConverter xVectorConverter;
            IMatrixToVectorsConverter yVectorConverter;

            // X is always read by columns, while Y follows ReadAsColumns. Because of ||, Y is not
            // inspected once X is rejected. A null converter means the matrix had a Mixed or Empty
            // value type.
            if (null == (xVectorConverter = GetMatrixToVectorsConverter(out xIsDiscrete, xResult))
                || null == (yVectorConverter = GetMatrixToVectorsConverter(out yIsDiscrete, yResult, ReadAsColumns)))
            {
                errorMessageCode = TraceErrorCodes.QuickPlotElementsOutOfRange;
                return null;
            }

            // Discreteness comes from the converters' common type, so this check must come after
            // converter creation.
            errorMessageCode = _helper.AssertValuesTypeMatchTraceType(xIsDiscrete, yIsDiscrete, traceTypePreset);
            if (errorMessageCode.IsNotEmpty())
                return null;

            var traceData = BuildTraceData(xResult, yResult, traceTypePreset, xVectorConverter, yVectorConverter );

            // Axis limits come from rows 2 to 5 of the packed column, and the units found while
            // unpacking X and Y travel with the matching axis.
            var rangeAxisInfo = new TraceAxisInfo(
                min: ResultNodeUtils.ParsePlottableValue(matrix[XMinValueIdx, FirstColumnIndex]),
                max: ResultNodeUtils.ParsePlottableValue(matrix[XMaxValueIdx, FirstColumnIndex]),
                units: xResultUnits);

            var resultAxisInfo = new TraceAxisInfo(
                min: ResultNodeUtils.ParsePlottableValue(matrix[YMinValueIdx, FirstColumnIndex]),
                max: ResultNodeUtils.ParsePlottableValue(matrix[YMaxValueIdx, FirstColumnIndex]),
                units: yResultUnits);

            return new Trace2DResultNode(rangeAxisInfo, resultAxisInfo, traceData, uiType);
        }

        /// <summary>
        /// The X vector count is capped by the range-column limit of the preset type, and range
        /// vectors are always columns as long as X has rows.
        /// </summary>
        private TraceDataPoints BuildTraceData(IMatrixResultNode xResult,
                                    IMatrixResultNode yResult,
                                    TraceType traceTypeAuto,
                                    IMatrixToVectorsConverter xConverter,
                                    IMatrixToVectorsConverter yConverter)
        {
            int xConverterMaxCount = TraceTypeDefinitions.GetMaxRangeColumns(traceTypeAuto);
            int yMaxLength;
            int yConverterMaxCount;
            VectorsType yVectorType;

            // In column mode, Y vectors are as long as Y has rows and their number is capped by
            // the type's result-column limit. In row mode (box plots), every row is read and each
            // vector is as long as Y has columns.
            if (ReadAsColumns)
            {
                //Trace accepts more columns for error bars, box plots, effects but for boxplots it also needs two other columns with plot type properties
                yConverterMaxCount = TraceTypeDefinitions.GetMaxResultColumns(traceTypeAuto);
                yMaxLength = yResult.Rows;
                yVectorType = VectorsType.Columns;
            }
            else
            {
                yConverterMaxCount = int.MaxValue;
                yMaxLength = yResult.Columns;
                yVectorType = VectorsType.Rows;
            }

            IList<IListResultNode> xResultVectors = xConverter.ReadVectors( xConverterMaxCount );
            IList<IListResultNode> yResultVectors = yConverter.ReadVectors( yConverterMaxCount );

            return new TraceDataPoints(
                rangeVectors: new VectorListResultNode(xResultVectors, singleVectorLength: xResult.Rows, vectorsType: VectorsType.Columns),
                resultVectors: new VectorListResultNode( yResultVectors, singleVectorLength: yMaxLength, vectorsType: yVectorType));
        }

        /// <summary>
        /// Returns null when the plot type parses and both X and Y unpack to matrices. If the type
        /// fails to parse, the code is UnsupportedType and every other out value is null. If either
        /// unpacked value is not a matrix, the code is QuickPlotElementsOutOfRange.
        /// </summary>
        private static string TryParseResult(
            IMatrixResultNode matrix,
            out IMatrixResultNode xResult,
            out IMatrixResultNode yResult,
            out IList<Unit> rangeUnits,
            out IList<Unit> resultUnits,
            out Trace2DResultType type)
        {
            string errorMessageCode = null;
            if (!GetDataSourceType(matrix, out type))
            {
                errorMessageCode = TraceErrorCodes.UnsupportedType;
                rangeUnits = null;
                resultUnits = null;
                xResult = null;
                yResult = null;
            }
            else
            {
                rangeUnits = DissectUnits(matrix[XResultIdx, FirstColumnIndex], out xResult);
                resultUnits = DissectUnits(matrix[YResultIdx, FirstColumnIndex], out yResult);

                if (DebugTools.DevAssert(xResult != null && yResult != null).Failed)
                {
                    errorMessageCode = TraceErrorCodes.QuickPlotElementsOutOfRange;
                }
            }

            return errorMessageCode;
        }

        /// <summary>
        /// A united value yields its units and its inner value. Any other node yields an empty unit
        /// list and the node itself. resultNode is null when that value is not a matrix.
        /// </summary>
        private static IList<Unit> DissectUnits(IResultNode node, out IMatrixResultNode resultNode)
        {
            IList<Unit> units;
            if(node is IUnitedValueResultNode)
            {
                IUnitedValueResultNode uv = node as IUnitedValueResultNode;
                units = uv.Units;
                resultNode = uv.Value as IMatrixResultNode;
            }
            else
            {
                units = new List<Unit>();
                resultNode = node as IMatrixResultNode;
            }
            return units;
        }

        /// <summary>
        /// Parses the string in row 6 as a Trace2DResultType name, ignoring case. An unknown name
        /// makes Enum.Parse throw ArgumentException, and a cell that is not a string node throws
        /// InvalidCastException on the cast. Both yield false, with type left as Vector.
        /// </summary>
        private static bool GetDataSourceType(IMatrixResultNode matrix, out Trace2DResultType type)
        {
            type = Trace2DResultType.Vector;

            bool sourceTypeOk = false;
            try
            {
                type = (Trace2DResultType)System.Enum.Parse(typeof(Trace2DResultType), ((IStringResultNode)matrix[PlotTypeIdx, FirstColumnIndex]).Value, ignoreCase: true);
                sourceTypeOk = true;
            }
            catch (System.ArgumentException)
            {
                // original column has unknown name for requested type -> old data model element?
            }
            catch (System.InvalidCastException)
            {
                // second source shape element type is not a StringElement?
            }

            return sourceTypeOk;
        }

        /// <summary>
        /// Only box plots read Y by rows; every other type, Auto included, reads Y by columns.
        /// </summary>
        private bool ReadAsColumns => _helper.CurrentType != TraceType.Boxes;

        /// <summary>
        /// Changes TraceType.Auto to better preset when possible.
        /// </summary>
        private TraceType GetTraceTypePreset(int xResultColumns, int yResultColumns)
        {
            TraceType traceTypePreset = _helper.CurrentType;
            if (_helper.IsTypeDefault)
            {
                // more than one column on X or Y means effects, otherwise the type stays automatic
                if (DebugTools.DevAssert(
                    traceTypePreset == TraceType.Auto ||
                    traceTypePreset == TraceType.Waterfall
                    ).Passed)
                {
                    // For example, X with 1 column and Y with 3 gives Effects, while 1 and 1 gives
                    // Auto, which also turns a default Waterfall into Auto. When IsTypeDefault is
                    // false, the current type is returned unchanged.
                    traceTypePreset = (yResultColumns > 1
                                       || xResultColumns > 1)
                                      ? TraceType.Effects
                                      : TraceType.Auto;
                }
            }
            return traceTypePreset;
        }

        /// <summary>
        /// Lazy matrices get the accessor-based converter and any other matrix gets the
        /// element-by-element legacy one. readAsColumns defaults to true, which is how X is read.
        /// </summary>
        private static IMatrixToVectorsConverter GetMatrixToVectorsConverter(out bool isDiscrete, IMatrixResultNode resultMatrix, bool readAsColumns = true)
        {
            isDiscrete = false;

            IMatrixToVectorsConverter converter;
            ILazyMatrixResultNode lazyMatrix;
            if (null != (lazyMatrix = resultMatrix as ILazyMatrixResultNode))
            {
                converter = VectorsLazyMatrixConverter.Create(lazyMatrix, readAsColumns);
            }
            else
            {
                DebugTools.DevAssert(resultMatrix is IEagerMatrixResultNode);
                converter = VectorsLegacyConverter.Create(resultMatrix, readAsColumns);
            }

            ResultValueType commonType;
            // A Mixed or Empty common type rejects the matrix and leaves isDiscrete false. Only a
            // String type marks the values as discrete; Numeric and NaNs do not.
            if (DebugTools.DevAssert(converter != null).Failed ||
                (commonType = converter.GetCommonType()) == ResultValueType.Mixed ||
                commonType == ResultValueType.Empty)
            {
                return null;
            }

            isDiscrete = (commonType == ResultValueType.String);
            return converter;
        }

        private readonly ITrace2DConverterHelper _helper;
    }
}
