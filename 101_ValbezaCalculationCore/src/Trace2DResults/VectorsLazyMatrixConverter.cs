/*
 * Reads a lazily evaluated matrix into vectors through its plain-data accessor, which is fetched
 * once at construction. The common value type comes from the accessor's whole-matrix type flags.
 * ReadVectors fetches the leading vectors as one block of value lists and wraps double lists and
 * string lists as list nodes. Column or row orientation is fixed when the converter is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults
{
    public class VectorsLazyMatrixConverter : VectorsConverterBase, IMatrixToVectorsConverter
    {
        private VectorsLazyMatrixConverter(ILazyMatrixResultNode node, bool readAsColumns)
        {
            _node = node;
            _readAsColumns = readAsColumns;
            // In column mode each column is a vector as long as the matrix has rows; in row mode
            // the roles swap.
            _vectorsNum = readAsColumns ? node.Columns : node.Rows;
            _singleVectorLength = readAsColumns ? node.Rows : node.Columns;
            _plainDataAccessor = _node.MatrixProxy.GetPlainData();
        }

        private IList<IList> GetPlainDataValues(int startIndex, int endIndex)
        {
            // The accessor method for the fixed orientation is bound on first use and then reused.
            if (_getPlainDataValues == null)
            {
                if (_readAsColumns)
                    _getPlainDataValues = (int start, int end) => _plainDataAccessor.GetColumnsPlainDataValues(start, end);
                else
                    _getPlainDataValues = (int start, int end) => _plainDataAccessor.GetRowsPlainDataValues(start, end);
            }
            return _getPlainDataValues(startIndex, endIndex);
        }

        public static VectorsLazyMatrixConverter Create(ILazyMatrixResultNode node, bool readAsColumns)
        {
            if (node == null)
                return null;
            return new VectorsLazyMatrixConverter(node, readAsColumns);
        }

        public ResultValueType GetCommonType()
        {
            // An Empty type is looked up again on every call, so only a non-empty type is kept.
            if (_commonValueType == ResultValueType.Empty)
            {
                PlainDataTypes commonDataType = _plainDataAccessor.GetEntireMatrixDataTypes();
                _commonValueType = GetVectorsValueType(commonDataType);
            }

            return _commonValueType;
        }

        public bool ReadAsColumns => _readAsColumns;

        public IList<IListResultNode> ReadVectors(int maxCount)
        {
            // Mixed and Empty matrices give null instead of vectors.
            switch (GetCommonType())
            {
                case ResultValueType.Numeric:
                case ResultValueType.String:
                case ResultValueType.NaNs:
                    return BuildResultVectors(maxCount);
                default:
                    return null;
            }
        }

        private IList<IListResultNode> BuildResultVectors(int maxCount)
        {
            // The end index is the last wanted vector: maxCount 3 with 5 vectors asks for 0 to 2,
            // and an int.MaxValue cap reads every vector.
            int lastColumnIndex = System.Math.Min(maxCount, _vectorsNum) - 1;
            IList<IList> columnValues = GetPlainDataValues(0, lastColumnIndex);
            IList<IListResultNode> vectors = new List<IListResultNode>(capacity: columnValues.Count);

            foreach (IList valuesList in columnValues)
            {
                IList<double> vectorValues = valuesList as IList<double>;
                if (vectorValues != null)
                {
                    // Each node gets double.NaN and the full vector length along with its values;
                    // the string branch passes null instead.
                    vectors.Add(new DoubleListResultNode(vectorValues, double.NaN, _singleVectorLength));
                }
                else
                {
                    IList<string> vectorNames = valuesList as IList<string>;
                    if (vectorNames != null)
                    {
                        vectors.Add(new StringListResultNode(vectorNames, null, _singleVectorLength));
                    }
                    else
                    {
                        // A list of any other element type aborts the whole read with null.
                        DebugTools.FailAssertion();
                        return null;
                    }
                }
            }

            return vectors;
        }

        private readonly ILazyMatrixResultNode _node;
        private readonly bool _readAsColumns;
        private readonly IMatrixValueDataAccessorWrapper _plainDataAccessor;
        private readonly int _vectorsNum;
        private readonly int _singleVectorLength;
        private Func<int, int, IList<IList>> _getPlainDataValues;
        private ResultValueType _commonValueType;
    }
}
