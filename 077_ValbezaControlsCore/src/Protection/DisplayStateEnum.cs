namespace Valbeza.Controls.Core.Protection
{
    /// <summary>
    /// Lock display state kind
    /// </summary>
    public enum DisplayStateEnum
    {
        /// <summary>
        /// Whether a locked area is shown expanded or collapsed.
        /// </summary>
        Normal,
        Collapsed        
    }
}
