using System.Windows;

namespace Valbeza.PersistentData
{
    /// <summary>
    /// The saved sizing of an OLE object: whether its container follows the object's own size,
    /// that size (the viewport, in device-independent units), and whether the size was made up
    /// because the object could not tell it.
    /// </summary>
    public interface IOleSizeData
    {
        bool AutoResize { get; set; }

        Size OleViewportSize { get; set; }

        bool HasFakeOleViewportSize { get; set; }
    }
}
