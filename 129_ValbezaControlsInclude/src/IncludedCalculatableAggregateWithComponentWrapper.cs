/*
 * Extends the aggregate wrapper for aggregates that also carry a component, forwarding the
 * data-exchange model, component handle and multithreaded cookie to the wrapped object.
 */
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Include;

public class IncludedCalculatableAggregateWithComponentWrapper(ICalculatableAggregateWithComponent wrappedCalculatableAggregate)
	: IncludedCalculatableAggregateWrapper(wrappedCalculatableAggregate), ICalculatableAggregateWithComponent
{
	/// <summary>
	/// The cast runs on every access and throws InvalidCastException if the wrapped object does not
	/// implement ICalculatableWithDataExchange.
	/// </summary>
	public ICalculatableWithDataExchange WrappedCalculatableWithComponent => (ICalculatableWithDataExchange)WrappedCalculatable;

	public IDataExchangeModel DataExchangeModel =>
		WrappedCalculatableWithComponent.DataExchangeModel;

	public int? ComponentHandle
	{
		get { return WrappedCalculatableWithComponent.ComponentHandle; }
		set { WrappedCalculatableWithComponent.ComponentHandle = value; }
	}

	public int ComponentCookieMultiThreaded => WrappedCalculatableWithComponent.ComponentCookieMultiThreaded;

	public int IncrementComponentCookieMultiThreaded(bool isAutoCalc = false) =>
		WrappedCalculatableWithComponent.IncrementComponentCookieMultiThreaded(isAutoCalc);
}
