/*
 * Extends the child wrapper for wrapped calculatables that are themselves aggregates, so the solve
 * block can see their children through ICalculatableAggregate.
 */
using System;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;

namespace Valbeza.Controls
{
	internal class SolverAggregateChildWrapperAggregate : SolverAggregateChildWrapper, ICalculatableAggregate
	{
		public SolverAggregateChildWrapperAggregate(ICalculatable wrappedCalculatable) : base(wrappedCalculatable)
		{
		}

		public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;

		public event Action<ICalculatable> CalculatableRemoved;

		public event Action<ICalculatable> CalculatableMoved;

		/// <summary>
		/// The cast throws InvalidCastException when the wrapped calculatable is not an aggregate.
		/// Construct this type only around aggregates.
		/// </summary>
		public ICalculatableAggregate WrappedCalculatableAggregate => (ICalculatableAggregate)WrappedCalculatable;
		public System.Collections.Generic.IEnumerable<ICalculatable> CalculatableChildren => WrappedCalculatableAggregate.CalculatableChildren;
	}
}
