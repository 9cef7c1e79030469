namespace Valbeza.Controls.Core.Ole
{
    /// <summary>
    /// Host of an embedded OLE object.
    /// </summary>
    public interface IOleContainer
    {
        // If publicly extendable to new types of embedded objects is required, Download could be there. 

        void CreateWindowlessOle();

        /// <summary>
        /// True while the object is open for editing in its own window.
        /// </summary>
        bool IsOutOfPlaceActive { get; }
        /// <summary>
        /// True once the OLE site has been created.
        /// </summary>
        bool SiteCreated { get; }

        IOleContainerViewModel ViewModel { get; }

        /// <summary>
        /// Starts closing the OLE object; AbortOleCloseOperation cancels a close that is still
        /// under way.
        /// </summary>
        void StartOleCloseOperation();

        void AbortOleCloseOperation();

        /// <summary>
        /// True when no object data is stored.
        /// </summary>
        bool IsStorageEmpty { get; }

        /// <summary>
        /// Clears the stored data; deleteFile also removes the backing file.
        /// </summary>
        void CleanStorage(bool deleteFile);

        /// <summary>
        /// Gets the zoom (used in printing pipeline with printing zoom enablbed).
        /// </summary>
        double Zoom { get; }

        /// <summary>
        /// Gets an information whether a printing zoom is set.
        /// </summary>
        bool IsPrintingZoomSet { get; }

        /// <summary>
        /// Sets the printing zoom.
        /// </summary>
        /// <param name="set">zoom should be set or cleared</param>
        /// <param name="newPrintingZoom">The printing zoom.</param>
        void SetPrintingZoom(bool set, double? newPrintingZoom);
    }
}
