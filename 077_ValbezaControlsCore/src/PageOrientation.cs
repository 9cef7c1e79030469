namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Defines page orientation.
    /// </summary>
    public enum PageOrientation 
    {
        /// <summary>
        /// Orientation swaps the page width and height.
        /// </summary>
        Portrait,
        Landscape,
    }
}
