using System.Windows;

namespace Valbeza.Controls.Core.Ole
{
    /// <summary>
    /// Interface for embedded OLE object containing view.
    /// </summary>
    public interface IOleContainerViewModel
    {
        /// <summary>
        /// Current minimum size, and the default minimum size it starts from.
        /// </summary>
        Size MinSize { get; }
        Size DefaultMinSize { get; }

        /// <summary>
        /// Works out the size to use when the object is first placed.
        /// </summary>
        Size EstablishInitialSize();
    }
}
