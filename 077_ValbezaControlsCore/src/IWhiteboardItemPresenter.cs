using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    // P9 design:
    // Date: 13.08.2013
    //
    // Context:
    // Whiteboard item and item presenter should be decoupled. There may be reasons to decouple them based on platform,
    // whether item is a flowdocument item and many more.
    //
    // Decisions:
    // * IWhiteboardItemPresenter should provide only the clipping notification so that the item can cooperate with the
    //    presenter to implement its clipping behavior.
    public interface IWhiteboardItemPresenter
    {
        /// <summary>
        /// Clip geometry set by the item so the presenter clips its display to the item's visible
        /// part.
        /// </summary>
        Geometry Clip { get; set; }
        /// <summary>
        /// Tells the presenter the item has moved so it can reposition itself to the given point.
        /// </summary>
        void HandleItemLocationChanged(Point point);
    }
}
