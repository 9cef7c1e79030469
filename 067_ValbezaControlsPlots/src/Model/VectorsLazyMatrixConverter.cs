/*
 * Reads a lazily evaluated matrix result as a list of row or column vectors for plotting. The
 * constructor fixes the orientation and gets a plain-data accessor once. GetCommonType classifies
 * the plain types of the whole matrix, and ReadVectors uses that class to decide whether
 * BuildResultVectors fetches the leading vectors, each wrapped as a double or string list node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Plots.Model
{
    public class VectorsLazyMatrixConverter : VectorsConverterBase, IMatrixToVectorsConverter
    {
        private readonly ILazyMatrixResultNode _node;
        private readonly bool _readAsColumns;
        private readonly IMatrixValueDataAccessorWrapper _plainDataAccessor;
        private readonly int _vectorsNum;
        private readonly int _singleVectorLength;
        private Func<int, int, IList<IList>> _getPlainDataValues;
        private ResultValueType _commonValueType;

        private VectorsLazyMatrixConverter(ILazyMatrixResultNode node, bool readAsColumns)
        {
            _node = node;
            _readAsColumns = readAsColumns;
            // With readAsColumns, a 3-row by 4-column matrix gives 4 vectors of 3 elements each;
            // otherwise it gives 3 vectors of 4 elements.
            _vectorsNum = readAsColumns ? node.Columns : node.Rows;
            _singleVectorLength = readAsColumns ? node.Rows : node.Columns;
            _plainDataAccessor = _node.MatrixProxy.GetPlainData();
        }

        private IList<IList> GetPlainDataValues(int startIndex, int endIndex)
        {
            // The row-or-column delegate is built on the first call and reused, since the
            // orientation is fixed at construction.
            return (_getPlainDataValues ?? (_getPlainDataValues = _readAsColumns
                ? new Func<int, int, IList<IList>>((start, end) => _plainDataAccessor.GetColumnsPlainDataValues(start, end))
                : new Func<int, int, IList<IList>>((start, end) => _plainDataAccessor.GetRowsPlainDataValues(start, end))))(startIndex, endIndex);
        }

		/// <summary>
		/// Returns null for a null node instead of throwing.
		/// </summary>
		public static VectorsLazyMatrixConverter Create(ILazyMatrixResultNode node, bool readAsColumns)
        {
            if (node != null)
            {
                return new VectorsLazyMatrixConverter(node, readAsColumns);
            }
            return null;
        }

        public ResultValueType GetCommonType()
        {
            // The type is recomputed on every call while it stays Unspecified, including when the
            // classification itself yields Unspecified.
            if (_commonValueType == ResultValueType.Unspecified)
            {
                var dataType = _plainDataAccessor.GetEntireMatrixDataTypes();
                _commonValueType = VectorsConverterBase.GetVectorsValueType(dataType);
            }
            return _commonValueType;
        }

        public bool ReadAsColumns
        {
            get { return _readAsColumns; }
        }

		public IList<IListResultNode> ReadVectors(int maxCount)
		{
			var commonType = GetCommonType();
			// Numbers mixed with strings map to Integer in GetVectorsValueType, so they fall to
			// the default branch and no vectors are returned.
			switch (commonType)
			{
				case ResultValueType.NoData:
				case ResultValueType.Complex:
				case ResultValueType.String:
					return BuildResultVectors(maxCount);
				default:
					return null;
			}
		}

		private IList<IListResultNode> BuildResultVectors(int maxCount)
		{
			// For maxCount 5 on a matrix with 3 vectors, the accessor is asked for indices 0
			// through 2.
			var modelIndex = Math.Min(maxCount, _vectorsNum) - 1;
			var vectors = GetPlainDataValues(0, modelIndex);
			var dataValues = new List<IListResultNode>(vectors.Count);

			foreach (var vec in vectors)
			{
				if (vec is IList<double>)
				{
					dataValues.Add(new DoubleListResultNode((IList<double>)vec, double.NaN, _singleVectorLength));
				}
				else if (vec is IList<string>)
				{
					dataValues.Add(new StringListResultNode((IList<string>)vec, null, _singleVectorLength));
				}
				else
				{
					// A single vector of any other element type discards the whole result.
					DebugTools.FailAssertion();
					return null;
				}
			}
			return dataValues;
		}
	}
}
