using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults
{
	/// <summary>
	/// Reads a matrix result into typed vectors for 2D traces.
	/// </summary>
	public interface IMatrixToVectorsConverter
	{
		/// <summary>
		/// Scan matrix according to reading order determined by <see cref="ReadAsColumns"/> and returns vectors of values of single type (<see cref="GetCommonType"/>), read to
		/// max count specified by <paramref name="maxCount"/>. If any non compliant types are encountered at the point of read, and no values were read for the
		/// vector being read, then matrix read is truncated to the last complete vector.  E.g. reading Numeric vector array separated by Null elements (inited empty values)
		/// where Numeric vector length is equal to row/column length of the matrix.
		/// </summary>
		/// <param name="maxCount">maximum number of elements in vectors to return</param>
		IList<IListResultNode> ReadVectors(int maxCount);

		/// <summary>
		/// Returns common type for all the results returned from ReadVectors.
		/// </summary>
		ResultValueType GetCommonType();

		/// <summary>
		/// True when vectors are read as columns, false when they are read as rows.
		/// </summary>
		bool ReadAsColumns { get; }
	}
}
