namespace Valbeza.Controls.ExcelComponent.View
{
    using Valbeza.Controls.Core;
    using Valbeza.Controls.Core.Ole;
    using Valbeza.Controls.ExcelComponent.ViewModel;
    using Valbeza.Controls.ExcelComponent.Model;

    /// <summary>
    /// Interface for Container that implements a ChartComponent
    /// </summary>
    public interface IChartContainer : IOleContainerItem, Valbeza.Serialization.IPersistentDataProvider
    {
        #region Properties
        /// <summary>
        /// Public interfase access to internal IChartContainerViewModel object.
        /// </summary>
        IChartContainerViewModel ViewModel { get; }

        /// <summary>
        /// Public interfase access to internal IPublicChartContainerModel object.
        /// </summary>
        IPublicChartContainerModel Model { get; }
        #endregion
    }
}
