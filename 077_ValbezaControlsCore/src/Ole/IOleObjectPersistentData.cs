using Valbeza.PersistentData;

namespace Valbeza.Controls.Core.Ole
{
    /// <summary>
    /// The saved data of a region holding an OLE object; it carries the object's sizing.
    /// </summary>
    public interface IOleObjectPersistentData : IOleSizeData
    {
    }
}
