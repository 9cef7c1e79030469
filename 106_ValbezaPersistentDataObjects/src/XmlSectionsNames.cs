/*
 * Declares the read-only contracts through which MC14 region data reaches the conversion code,
 * along with a few enums. They cover file input and output, 2D and 3D plots with their axes,
 * traces, back planes and lights, number and result formats, web controls, spreadsheet components,
 * import wizards and embedded objects. Almost every member is a getter, so consumers only read.
 * The exceptions are the settable members of IDataObjectHelper and the plot-collection method on
 * the 3D region. The web-control contracts are the ones WebControlTypeDataObjectCreator consumes:
 * their output expressions and data tables feed its list and definition builders.
 */
namespace Valbeza.PersistentDataObjects
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Xml;
    using Controls.Core;
    using Controls.Core.MC14Conversion;

    /// <summary>
    /// Values are pinned explicitly, so casts between integers and this enum stay stable even if
    /// members are reordered. A 3D plot model reports one of these through its CoordinateSystem
    /// property.
    /// </summary>
    public enum CoordinateSystem
    {
        Cartesian = 0,
        Spherical = 1,
        Cylindrical = 2
    }

    /// <summary>
    /// Gathers worksheet-wide settings shared by the data-object builders. Getter-only members are
    /// fixed by the implementation. The settable ones can be reassigned by anyone holding the
    /// helper, so a value read early may differ from one read later.
    /// </summary>
    public interface IDataObjectHelper
    {
        Dictionary<string, Mathcad14TextStyle> MC14TextStyles { get; }

        WorksheetPageLayout WorksheetPageLayout
        {
            get;
            set;
        }

        double PrimeGridCellWidth { get; }

        double PrimeFineGridCellWidth { get; }

        /// <summary>
        /// The explicit public modifier is allowed on interface members and changes nothing here,
        /// since interface members are public by default.
        /// </summary>
        public string MC14DefaultHighlightColor
        {
            get;
            set;
        }

        IWorksheetMathPresentation Mc14MathOperatorsPresentation { get; set; }

        string MC14VariableStyleFontFamily { get; set; }

        bool ShouldCreateLegacyInputTable { get; set; }

        calculation CalculationSettings { get; set; }
    }

    /// <summary>
    /// for <see cref="RegionTypes.FileOutput"/>
    /// </summary>
    public interface IMathcad14FileInputOutputBase
    {
        XmlElement OutputExpression { get; }
        Mathcad14ComponentInputOutputFileFormat FileFormat { get; }
        string FileName { get; }
        bool UseCommaAsDecimal { get; }
        bool UseRelativePath { get; }

        /// <summary>
        /// The data range is exposed both as text and as numeric row and column bounds. This
        /// contract does not say which takes precedence if they disagree.
        /// </summary>
        string DataRangeAsString { get; }
        string Worksheet { get; }
        int StartAtRow { get; }
        int StopAtRow { get; }
        int StartAtColumn { get; }
        int StopAtColumn { get; }
    }

    /// <summary>
    /// for <see cref="RegionTypes.FileOutput"/>
    /// </summary>
    public interface IMathcad14FileOutput : IMathcad14FileInputOutputBase
    {
        /// <summary>
        /// Only the output variant adds an InputExpression on top of the shared file settings and
        /// output expression.
        /// </summary>
        XmlElement InputExpression { get; }
    }
    
    /// <summary>
    /// Used for XY plot region.
    /// </summary>
    public interface IMathcad14AxisExpressionWithTrace
    {
        XmlElement Expression { get; }

        IMathcad14Plot2DTraces Trace { get; }
    }

    /// <summary>
    /// Flat description of one plot inside a 3D region. Per-axis X, Y and Z members sit beside
    /// general ones (for example, NumberOfContoursX next to NumberOfContours). The ForContour
    /// members form a separate set from the plain X and Y ones.
    /// </summary>
    public interface IMathcad14Plot3DModel
    {
        Mathcad14Plot3DType PlotType { get; }
        bool IsFillSurface { get; }
        bool IsFillContours { get; }
        bool IsFillArrows { get; }
        bool IsFillBars { get; }
        bool IsFillPatches { get; }
        bool IsAlternateMeshSurface { get; }
        bool IsAlternateMeshBar { get; }
        bool IsAlternateMeshPatch { get; }
        bool IsSmoothShading { get; }
        bool IsWireFrame { get; }
        bool IsScatterLines { get; }
        bool IsWireArrows { get; }
        bool IsWireBars { get; }
        bool IsWirePatches { get; }
        bool ShowContours { get; }
        bool HideLines { get; }
        float LineWeight { get; }
        bool UseLineColorMap { get; }
        Mathcad14RgbaColor LineColor { get; }
        bool IsFillContoursX { get; }
        bool IsFillContoursY { get; }
        bool IsFillContoursZ { get; }
        bool IsDrawLinesX { get; }
        bool IsDrawLinesY { get; }
        bool IsDrawLinesZ { get; }
        bool IsContourNumbered { get; }
        short NumberOfContoursX { get; }
        short NumberOfContoursY { get; }
        short NumberOfContoursZ { get; }
        short NumberOfContours { get; }
        Mathcad14Plot3DLineStyle LineStyle { get; }
        Mathcad14ColorSchemeType ColorScheme { get; }
        bool QuickPlotEnable { get; }
        double XMin { get; }
        double XMax { get; }
        double YMin { get; }
        double YMax { get; }
        short NumberOfGridsX { get; }
        short NumberOfGridsY { get; }
        CoordinateSystem CoordinateSystem { get; }
        bool UseFillColorMap { get; }
        Mathcad14RgbaColor FillColor { get; }
        bool SurfaceDrawPoints { get; }
        bool DataPointsDrawPoints { get; }
        /// <summary>
        /// Obsolete with error set to true, so any reference through this interface fails to
        /// compile, yet implementations must still supply the member. The same holds for every
        /// member below that carries this attribute.
        /// </summary>
        [System.Obsolete ("unused in the last Mathcad 15", true)]
        bool BarDrawPoints { get; }
        [System.Obsolete("unused in the last Mathcad 15", true)]
        bool PatchDrawPoints { get; }
        Mathcad14Plot3DPointSymbols PointSymbol { get; }
        float PointSize { get; }
        bool UsePointColorMap { get; }
        Mathcad14RgbaColor PointColor { get; }
        bool IsAutoContourX { get; }
        bool IsAutoContourY { get; }
        bool IsAutoContourZ { get; }
        bool IsAutoContour { get; }
        [System.Obsolete("unused in the last Mathcad 15", true)]
        bool IsFillContoursXForContour { get; }
        [System.Obsolete("unused in the last Mathcad 15", true)]
        bool IsFillContoursYForContour { get; }
        [System.Obsolete("unused in the last Mathcad 15", true)]
        bool IsDrawLinesXForContour { get; }
        [System.Obsolete("unused in the last Mathcad 15", true)]
        bool IsDrawLinesYForContour { get; }
        bool IsContourNumberedXForContour { get; }
        bool IsContourNumberedYForContour { get; }
        short NumberOfContoursXForContour { get; }
        short NumberOfContoursYForContour { get; }
        bool IsAutoContourXForContour { get; }
        bool IsAutoContourYForContour { get; }
        Mathcad14Plot3DBarPlotLayout BarPlotLayout { get; }
        short BarPlotSpacing { get; }
        short MeshRows { get; }
        short MeshColumns { get; }
        Mathcad14Plot3DConnectivity DataPointsConnectivity { get; }
        bool IncreasingX { get; }
        bool IncreasingY { get; }
        bool IncreasingZ { get; }
        short Shininess { get; }
        int Transparency { get; }
        float PolygonOffset { get; }
        bool IsScatterPlot { get; }
    }

    public interface IMathcad14Plot3DAxis
    {
        Mathcad14AxesTypes AxisType { get; }
        bool ShowLabel { get; }
        string Label { get; }
        bool AutoGrid { get; }
        short NumberGrids { get; }
        float GridsLineWeight { get; }
        bool ShowNumbers { get; }
        Mathcad14RgbaColor AxisColor { get; }
        float AxisWeight { get; }
        bool AutoScale { get; }
        double MinimumValue { get; }
        double MaximumValue { get; }
    }

    public interface IMathcad14Plot3DBackPlaneGrid
    {
        Mathcad14AxesTypes AxisType { get; }
        bool DrawLines { get; }
        bool DrawTicks { get; }
        Mathcad14RgbaColor LineColor { get; }
        short LineWeight { get; }
    }

    public interface IMathcad14Plot3DBackPlane
    {
        Mathcad14Plot3DBackPlaneType BackPlaneType { get; }
        bool FillBackPlane { get; }
        Mathcad14RgbaColor FillColor { get; }
        bool BackPlaneBorder { get; }
        IMathcad14Plot3DBackPlaneGrid HorizontalGrid { get; }
        IMathcad14Plot3DBackPlaneGrid VerticalGrid { get; }
        IMathcad14Plot3DBackPlaneGrid HorizontalSubGrid { get; }
        IMathcad14Plot3DBackPlaneGrid VerticalSubGrid { get; }
    }

    public interface IMathcad14Plot3DLight
    {
        short LightIndex { get; }
        bool EnableLight { get; }
        Mathcad14RgbaColor DiffuseColor { get; }
        Mathcad14RgbaColor SpecularColor { get; }
        float DirectionX { get; }
        float DirectionY { get; }
        float DirectionZ { get; }
        bool InfiniteSource { get; }
    }

    public interface IMathcad14Plot3DLighting
    {
        IList<IMathcad14Plot3DLight> LightModels { get; }
        bool EnableLighting { get; }
        Mathcad14RgbaColor AmbientLightColor { get; }
    }

    public interface IMathcad14Plot3DRegion
    {
        XmlNode Expressions { get; }
        IList<IMathcad14Plot3DModel> PlotsCollection { get; }
        IList<IMathcad14Plot3DAxis> Axes { get; }
        string Title { get; }
        Mathcad14Plot3DTittlePosition TitlePosition { get; }
        float Rotation { get; }
        float Tilt { get; }
        float Twist { get; }
        double Zoom { get; }
        Mathcad14Plot3DGeneralAxesStyle AxesStyle { get; }
        bool EqualScales { get; }
        bool ShowBorder { get; }
        Mathcad14RgbaColor BorderColor { get; }
        bool ShowBox { get; }
        Mathcad14RgbaColor BoxColor { get; }
        IList<IMathcad14Plot3DBackPlane> BackPlanes { get; }
        IMathcad14Plot3DLighting Lighting { get; }
        bool EnableFog { get; }
        bool Perspective { get; }
        short VerticalScale { get; }
        short ViewingDistance { get; }
        bool HighQualityPrinting { get; }
        Size Plot3DSize { get; }
        int EmbeddedRegionsCount { get; }
        /// <summary>
        /// This is the only method across these contracts, so a 3D region implementation holds
        /// mutable plot state. DefaultValuePlotsInCollectionWasSet is the read-only flag paired
        /// with it.
        /// </summary>
        void SetPlotsCollectionWithDefaultValues(int plotsAmount);
        bool DefaultValuePlotsInCollectionWasSet { get; }
    }

    public interface IMathcad14UnitFormat
    {
        bool IsFormatUnits { get; }
        bool IsSimplifyUnits { get; }
        bool IsFractionalUnitExponent { get; }
    }

    /// <summary>
    /// Counts, precisions and thresholds are unsigned, so they cannot be negative. Radix and
    /// Imaginary are plain strings rather than enum values.
    /// </summary>
    public interface IMathcad14NumberFormat
    {
        Mathcad14NumberFormatNotation NumberFormatNotation { get; }
        bool ShowTrailingZeros { get; }
        bool ShowExponentsInEngineeringFormat { get; }
        uint Precision { get; }
        uint ExponentialThreshold { get; }
        bool ShowExponentsAsE { get; }
        uint FractionPrecision { get; }
        bool UseMixedNumbers { get; }
        string Radix { get; }
        string Imaginary { get; }
        uint ZeroThreshold { get; }
        uint ComplexThreshold { get; }
    }

    public interface IMathcad14MatrixFormat
    {
        string DisplayStyle { get; }
        bool IsExpandedNestedArrays { get; }
    }

    /// <summary>
    /// Combines number, matrix and unit formatting in one contract and adds an IsNumericOnly flag.
    /// Both 2D plots and the import wizard expose their formats through it.
    /// </summary>
    public interface IMathcad14ResultFormat : IMathcad14NumberFormat, IMathcad14MatrixFormat, IMathcad14UnitFormat
    {
        bool IsNumericOnly { get; }
    }

    public interface IMathcad14Plot2D
    {
        Size PlotSize { get; }

        bool ShowExpressions { get; }

        Mathcad14ShowLegend ShowLegend { get; }

        bool ShowY2 { get; }

        bool IsPolar { get; }

        Mathcad14ShowTitle ShowTitle { get; }

        string Title { get; }

        Mathcad14AxesStyles AxesStyle { get; }

        bool SquareAxes { get; }

        IList<IMathcad14Plot2DAxis> Axes { get; }

        IMathcad14ResultFormat NumberFormat { get; }

        /// <summary>
        /// These visibility flags are separate from the ShowTitle and ShowLegend values, and this
        /// contract does not state how the two relate.
        /// </summary>
        bool IsTitleVisible
        {
            get;
        }


        bool IsLegendVisible
        {
            get;
        }
    }
    
    public interface IMathcad14Plot2DAxis
    {
        Mathcad14AxesTypes AxisType { get; }
        bool HasLogScale { get; }
        bool HasGridLines { get; }
        bool IsNumbered { get; }
        bool IsAutoScaled { get; }
        bool ShowNegativeRadii { get; }
        bool ShowMarkers { get; }
        bool IsAutoGridded { get; }
        int GridsNumber { get; }
        bool ShowTitle { get; }
        string Title { get; }
        Mathcad14RgbColor GridColor { get; }
        Mathcad14RgbColor MarkerColor { get; }
        /// <summary>
        /// Limits and markers are XML expressions rather than numbers, and each limit is paired
        /// with an IsDefault flag.
        /// </summary>
        XmlElement LowerLimit { get; }
        bool IsDefaultLowerLimit { get; }
        XmlElement UpperLimit { get; }
        bool IsDefaultUpperLimit { get; }

        XmlElement Marker1 { get; }

        XmlElement Marker2 { get; }

        /// <summary>
        /// A concrete List, unlike the IList members elsewhere. Each entry pairs an axis expression
        /// with its trace settings.
        /// </summary>
        List<IMathcad14AxisExpressionWithTrace> AxisExpressionsWithTraces { get; }
    }

    public interface IMathcad14Plot2DTraces
    {
        string LegendLabel { get; }
        uint SymbolFrequency { get; }
        Mathcad14TraceSymbols TraceSymbol { get; }
        uint SymbolWeight { get; }
        Mathcad14LineStyles LineStyle { get; }
        uint LineWeight { get; }
        Mathcad14RgbColor TraceColor { get; }
        Mathcad14TraceStyles TraceStyle { get; }
    }

    /// <summary>
    /// Read by CreateListBoxData: each entry's Name becomes a key, its Value an output value, and
    /// IsSelected picks the index. The last selected entry wins, and a blank entry with output "0"
    /// is added in front when none is selected.
    /// </summary>
    public interface IMathcad14MultiChoiceWebControl
    {
        XmlElement OutputExpression { get; }
        IList<WebControlDataTableElement> WebControlDataTable { get; }
        bool IsRecalculateWebPageChecked { get; }
    }

    /// <summary>
    /// Derives from the multi-choice contract, so a list box can be passed wherever that contract
    /// is expected, including the public CreateListBoxData.
    /// </summary>
    public interface IMathcad14WebControlListBox : IMathcad14MultiChoiceWebControl
    {
        int DisplayHeight { get; }
    }

    /// <summary>
    /// Not a multi-choice control. The creator reads its label, checked state and output expression
    /// to build a fixed two-entry list.
    /// </summary>
    public interface IMathcad14WebControlCheckBox
    {
        XmlElement OutputExpression { get; }
        string ButtonLabel { get; }
        int ReturnValue { get; }
        bool IsCheckBoxChecked { get; }
        bool IsRecalculateWebPageChecked { get; }
    }

    /// <summary>
    /// The creator maps this to a one-entry list with output "1", labelled with ButtonLabel.
    /// </summary>
    public interface IMathcad14WebControlSubmitButton
    {
        XmlElement OutputExpression { get; }
        string ButtonLabel { get; }
        int ReturnValue { get; }
    }

    /// <summary>
    /// The creator turns TextBoxValue into the definition's right side, with a null or empty value
    /// becoming "0".
    /// </summary>
    public interface IMathcad14WebControlTextBox
    {
        XmlElement OutputExpression { get; }
        string TextBoxValue { get; }
        int TextBoxWidth { get; }
        int TextBoxMaxLength { get; }
    }


    /// <summary>
    /// Input and output ranges are string arrays that sit beside the matching input and output
    /// expressions.
    /// </summary>
    public interface IMathcad14ExcelComponent
    {
        XmlElement InputExpression { get; }
        XmlElement OutputExpression { get; }
        string[] InputRanges { get; }
        string[] OutputRanges { get; }
        string StoragePath { get; }
        Size ExcelComponentSize { get; }

        Mathcad14DrawAspect DrawAspect { get; }
    }

    /// <summary>
    /// Delimited-text, spreadsheet and binary options all share this one flat contract. Row, column
    /// and skip counts are unsigned.
    /// </summary>
    public interface IMathcad14ImportWizard
    {
        XmlElement OutputExpression { get; }
        string FileName { get; }
        Mathcad14ComponentImportWizardFileFormat FileFormat { get; }
        bool UseRelativePath { get; }
        bool DisplayAsIcon { get; }
        IMathcad14ResultFormat NumberFormat { get; }
        Mathcad14ComponentDelimiter Delimiter { get; }
        string CustomDelimiter { get; }
        uint StartingRow { get; }
        uint FooterRows { get; }
        Mathcad14ComponentBlank BlankRows { get; }
        Mathcad14ComponentBlank BlankColumns { get; }
        string ColumnWidths { get; }
        Mathcad14ComponentTextQualifier TextQualifier { get; }
        Mathcad14ComponentDecimalSymbol DecimalSymbol { get; }
        Mathcad14ComponentThousandsSeparator ThousandsSeparator { get; }
        Mathcad14ComponentMissingValue MissingValue { get; }
        string ExcelDataRange { get; }
        int WorksheetNumber { get; }
        string Worksheet { get; }
        Mathcad14ComponentBinaryDataType BinaryDataType { get; }
        Mathcad14ComponentBinaryEndian Endian { get; }
        uint Columns { get; }
        uint Skip { get; }
        string RowsRange { get; }
        string ColumnsRange { get; }
    }
    
    public interface IMathcad14OleObject
    {
        /// <summary>
        /// The class id is a string rather than a Guid, so any parsing is left to the consumer.
        /// </summary>
        string OleObjectClsid { get; }
        string StoragePath { get; }
        Mathcad14DrawAspect DrawAspect { get; }
    }

    /// <summary>
    /// Implicit values run from 0 for Variables to 9 for MathTextFont, so inserting or reordering
    /// members shifts every later value.
    /// </summary>
    public enum MC14MathStylesIndex
    {
        Variables,
        Constants,
        User1,
        User2,
        User3,
        User4,
        User5,
        User6,
        User7,
        MathTextFont
    }
}
