using System;
using System.Runtime.InteropServices;

namespace MCDXConverter7
{
    /// <summary>
    /// Text Region interface.
    /// </summary>
    [Guid("A88B76C7-1C18-49A2-9618-C9E6ACA128A6")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITextRegion
    {
        /// <summary>
        /// Sets a text for region.
        /// </summary>
        /// <param name="lines">Text lines.</param>
        void SetTextLines([MarshalAs(UnmanagedType.SafeArray)]
           int[] lines);

        /// <summary>
        /// Adds embedded regions into the text region.
        /// </summary>
        /// <param name="regions">Embedded regions.</param>
        void AddEmbeddedRegions(IEmbeddedRegions regions);
    }
}
