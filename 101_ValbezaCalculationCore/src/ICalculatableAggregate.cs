namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// A calculatable that holds calculatable children of its own (a solve block, a component).
	/// </summary>
	public interface ICalculatableAggregate : ICalculatable, ICalculatableContainer, ICanContainSymbolicCalculation
	{
	}

	/// <summary>
	/// An aggregate that also exchanges values with a component.
	/// </summary>
	public interface ICalculatableAggregateWithComponent : ICalculatableAggregate, ICalculatableWithDataExchange
	{
	}
}
