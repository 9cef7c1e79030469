using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core.Ole
{
    /// <summary>
    /// Public interface for mediator (OLE storage) used for synchronization between OLE objects and model.
    /// Contains only interface methods for OleObject serialization that could be called from other modules.
    /// It is a subset of the full functionality of OLE mediator for components and presentation.
    /// </summary>
    /// <typeparam name="TPersistentData">The type of the persistent data.</typeparam>
    public interface IPublicOleContainerModel<TPersistentData>
    {
        /// <summary>
        /// Saves the ole object to storage.
        /// </summary>
        string Save(Action onServerBusy);

        /// <summary>
        /// Loads an embedded object file into our storage.
        /// </summary>
        bool Load(string fileName);

        /// <summary>
        /// Gets a value indicating whether storage is empty.
        /// </summary>
        /// <value>
        /// <c>true</c> if this storage is empty; otherwise, <c>false</c>.
        /// </value>
        bool IsStorageEmpty { get; }

        /// <summary>
        /// Cleans the storage.
        /// </summary>
        void CleanStorage(bool deleteFile);

        /// <summary>
        /// Saves the bitmap to storage. Normally it should not be needed, because bitmap is saved together witj ole object
        /// Used only for error handling.
        /// </summary>
        /// <returns>Empty string if operation fails</returns>
        string SaveBitmap(Func<BitmapSource> getImageSource);

        /// <summary>
        /// Loads the bitmap from storage.
        /// </summary>
        /// <returns>Loaded bitmap. Null if fails</returns>
        BitmapSource LoadBitmap(string filename);

        /// <summary>
        /// Sets the region persistent data.
        /// </summary>
        /// <param name="d11NProvider">The d11N provider.</param>
        /// <param name="data">The data.</param>
        /// <returns>Error region calculation results</returns>
        IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, TPersistentData data);

        /// <summary>
        /// Gets the region persistent data.
        /// </summary>
        /// <param name="s11NProvider">The s11N provider.</param>
        /// <param name="uniqueId">The unique id.</param>
        /// <returns></returns>
        TPersistentData GetRegionPersistentData(IS11NProvider s11NProvider, string uniqueId, Action onServerBusy);

        /// <summary>
        /// Identifiers of the OLE server: ProgId names it and ClassId is its class GUID.
        /// </summary>
        string ProgId { get;}

        Guid ClassId { get; }
    }
}
