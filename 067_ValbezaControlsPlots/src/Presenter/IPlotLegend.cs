/*
 * Contract for a plot legend that exposes its view model, a settable width that raises an event
 * when it changes, and calls to add or remove an item for a trace.
 */
using System;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Plots.Presenter
{
    public interface IPlotLegend
    {
        PlotLegendViewModel ViewModel { get; }
        double LegendWidth { get; set; }
        event Action<double> LegendWidthChanged;
        IPlotLegendItem AddNewItemToPlotLegend(int index, IPlotTrace getViewTrace);
        IPlotLegendItem RemoveTraceFromPlotLegend(IPlotTrace getViewTrace);
    }
}
