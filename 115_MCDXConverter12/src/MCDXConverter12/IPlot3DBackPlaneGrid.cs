/*
 * Sets one back-plane grid's line and tick flags as VARIANT_BOOL, its RGBA line colour and a short
 * line weight.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B3FE6CA9-3050-4DD6-B8F7-61EE9C3F810D")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DBackPlaneGrid
    {
        void SetDrawLines([MarshalAs(UnmanagedType.VariantBool)] bool drawLines);
        void SetDrawTicks([MarshalAs(UnmanagedType.VariantBool)] bool drawTicks);
        void SetLineColor(Byte red, Byte green, Byte blue, Byte alpha);
        void SetLineWeight(short lineWeight);
    }

}
