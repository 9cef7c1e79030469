namespace Valbeza.Calculation.Core
{
	/// <summary>Describes a matrix that may have
	/// - only visible part of eager matrix
	/// - empty rows and/or columns.</summary>
	public interface IDisplayMatrixResultNode : IMatrixResultNode, IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>Empty rows and/or columns may be specified
		/// within the node itself. As far as non-empty rows
		/// and columns are concerned, this viewport is some kind
		/// of window into "true" data represented by the Viewport
		/// property. If viewport size is bigger than data size then
		/// empty elements (inits of the null result node) would be
		/// appended.</summary>
		TableCoordinate ViewportOffset { get; }

		/// <summary>Satisfies OffsetData[r][c] =
		/// Data[r + ViewportOffset.Row][c + ViewportOffset.Column].
		/// No need to specify size: it can always be obtained via methods declared in
		/// IMatrixResultNode.</summary>
		IEagerMatrixResultNode Viewport { get; }
	}
}
