namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent a node in a result tree which will have one real number as leaf value.
	/// </summary>
	public interface IRealResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// The real leaf value. NaN may show up here as a neutral value in vectors.
		/// </summary>
		double Value { get; set; }
	}
}
