using System.Collections.Generic;
using Valbeza.Calculation.Core;
using System;

namespace Valbeza.Controls.Plots.Model
{
    /// <summary>
    /// Converts a plain matrix into row or column vectors element by element. The result and the
    /// common type are computed once, on first use, and then cached.
    /// </summary>
    internal class VectorsLegacyConverter : VectorsConverterBase, IMatrixToVectorsConverter
    {
        private readonly IMatrixResultNode _node;
        private readonly bool _readAsColumns;

		private bool _hasCache;
		// Cache parameters:
	    private readonly int _vectorsNum;
	    private readonly int _singleVectorLength;
	    private Func<int, int, IResultNode> _readElement;       
        private List<IListResultNode> _vectorsRes;
        private ResultValueType _commonValueType;

        public static VectorsLegacyConverter Create(IMatrixResultNode node, bool readAsColumns)
        {
            if (node != null)
            {
                return new VectorsLegacyConverter(node, readAsColumns);
            }
            return null;
        }

        private VectorsLegacyConverter(IMatrixResultNode node, bool readAsColumns)
        {
            _node = node;
            _readAsColumns = readAsColumns;
            // With readAsColumns each column is one vector, so vector count and length swap places
            // compared with rows.
            _vectorsNum = readAsColumns ? node.Columns : node.Rows;
            _singleVectorLength = readAsColumns ? node.Rows : node.Columns;
            _hasCache = false;
		}

        public IList<IListResultNode> ReadVectors(int maxCount)
        {
			if (!_hasCache)
			{
				ConvertAndCache();
			}

			// A null cache, meaning conversion failed, is returned as null whatever maxCount is.
			if (_vectorsRes != null && _vectorsRes.Count > maxCount)
            {
                return _vectorsRes.GetRange(0, maxCount);
            }

            return _vectorsRes;
        }

        public ResultValueType GetCommonType()
        {
            if (!_hasCache)
            {
                ConvertAndCache();
            }

            return _commonValueType;
        }

        public bool ReadAsColumns
        {
            get { return _readAsColumns; }
        }

        #region private functions
        /// <summary>
        /// Reads cell value at: if _readAsColumns, then at element of iElement column and iVector row.
        /// If !_readAsColumns, then at element of iVector column and iElement row.
        /// </summary>
        /// <param name="iVector"></param>
        /// <param name="iElement"></param>
        /// <returns></returns>
        private IResultNode ReadElement(int iVector, int iElement)
        {
	        // The delegate is built once and reused. Its parameters keep the (vector, element)
	        // order, and only the matrix index order changes.
	        return (_readElement ?? (_readElement = _readAsColumns
		        ? new Func<int, int, IResultNode>((row, col) => _node[col, row])
		        : new Func<int, int, IResultNode>((row, col) => _node[row, col])))(iVector, iElement);
        }

        /// <summary>
        /// Checks vector data type and fills _vectorsRes dictionary or clears it
        /// if vector has unknown type.
        /// </summary>
        private void ConvertAndCache()
        {
            var vectorsRes = new List<IListResultNode>(_vectorsNum);
            var commonPrimaryDataType = PlainDataTypes.NoDataAvailable;

	        // Conversion stops at the first vector that cannot be converted, and the remaining
	        // vectors are not read.
	        for (int iVector = 0; iVector < _vectorsNum && vectorsRes != null; iVector++)
            {
                PlainDataTypes vecDataType;
                var vector = TryConvertSingleVector(iVector, out vecDataType);
                if (vector == null)
                {
                    vectorsRes = null;  // to skip conversion on rest of vectors.
                }
                else
                {
                    vectorsRes.Add(vector);
                }
                // Only the vectors actually tried contribute. A failed vector adds Imaginary,
                // which GetVectorsValueType turns into Unspecified.
                commonPrimaryDataType |= vecDataType; // always accumulate to get proper common type.                
            }
            
            _vectorsRes = vectorsRes; // always store result (possibly null, i.e. not converted)
            _commonValueType = GetVectorsValueType(commonPrimaryDataType);
            _hasCache = true;
        }


        /// <summary>
        /// Converts one vector to one result.
        /// </summary>
        /// <param name="iVector"></param>
        /// <returns></returns>
        private IListResultNode TryConvertSingleVector(int iVector, out PlainDataTypes primaryDataType)
        {
            primaryDataType = PlainDataTypes.Imaginary; // marks vectors that could not be converted

			// The first non-NaN element decides the type of the whole vector, and later elements
			// must match it or the vector is rejected.
			var type = GetFirstMeaningfulValueType(iVector, out int firstMeaningfullValueIndex);
			if (!type.HasValue)
			{
				return null;
			}

			IListResultNode ret = null;
			switch (type.Value)
	        {
				    case ResultValueType.Complex:
					    var doubleValues = ReadDoubleValues(iVector, firstMeaningfullValueIndex);
					    if (doubleValues != null)
					    {
						    ret = new DoubleListResultNode(doubleValues);
						    primaryDataType = PlainDataTypes.Double;
					    }
					    break;

				    case ResultValueType.String:
					    var stringValue = ReadStringValues(iVector, firstMeaningfullValueIndex);
					    if (stringValue != null)
					    {
						    ret = new StringListResultNode(stringValue);
						    primaryDataType = PlainDataTypes.String;
					    }
					    break;

				    case ResultValueType.NoData:
					    // All elements are NaN or missing, so the whole vector becomes NaN of full
					    // length.
					    ret = new DoubleListResultNode(double.NaN, _singleVectorLength);
					    primaryDataType = PlainDataTypes.NoData;
					    break;

				    default:
					    DebugTools.FailAssertion(type.Value.ToString());
					    break;
					}

            return ret;
        }

        /// <summary>
        /// Reads single element to string with a bit more freedom - accepts NaNs.
        /// </summary>
        private IList<string> ReadStringValues(int iVector, int startValueIndex)
        {
            var stringValues = new List<string>(_singleVectorLength);
            // Note: just cast to (string) does not apply explicit converters.
            for (var i = 0; i < startValueIndex; i++)
            {
                stringValues.Add(null);
            }
            // Any element that is neither a string nor NaN makes the whole vector null.
            for (var i = startValueIndex; i < _singleVectorLength && stringValues != null; i++)
            {
                var element = ReadElement(iVector, i);
                string value;
                if (ReadString(element, out value))
                {
                    stringValues.Add(value);
                }
                else
                {
                    stringValues = null;
                }
            }
            return stringValues;
        }

        /// <summary>
        /// Reads single element to double with a bit more freedom - accepts NaNs.
        /// </summary>
        private IList<double> ReadDoubleValues(int iVector, int startValueIndex)
        {
            var doubleValues = new List<double>(_singleVectorLength);
            for (var i = 0; i < startValueIndex; i++)
            {
                doubleValues.Add(double.NaN);
            }
            // Any element that cannot be read as a number makes the whole vector null.
            for (var i = startValueIndex; i < _singleVectorLength && doubleValues != null; i++)
            {
                var element = ReadElement(iVector, i);
                double value;
                if (ReadDoubleOrNone(element, out value))
                {
                    doubleValues.Add(value);
                }
                else
                {
                    doubleValues = null;
                }
            }
            return doubleValues;
        }

        /// <summary>
        /// Finds type of the first meaningful value in the vector, and its index.
        /// </summary>
        /// <returns>Null if unable to determine type.</returns>
        private ResultValueType? GetFirstMeaningfulValueType(int iVector, out int firstMeaningfullValueIndex)
        {
            var ret = ResultValueType.Unspecified;
            for (firstMeaningfullValueIndex = 0; firstMeaningfullValueIndex < _singleVectorLength; ++firstMeaningfullValueIndex)
            {
                var element = ReadElement(iVector, firstMeaningfullValueIndex);
                double value;
                if (ReadDoubleOrNone(element, out value))
                {
                    if (double.IsNaN(value))
                    {
	                    ret = ResultValueType.NoData; // NaN does not determine the type yet, a later element may do
                    }
                    else
                    {
                        return ResultValueType.Complex;
                    }
                }
                else
                {
                    string strValue;
                    if (ReadString(element, out strValue))
                    {
                        return ResultValueType.String;
                    }
                    // Neither a number nor a string nor NaN: the type cannot be determined.
                    return null;
                }
            }
            // Reaching this point means the vector has no meaningful value; it returns NoData if
            // any element was seen, and Unspecified for a vector of length zero.
            return ret;
        }

        private static bool ReadDoubleOrNone(IResultNode element, out double doubleValue)
        {
			doubleValue = double.NaN;

            // Complex and imaginary values are read as NaN, so they count as missing points.
            if (element is IComplexResultNode || element is IImaginaryResultNode)
            {
                return true;
            }
            var realNode = element as IRealResultNode;
            if (realNode != null)
            {
                doubleValue = realNode.Value;
                return true;
            }

            return false;
        }

        private static bool ReadString(IResultNode element, out string stringValue)
        {
            stringValue = null;
            // check if result is of string type
            var strNode = element as IStringResultNode;
            if (strNode != null)
            {
                stringValue = strNode.Value;
                return true;
            }
            // possibly NaN:
            // some of the node types (like Complex not imaginary etc.)
            double value;
            // Lets NaN-like elements appear inside a string vector.
            return ReadDoubleOrNone(element, out value) && double.IsNaN(value);
        }
        #endregion
    }
}
