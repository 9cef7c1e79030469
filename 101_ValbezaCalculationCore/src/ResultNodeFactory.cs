/*
 * Implements the result node factory by creating the simple result node classes directly. Each
 * method builds a new node on every call and, where a value is given, sets it through an object
 * initializer, so no node is shared or cached. A static Default instance lets callers use the
 * factory without creating one.
 */
using System;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Creates the simple (plain data) implementations of the result nodes.
	/// </summary>
	public class SimpleResultNodeFactory : IResultNodeFactory
	{
		/// <summary>
		/// The factory holds no instance state, so this one instance can serve every caller.
		/// </summary>
		public static readonly SimpleResultNodeFactory Default = new SimpleResultNodeFactory();

		public IEagerMatrixResultNode CreateEagerMatrixResultNode(int rows, int cols)
		{
			return new EagerMatrixSimpleResultNode(rows, cols);
		}

		public ILazyMatrixResultNode CreateLazyMatrixResultNode(IMatrixValueProxyWrapper matrix, Func<IValueProxyWrapper, IResultNode> transformValueToResult)
		{
			return new LazyMatrixSimpleResultNode(matrix, transformValueToResult);
		}

		public IEmptyResultNode CreateEmptyResultNode()
		{
			return new EmptySimpleResultNode();
		}

		/// <summary>
		/// Parameterless creators leave the value as the node's own constructor sets it.
		/// </summary>
		public IRealResultNode CreateRealResultNode()
		{
			return new RealSimpleResultNode();
		}

		public IRealResultNode CreateRealResultNode(double rvalue)
		{
			return new RealSimpleResultNode { Value = rvalue };
		}

		public IImaginaryResultNode CreateImaginaryResultNode()
		{
			return new ImaginarySimpleResultNode();
		}

		public IImaginaryResultNode CreateImaginaryResultNode(double ivalue)
		{
			return new ImaginarySimpleResultNode { Value = ivalue };
		}

		public IComplexResultNode CreateComplexResultNode()
		{
			return new ComplexSimpleResultNode();
		}

		public IComplexResultNode CreateComplexResultNode(double rvalue, double ivalue)
		{
			// Both parts are set in one initializer; for example, (3, -2) gives RValue 3 and
			// IValue -2.
			return new ComplexSimpleResultNode { RValue = rvalue, IValue = ivalue };
		}

		public IStringResultNode CreateStringResultNode(string value)
		{
			return new StringSimpleResultNode { Value = value };
		}

		public IFunctionResultNode CreateFunctionResultNode(string descriptionOfFunction)
		{
			return new FunctionSimpleResultNode { Description = descriptionOfFunction };
		}

		public IUnitedValueResultNode CreateUnitedValueResultNode()
		{
			return new UnitedValueSimpleResultNode();
		}

		/// <summary>
		/// The viewport offset and size go unchanged to the node's constructor, and the factory
		/// itself does no range check on them.
		/// </summary>
		public IDisplayMatrixResultNode CreateDisplayMatrixResultNode(int rows, int cols, TableCoordinate viewportOffset, TableSize viewportSize)
		{
			return new DisplayMatrixSimpleResultNode(rows, cols, viewportOffset, viewportSize);
		}

		/// <summary>
		/// The xmcd text becomes the node's Xml property exactly as given.
		/// </summary>
		public ISymbolicResultNode CreateSymbolicResultNode(string xmcd)
		{
			return new SymbolicSimpleResultNode { Xml = xmcd };
		}
	}
}
