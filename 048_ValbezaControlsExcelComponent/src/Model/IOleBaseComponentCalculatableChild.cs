namespace Valbeza.Controls.ExcelComponent.Model
{
    using Valbeza.Calculation.Core;

    /// <summary>
    /// Public interface for ole base child calculatables
    /// </summary>
    public interface IOleBaseComponentCalculatableChild : ICalculatable
    {
        /// <summary>
        /// A pair of flags rather than one bool; both parts must be read by callers.
        /// </summary>
        Valbeza.Pair<bool, bool> IsFragment { get; }

        /// <summary>
        /// Settable so the owner can mark the child detached from the engine without disposing it.
        /// </summary>
        bool IsConnectedToTheEngine { get; set; }

        EngineError Error { get; }
    }
}
