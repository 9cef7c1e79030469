namespace Valbeza.Controls.ExcelComponent.Model
{
    using Valbeza.Calculation.Core;

    /// <summary>
    /// A calculatable that the chart component owns itself (a trace or its limits), as opposed to
    /// an expression of the component that it wraps.
    /// </summary>
    internal interface IChartCalculatable : IOleBaseComponentCalculatableChild
    {
    }

    /// <summary>
    /// The calculatables of the chart's axis limits (before and after the traces); their engine
    /// errors are handled by the limits rather than passed on as child errors.
    /// </summary>
    internal interface IChartMinMaxCommon : IOleBaseComponentCalculatableChild
    {
    }
}
