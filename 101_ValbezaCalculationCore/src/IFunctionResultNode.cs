namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Places the engine's Function object in the result tree.
	/// This interface is to support functions in scripting.
	/// </summary>
	public interface IFunctionResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// Text that describes the function held by this node, as given to
		/// CreateFunctionResultNode.
		/// </summary>
		string Description { get; set; }
	}
}
