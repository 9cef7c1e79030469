/*
 * Declares a COM-visible dual interface through which a client configures one 3D plot model. Every
 * property is write-only and every method returns void, so values flow only from the caller into
 * the implementing object, and nothing can be read back through this interface. Because the
 * interface is dual, it can be called early-bound through its vtable or late-bound by name through
 * IDispatch. Early-bound clients depend on member order under this GUID, so inserting, removing or
 * reordering members shifts the vtable slots they call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;


namespace MCDXConverter
{
	#region Interfaces / Enumerations

    /// <summary>
    /// settings for a plot 3d models
    /// if there is more than one plot in Plot3D region
    /// all settings have to be the same, or to be exact have to set the same way
    /// if not set interface to defult values will use values from region
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("A78425B5-C376-449D-A6D9-807915D467A0")]
    [ComVisible(true)]
    public interface IPlot3DModel2
    {
        /// <summary>
        /// set what properties has to be set for plot
        /// </summary>
        /// <param name="plotType"> 0=surface, 1=contour, 2=vector, 3=bar, 4=patch, 5=data </param>
        void SetPlotType(
            short plotType);

        /// <summary>
        /// These bool property setters carry no MarshalAs attribute, unlike the Set methods further
        /// down, so they use the default COM marshaling for Boolean, which for COM interfaces is
        /// also VARIANT_BOOL.
        /// </summary>
        bool IsFillSurface
        {
            set;
        }

        bool IsFillContours
        {
            set;
        }

        bool IsFillArrows
        {
            set;
        }

        bool IsFillBars
        {
            set;
        }

        bool IsFillPatches
        {
            set;
        }

        bool IsAlternateMeshSurface
        {
            set;
        }

        bool IsAlternateMeshBar
        {
            set;
        }

        bool IsAlternateMeshPatch
        {
            set;
        }

        bool IsSmoothShading
        {
            set;
        }

        bool IsWireFrame
        {
            set;
        }

        bool IsScatterLines
        {
            set;
        }

        bool IsWireArrows
        {
            set;
        }

        bool IsWireBars
        {
            set;
        }

        bool IsWirePatches
        {
            set;
        }

        bool ShowContours
        {
            set;
        }

        bool HideLines
        {
            set;
        }

        /// <summary>
        /// LineWeight takes a single-precision float, the same width as SetPointSize and
        /// SetPolygonOffset, while the axis limits below take doubles.
        /// </summary>
        float LineWeight
        {
            set;
        }

        bool UseLineColorMap
        {
            set;
        }

        /// <summary>
        /// Colors are passed as four separate bytes, each in [0; 255], so an out-of-range channel
        /// cannot arrive. Alpha is the fourth argument, the same order used by SetFillColor and
        /// SetPointColor.
        /// </summary>
        void SetLineColor(
            byte red,
            byte green,
            byte blue,
            byte alpha);

        /// <summary>
        /// These X, Y and Z setters repeat the fill, line and contour-count options once per axis.
        /// NumberOfContours has no axis suffix and sits alongside NumberOfContoursX/Y/Z.
        /// </summary>
        bool IsFillContoursX
        {
            set;
        }

        bool IsFillContoursY
        {
            set;
        }

        bool IsFillContoursZ
        {
            set;
        }

        bool IsDrawLinesX
        {
            set;
        }

        bool IsDrawLinesY
        {
            set;
        }

        bool IsDrawLinesZ
        {
            set;
        }

        bool IsContourNumbered
        {
            set;
        }

        /// <summary>
        /// Contour and grid counts are short, so values outside [-32768; 32767] cannot be passed.
        /// Nothing in the interface rules out zero or negative counts.
        /// </summary>
        short NumberOfContours
        {
            set;
        }

        short NumberOfContoursX
        {
            set;
        }

        short NumberOfContoursY
        {
            set;
        }

        short NumberOfContoursZ
        {
            set;
        }

        void SetLineStyle(
            short lineStyle);

        void SetColorScheme(
            short colorScheme);

        bool QuickPlotEnable
        {
            set;
        }

        /// <summary>
        /// XMin/XMax and YMin/YMax are separate setters with no paired call, so the interface
        /// itself does not require min to be below max.
        /// </summary>
        double XMin
        {
            set;
        }

        double XMax
        {
            set;
        }

        double YMin
        {
            set;
        }

        double YMax
        {
            set;
        }

        short NumberOfGridsX
        {
            set;
        }

        short NumberOfGridsY
        {
            set;
        }

        void SetCoordinateSystem(
            short value);

        /// <summary>
        /// From here on, booleans are passed through methods with an explicit VARIANT_BOOL
        /// marshaling, where true travels as -1 and false as 0.
        /// </summary>
        void SetUseFillColorMap(
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        void SetFillColor(
            byte red,
            byte green,
            byte blue,
            byte alpha);

        void SetSurfaceDrawPoints(
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        void SetDataPointsDrawPoints(
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        void SetBarDrawPoints(
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        void SetPatchDrawPoints(
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        void SetPointSymbol(
            short symbol);

        void SetPointSize(
            float size);

        void SetUsePointColorMap(
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        void SetPointColor(
            byte red,
            byte green,
            byte blue,
            byte alpha);
        /// <summary>
        /// SetAutoContour has per-axis forms for X, Y and Z, while the ForContour forms further
        /// down cover only X and Y.
        /// </summary>
        void SetAutoContourX(     
            [MarshalAs(UnmanagedType.VariantBool)] bool autoContour);

        void SetAutoContourY(    
            [MarshalAs(UnmanagedType.VariantBool)] bool autoContour);

        void SetAutoContourZ(  
            [MarshalAs(UnmanagedType.VariantBool)] bool autoContour);

        void SetAutoContour(  
            [MarshalAs(UnmanagedType.VariantBool)] bool autoContour);

        /// <summary>
        /// The ForContour setters form a second set of X and Y options alongside IsFillContoursX,
        /// IsDrawLinesX and the like, and there is no Z form among them.
        /// </summary>
        void SetFillContoursXForContour(  
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        void SetFillContoursYForContour(  
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        void SetDrawLinesXForContour(  
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        void SetDrawLinesYForContour(   
            [MarshalAs( UnmanagedType.VariantBool )]Boolean value);

        void SetContourNumberedXForContour(   
            [MarshalAs( UnmanagedType.VariantBool )]Boolean value);

        void SetContourNumberedYForContour(
            [MarshalAs(UnmanagedType.VariantBool)] Boolean value);

        void SetNumberOfContoursXForContour(Int16 number);

        void SetNumberOfContoursYForContour(Int16 number);

        void SetAutoContourXForContour(
            [MarshalAs( UnmanagedType.VariantBool )]Boolean autoContour);

        void SetAutoContourYForContour(
            [MarshalAs(UnmanagedType.VariantBool)] Boolean autoContour);

        /// <summary>
        /// set bar plot layout
        /// </summary>
        /// <param name="value">value=0(xy); value=1(xz); value=2(yz), value=3(xyz)</param>
        void SetBarPlotLayout(
            Int16 value);

        void SetBarPlotSpacing(
            Int16 spacing);

        void SetMeshRows(
            Int16 rows);

        void SetMeshColumns(
            Int16 columns);

        void SetDataPointsConnectivity(
            Int16 connectivity);

        void SetIncreasingX(
            [MarshalAs( UnmanagedType.VariantBool)]Boolean value);

        void SetIncreasingY(
                [MarshalAs(UnmanagedType.VariantBool)] Boolean value);

        void SetIncreasingZ(
                [MarshalAs(UnmanagedType.VariantBool)] Boolean value);

        void SetShininess(
            Int16 shininess);

        /// <summary>
        /// SetTransparency is the only setter taking Int32; the other numeric settings here are
        /// Int16, float or double.
        /// </summary>
        void SetTransparency(
            Int32 transparency);

        void SetPolygonOffset(
            float polygonOffset);

        void SetIsScatterPlot(
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

    }
    #endregion
}
