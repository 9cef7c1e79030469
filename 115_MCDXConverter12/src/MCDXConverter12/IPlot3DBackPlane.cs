/*
 * Configures a 3D plot back plane: fill flag, RGBA fill colour and border flag. It hands out four
 * grid child objects.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B5D33343-5C7E-4333-B35C-13851F5CDE60")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DBackPlane
    {
        void SetFillBackPlane([MarshalAs(UnmanagedType.VariantBool)] bool fillBackPlane);
        void SetFillColor(Byte red, Byte green, Byte blue, Byte alpha);
        void SetBackPlaneBorder([MarshalAs(UnmanagedType.VariantBool)] bool backPlaneBorder);
        /// <summary>
        /// The four Create…Grid methods each return an IPlot3DBackPlaneGrid, so horizontal,
        /// vertical and sub-grid lines share one settings shape.
        /// </summary>
        IPlot3DBackPlaneGrid CreateHorizontalGrid();
        IPlot3DBackPlaneGrid CreateVerticalGrid();
        IPlot3DBackPlaneGrid CreateHorizontalSubGrid();
        IPlot3DBackPlaneGrid CreateVerticalSubGrid();
    }
}
