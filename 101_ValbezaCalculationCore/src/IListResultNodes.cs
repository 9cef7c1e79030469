namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// A trace vector of strings; null items are not meaningful.
	/// </summary>
	public interface IStringListResultNode : IListResultNode<string>
	{
	}

	/// <summary>
	/// A trace vector of numbers; NaN items are not meaningful.
	/// </summary>
	public interface IDoubleListResultNode : IListResultNode<double>
	{
	}
}
