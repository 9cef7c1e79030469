namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent a node in a result tree which will have a symbolic result as xml leaf value.
	/// </summary>
	public interface ISymbolicResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// The symbolic result serialized as XML.
		/// </summary>
		string Xml { get; set; }
	}
}
