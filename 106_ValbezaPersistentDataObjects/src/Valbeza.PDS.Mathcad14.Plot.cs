namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Plot axes types.
    /// </summary>
    public enum Mathcad14AxesTypes
    {
        /// <summary>
        /// Members take implicit values counted from zero, so inserting or reordering entries
        /// changes the numbers of every later member.
        /// </summary>
        X,
        Y,
        Y2,
        Angular,
        Radial,
        Z
    }

    /// <summary>
    /// Plot axes styles.
    /// </summary>
    public enum Mathcad14AxesStyles
    {
        /// <summary>
        /// NoAxes is zero, so an unset field of this type reads as no axes.
        /// </summary>
        NoAxes,
        BoxedAxes,
        CrossedAxes
    }

    /// <summary>
    /// 3D Plot style type enumeration.
    /// </summary>
    public enum Mathcad14Plot3DType
    {
        /// <summary>
        /// Surface is zero and is the default for an unset field; new styles belong at the end to
        /// keep stored numbers stable.
        /// </summary>
        Surface,
        Contour,
        DataPoints,
        VectorField,
        Bar,
        Patch
    }

    /// <summary>
    /// 3D Plot point symbols enumeration.
    /// </summary>
    public enum Mathcad14Plot3DPointSymbols
    {
        Dots,
        Xs,
        Pluses,
        Boxes,
        Diamonds,
    }

    /// <summary>
    /// 2D Plot trace styles.
    /// </summary>
    public enum Mathcad14TraceStyles
    {
        /// <summary>
        /// LineTrace is zero, so an uninitialised trace style is a line trace.
        /// </summary>
        LineTrace,
        DotTrace,
        ErrorTrace,
        BarTrace,
        StepTrace,
        DrawTrace,
        StemTrace,
        SolidBarTrace,
    }
    /// <summary>
    /// 2D Plot trace symbols.
    /// </summary>
    public enum Mathcad14TraceSymbols
    {
        /// <summary>
        /// None is zero, so a trace with no symbol set draws none.
        /// </summary>
        None,
        Cross,
        Plus,
        Square,
        Diamond,
        Circle,
        Triangle,
        /// <summary>
        /// Filled shapes follow the outline shapes, keeping the outline values unchanged.
        /// </summary>
        FSquare,
        FDiamond,
        FCircle,
        FTriangle
    }

    /// <summary>
    /// 3D Plot connctivity enumeration.
    /// </summary>
    public enum Mathcad14Plot3DConnectivity
    {
        RowOrder,
        IncreasingX,
        IncreasingY,
        IncreasingZ
    }

    /// <summary>
    /// 3D Plot bar layout enumeration.
    /// </summary>
    public enum Mathcad14Plot3DBarPlotLayout
    {
        Matrix,
        Stacked,
        SideBySide
    }

    /// <summary>
    /// 3D Surface plot color schemes.
    /// </summary>
    public enum Mathcad14ColorSchemeType
    {
        Rainbow,
        GrayScale,
        Blue,
        Fire,
        Gamma,
        Green,
        Neon,
        Red,
        Royal,
        Topographical
    }

    /// <summary>
    /// 3D Plot title position.
    /// </summary>
    public enum Mathcad14Plot3DTittlePosition
    {
        Above,
        Below,
        Hide
    }

    /// <summary>
    /// 3D plot back plane type enumeration.
    /// </summary>
    public enum Mathcad14Plot3DBackPlaneType
    {
        Xy,
        Yz,
        Xz
    }

    /// <summary>
    /// 3D Plot axes display types
    /// </summary>
    public enum Mathcad14Plot3DGeneralAxesStyle
    {
        Perimeter,
        Corner,
        None
    }

    /// <summary>
    /// 3D Plot line styles
    /// </summary>
    public enum Mathcad14Plot3DLineStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot
    }

    /// <summary>
    /// Plot key positions.
    /// </summary>
    public enum Mathcad14ShowLegend
    {
        /// <summary>
        /// NoLegend is zero, so an unset legend setting hides the key.
        /// </summary>
        NoLegend,
        ShowLegendTopLeft,
        ShowLegendTopRight,
        ShowLegendBottomLeft,
        ShowLegendBottomRight,
        ShowLegendBelow
    }

    /// <summary>
    /// Show title location enumeration.
    /// </summary>
    public enum Mathcad14ShowTitle
    {
        /// <summary>
        /// NoTitle is zero, so an unset title setting shows no title.
        /// </summary>
        NoTitle,
        ShowTitleAbove,
        ShowTitleBelow
    }
}
