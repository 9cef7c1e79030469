namespace Valbeza.Controls.ExcelComponent.View
{
    using Valbeza.Calculation;
    using Valbeza.Controls.Core.Ole;
    using Valbeza.Controls.ExcelComponent.ViewModel;

    /// <summary>
    /// Public interface for Ole containers that have a ICalculationComponent inside.
    /// </summary>
    public interface IOleContainerItem : IOleContainer, Valbeza.Controls.Core.IWhiteboardItem
    {
        #region Properites

        /// <summary>
        /// Gets the calculation component owned by the container.
        /// </summary>
        ICalculationComponent Component { get; }

        /// <summary>
        /// Gets the view model for this container.
        /// </summary>
        IOleContainerItemViewModel ViewModel { get; }

        /// <summary>
        /// Gets and sets if the the component is resizing.
        /// While the component is updating, the server is restored and this means a delay. While resizing some
        /// values must be defined to avoid unnecesary calculations (for example).
        /// </summary>
        bool IsResizing { get; set; }
        #endregion

        /// <summary>
        /// Handles server errors
        /// </summary>
        void OnEngineError(Valbeza.Calculation.Core.EngineError error);
    }
}
