/*
 * Passes an OLE object's class ID and storage path as BSTR strings and chooses its draw aspect
 * from the DrawAspect enum.
 */
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("BF1D905E-E756-4FA4-8CB7-1F836DC437EA")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IOleObjectRegion2
    {
        void AddOleObjectData(
            [MarshalAs(UnmanagedType.BStr)] string clsid,
            [MarshalAs(UnmanagedType.BStr)] string storagePath
        );

        void SetDrawAspect(DrawAspect drawAspect);
    }
}
