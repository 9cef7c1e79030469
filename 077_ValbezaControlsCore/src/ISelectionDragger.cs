using System;
using System.Windows;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Whatever class that implements this interface should provide the notification of a completed drag and
    /// the point at which the drag should seem to complete - "visually".
    /// </summary>
    public interface ISelectionDragger
    {
        /// <summary>
        /// Noitifies that the drag is done, where the point is the last point of the drag.
        /// </summary>
        event Action<Point> DragDone;
    }
}
