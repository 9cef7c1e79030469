/*
 * Wraps an aggregate so that its child add, remove and move notifications are raised again from
 * the wrapper. The constructor subscribes to the aggregate's three events and Dispose unsubscribes
 * them, so the aggregate holds references to this wrapper until Dispose is called.
 */
using System;
using System.Collections.Generic;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Include;

public class IncludedCalculatableAggregateWrapper : IncludedCalculatableWrapper, ICalculatableAggregate
{
	public IncludedCalculatableAggregateWrapper(ICalculatableAggregate wrappedCalculatableAggregate)
		: base(wrappedCalculatableAggregate)
	{
		HookupAggregateContainerEvents(wrappedCalculatableAggregate);
	}

	public ICalculatableAggregate WrappedCalculatableAggregate => (ICalculatableAggregate)WrappedCalculatable;

	private void HookupAggregateContainerEvents(ICalculatableAggregate aggregate)
	{
		aggregate.CalculatableAdded += HandleCalculatableAdded;
		aggregate.CalculatableRemoved += HandleCalculatableRemoved;
		aggregate.CalculatableMoved += HandleCalculatableMoved;
	}

	private void UnhookAggregateContainerEvents(ICalculatableAggregate aggregate)
	{
		aggregate.CalculatableAdded -= HandleCalculatableAdded;
		aggregate.CalculatableRemoved -= HandleCalculatableRemoved;
		aggregate.CalculatableMoved -= HandleCalculatableMoved;
	}

	/// <summary>
	/// Base disposal runs first; the event unhooking follows, using the same wrapped aggregate that
	/// the constructor subscribed to.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		UnhookAggregateContainerEvents(WrappedCalculatableAggregate);
	}

	private void HandleCalculatableAdded(ICalculatableContainer container, ICalculatable newCalc)
	{
		// The original container argument is replaced by this wrapper, so subscribers see the
		// wrapper as the container of the new child.
		CalculatableAdded?.Invoke(this, newCalc);
	}
	public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;
	private void HandleCalculatableRemoved(ICalculatable removedCalc)
	{
		// Removed and moved notifications carry no container and pass through unchanged.
		CalculatableRemoved?.Invoke(removedCalc);
	}

	public event Action<ICalculatable> CalculatableRemoved;
	private void HandleCalculatableMoved(ICalculatable movedCalc)
	{
		CalculatableMoved?.Invoke(movedCalc);
	}

	public event Action<ICalculatable> CalculatableMoved;

	public IEnumerable<ICalculatable> CalculatableChildren => WrappedCalculatableAggregate.CalculatableChildren;
}
