/*
 * Wraps a calculatable for a solve block and passes the hide-from-context flags through to it when
 * it implements ICalculationHideableChild. Otherwise both flags read false and setting does
 * nothing. The wrapped object's PropertyChanged events are re-raised as this wrapper's own. That
 * subscription moves to the new object when the wrapped object is replaced and is dropped on
 * Dispose.
 */
using System.ComponentModel;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls
{
	internal class HideableSolveBlockCalculatable : SolveBlockCalculatable, ICalculationHideableChild
	{
		public HideableSolveBlockCalculatable(ICalculatable calculatable)
			: base(calculatable)
		{
			HookupHideableEvents(calculatable);
		}

		public override ICalculatable WrappedCalculatable
		{
			get { return base.WrappedCalculatable; }
			protected set
			{
				// The equality check keeps a reassignment of the same object from unhooking and
				// rehooking. The old object is unhooked before the assignment so it can no longer
				// raise events through this wrapper.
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
