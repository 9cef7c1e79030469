namespace Valbeza.Controls.Core.Whiteboard
{
    /// <summary>
    /// Represents the properties of the mathml menu item "hide/unhide from calculation
    /// This is used to get around a circular reference between iModel and iWhiteboarditem
    /// </summary>
    public interface IHideFromCalculationButtonStatus
    {
        /// <summary>
        /// Gets a value indicating whether [hide show from calculation button enabled].
        /// </summary>
        bool HideFromCalculationButtonEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether [hide show from calculation button checked].
        /// </summary>
        bool HideFromCalculationButtonChecked { get; }
    }
}
