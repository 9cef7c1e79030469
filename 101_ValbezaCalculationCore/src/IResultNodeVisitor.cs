/*
 * Declares one Visit overload per result node interface, so a visitor receives each node kind
 * through its own method; thirteen kinds are covered, from empty and scalar nodes to matrices,
 * vector lists and traces.
 */
namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// An interface to Visitor design pattern
	/// </summary>
	public interface IResultNodeVisitor : IVisitor
	{
		void Visit(IEmptyResultNode empty);

		void Visit(IRealResultNode real);

		void Visit(IImaginaryResultNode imag);

		void Visit(IComplexResultNode complex);

		void Visit(IStringResultNode str);

		void Visit(IFunctionResultNode str);

		void Visit(IUnitedValueResultNode unitedValue);

		/// <summary>
		/// Display, eager and lazy matrices each get their own overload; there is none for their
		/// shared IMatrixResultNode base.
		/// </summary>
		void Visit(IDisplayMatrixResultNode displayMatrix);

		void Visit(IEagerMatrixResultNode eagerMatrix);

		void Visit(ILazyMatrixResultNode lazyMatrix);

		void Visit(ISymbolicResultNode symbolic);

		void Visit(IVectorListResultNode vectorList);

		void Visit(ITrace2DResultNode traceResult);
	}
}
