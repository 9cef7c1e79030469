/*
 * Converts an eagerly stored matrix into vectors by reading it element by element, along columns
 * or rows as chosen at creation. The first call to GetCommonType or ReadVectors converts every
 * vector and caches the list and the OR-ed type flags, which later calls reuse. Each vector takes
 * its kind from its first element that is not NaN-like: numeric, string, or all-NaN. A later
 * element of the other kind rejects that vector and stops the conversion.
 */
using System;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults
{
    internal class VectorsLegacyConverter : VectorsConverterBase, IMatrixToVectorsConverter
    {
        public static VectorsLegacyConverter Create(IMatrixResultNode node, bool readAsColumns)
        {
            if (node == null)
                return null;
            return new VectorsLegacyConverter(node, readAsColumns);
        }

        private VectorsLegacyConverter(IMatrixResultNode node, bool readAsColumns)
        {
            _node = node;
            _readAsColumns = readAsColumns;
            _vectorsNum = readAsColumns ? node.Columns : node.Rows;
            _singleVectorLength = readAsColumns ? node.Rows : node.Columns;
            _hasCache = false;
        }

        public IList<IListResultNode> ReadVectors(int maxCount)
        {
            if (!_hasCache)
                ConvertAndCache();

            // When the list is not truncated, the cached list itself is returned, so callers share
            // one instance. GetRange gives a fresh copy of the first maxCount vectors.
            if (_vectorsRes.Count > maxCount)
                return _vectorsRes.GetRange(0, maxCount);
            return _vectorsRes;
        }

        public ResultValueType GetCommonType()
        {
            if (!_hasCache)
                ConvertAndCache();

            return _commonValueType;
        }

        public bool ReadAsColumns => _readAsColumns;

        private IResultNode ReadElement(int iVector, int iElement)
        {
            // In column mode the vector index becomes the matrix's second indexer argument and the
            // element index the first; row mode keeps them in order.
            if (_readElement == null)
            {
                if (_readAsColumns)
                    _readElement = (int row, int col) => _node[col, row];
                else
                    _readElement = (int row, int col) => _node[row, col];
            }

            return _readElement(iVector, iElement);
        }

        private void ConvertAndCache()
        {
            List<IListResultNode> vectors = new List<IListResultNode>(capacity: _vectorsNum);
            PlainDataTypes commonType = PlainDataTypes.Uninitialized;

            // The loop stops after the first vector that fails to convert, leaving the cached list
            // null, yet that vector's NonPlainType flag is still OR-ed into the common type.
            for (int i = 0; i < _vectorsNum && vectors != null; ++i)
            {
                PlainDataTypes primaryType;
                IListResultNode node = TryConvertSingleVector(i, out primaryType);

                if (node == null)
                    vectors = null;
                else
                    vectors.Add(node);

                commonType |= primaryType;
            }

            _vectorsRes = vectors;
            // With no vectors the flags stay Uninitialized, which maps to Empty.
            _commonValueType = GetVectorsValueType(commonType);
            _hasCache = true;
        }

        /// <summary>
        /// Tries to read the single vector of the matrix (<see cref="iVector"/> has the column/row
        /// number based on <see cref="_readAsColumns"/>. The length of the vector is deduced
        /// from the size of the full matrix (i.e. not to the last element with non-empty result).
        /// Returns the converted result and the type of vector it contains.
        /// </summary>
        /// <param name="iVector">The number of the column/row with ellements to read.</param>
        /// <param name="primaryDataType">The type of the first vector elements read.</param>
        /// <returns></returns>
        private IListResultNode TryConvertSingleVector(int iVector, out PlainDataTypes primaryDataType)
        {
            primaryDataType = PlainDataTypes.NonPlainType;
            int firstMeaningfulValueIndex;
            // A zero-length vector yields Empty. Null comes back when the first element that is
            // not NaN-like is neither a number nor a string.
            ResultValueType? vectorType = GetFirstMeaningfulValueType(iVector, out firstMeaningfulValueIndex);

            // Note: "".HasValue == false returns null (can't sort vectors so far)
            if (!vectorType.HasValue)
                return null;

            IListResultNode res = null;
            IList<double> doubleVector;
            IList<string> stringVector;

            // Empty reaches the default branch, fails the debug assertion and leaves the result
            // null.
            switch (vectorType.Value)
            {
                case ResultValueType.Numeric:
                    doubleVector = ReadDoubleValues(iVector, firstMeaningfulValueIndex);
                    if (doubleVector != null)
                    {
                        res = new DoubleListResultNode(doubleVector);
                        primaryDataType = PlainDataTypes.Double;
                    }
                    break;
                case ResultValueType.String:
                    stringVector = ReadStringValues(iVector, firstMeaningfulValueIndex);
                    if (stringVector != null)
                    {
                        res = new StringListResultNode(stringVector);
                        primaryDataType = PlainDataTypes.String;
                    }
                    break;
                // All-NaN vectors are rebuilt as NaN repeated over the full vector length.
                case ResultValueType.NaNs:
                    res = new DoubleListResultNode(double.NaN, _singleVectorLength);
                    primaryDataType = PlainDataTypes.NaN;
                    break;
                default:
                    DebugTools.FailAssertion(vectorType.Value.ToString());
                    break;
            }

            return res;
        }

        private IList<string> ReadStringValues(int iVector, int startValueIndex)
        {
            // Entries before the first string become null so positions still match the matrix. A
            // later NaN-like number counts as a null string, but any other number makes the whole
            // vector null; for example, [NaN, "a", 2] fails at index 2.
            IList<string> resultStrings = new List<string>(capacity: _singleVectorLength);
            for (int i = 0; i < startValueIndex; i++)
                resultStrings.Add(null);

            for (int i = startValueIndex; i < _singleVectorLength && resultStrings != null; ++i)
            {
                string strValue = null;
                if (ReadString(ReadElement(iVector, i), out strValue))
                    resultStrings.Add(strValue);
                else
                    resultStrings = null;
            }

            return resultStrings;
        }

        private IList<double> ReadDoubleValues(int iVector, int startValueIndex)
        {
            // Entries before the first number become NaN, and later complex or imaginary elements
            // read as NaN. A string or any other non-real element makes the whole vector null.
            IList<double> resultDoubles = new List<double>(capacity: _singleVectorLength);
            for (int i = 0; i < startValueIndex; i++)
                resultDoubles.Add(double.NaN);

            for (int i = startValueIndex; i < _singleVectorLength && resultDoubles != null; ++i)
            {
                double currentDouble;
                if (ReadDoubleOrNone(ReadElement(iVector, i), out currentDouble))
                    resultDoubles.Add(currentDouble);
                else
                    resultDoubles = null;
            }

            return resultDoubles;
        }

        /// <summary>
        /// Scans while elements read as NaN and returns on the first real number or string, leaving
        /// the index at that element. [NaN, NaN, 4] gives Numeric with index 2; an all-NaN vector
        /// gives NaNs with the index at the vector length.
        /// </summary>
        private ResultValueType? GetFirstMeaningfulValueType(int iVector, out int firstMeaningfullValueIndex)
        {
            // First element could be NaN/"" or not. Once decided, use this type as vector type.
            ResultValueType vectorType = ResultValueType.Empty;
            firstMeaningfullValueIndex = 0;
            while (firstMeaningfullValueIndex < _singleVectorLength)
            {
                IResultNode curElement = ReadElement(iVector, firstMeaningfullValueIndex);

                double dummyDouble;
                if (ReadDoubleOrNone(curElement, out dummyDouble))
                {
                    if (double.IsNaN(dummyDouble))
                        vectorType = ResultValueType.NaNs;
                    else
                        return ResultValueType.Numeric;
                }
                else
                {
                    string dummyString;
                    if (ReadString(curElement, out dummyString))
                    {
                        return ResultValueType.String;
                    }
                    else
                    {
                        return null;
                    }
                }
                ++firstMeaningfullValueIndex;
            }
            return vectorType;
        }

        /// <summary>
        /// Complex and imaginary elements count as a readable NaN and real elements give their
        /// value. Anything else returns false with NaN out.
        /// </summary>
        private static bool ReadDoubleOrNone(IResultNode element, out double doubleValue)
        {
            doubleValue = double.NaN;
            if (element is IComplexResultNode || element is IImaginaryResultNode)
                return true;

            var numericElement = element as IRealResultNode;
            if (numericElement != null)
            {
                doubleValue = numericElement.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// String nodes give their value, and a NaN-like number counts as a string with a null
        /// value, so gaps inside label vectors are allowed.
        /// </summary>
        private static bool ReadString(IResultNode element, out string stringValue)
        {
            stringValue = null;
            var textElement = element as IStringResultNode;
            if (textElement != null)
            {
                stringValue = textElement.Value;
                return true;
            }

            double dummyDouble;
            return ReadDoubleOrNone(element, out dummyDouble) && double.IsNaN(dummyDouble);
        }

        private readonly IMatrixResultNode _node;
        private readonly bool _readAsColumns;
        /// <summary>
        /// Set once ConvertAndCache has run, even when conversion failed, so a failure is not
        /// retried.
        /// </summary>
        private bool _hasCache;
        private readonly int _vectorsNum;
        private readonly int _singleVectorLength;
        /// <summary>
        /// Element reader for the fixed orientation, bound on first use.
        /// </summary>
        private Func<int, int, IResultNode> _readElement;
        private List<IListResultNode> _vectorsRes;
        private ResultValueType _commonValueType;
    }
}
