namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent a node in a result tree which will have one imaginary number as leaf value.
	/// </summary>
	public interface IImaginaryResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// The imaginary coefficient only; the real part is implicitly zero.
		/// </summary>
		double Value { get; set; }
	}
}
