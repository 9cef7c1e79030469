using System;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// Contains the non-state data of whiteboard. All whiteboard models must implement this.
    /// </summary>
    public interface IWhiteboardModel : ICloneable, IDisposable
    {
        /// <summary>
        /// The model owns the item collection; item locations go through SetItemLocation rather
        /// than the items directly.
        /// </summary>
        WhiteboardItemsCollection WhiteboardItems { get; }
        IWhiteboardItemPositionComparer PositionComparer { get; }
        /// <summary>
        /// Position is an index in the item collection order, not a point on the board.
        /// </summary>
        void InsertItemAtPosition(IWhiteboardItem item, int position);
        void RemoveItem(IWhiteboardItem item);
        void AddItemAtLocation(IWhiteboardItem item, Point location);

        void SetItemLocation(IWhiteboardItem item, Point location);
    }
}
