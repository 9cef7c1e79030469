using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// Used by overlap separation: check CanSeparate before calling Separate.
    /// </summary>
    public interface IWhiteboardItemsSeparator
    {
        /// <summary>
        /// Whether the items covered by this instance can be separated.
        /// </summary>
        bool CanSeparate();

        /// <summary>
        /// Separates the items and returns a dictionary of items and how much they should be moved.
        /// </summary>
        IDictionary<IWhiteboardItem, Vector> Separate();
    }
}
