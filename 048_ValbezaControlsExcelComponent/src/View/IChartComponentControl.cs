using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls.ExcelComponent.View
{
    using Valbeza.Controls.ExcelComponent.ViewModel;
    using Valbeza.Controls.ExcelComponent.Model;

    /// <summary>
    /// Chart container embedded in a chart component, exposing its view model and public model to
    /// the owning component.
    /// </summary>
    public interface IChartContainer : IOleContainer
    {
        IChartContainerViewModel ViewModel { get; }
        IPublicChartContainerModel Model { get; }
    }
    
    /// <summary>
    /// Component Control: Interface for ChartComponentControl. This component is 
    /// used for creating a set of chart windows within the whiteboard region. 
    /// </summary>
    public interface IChartComponentControl: IOleBaseComponentControl
    {
        // Properties
        IChartContainer ChartContainer { get; }                
    }
}
