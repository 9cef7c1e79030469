/*
 * Configures how a 3D plot model is drawn. Most options are write-only booleans covering fill,
 * wire and contour modes. Contour and grid counts are Int16, line weight is float, and data bounds
 * are double. Plot type, line style, colour scheme and coordinate system are set through Int16
 * codes that are not defined here.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B9097543-9C14-4779-A395-F971C5C6589D")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DModel
    {
        void SetPlotType(Int16 plotType);
        Boolean IsFillSurface { set; }
        Boolean IsFillContours { set; }
        Boolean IsFillArrows { set; }
        Boolean IsFillBars { set; }
        Boolean IsFillPatches { set; }
        Boolean IsAlternateMeshSurface { set; }
        Boolean IsAlternateMeshBar { set; }
        Boolean IsAlternateMeshPatch { set; }
        Boolean IsSmoothShading { set; }
        Boolean IsWireFrame { set; }
        Boolean IsScatterLines { set; }
        Boolean IsWireArrows { set; }
        Boolean IsWireBars { set; }
        Boolean IsWirePatches { set; }
        Boolean ShowContours { set; }
        Boolean HideLines { set; }
        float LineWeight { set; }
        Boolean UseLineColorMap { set; }
        /// <summary>
        /// The line colour takes RGBA bytes, 0 to 255 each.
        /// </summary>
        void SetLineColor(Byte red, Byte green, Byte blue, Byte alpha);
        Boolean IsFillContoursX { set; }
        Boolean IsFillContoursY { set; }
        Boolean IsFillContoursZ { set; }
        Boolean IsDrawLinesX { set; }
        Boolean IsDrawLinesY { set; }
        Boolean IsDrawLinesZ { set; }
        Boolean IsContourNumbered { set; }
        /// <summary>
        /// NumberOfContours is a separate member from the per-axis X, Y and Z counts below. Each is
        /// set on its own.
        /// </summary>
        Int16 NumberOfContours { set; }
        Int16 NumberOfContoursX { set; }
        Int16 NumberOfContoursY { set; }
        Int16 NumberOfContoursZ { set; }
        void SetLineStyle(Int16 lineStyle);
        void SetColorScheme(Int16 colorScheme);
        Boolean QuickPlotEnable { set; }
        /// <summary>
        /// XMin through YMax are independent setters. This contract does not enforce min below max.
        /// </summary>
        double XMin { set; }
        double XMax { set; }
        double YMin { set; }
        double YMax { set; }
        Int16 NumberOfGridsX { set; }
        Int16 NumberOfGridsY { set; }
        void SetCoordinateSystem(Int16 value);

    }

}
