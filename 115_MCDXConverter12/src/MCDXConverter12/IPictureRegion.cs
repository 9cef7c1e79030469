/*
 * Adds one picture from a file path. It takes an ImageType choosing bitmap or one of two SVG
 * forms, and a 32-bit quality value.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("BDF32727-7BC8-4067-915A-31CF5016D6FB")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPictureRegion
    {
        void AddPicture([MarshalAs(UnmanagedType.BStr)] string imagePath, ImageType imageType, Int32 imageQuality);
    }
}
