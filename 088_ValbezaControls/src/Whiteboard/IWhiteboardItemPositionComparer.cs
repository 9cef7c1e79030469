using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// Orders whiteboard items, and their locations, top to bottom and left to right.
    /// </summary>
    public interface IWhiteboardItemPositionComparer : IComparer<IWhiteboardItem>, IComparer<Point>
    {
    }
}
