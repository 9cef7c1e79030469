#region Using directives


#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Which part of an item a drag acts on; None means no drag is in progress.
    /// </summary>
    public enum DragMode
    {
        None,
        Move,
        ResizeLeft,
        ResizeRight,
        ResizeBottom,
        ResizeBottomLeft,
        ResizeBottomRight,
        ResizeTop,
        ResizeTopLeft,
        ResizeTopRight
    }

}
