using System;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// A matrix left in the engine: each element is read from the proxy and turned into a node
	/// when it is accessed.
	/// </summary>
	public class LazyMatrixSimpleResultNode : SimpleResultNode, ILazyMatrixResultNode
	{
		public LazyMatrixSimpleResultNode(IMatrixValueProxyWrapper matrixProxy, Func<IValueProxyWrapper, IResultNode> transformValueToResult)
		{
			MatrixProxy = matrixProxy;
			TransformValueToResult = transformValueToResult;
		}

		public IMatrixValueProxyWrapper MatrixProxy { get; private set; }

		public Func<IValueProxyWrapper, IResultNode> TransformValueToResult { get; private set; }

		public IResultNode this[int r, int c]
		{
			get { return TransformValueToResult(MatrixProxy.Get((uint)r, (uint)c)); }
		}

		public int Count
		{
			get { return Rows * Columns; }
		}

		public TableSize Size
		{
			get { return new TableSize(Rows, Columns); }
		}

		public int Rows
		{
			get { return (int)MatrixProxy.Rows; }
		}

		public int Columns
		{
			get { return (int)MatrixProxy.Cols; }
		}

		public override void Accept(IResultNodeVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
