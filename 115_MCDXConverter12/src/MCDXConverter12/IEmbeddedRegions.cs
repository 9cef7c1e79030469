using System;

using MCDXConverter12.Utilities;
using MCDXConverter12;
using System.Drawing;
using System.Drawing.Imaging;


using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    /// <summary>
    /// Interface for all embedded Region objects.
    /// </summary>
    [Guid("B4C712BC-BA74-4A75-913B-44DB87EA9C00"), ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEmbeddedRegions
    {
        /// <summary>
        /// Gets the owner region ID.
        /// </summary>
        /// <value>The owner id.</value>
        UInt32 OwnerRegionID
        {
            // The ID of the region that owns the embedded regions; it is read-only through COM.
            get;
        }

        /// <summary>
        /// Properties to add a new embedded Region.
        /// </summary>
        /// <param name="regionID">id of embedded Region.</param>
        /// <param name="imagePath">path to image of embedded Region.</param>
        void AddEmbeddedRegion(UInt32 regionID, [MarshalAs(UnmanagedType.BStr)]String imagePath);
    }
}
