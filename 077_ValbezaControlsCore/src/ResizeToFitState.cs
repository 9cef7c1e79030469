namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Tracks whether automatic resize to fit has been set up for an item, and if so whether it is
    /// on.
    /// </summary>
    public enum ResizeToFitState
    {
        /// <summary>
        /// State before the first decision, kept apart from an explicit disable.
        /// </summary>
        ResizingNotInitialized,
        ResizingEnabled,
        ResizingDisabled
    }
}
