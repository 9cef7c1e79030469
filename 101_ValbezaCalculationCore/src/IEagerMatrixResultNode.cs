namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent an matrix node whose element are already calculation result.
	/// Thus, for each position (row,column), the method GetElementAt() returns already calculated result node at the position.
	/// </summary>
	public interface IEagerMatrixResultNode : IMatrixResultNode, IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// Places an already calculated node at (r, c). Indices start at 0, as in
		/// IMatrixResultNode.
		/// </summary>
		void SetElementAt(int r, int c, IResultNode element);
	}
}
