namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// A node of a result tree: a value the engine returned, visited by the result node visitors.
	/// </summary>
	public interface IResultNode : IVisitable<IResultNodeVisitor>
	{
	}

	/// <summary>
	/// The node that stands for "no value".
	/// </summary>
	public interface IEmptyResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
	}

	/// <summary>
	/// An engine value held for a lazy matrix until its element is read.
	/// </summary>
	public interface IValueProxyWrapper
	{
	}
}
