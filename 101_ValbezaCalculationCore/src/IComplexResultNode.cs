namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent a node in a result tree which will have complex numbers as leaf value.
	/// A complex value contains two doubles - REAL and IMAGINARY.
	/// </summary>
	public interface IComplexResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// The real part of the complex leaf value.
		/// </summary>
		double RValue { get; set; }

		/// <summary>
		/// The imaginary part of the complex leaf value.
		/// </summary>
		double IValue { get; set; }
	}
}
