using System;
using System.Runtime.InteropServices;

namespace MCDXConverter7
{
    /// <summary>
    /// Represents plot3d model for 3d region.
    /// </summary>
    [Guid("A2B061E7-6675-41BD-A7B8-92D6845F7F8E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DModel
    {
        /// <summary>
        /// Sets the type of the plot.
        /// </summary>
        /// <param name="plotType">Type of the plot.</param>
        void SetPlotType(short plotType);

        /// <summary>
        /// Sets the flag for fill surface.
        /// </summary>
        bool IsFillSurface { set; }

        /// <summary>
        /// Sets the flag for fill contours.
        /// </summary>
        bool IsFillContours { set; }

        /// <summary>
        /// Sets the flag for fill arrows.
        /// </summary>
        bool IsFillArrows { set; }

        /// <summary>
        /// Sets the flag for fill bars.
        /// </summary>
        bool IsFillBars { set; }

        /// <summary>
        /// Sets the flag for fill patches.
        /// </summary>
        bool IsFillPatches { set; }

        /// <summary>
        /// Sets the flag for alternate mesh surface.
        /// </summary>
        bool IsAlternateMeshSurface { set; }

        /// <summary>
        /// Sets the flag for alternate mesh bar.
        /// </summary>
        bool IsAlternateMeshBar { set; }

        /// <summary>
        /// Sets the flag for alternate mesh patch.
        /// </summary>
        bool IsAlternateMeshPatch { set; }

        /// <summary>
        /// Sets the flag for smooth shading.
        /// </summary>
        bool IsSmoothShading { set; }

        /// <summary>
        /// Sets the flag for wire frame.
        /// </summary>
        bool IsWireFrame { set; }

        /// <summary>
        /// Sets the flag for scatter lines.
        /// </summary>
        bool IsScatterLines { set; }

        /// <summary>
        /// Sets the flag for wire arrows.
        /// </summary>
        bool IsWireArrows { set; }

        /// <summary>
        /// Sets the flag for wire bars.
        /// </summary>
        bool IsWireBars { set; }

        /// <summary>
        /// Sets the flag for wire patches.
        /// </summary>
        bool IsWirePatches { set; }

        /// <summary>
        /// Sets the flag the show the contours.
        /// </summary>
        bool ShowContours { set; }

        /// <summary>
        /// Sets the flag for hide lines.
        /// </summary>
        bool HideLines { set; }

        /// <summary>
        /// Sets the line weight.
        /// </summary>
        float LineWeight { set; }

        /// <summary>
        /// Sets the flag to to use line color map.
        /// </summary>
        bool UseLineColorMap { set; }

        /// <summary>
        /// Sets the color of the line.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetLineColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Sets the flag to fill contours x.
        /// </summary>
        bool IsFillContoursX { set; }

        /// <summary>
        /// Sets the flag to fill contours y.
        /// </summary>
        bool IsFillContoursY { set; }

        /// <summary>
        /// Sets the flag to fill contours z.
        /// </summary>
        bool IsFillContoursZ { set; }

        /// <summary>
        /// Sets the flag to draw lines x.
        /// </summary>
        bool IsDrawLinesX { set; }

        /// <summary>
        /// Sets the flag to draw lines y.
        /// </summary>
        bool IsDrawLinesY { set; }

        /// <summary>
        /// Sets the flag to draw lines z.
        /// </summary>
        bool IsDrawLinesZ { set; }

        /// <summary>
        /// Sets the flag for contour numbered.
        /// </summary>
        bool IsContourNumbered { set; }

        /// <summary>
        /// Sets the number of contours.
        /// </summary>
        short NumberOfContours { set; }

        /// <summary>
        /// Sets the number of contours x.
        /// </summary>
        short NumberOfContoursX { set; }

        /// <summary>
        /// Sets the number of contours y.
        /// </summary>
        short NumberOfContoursY { set; }

        /// <summary>
        /// Sets the number of contours z.
        /// </summary>
        short NumberOfContoursZ { set; }

        /// <summary>
        /// Sets the line style.
        /// </summary>
        /// <param name="lineStyle">The line style.</param>
        void SetLineStyle(short lineStyle);

        /// <summary>
        /// Sets the color scheme.
        /// </summary>
        /// <param name="colorScheme">The color scheme.</param>
        void SetColorScheme(short colorScheme);

        /// <summary>
        /// Sets a value indicating whether this instance to quick plot.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance to quick plot; otherwise, <c>false</c>.
        /// </value>
        bool QuickPlotEnable { set; }

        /// <summary>
        /// Sets the X min value.
        /// </summary>
        double XMin { set; }

        /// <summary>
        /// Sets the X max value.
        /// </summary>
        double XMax { set; }

        /// <summary>
        /// Sets the Y min value.
        /// </summary>
        double YMin { set; }

        /// <summary>
        /// Sets the Y max value.
        /// </summary>
        double YMax { set; }

        /// <summary>
        /// Sets the number of grids X.
        /// </summary>
        short NumberOfGridsX { set; }

        /// <summary>
        /// Sets the number of grids Y.
        /// </summary>
        short NumberOfGridsY { set; }

        /// <summary>
        /// Sets the coordinate system.
        /// </summary>
        /// <param name="value">coordinate value system.</param>
        void SetCoordinateSystem(short value);
    }

    /// <summary>
    /// Represents plot3d model for 3d region instance for interop.
    /// </summary>
    [Guid("A5B14422-B008-41EB-BB48-085314047E28")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DModel2
    {
        /// <summary>
        /// Sets the type of the plot.
        /// </summary>
        /// <param name="plotType">Type of the plot.</param>
        void SetPlotType(short plotType);

        /// <summary>
        /// Sets the flag for fill surface.
        /// </summary>
        bool IsFillSurface { set; }

        /// <summary>
        /// Sets the flag for fill contours.
        /// </summary>
        bool IsFillContours { set; }

        /// <summary>
        /// Sets the flag for fill arrows.
        /// </summary>
        bool IsFillArrows { set; }

        /// <summary>
        /// Sets the flag for fill bars.
        /// </summary>
        bool IsFillBars { set; }

        /// <summary>
        /// Sets the flag for fill patches.
        /// </summary>
        bool IsFillPatches { set; }

        /// <summary>
        /// Sets the flag for alternate mesh surface.
        /// </summary>
        bool IsAlternateMeshSurface { set; }

        /// <summary>
        /// Sets the flag for alternate mesh bar.
        /// </summary>
        bool IsAlternateMeshBar { set; }

        /// <summary>
        /// Sets the flag for alternate mesh patch.
        /// </summary>
        bool IsAlternateMeshPatch { set; }

        /// <summary>
        /// Sets the flag for smooth shading.
        /// </summary>
        bool IsSmoothShading { set; }

        /// <summary>
        /// Sets the flag for wire frame.
        /// </summary>
        bool IsWireFrame { set; }

        /// <summary>
        /// Sets the flag for scatter lines.
        /// </summary>
        bool IsScatterLines { set; }

        /// <summary>
        /// Sets the flag for wire arrows.
        /// </summary>
        bool IsWireArrows { set; }

        /// <summary>
        /// Sets the flag for wire bars.
        /// </summary>
        bool IsWireBars { set; }

        /// <summary>
        /// Sets the flag for wire patches.
        /// </summary>
        bool IsWirePatches { set; }

        /// <summary>
        /// Sets the flag the show the contours.
        /// </summary>
        bool ShowContours { set; }

        /// <summary>
        /// Sets the flag for hide lines.
        /// </summary>
        bool HideLines { set; }

        /// <summary>
        /// Sets the line weight.
        /// </summary>
        float LineWeight { set; }

        /// <summary>
        /// Sets the flag to to use line color map.
        /// </summary>
        bool UseLineColorMap { set; }

        /// <summary>
        /// Sets the color of the line.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetLineColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Sets the flag to fill contours x.
        /// </summary>
        bool IsFillContoursX { set; }

        /// <summary>
        /// Sets the flag to fill contours y.
        /// </summary>
        bool IsFillContoursY { set; }

        /// <summary>
        /// Sets the flag to fill contours z.
        /// </summary>
        bool IsFillContoursZ { set; }

        /// <summary>
        /// Sets the flag to draw lines x.
        /// </summary>
        bool IsDrawLinesX { set; }

        /// <summary>
        /// Sets the flag to draw lines y.
        /// </summary>
        bool IsDrawLinesY { set; }

        /// <summary>
        /// Sets the flag to draw lines z.
        /// </summary>
        bool IsDrawLinesZ { set; }

        /// <summary>
        /// Sets the flag for contour numbered.
        /// </summary>
        bool IsContourNumbered { set; }

        /// <summary>
        /// Sets the number of contours.
        /// </summary>
        short NumberOfContours { set; }

        /// <summary>
        /// Sets the number of contours x.
        /// </summary>
        short NumberOfContoursX { set; }

        /// <summary>
        /// Sets the number of contours y.
        /// </summary>
        short NumberOfContoursY { set; }

        /// <summary>
        /// Sets the number of contours z.
        /// </summary>
        short NumberOfContoursZ { set; }

        /// <summary>
        /// Sets the line style.
        /// </summary>
        /// <param name="lineStyle">The line style.</param>
        void SetLineStyle(short lineStyle);

        /// <summary>
        /// Sets the color scheme.
        /// </summary>
        /// <param name="colorScheme">The color scheme.</param>
        void SetColorScheme(short colorScheme);

        /// <summary>
        /// Sets a value indicating whether this instance to quick plot.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance to quick plot; otherwise, <c>false</c>.
        /// </value>
        bool QuickPlotEnable { set; }

        /// <summary>
        /// Sets the X min value.
        /// </summary>
        double XMin { set; }

        /// <summary>
        /// Sets the X max value.
        /// </summary>
        double XMax { set; }

        /// <summary>
        /// Sets the Y min value.
        /// </summary>
        double YMin { set; }

        /// <summary>
        /// Sets the Y max value.
        /// </summary>
        double YMax { set; }

        /// <summary>
        /// Sets the number of grids X.
        /// </summary>
        short NumberOfGridsX { set; }

        /// <summary>
        /// Sets the number of grids Y.
        /// </summary>
        short NumberOfGridsY { set; }

        /// <summary>
        /// Sets the coordinate system.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetCoordinateSystem(short value);

        /// <summary>
        /// Sets the flag to use fill color map.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetUseFillColorMap([MarshalAs(UnmanagedType.VariantBool)]
                                 bool value);

        /// <summary>
        /// Sets the color of the fill.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetFillColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Sets the flag to draw points for surface.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetSurfaceDrawPoints([MarshalAs(UnmanagedType.VariantBool)]
                                   bool value);

        /// <summary>
        /// Sets the flag to draw points for data points.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetDataPointsDrawPoints([MarshalAs(UnmanagedType.VariantBool)]
                                      bool value);

        /// <summary>
        /// Sets the flag to draw points for bar.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetBarDrawPoints([MarshalAs(UnmanagedType.VariantBool)]
                               bool value);

        /// <summary>
        /// Sets the flag to draw points for patch.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetPatchDrawPoints([MarshalAs(UnmanagedType.VariantBool)]
                                 bool value);

        /// <summary>
        /// Sets the symbol.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        void SetPointSymbol(short symbol);

        /// <summary>
        /// Sets the size of the point.
        /// </summary>
        /// <param name="size">The size.</param>
        void SetPointSize(float size);

        /// <summary>
        /// Sets the flag to use point color map.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetUsePointColorMap([MarshalAs(UnmanagedType.VariantBool)]
                                  bool value);

        /// <summary>
        /// Sets the color of the point.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetPointColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Sets the flag to auto contour X.
        /// </summary>
        /// <param name="autoContour">The auto contour.</param>
        void SetAutoContourX([MarshalAs(UnmanagedType.VariantBool)]
                              bool autoContour);

        /// <summary>
        /// Sets the flag to auto contour Y.
        /// </summary>
        /// <param name="autoContour">The auto contour.</param>
        void SetAutoContourY([MarshalAs(UnmanagedType.VariantBool)]
                              bool autoContour);

        /// <summary>
        /// Sets the flag to auto contour Z.
        /// </summary>
        /// <param name="autoContour">The auto contour.</param>
        void SetAutoContourZ([MarshalAs(UnmanagedType.VariantBool)]
                              bool autoContour);

        /// <summary>
        /// Sets the flag to auto contour.
        /// </summary>
        /// <param name="autoContour">The auto contour.</param>
        void SetAutoContour([MarshalAs(UnmanagedType.VariantBool)]
                             bool autoContour);

        /// <summary>
        /// Sets the flag to fill contour X.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetFillContoursXForContour([MarshalAs(UnmanagedType.VariantBool)]
                                         bool value);

        /// <summary>
        /// Sets the flag to fill contour Y.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetFillContoursYForContour([MarshalAs(UnmanagedType.VariantBool)]
                                         bool value);

        /// <summary>
        /// Sets the flag to draw line X.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetDrawLinesXForContour([MarshalAs(UnmanagedType.VariantBool)]
                                      bool value);

        /// <summary>
        /// Sets the flag to draw line Y.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetDrawLinesYForContour([MarshalAs(UnmanagedType.VariantBool)]
                                      bool value);

        /// <summary>
        /// Sets the flag to contour numbered x.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetContourNumberedXForContour([MarshalAs(UnmanagedType.VariantBool)]
                                            bool value);

        /// <summary>
        /// Sets the flag to contour numbered y.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetContourNumberedYForContour([MarshalAs(UnmanagedType.VariantBool)]
                                            bool value);

        /// <summary>
        /// Sets the number of contours X.
        /// </summary>
        /// <param name="number">The number.</param>
        void SetNumberOfContoursXForContour(short number);

        /// <summary>
        /// Sets the number of contours Y.
        /// </summary>
        /// <param name="number">The number.</param>
        void SetNumberOfContoursYForContour(short number);

        /// <summary>
        /// Sets the flag to auto contour X.
        /// </summary>
        /// <param name="autoContour">The auto contour.</param>
        void SetAutoContourXForContour([MarshalAs(UnmanagedType.VariantBool)]
                                        bool autoContour);

        /// <summary>
        /// Sets the flag to auto contour Y.
        /// </summary>
        /// <param name="autoContour">The auto contour.</param>
        void SetAutoContourYForContour([MarshalAs(UnmanagedType.VariantBool)]
                                        bool autoContour);

        /// <summary>
        /// Sets the bar plot id layout.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetBarPlotLayout(short value);

        /// <summary>
        /// Sets the bar plot spacing.
        /// </summary>
        /// <param name="spacing">The spacing.</param>
        void SetBarPlotSpacing(short spacing);

        /// <summary>
        /// Sets the mesh rows.
        /// </summary>
        /// <param name="rows">The rows.</param>
        void SetMeshRows(short rows);

        /// <summary>
        /// Sets the mesh columns.
        /// </summary>
        /// <param name="columns">The columns.</param>
        void SetMeshColumns(short columns);

        /// <summary>
        /// Sets the data points connectivity.
        /// </summary>
        /// <param name="connectivity">The connectivity.</param>
        void SetDataPointsConnectivity(short connectivity);

        /// <summary>
        /// Sets the flag for  increasing x.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetIncreasingX([MarshalAs(UnmanagedType.VariantBool)]
                             bool value);

        /// <summary>
        /// Sets the flag for  increasing y.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetIncreasingY([MarshalAs(UnmanagedType.VariantBool)]
                             bool value);

        /// <summary>
        /// Sets the flag for  increasing z.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetIncreasingZ([MarshalAs(UnmanagedType.VariantBool)]
                             bool value);

        /// <summary>
        /// Sets the shininess.
        /// </summary>
        /// <param name="shininess">The shininess.</param>
        void SetShininess(short shininess);

        /// <summary>
        /// Sets the transparency.
        /// </summary>
        /// <param name="transparency">The transparency.</param>
        void SetTransparency(int transparency);

        /// <summary>
        /// Sets the polygon offset.
        /// </summary>
        /// <param name="polygonOffset">The polygon offset.</param>
        void SetPolygonOffset(float polygonOffset);

        /// <summary>
        /// Sets the flag if this is a scatter plot
        /// </summary>
        /// <param name="value">The flag to be set</param>
        void SetIsScatterPlot([MarshalAs(UnmanagedType.VariantBool)]
                                 bool value);
    }
}
