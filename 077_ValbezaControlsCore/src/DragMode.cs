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
        ResizeTopRight,
        /// <summary>The mouse is pressed on a selected item and a move may start (the whiteboard dragger waits for a significant move).</summary>
        MouseDown,
        // Names the worksheet uses: no drag (NotDragging); pressed, a move may start (NoDrag,
        // DragMove); the region border's grips (edges, corner) and the resizer's modes.
        NotDragging = None,
        NoDrag = MouseDown,
        DragMove = MouseDown,
        LeftEdgeResize = ResizeLeft,
        TopEdgeResize = ResizeTop,
        RightEdgeResize = ResizeRight,
        BottomEdgeResize = ResizeBottom,
        SplitResizeHorizontal = ResizeRight,
        SplitResizeVertical = ResizeBottom,
        DiagonalResize = ResizeBottomRight,
        Resize = ResizeBottomRight
    }

}
