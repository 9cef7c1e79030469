using System;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Provides creation method of each result node type.
	/// </summary>
	/// <remarks>
	/// Current implementation wrappes arbitrary ResultNodeKitCode as C* api does to provide final product specific ResultNode type.
	/// </remarks>
	public interface IResultNodeFactory
	{
		/// <summary>Creates a tabular result node of the given size.</summary>
		IEagerMatrixResultNode CreateEagerMatrixResultNode(int rows, int cols);
		/// <summary>
		/// Elements are built by transformValueToResult at access time, not at creation time. The
		/// factory must therefore keep the delegate valid for the node's lifetime.
		/// </summary>
		ILazyMatrixResultNode CreateLazyMatrixResultNode(IMatrixValueProxyWrapper matrix, Func<IValueProxyWrapper, IResultNode> transformValueToResult);
		/// <summary>
		/// The node that stands for "no value", such as the padding in display matrices.
		/// </summary>
		IEmptyResultNode CreateEmptyResultNode();
		/// <summary>
		/// The overloads without arguments create nodes with default values that the caller fills
		/// in later through their setters.
		/// </summary>
		IRealResultNode CreateRealResultNode();
		IRealResultNode CreateRealResultNode(double rvalue);
		IImaginaryResultNode CreateImaginaryResultNode();
		IImaginaryResultNode CreateImaginaryResultNode(double ivalue);
		IComplexResultNode CreateComplexResultNode();
		IComplexResultNode CreateComplexResultNode(double rvalue, double ivalue);
		/// <summary>
		/// Wraps a plain string value; symbolic XML uses CreateSymbolicResultNode instead.
		/// </summary>
		IStringResultNode CreateStringResultNode(string value);
		IFunctionResultNode CreateFunctionResultNode(string descriptionOfFunction);
		/// <summary>
		/// The caller sets Value and adds units with AddUnit after creation.
		/// </summary>
		IUnitedValueResultNode CreateUnitedValueResultNode();

		/// <summary>Creates a Matrix result of the given size
		/// with the given viewport offset and viewport size.</summary>
		IDisplayMatrixResultNode CreateDisplayMatrixResultNode(
			int rows, int cols,
			TableCoordinate viewportOffset, TableSize viewportSize);
		/// <summary>
		/// xmcd is stored as the node's Xml leaf value.
		/// </summary>
		ISymbolicResultNode CreateSymbolicResultNode(string xmcd);
	}
}
