/*
 * Adds the hide-from-context flags to the aggregate solve-block wrapper. Both flags are read from
 * and written to the wrapped object only when it implements ICalculationHideableChild, and read
 * false otherwise. The wrapped object's PropertyChanged events are re-raised from this wrapper.
 * That subscription moves to the new object when WrappedCalculatable is replaced and is removed on
 * Dispose.
 */
using System.ComponentModel;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;

namespace Valbeza.Controls
{
	internal class HideableSolveBlockCalculatableAggregate : SolveBlockCalculatableAggregate, ICalculationHideableChild
	{
		public HideableSolveBlockCalculatableAggregate(ICalculatableAggregate calculatableAggregate)
			: base(calculatableAggregate)
		{
			// This runs after the base constructor has already set the equation type and
			// subscribed to the aggregate's add, remove and move events, so only the
			// property-change subscription is left to add here.
			HookupHideableEvents(calculatableAggregate);
		}

		public override ICalculatable WrappedCalculatable
		{
			get { return base.WrappedCalculatable; }
			protected set
			{
				if (base.WrappedCalculatable == value)
					return;
				UnhookHideableEvents(base.WrappedCalculatable);
				base.WrappedCalculatable = value;
				HookupHideableEvents(base.WrappedCalculatable);
			}
		}

		private void WrappedCalculatablePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			FirePropertyChanged(e);
		}

		public bool CanHideFromCalculationContext
		{
			get
			{
				var hideableChild = WrappedCalculatable as ICalculationHideableChild;
				return hideableChild != null && hideableChild.CanHideFromCalculationContext;
			}
		}

		public bool HideFromCalculationContext
		{
			get
			{
				var hideableChild = WrappedCalculatable as ICalculationHideableChild;
				return hideableChild != null && hideableChild.HideFromCalculationContext;
			}
			set
			{
				var hideableChild = WrappedCalculatable as ICalculationHideableChild;
				if (hideableChild != null)
					hideableChild.HideFromCalculationContext = value;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			UnhookHideableEvents(base.WrappedCalculatable);
		}

		private void HookupHideableEvents(ICalculatable calc)
		{
			var hideable = calc as ICalculationHideableChild;
			if (hideable != null)
				hideable.PropertyChanged += WrappedCalculatablePropertyChanged;
		}

		private void UnhookHideableEvents(ICalculatable calc)
		{
			var hideable = calc as ICalculationHideableChild;
			if (hideable != null)
				hideable.PropertyChanged -= WrappedCalculatablePropertyChanged;
		}
	}
}
