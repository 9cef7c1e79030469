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
        ResizingDisabled,
        // Names the callers use: not yet able to resize (NotReady); shrunk to fit keeping its
        // aspect ratio (Ready, RelativeRestriction); left at its size (Idle, AbsoluteRestriction).
        NotReady = ResizingNotInitialized,
        Ready = ResizingEnabled,
        RelativeRestriction = ResizingEnabled,
        Idle = ResizingDisabled,
        AbsoluteRestriction = ResizingDisabled
    }
}
