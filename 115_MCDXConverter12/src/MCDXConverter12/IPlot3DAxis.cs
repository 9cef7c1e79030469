/*
 * Configures one 3D plot axis through write-only properties and two Set methods. Grid count is
 * short, weights are float and the value range is double.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B281EB37-6627-4789-8C89-70E34F6FFDC6")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DAxis
    {
        bool ShowLabel { set; }
        void SetLabel([MarshalAs(UnmanagedType.BStr)] string label);
        bool AutoGrid { set; }
        short NumberGrids { set; }
        float GridsLineWeight { set; }
        bool ShowNumbers { set; }
        /// <summary>
        /// Unlike the 2D axis colour, this takes a fourth alpha byte, 0 to 255.
        /// </summary>
        void SetAxisColor(Byte red, Byte green, Byte blue, Byte alpha);
        float AxisWeight { set; }
        bool AutoScale { set; }
        double MinimumValue { set; }
        double MaximumValue { set; }
    }

}
