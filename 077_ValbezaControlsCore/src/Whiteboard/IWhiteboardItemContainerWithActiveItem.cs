namespace Valbeza.Controls.Core.Whiteboard
{
    /// <summary>
    /// Exposes only the active item, for code that needs to read or set it without the rest of
    /// IWhiteboardItemContainer. Its members match IWhiteboardItemContainer.ActiveItem, but that
    /// interface does not derive from this one.
    /// </summary>
    public interface IWhiteboardItemContainerWithActiveItem
    {
        /// <summary>
        /// Gets or sets an item to be sent presses to type a 
        /// NOTE: For consistency in the tab directions, its preferred that control key input is handled
        /// by the control, and not the WB as a whole, or item in the whiteboard
        /// </summary>
        IWhiteboardItem ActiveItem { get; set; }
    }
}
