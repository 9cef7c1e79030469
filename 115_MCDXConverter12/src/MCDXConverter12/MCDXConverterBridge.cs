using System.Runtime.InteropServices;

namespace MCDXConverter12 {
    /// <summary>
    /// Dual COM interface: clients can call it late-bound through IDispatch or early-bound through
    /// its vtable, and the Guid fixes its interface ID. Vtable slots follow declaration order, so
    /// reordering or inserting members would shift every later slot for callers compiled against
    /// the current layout; new members belong at the end.
    /// </summary>
    [ComVisible(true), Guid("B41A80FE-2C56-4437-BB3E-365D90A58ECF")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlot3DModel2 {
        void SetPlotType(short plotType);
        /// <summary>
        /// These flags are write-only properties with no get accessor, so a COM client can set them
        /// but cannot read them back through this interface.
        /// </summary>
        bool IsFillSurface { set; }
        bool IsFillContours { set; }
        bool IsFillArrows { set; }
        bool IsFillBars { set; }
        bool IsFillPatches { set; }
        bool IsAlternateMeshSurface { set; }
        bool IsAlternateMeshBar { set; }
        bool IsAlternateMeshPatch { set; }
        bool IsSmoothShading { set; }
        bool IsWireFrame { set; }
        bool IsScatterLines { set; }
        bool IsWireArrows { set; }
        bool IsWireBars { set; }
        bool IsWirePatches { set; }
        bool ShowContours { set; }
        bool HideLines { set; }
        float LineWeight { set; }
        bool UseLineColorMap { set; }
        /// <summary>
        /// Each color channel is passed as a separate byte, so every component is limited to 0
        /// through 255. The same four-byte red, green, blue and alpha pattern is used for fill,
        /// point, border and box colors.
        /// </summary>
        void SetLineColor(byte red, byte green, byte blue, byte alpha);
        bool IsFillContoursX { set; }
        bool IsFillContoursY { set; }
        bool IsFillContoursZ { set; }
        bool IsDrawLinesX { set; }
        bool IsDrawLinesY { set; }
        bool IsDrawLinesZ { set; }
        bool IsContourNumbered { set; }
        /// <summary>
        /// Contour counts and grid counts are 16-bit shorts, so values above 32767 cannot be
        /// passed.
        /// </summary>
        short NumberOfContours { set; }
        short NumberOfContoursX { set; }
        short NumberOfContoursY { set; }
        short NumberOfContoursZ { set; }
        void SetLineStyle(short lineStyle);
        void SetColorScheme(short colorScheme);
        bool QuickPlotEnable { set; }
        double XMin { set; }
        double XMax { set; }
        double YMin { set; }
        double YMax { set; }
        short NumberOfGridsX { set; }
        short NumberOfGridsY { set; }
        void SetCoordinateSystem(short value);
        /// <summary>
        /// From here on, bool parameters name VariantBool explicitly, so COM sees a two-byte
        /// VARIANT_BOOL where true is -1. The earlier bool property setters have no MarshalAs, and
        /// for COM interface members .NET uses the same VARIANT_BOOL form by default.
        /// </summary>
        void SetUseFillColorMap([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetFillColor(byte red, byte green, byte blue, byte alpha);
        void SetSurfaceDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetDataPointsDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetBarDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetPatchDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetPointSymbol(short symbol);
        void SetPointSize(float size);
        void SetUsePointColorMap([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetPointColor(byte red, byte green, byte blue, byte alpha);
        void SetAutoContourX([MarshalAs(UnmanagedType.VariantBool)] bool autoContour);
        void SetAutoContourY([MarshalAs(UnmanagedType.VariantBool)] bool autoContour);
        void SetAutoContourZ([MarshalAs(UnmanagedType.VariantBool)] bool autoContour);
        void SetAutoContour([MarshalAs(UnmanagedType.VariantBool)] bool autoContour);
        void SetFillContoursXForContour([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetFillContoursYForContour([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetDrawLinesXForContour([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetDrawLinesYForContour([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetContourNumberedXForContour([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetContourNumberedYForContour([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetNumberOfContoursXForContour(short number);
        void SetNumberOfContoursYForContour(short number);
        void SetAutoContourXForContour([MarshalAs(UnmanagedType.VariantBool)] bool autoContour);
        void SetAutoContourYForContour([MarshalAs(UnmanagedType.VariantBool)] bool autoContour);
        void SetBarPlotLayout(short value);
        void SetBarPlotSpacing(short spacing);
        void SetMeshRows(short rows);
        void SetMeshColumns(short columns);
        void SetDataPointsConnectivity(short connectivity);
        void SetIncreasingX([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetIncreasingY([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetIncreasingZ([MarshalAs(UnmanagedType.VariantBool)] bool value);
        void SetShininess(short shininess);
        void SetTransparency(int transparency);
        void SetPolygonOffset(float polygonOffset);
        void SetIsScatterPlot([MarshalAs(UnmanagedType.VariantBool)] bool value);
    }

    /// <summary>
    /// Factory interface: the region hands out model and axis objects through its Create methods,
    /// and these return IPlot3DModel rather than IPlot3DModel2.
    /// </summary>
    [ComVisible(true)]
    [Guid("BA6DD8DD-E549-48A9-9F55-045FFEDD2EC2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlot3DRegion {
        void SetTitle([MarshalAs(UnmanagedType.BStr)] string title);
        void SetTitlePosition(short position);
        void SetExpressions([MarshalAs(UnmanagedType.BStr)] string expressions);
        IPlot3DModel CreatePlot3DModel();
        IPlot3DAxis CreatePlot3DAxis(AxisType axisType);
    }

    /// <summary>
    /// This interface does not inherit IPlot3DRegion. It repeats that interface's first five
    /// members in the same order, so their vtable slots line up with IPlot3DRegion; editing one
    /// list without the other breaks that match.
    /// </summary>
    [ComVisible(true)]
    [Guid("BA6176AB-0F96-4762-893E-BE6718F699D1")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlot3DRegion2 {
        void SetTitle([MarshalAs(UnmanagedType.BStr)] string title);
        void SetTitlePosition(short position);
        void SetExpressions([MarshalAs(UnmanagedType.BStr)] string expressions);
        IPlot3DModel CreatePlot3DModel();
        IPlot3DAxis CreatePlot3DAxis(AxisType axisType);

        void SetRotation(float rotation);
        void SetTilt(float tilt);
        void SetTwist(float twist);
        void SetZoom(double zoom);

        void SetAxesStyle(short axesStyle);
        void SetEqualScales([MarshalAs(UnmanagedType.VariantBool)] bool equalScale);

        void SetShowBorder([MarshalAs(UnmanagedType.VariantBool)] bool showBorder);
        void SetBorderColor(byte red, byte green, byte blue, byte alpha);

        void SetShowBox([MarshalAs(UnmanagedType.VariantBool)] bool showBox);
        void SetBoxColor(byte red, byte green, byte blue, byte alpha);

        void SetEnableFog([MarshalAs(UnmanagedType.VariantBool)] bool enableFog);
        void SetPerspective([MarshalAs(UnmanagedType.VariantBool)] bool perspective);
        void SetVerticalScale(short verticalScale);
        void SetViewingDistance(short viewingDistance);

        void SetHighQualityPrinting([MarshalAs(UnmanagedType.VariantBool)] bool value);

        IPlot3DBackPlane CreatePlot3DBackPlane(BackPlaneType backPlaneType);
        IPlot3DLighting CreatePlot3DLighting();

        /// <summary>
        /// Width and height are doubles here, while the view settings above mix floats for angles,
        /// a double for zoom and shorts for scale and distance.
        /// </summary>
        void SetPlot3DSize(double width, double height);
        void SetAnnotationsCount(int count);

        /// <summary>
        /// Scatter-plot mode is chosen per model, identified by an integer model number, rather
        /// than for the whole region.
        /// </summary>
        void SetIsScatterPlotValueForModel(int modelNumber, [MarshalAs(UnmanagedType.VariantBool)] bool value);
    }

    [ComVisible(true)]
    [Guid("B2CD9736-0168-4994-AD66-316B134FAD4F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITextRegion {
        /// <summary>
        /// The int array is marshaled as a COM SAFEARRAY, so COM clients pass a SAFEARRAY of 32-bit
        /// integers rather than a raw pointer.
        /// </summary>
        void SetTextLines([MarshalAs(UnmanagedType.SafeArray)] int[] lines);
        void AddEmbeddedRegions(IEmbeddedRegions regions);
    }

    [ComVisible(true)]
    [Guid("BECCB95B-84FE-4A36-BD2D-55C199A20102")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWebControlRegion {
        void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output);
        void SetWebControlType(WebControlType webControlType);
        void SetContainerHtmlContent([MarshalAs(UnmanagedType.BStr)] string htmlContent);
        /// <summary>
        /// An object parameter crosses COM as a VARIANT, so the value may hold any
        /// VARIANT-compatible type, such as a string, a number or a bool.
        /// </summary>
        void AddContainerAttribute([MarshalAs(UnmanagedType.BStr)] string name, object value);
        void AddControlAttribute([MarshalAs(UnmanagedType.BStr)] string name, object value);
        /// <summary>
        /// isSelected is an object, so it arrives as a VARIANT and is not forced to VARIANT_BOOL
        /// the way the explicit bool parameters are.
        /// </summary>
        void AddControlElement([MarshalAs(UnmanagedType.BStr)] string name, object value, object isSelected);
        void SetStoragePath([MarshalAs(UnmanagedType.BStr)] string storagePath);
    }

    /// <summary>
    /// Values run in declaration order from Math = 0 to MathControl = 18, and Unknown is pinned at
    /// 100. Inserting a member before MathControl would renumber everything after it for COM
    /// callers, while members appended before Unknown keep the existing numbers.
    /// </summary>
    [ComVisible(true)]
    [Guid("BBC38F71-35A7-4375-8C3C-D3849CE040DE")]
    public enum RegionType {
        Math,
        Plot2D,
        Picture,
        Text,
        PageBreak,
        Include,
        Lock,
        CollapseBar,
        Plot3D,
        PictureOperator,
        InputTable,
        FileInput,
        FileOutput,
        ImportWizard,
        OleObject,
        UnsupportedComponent,
        ExcelComponent,
        WebControl,
        MathControl,
        Unknown = 100
    }

    /// <summary>
    /// NoLegend is 0, so a zero or default value means no legend; the four corner positions are 1
    /// through 4 and ShowLegendBelow is 5.
    /// </summary>
    [ComVisible(true)]
    [Guid("B12E2D16-F775-4883-B49E-E75A03BDC3FE")]
    public enum ShowLegend {
        NoLegend,
        ShowLegendTopLeft,
        ShowLegendTopRight,
        ShowLegendBottomLeft,
        ShowLegendBottomRight,
        ShowLegendBelow
    }

    [ComVisible(true)]
    [Guid("BA5C35F4-6474-4019-B597-D31C2BAC2A26")]
    public enum ShowTitle {
        NoTitle,
        ShowTitleAbove,
        ShowTitleBelow
    }

    /// <summary>
    /// Names overlap with MathControlType but the numbers differ. For example, TextBox is 0 here
    /// and 3 there, and RadioBtn is 4 here and 1 there, so converting between the two enums must go
    /// by name, not by integer value.
    /// </summary>
    [ComVisible(true)]
    [Guid("BDCD08F0-F393-40DD-9F7E-C795BD13A212")]
    public enum WebControlType {
        TextBox,
        Select,
        Submit,
        Checkbox,
        RadioBtn
    }

    [ComVisible(true)]
    [Guid("B8D29C75-35A6-4614-8BF9-3BFB51A6075E")]
    public enum MathControlType {
        CheckBox,
        RadioBtn,
        PushBtn,
        TextBox,
        ListBox,
        Slider
    }

    [ComVisible(true)]
    [Guid("B90D5AA1-3E8E-428B-90EC-9FE629389B7E")]
    public enum ImageType {
        Png,
        Jpg
    }

    [ComVisible(true)]
    [Guid("B6118515-E090-451C-B087-72E65B4E008D")]
    public enum NumberFormatNotation {
        General,
        Decimal,
        Scientific,
        Engineering,
        Fraction
    }

    /// <summary>
    /// Each of the three members is marked ComVisible(false), so they are hidden from COM clients
    /// and only managed callers can use them. This leaves COM callers with no usable members of
    /// their own on this interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("B7B45F57-916D-45AB-A095-02C6DFA81E23")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IRegion {
        [ComVisible(false)]
        string Annotation { get; set; }

        /// <summary>
        /// Settings and result are typed as object, so callers must know the concrete types that an
        /// implementation expects and returns.
        /// </summary>
        [ComVisible(false)]
        object GetAdaptedRegion(object settings);

        [ComVisible(false)]
        object GetAdaptedRegionAsImage(string imagePath);
    }

    /// <summary>
    /// The first three members repeat IRegion's managed-only members, and the remaining four are
    /// visible to COM. These COM members add image handling for regions.
    /// </summary>
    [ComVisible(true)]
    [Guid("BB423C4C-BEBA-4648-AF44-5897B27A8449")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IRegion2 {
        [ComVisible(false)]
        string Annotation { get; set; }

        [ComVisible(false)]
        object GetAdaptedRegion(object settings);

        [ComVisible(false)]
        object GetAdaptedRegionAsImage(string imagePath);

        /// <summary>
        /// The return value is marshaled as VARIANT_BOOL, so a COM client receives -1 for true and
        /// 0 for false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsRegionImageNeeded();

        /// <summary>
        /// The path is passed as a BSTR string.
        /// </summary>
        void AddRegionImage([MarshalAs(UnmanagedType.BStr)] string imagePath);

        /// <summary>
        /// The result comes back as a VARIANT_BOOL, in the same form as IsRegionImageNeeded.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsComponentRegion();

        void AddComponentRegionContentImage([MarshalAs(UnmanagedType.BStr)] string imagePath);
    }
}
