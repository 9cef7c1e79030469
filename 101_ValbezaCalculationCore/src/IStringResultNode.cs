namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent a node in a result tree which will have one string as leaf value.
	/// </summary>
	public interface IStringResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// The string leaf value.
		/// </summary>
		string Value { get; set; }
	}
}
