using System;
using System.Windows;

namespace Valbeza.OLE
{
    /// <summary>
    /// The outcome of an operation on an OLE object that can fail for reasons the user is told
    /// about.
    /// </summary>
    public enum OleResult
    {
        OK,
        BrokenLink,
        MissingData,
        NotRegistered,
        Other,
        // The codes the OLE site (131) converts the native wrapper's results to.
        Successful = OK,
        ObjectError,
        InvalidFormat,
        InvalidVerb,
        ApiError,
        // The object's server is busy (for example while the user edits a cell in it).
        ServerBusy
    }

    /// <summary>
    /// The OLE site that hosts one embedded or linked object: creates, loads and saves it,
    /// activates it out of place, sets its extent and draws it into a bitmap, and reports what
    /// its server does. Extents are in HIMETRIC (0.01 mm).
    /// </summary>
    public interface IOleSiteManager : IDisposable
    {
        event Action Saved;
        event Action ViewChanged;
        event Action Shown;
        event Action Hidden;
        event Action DataChanged;
        event Action Closed;
        event Action EditingStarted;
        event Action EditingEnded;

        bool SiteCreated { get; }

        /// <summary>
        /// True while the object's server runs.
        /// </summary>
        bool IsRunning { get; }

        bool IsOutOfPlaceActive { get; }

        /// <summary>
        /// The object's automation interface; null while its server does not run.
        /// </summary>
        object OleObject { get; }

        Guid ClassId { get; }

        bool CreateSiteFromProgID(string progId, string containerPath = null);

        bool CreateSiteFromFile(string fileName, bool link, string containerPath);

        /// <summary>
        /// Lets the user choose the object (or file) to insert in the system's dialog.
        /// </summary>
        bool CreateSiteWithDialog(IntPtr ownerWindow, string title, string containerPath, out bool isNew, out bool isLink, out bool isCanceled);

        /// <summary>
        /// Starts the object's server when it does not run.
        /// </summary>
        void Run();

        bool Load(string storageFileName);

        bool Save(string storageFileName);

        OleResult UpdateLink();

        void SetHostNames(string appName, string docName);

        void SetExtent(int width, int height);

        bool GetExtent(out int width, out int height);

        void ActivateOutOfPlace(bool show);

        void Deactivate();

        IntPtr CreateHBitmap(Int32Rect rect, IntPtr windowHandle);
    }
}
