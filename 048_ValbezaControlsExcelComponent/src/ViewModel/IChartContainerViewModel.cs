namespace Valbeza.Controls.ExcelComponent.ViewModel
{
    /// <summary>
    /// The view model of the container that hosts the chart object.
    /// </summary>
    public interface IChartContainerViewModel : IOleContainerItemViewModel
    {
    }
}
