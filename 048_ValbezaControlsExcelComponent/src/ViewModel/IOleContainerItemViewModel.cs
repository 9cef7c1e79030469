namespace Valbeza.Controls.ExcelComponent.ViewModel
{
    using System;
    using Valbeza.Controls.Core.Ole;

    /// <summary>
    /// Public interface for Ole containers that have a ICalculationComponent inside.
    /// The component has both input and output sections.
    /// </summary>
    public interface IOleContainerItemViewModel: IOleContainerViewModel
    {
        /// <summary>
        /// Gets if the component is resizing.
        /// While the component is updating, the server is restored and this means a delay. While resizing some
        /// values must be defined to avoid unnecesary calculations (for example).
        /// </summary>
        bool IsResizing { get; }

        /// <summary>
        /// The bool argument carries the new minimum-size state to listeners.
        /// </summary>
        event Action<bool> MinSizeChanged;
    }
}
