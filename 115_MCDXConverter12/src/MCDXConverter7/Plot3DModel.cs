/*
 * Holds the settings of one plot inside a 3D plot region as plain properties, which are filled in
 * one value at a time and read back through IMathcad14Plot3DModel when the region is converted.
 * Properties with a private setter are written only through a Set method that takes COM-friendly
 * types and converts them: shorts are cast to enums and four bytes become a Mathcad14RgbaColor. No
 * setter validates or clamps its input, and no property is computed from another, so each value
 * read back is the last one written or the type's default.
 */
using System;
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;
using Valbeza.PersistentDataObjects.Mathcad14;
using Valbeza.Controls.Core.Serialization;
using Ptc.Wpf;

namespace MCDXConverter7
{
    /// <summary>
    /// Plot3DRegion creates instances, one per plot, either one at a time on demand or in bulk with
    /// default values.
    /// </summary>
    [ComVisible(false)]
    [Guid("A7C498B6-BBF1-4F09-A40A-BAA62A013B06")]
    public class Plot3DModel : IPlot3DModel, IPlot3DModel2, IMathcad14Plot3DModel
    {
        public void SetPlotType(short plotType)
        {
            // Casting a short to an enum performs no range check, so a code with no named member
            // is kept as an unnamed enum value instead of failing.
            PlotType = (Mathcad14Plot3DType)plotType;
        }

        /// <summary>
        /// Stays at the enum's zero value until SetPlotType is called.
        /// </summary>
        public Mathcad14Plot3DType PlotType { get; private set; }



        /// <summary>
        /// The fill, wire and draw-lines flags that have public setters are assigned directly, and
        /// none of them affects another.
        /// </summary>
        public bool IsFillSurface { get; set; }

        public bool IsFillContours { get; set; }

        public bool IsFillArrows { get; set; }

        public bool IsFillBars { get; set; }

        public bool IsFillPatches { get; set; }

        public bool IsAlternateMeshSurface { get; set; }

        public bool IsAlternateMeshBar { get; set; }

        public bool IsAlternateMeshPatch { get; set; }

        public bool IsSmoothShading { get; set; }


        public bool UseFillColorMap { get; private set; }

        /// <summary>
        /// VariantBool marshaling maps a COM VARIANT_BOOL (0 is false, VARIANT_TRUE is -1) onto
        /// bool; every Set method here that takes a bool marshals the same way.
        /// </summary>
        public void SetUseFillColorMap([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            UseFillColorMap = value;
        }

        public Mathcad14RgbaColor FillColor { get; private set; }

        /// <summary>
        /// Channels are taken in red, green, blue, alpha order; a color that is never set keeps the
        /// default value of Mathcad14RgbaColor.
        /// </summary>
        public void SetFillColor(byte red, byte green, byte blue, byte alpha)
        {
            FillColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }

        public bool IsWireFrame { get; set; }

        public bool IsScatterLines { get; set; }

        public bool IsWireArrows { get; set; }

        public bool IsWireBars { get; set; }

        public bool IsWirePatches { get; set; }

        public bool ShowContours { get; set; }

        public bool HideLines { get; set; }

        /// <summary>
        /// Stored as given, with no unit conversion or range check, unlike the DIP-to-point
        /// conversion Plot3DRegion applies to its size.
        /// </summary>
        public float LineWeight { get; set; }

        public bool UseLineColorMap { get; set; }

        public void SetLineColor(byte red, byte green, byte blue, byte alpha)
        {
            LineColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }

        public Mathcad14RgbaColor LineColor { get; private set; }

        public bool SurfaceDrawPoints { get; private set; }

        public void SetSurfaceDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            SurfaceDrawPoints = value;
        }
        public bool DataPointsDrawPoints
        {
            get;
            private set;
        }

        public void SetDataPointsDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            DataPointsDrawPoints = value;
        }

        public bool BarDrawPoints { get; private set; }

        public void SetBarDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            BarDrawPoints = value;
        }

        public bool PatchDrawPoints { get; private set; }

        public void SetPatchDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            PatchDrawPoints = value;
        }

        public Mathcad14Plot3DPointSymbols PointSymbol { get; private set; }

        public void SetPointSymbol(short symbol)
        {
            // Uses the same unchecked short-to-enum cast as SetPlotType.
            PointSymbol = (Mathcad14Plot3DPointSymbols)symbol;
        }

        public float PointSize { get; private set; }

        /// <summary>
        /// The size is stored as given, with no unit conversion.
        /// </summary>
        public void SetPointSize(float size)
        {
            PointSize = size;
        }

        public bool UsePointColorMap { get; private set; }

        public void SetUsePointColorMap([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            UsePointColorMap = value;
        }

        public Mathcad14RgbaColor PointColor { get; private set; }

        public void SetPointColor(byte red, byte green, byte blue, byte alpha)
        {
            PointColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }

        /// <summary>
        /// The per-axis X, Y and Z values sit alongside the plain IsAutoContour and
        /// NumberOfContours values; each one is independent storage, and none is derived from the
        /// others.
        /// </summary>
        public bool IsFillContoursX { get; set; }

        public bool IsFillContoursY { get; set; }

        public bool IsFillContoursZ { get; set; }

        public bool IsDrawLinesX { get; set; }

        public bool IsDrawLinesY { get; set; }

        public bool IsDrawLinesZ { get; set; }

        public bool IsAutoContourX { get; private set; }

        public void SetAutoContourX([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            IsAutoContourX = autoContour;
        }

        public bool IsAutoContourY { get; private set; }

        public void SetAutoContourY([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            IsAutoContourY = autoContour;
        }

        public bool IsAutoContourZ { get; private set; }

        public void SetAutoContourZ([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            IsAutoContourZ = autoContour;
        }

        public bool IsAutoContour { get; private set; }

        public void SetAutoContour([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            IsAutoContour = autoContour;
        }

        public bool IsContourNumbered { get; set; }

        /// <summary>
        /// Counts are stored as raw shorts, so zero or negative values are accepted unchanged.
        /// </summary>
        public short NumberOfContoursX { get; set; }

        public short NumberOfContoursY { get; set; }

        public short NumberOfContoursZ { get; set; }

        public short NumberOfContours { get; set; }

        /// <summary>
        /// The ...ForContour values are a separate set from the same-named properties above and are
        /// written only through their Set methods, so setting IsDrawLinesX leaves
        /// IsDrawLinesXForContour untouched.
        /// </summary>
        public bool IsFillContoursXForContour { get; private set; }

        public void SetFillContoursXForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IsFillContoursXForContour = value;
        }

        public bool IsFillContoursYForContour { get; private set; }


        public void SetFillContoursYForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IsFillContoursYForContour = value;
        }

        public bool IsDrawLinesXForContour { get; private set; }

        public void SetDrawLinesXForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IsDrawLinesXForContour = value;
        }

        public bool IsDrawLinesYForContour { get; private set; }

        public void SetDrawLinesYForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IsDrawLinesYForContour = value;
        }

        public bool IsContourNumberedXForContour { get; private set; }

        public void SetContourNumberedXForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IsContourNumberedXForContour = value;
        }

        public bool IsContourNumberedYForContour { get; private set; }

        public void SetContourNumberedYForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IsContourNumberedYForContour = value;
        }

        public short NumberOfContoursXForContour { get; private set; }

        public void SetNumberOfContoursXForContour(short number)
        {
            NumberOfContoursXForContour = number;
        }

        public short NumberOfContoursYForContour { get; private set; }

        public void SetNumberOfContoursYForContour(short number)
        {
            NumberOfContoursYForContour = number;
        }

        public bool IsAutoContourXForContour { get; private set; }

        public void SetAutoContourXForContour([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            IsAutoContourXForContour = autoContour;
        }

        public bool IsAutoContourYForContour { get; private set; }

        public void SetAutoContourYForContour([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            IsAutoContourYForContour = autoContour;
        }

        public Mathcad14Plot3DBarPlotLayout BarPlotLayout { get; private set; }

        public void SetBarPlotLayout(short value)
        {
            // The layout code arrives as a short and is cast without a range check.
            BarPlotLayout = (Mathcad14Plot3DBarPlotLayout)value;
        }

        /// <summary>
        /// Spacing is a raw short, stored without validation.
        /// </summary>
        public short BarPlotSpacing { get; private set; }

        public void SetBarPlotSpacing(short spacing)
        {
            BarPlotSpacing = spacing;
        }

        /// <summary>
        /// Rows and columns are set separately, and nothing checks that both are set or that either
        /// is positive.
        /// </summary>
        public short MeshRows { get; private set; }

        public void SetMeshRows(short rows)
        {
            MeshRows = rows;
        }

        public short MeshColumns { get; private set; }

        public void SetMeshColumns(short columns)
        {
            MeshColumns = columns;
        }

        /// <summary>
        /// Connectivity, line style, color scheme and coordinate system also arrive as shorts and
        /// are cast to their enums in the same unchecked way.
        /// </summary>
        public Mathcad14Plot3DConnectivity DataPointsConnectivity { get; private set; }

        public void SetDataPointsConnectivity(short connectivity)
        {
            DataPointsConnectivity = (Mathcad14Plot3DConnectivity)connectivity;
        }

        public void SetLineStyle(short lineStyle)
        {
            LineStyle = (Mathcad14Plot3DLineStyle)lineStyle;
        }

        public Mathcad14Plot3DLineStyle LineStyle { get; private set; }

        public bool IncreasingX { get; private set; }

        /// <summary>
        /// Each axis direction flag is set on its own, and an unset bool auto-property reads as
        /// false.
        /// </summary>
        public void SetIncreasingX([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IncreasingX = value;
        }

        public bool IncreasingY { get; private set; }

        public void SetIncreasingY([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IncreasingY = value;
        }

        public bool IncreasingZ { get; private set; }

        public void SetIncreasingZ([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IncreasingZ = value;
        }

        public void SetColorScheme(short colorScheme)
        {
            ColorScheme = (Mathcad14ColorSchemeType)colorScheme;
        }

        public Mathcad14ColorSchemeType ColorScheme { get; private set; }

        public short Shininess { get; private set; }

        public void SetShininess(short shininess)
        {
            Shininess = shininess;
        }

        /// <summary>
        /// Transparency is the only int-typed setting here; like Shininess and PolygonOffset, it is
        /// stored without clamping.
        /// </summary>
        public int Transparency { get; private set; }

        public void SetTransparency(int transparency)
        {
            Transparency = transparency;
        }

        public float PolygonOffset { get; private set; }

        public void SetPolygonOffset(float polygonOffset)
        {
            PolygonOffset = polygonOffset;
        }

        /// <summary>
        /// The quick-plot range and grid counts are plain settable values; nothing enforces XMin
        /// below XMax or YMin below YMax.
        /// </summary>
        public bool QuickPlotEnable { get; set; }

        public double XMin { get; set; }

        public double XMax { get; set; }

        public double YMin { get; set; }

        public double YMax { get; set; }

        public short NumberOfGridsX { get; set; }

        public short NumberOfGridsY { get; set; }

        public void SetCoordinateSystem(short value)
        {
            CoordinateSystem = (CoordinateSystem)value;
        }

        public CoordinateSystem CoordinateSystem { get; private set; }

        #region IPlot3DModel2 Members

        /// <summary>
        /// Part of IPlot3DModel2; Plot3DRegion.SetIsScatterPlotValueForModel reaches it by index
        /// through that interface.
        /// </summary>
        public void SetIsScatterPlot([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            IsScatterPlot = value;
        }

        public bool IsScatterPlot { get; private set; }

        #endregion //IPlot3DModel2 Members
    }
}
