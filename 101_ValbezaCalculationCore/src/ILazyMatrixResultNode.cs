using System;
using System.Linq;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent an matrix node whose elements are transformed into result nodes on access.
	/// Thus, for each position (row,column), the value from the matrix proxy is turned into a result node by <see cref="TransformValueToResult"/>.
	/// </summary>
	public interface ILazyMatrixResultNode : IMatrixResultNode, IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// The size of each element is very small, thus we assume that maximum rows for each selection is easily
		/// array size int[] on 32-bit or 64-bit windows.
		/// As we need to get value at arbitrarily located rectangular area in the matrix, we need to
		/// have an 2D structure IValueProxyWrapper[,] to hold them.
		/// </summary>
		IMatrixValueProxyWrapper MatrixProxy { get; }

		/// <summary>
		/// If an element appears in each position in the transformed matrix,
		/// think about which abstract level is optimal for that element.
		///
		/// For example consider a DoubleMatrixProxyWrapper. An element in a specific position is one of
		/// (1) int
		/// (2) AbstractRealResultNode
		/// (3) UnitedValue
		/// </summary>
		Func<IValueProxyWrapper, IResultNode> TransformValueToResult { get; }
	}
}
