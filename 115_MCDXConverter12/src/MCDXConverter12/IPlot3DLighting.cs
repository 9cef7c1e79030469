/*
 * Turns 3D lighting on or off, sets the ambient RGBA colour, and creates individual lights by
 * index.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B75E4514-9AB5-44D5-87C9-9E5FC74CFAB6")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DLighting
    {
        /// <summary>
        /// The index is a 16-bit signed value. This contract sets no valid range.
        /// </summary>
        IPlot3DLight CreatePlot3DLight(Int16 lightIndex);

        void SetEnableLighting([MarshalAs(UnmanagedType.VariantBool)] bool enableLighting);

        void SetAmbientLightColor(Byte red, Byte green, Byte blue, Byte alpha);
    }

}
