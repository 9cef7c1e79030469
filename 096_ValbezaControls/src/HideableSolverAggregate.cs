/*
 * Exposes a solver aggregate's hide settings by passing them through to the wrapped calculatable
 * when it supports hiding, and re-raises that object's property-change notifications as its own.
 * When the wrapped object does not support hiding, both flags read false and setting the hide flag
 * does nothing.
 */
using Valbeza.Calculation.Core;
using System.ComponentModel;

namespace Valbeza.Controls;

internal class HideableSolverAggregate : SolverAggregate, ICalculationHideableChild
{
    public HideableSolverAggregate(ICalculatable calculatable) : base(calculatable)
    {
        if (calculatable is ICalculationHideableChild hideableChild)
        {
            hideableChild.PropertyChanged += WrappedCalculatablePropertyChanged;
        }
    }

    private void WrappedCalculatablePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // The original event arguments are passed on, so listeners see the property name the
        // wrapped object reported.
        FirePropertyChanged(e);
    }

    public bool CanHideFromCalculationContext => WrappedCalculatable is ICalculationHideableChild { CanHideFromCalculationContext: true };

    public bool HideFromCalculationContext
    {
        get => WrappedCalculatable is ICalculationHideableChild { HideFromCalculationContext: true };
        set
        {
            if(WrappedCalculatable is not ICalculationHideableChild hideableChild)
            {
                return;
            }
            hideableChild.HideFromCalculationContext = value;
        }
    }
}
