// The worksheet file format's plot classes (schema worksheet50): 2D (XY and polar), 3D and
// contour plots, their axes, traces, titles and legend. Element and attribute names follow the
// ones the plot controls read and write (plotTitle, axisLabel, legend, legend-label-item...).
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// A plot region: one of the plot kinds and the flags shared by all of them.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class plotType : IMC14AnnotationProvider, ICalculationHideable
    {
        /// <summary>
        /// Backing field for Item; the annotation getter reads it directly to reach the plot kind's
        /// own notes.
        /// </summary>
        private object _item;

        /// <summary>
        /// On read, the element name picks the type; on write, the object's runtime type picks the
        /// element name, so a contourPlotType is written as contourPlot. Only these four types are
        /// declared, so the serializer rejects an object of any other type.
        /// </summary>
        [XmlElement("xyPlot", typeof(xyPlotType))]
        [XmlElement("polarPlot", typeof(polarPlotType))]
        [XmlElement("plot3D", typeof(Plot3DType))]
        [XmlElement("contourPlot", typeof(contourPlotType))]
        public object Item
        {
            get { return _item; }
            set { _item = value; }
        }

        /// <summary>
        /// DefaultValue(false) makes the serializer leave the attribute out while it is false.
        /// </summary>
        [XmlAttribute("origin-positioning")]
        [DefaultValue(false)]
        public bool originpositioning { get; set; }

        /// <summary>
        /// The initializer and DefaultValue(true) must agree. The serializer writes the attribute
        /// only when it is false. A file without it keeps the true set here, because DefaultValue
        /// is not applied on read.
        /// </summary>
        [XmlAttribute("show-axis-expressions")]
        [DefaultValue(true)]
        public bool showaxisexpressions { get; set; } = true;

        /// <summary>
        /// IsCalculationDisabled reads this value.
        /// </summary>
        [XmlAttribute("disable-calc")]
        [DefaultValue(false)]
        public bool disablecalc { get; set; }

        /// <summary>
        /// The plot's own notes followed by those of its plot kind.
        /// </summary>
        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal
        {
            // Returns the plot's own notes first, then each of the kind's notes not already among
            // them. For example, own A,B and kind B,C give A,B,C; duplicates inside the kind's
            // list are kept. With no kind, or a kind with no notes, the stored list itself is
            // returned, so adding to the result changes the plot. Otherwise the result is a new
            // list, and changes to it are not kept.
            get
            {
                var kindAnnotations = (_item as IMC14AnnotationProvider)?.MC14ConversionLossAnnotationsLocal;
                if (kindAnnotations == null || kindAnnotations.Count == 0)
                {
                    return _annotations;
                }
                var all = new List<string>(_annotations);
                all.AddRange(kindAnnotations.FindAll(annotation => !_annotations.Contains(annotation)));
                return all;
            }
            // Null becomes an empty list, so the getter's copy and its Contains calls never meet
            // null.
            set { _annotations = value ?? new List<string>(); }
        }

        /// <summary>
        /// Holds the plot's own notes only; the kind's notes stay on the kind object.
        /// </summary>
        private List<string> _annotations = new List<string>();

        [XmlIgnore]
        public bool IsCalculationDisabled => disablecalc;

        /// <summary>
        /// The stored list is passed here, not this, so notes are added to _annotations and do not
        /// go through the merging getter.
        /// </summary>
        public void AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType annotation) => MC14Annotations.Add(_annotations, annotation);

        public void AddMC14ConversionLossAnnotations(IEnumerable<MC14ConversionAnnotationType> annotations) => MC14Annotations.Add(_annotations, annotations);
    }

    /// <summary>
    /// What 2D plots share: size, traces and legend.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public abstract class plotBaseType : IMC14AnnotationProvider
    {
        /// <summary>
        /// xyPlotType and polarPlotType both inherit this size, the traces and the legend.
        /// </summary>
        [XmlElement("graphsize")]
        public SizeType graphsize { get; set; }

        /// <summary>
        /// XmlArray writes a wrapper element with one trace child per item; a null array writes no
        /// traces element.
        /// </summary>
        [XmlArray("traces")]
        [XmlArrayItem("trace")]
        public trace2DType[] traces { get; set; }

        [XmlElement("legend")]
        public plotBaseTypeLegend legend { get; set; }

        /// <summary>
        /// Not serialized; plotType's getter appends these notes after its own.
        /// </summary>
        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; } = new List<string>();

        public void AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType annotation) => MC14Annotations.Add(this, annotation);

        public void AddMC14ConversionLossAnnotations(IEnumerable<MC14ConversionAnnotationType> annotations) => MC14Annotations.Add(this, annotations);
    }

    /// <summary>
    /// Written as xyPlot inside a plot region, with its title and axes.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class xyPlotType : plotBaseType
    {
        [XmlElement("plotTitle")]
        public plotTitleType plotTitle { get; set; }

        [XmlElement("axes")]
        public xyPlotTypeAxes axes { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class xyPlotTypeAxes
    {
        [XmlElement("xAxis")]
        public xAxis xAxis { get; set; }

        /// <summary>
        /// XmlElement on an array writes each axis as a sibling yAxis element with no wrapper, so
        /// an XY plot can hold several y axes; axes3Type holds one.
        /// </summary>
        [XmlElement("yAxis")]
        public yAxis[] yAxis { get; set; }
    }

    /// <summary>
    /// Written as polarPlot; it has the same traces and legend as xyPlotType, with angular and
    /// radial axes in place of x and y.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class polarPlotType : plotBaseType
    {
        [XmlElement("plotTitle")]
        public plotTitleType plotTitle { get; set; }

        [XmlElement("axes")]
        public polarPlotTypeAxes axes { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class polarPlotTypeAxes
    {
        [XmlElement("angularAxis")]
        public polarPlotTypeAxesAngularAxis angularAxis { get; set; }

        [XmlElement("radialAxis")]
        public polarPlotTypeAxesRadialAxis radialAxis { get; set; }
    }

    /// <summary>
    /// A 3D plot: axes, traces and their equations, and the camera.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class Plot3DType
    {
        /// <summary>
        /// Plot3DType does not derive from plotBaseType, so it has no legend, and its traces are
        /// trace3DType.
        /// </summary>
        [XmlElement("axes")]
        public axes3Type axes { get; set; }

        [XmlArray("traces")]
        [XmlArrayItem("trace")]
        public trace3DType[] traces { get; set; }

        /// <summary>
        /// Wrapped like the traces: one plotEquations element holding the plotEquation items.
        /// </summary>
        [XmlArray("plotEquations")]
        [XmlArrayItem("plotEquation")]
        public plotEquation[] plotEquations { get; set; }

        [XmlElement("graphsize")]
        public SizeType graphsize { get; set; }

        /// <summary>
        /// The view transform, a 4×4 matrix stored row by row.
        /// </summary>
        [XmlElement("cameraTransform")]
        public MatrixOfDoubles CameraTransformMatrix { get; set; }

        /// <summary>
        /// Without DefaultValue the attribute is always written; a file without it reads as
        /// Perspective, the zero value.
        /// </summary>
        [XmlAttribute("camera-type")]
        public Plot3DTypeCameraType CameraType { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public enum Plot3DTypeCameraType
    {
        Perspective,
        Orthographic
    }

    /// <summary>
    /// A contour plot of one equation.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class contourPlotType
    {
        /// <summary>
        /// The same three-axis type as 3D plots.
        /// </summary>
        [XmlElement("axes")]
        public axes3Type axes { get; set; }

        [XmlElement("contour")]
        public contourPlotTypeContour contour { get; set; }

        /// <summary>
        /// A single element, where Plot3DType keeps a wrapped list.
        /// </summary>
        [XmlElement("plotEquation")]
        public plotEquation plotEquation { get; set; }

        [XmlElement("graphsize")]
        public SizeType graphsize { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class contourPlotTypeContour
    {
        /// <summary>
        /// Solid and the weight of 1 set here carry no DefaultValue, so both attributes are always
        /// written. When they are absent on read, they keep these values instead of None and 0.
        /// </summary>
        [XmlAttribute("line-style")]
        public traceLineStyle linestyle { get; set; } = traceLineStyle.Solid;

        [XmlAttribute("color-scheme")]
        public colorSchemeType colorscheme { get; set; }

        [XmlAttribute("color")]
        public string color { get; set; }

        [XmlAttribute("line-weight")]
        public double lineweight { get; set; } = 1;

        /// <summary>
        /// The attribute name is spelled correctly even though the property name is not; files use
        /// show-labels.
        /// </summary>
        [XmlAttribute("show-labels")]
        [DefaultValue(false)]
        public bool showlables { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum colorSchemeType
    {
        /// <summary>
        /// The zero value, which an unset color-scheme holds.
        /// </summary>
        None,
        SolidFill,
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

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class axes3Type
    {
        [XmlElement("xAxis")]
        public xAxis xAxis { get; set; }

        [XmlElement("yAxis")]
        public yAxis yAxis { get; set; }

        [XmlElement("zAxis")]
        public zAxis zAxis { get; set; }
    }

    /// <summary>
    /// What plot axes share: grid, label, axis line, markers, number format and equations.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public abstract class axisBaseType
    {
        /// <summary>
        /// Each part is optional; a null part writes no element.
        /// </summary>
        [XmlElement("axisGrid")]
        public axisGridType axisGrid { get; set; }

        /// <summary>
        /// Axis labels reuse the plot title type, so they carry the same display, border, position
        /// and vertical settings.
        /// </summary>
        [XmlElement("axisLabel")]
        public plotTitleType axisLabel { get; set; }

        [XmlElement("axisLine")]
        public axisBaseTypeAxisLine axisLine { get; set; }

        [XmlArray("markers")]
        [XmlArrayItem("marker")]
        public axisBaseTypeMarker[] markers { get; set; }

        /// <summary>
        /// Axis numbers use the same result format as math regions, with its number format choice
        /// and its matrix, unit and table parts.
        /// </summary>
        [XmlElement("numberFormat")]
        public resultFormatType numberFormat { get; set; }

        [XmlElement("plotEquations")]
        public axisBaseTypePlotEquations plotEquations { get; set; }

        /// <summary>
        /// Kept as text; nothing here parses it.
        /// </summary>
        [XmlAttribute("rank")]
        public string rank { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class xAxis : axisBaseType
    {
        /// <summary>
        /// xAxis and yAxis both use an xyDomain element, while zAxis names its range zDomain.
        /// </summary>
        [XmlElement("xyDomain")]
        public xyDomainType xyDomain { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class yAxis : axisBaseType
    {
        [XmlElement("xyDomain")]
        public xyDomainType xyDomain { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class zAxis : axisBaseType
    {
        [XmlElement("zDomain")]
        public xyDomainType zDomain { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class polarPlotTypeAxesAngularAxis : axisBaseType
    {
        /// <summary>
        /// The angular axis names its range angularDomain and the radial axis radialDomain; all
        /// four use xyDomainType.
        /// </summary>
        [XmlElement("angularDomain")]
        public xyDomainType angularDomain { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class polarPlotTypeAxesRadialAxis : axisBaseType
    {
        [XmlElement("radialDomain")]
        public xyDomainType radialDomain { get; set; }
    }

    /// <summary>
    /// An axis range: start and end values, an optional second tick and the scale.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class xyDomainType
    {
        /// <summary>
        /// The range ends are math markup, not numbers, so they can hold expressions.
        /// </summary>
        [XmlElement("startValue")]
        public valueType startValue { get; set; }

        [XmlElement("endValue")]
        public valueType endValue { get; set; }

        [XmlElement("secondTickValue")]
        public valueType secondTickValue { get; set; }

        /// <summary>
        /// Left out while linear, and read as linear when absent.
        /// </summary>
        [XmlAttribute("scale-type")]
        [DefaultValue(scaleType.linear)]
        public scaleType scaletype { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum scaleType
    {
        linear,
        log
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class axisGridType
    {
        [XmlElement("gridFrequency")]
        public axisGridTypeGridFrequency gridFrequency { get; set; }

        [XmlElement("gridLabels")]
        public axisGridTypeGridLabels gridLabels { get; set; }

        [XmlElement("gridLines")]
        public axisGridTypeGridLines gridLines { get; set; }

        [XmlElement("tickMarks")]
        public axisGridTypeTickMarks tickMarks { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class axisGridTypeGridFrequency
    {
        /// <summary>
        /// Kept as the element's text, unparsed.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class axisGridTypeGridLabels
    {
        [XmlAttribute("display")]
        public bool display { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class axisGridTypeGridLines
    {
        [XmlAttribute("display")]
        public bool display { get; set; }

        [XmlAttribute("color")]
        public string color { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class axisGridTypeTickMarks
    {
        [XmlAttribute("display")]
        public bool display { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class axisBaseTypeAxisLine
    {
        [XmlAttribute("position")]
        public axisBaseTypeAxisLinePosition position { get; set; }

        /// <summary>
        /// A string, not parsed here.
        /// </summary>
        [XmlAttribute("position-tic-mark")]
        public string positionticmark { get; set; }

        /// <summary>
        /// Written only while legendWidthSpecified is true. The serializer sets that flag when it
        /// reads the attribute, so code that sets legendWidth must set the flag too.
        /// </summary>
        [XmlAttribute("legendWidth")]
        public double legendWidth { get; set; }

        [XmlIgnore]
        public bool legendWidthSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public enum axisBaseTypeAxisLinePosition
    {
        LeftTop,
        RightBottom,
        OnBothAxes,
        OnZConstant
    }

    /// <summary>
    /// A marker line drawn at the value of its math.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class axisBaseTypeMarker : valueType
    {
        /// <summary>
        /// The InnerXml inherited from valueType holds the marker's math; these attributes style
        /// its line.
        /// </summary>
        [XmlAttribute("color")]
        public string color { get; set; }

        /// <summary>
        /// No default is declared, so a missing attribute reads as None.
        /// </summary>
        [XmlAttribute("line-style")]
        public traceLineStyle linestyle { get; set; }

        [XmlAttribute("display")]
        public bool display { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class axisBaseTypePlotEquations
    {
        [XmlElement("plotEquation")]
        public plotEquation[] plotEquation { get; set; }
    }

    /// <summary>
    /// A plotted expression, optionally with its scaling, and its formatting.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class plotEquation
    {
        /// <summary>
        /// Each math element is written as a direct child of plotEquation, in array order.
        /// </summary>
        [XmlElement("math")]
        public mathType[] math { get; set; }

        [XmlElement("formattingOverride")]
        public mathFormattingType formattingOverride { get; set; }
    }

    /// <summary>
    /// A plot or axis title: its text, whether and where it is shown.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class plotTitleType
    {
        [XmlElement("title")]
        public textType title { get; set; }

        /// <summary>
        /// Not marked with DefaultValue, so display is always written, including when false.
        /// </summary>
        [XmlAttribute("display")]
        public bool display { get; set; }

        [XmlAttribute("show-border")]
        [DefaultValue(false)]
        public bool showborder { get; set; }

        [XmlAttribute("title-position")]
        public string titleposition { get; set; }

        [XmlAttribute("is-vertical")]
        [DefaultValue(false)]
        public bool isvertical { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class plotBaseTypeLegend
    {
        /// <summary>
        /// Each label is written as a sibling legend-label-item element, with no wrapper.
        /// </summary>
        [XmlElement("legend-label-item")]
        public textType[] legendlabelitems { get; set; }

        [XmlAttribute("display")]
        public bool display { get; set; }

        [XmlAttribute("show-border")]
        public bool showborder { get; set; }

        /// <summary>
        /// An unset position holds 0, which is below.
        /// </summary>
        [XmlAttribute("position")]
        public plotBaseTypeLegendPosition position { get; set; }

        /// <summary>
        /// NaN when no width was set; it is then not written.
        /// </summary>
        [XmlAttribute("legendWidth")]
        public double legendWidth { get; set; } = double.NaN;

        [XmlIgnore]
        public bool legendWidthSpecified
        {
            // The flag follows legendWidth alone, and NaN means absent: a width of 120 is written,
            // NaN is left out. The empty setter discards the value the serializer sets on read;
            // the parsed width already tells whether it was there.
            get { return !double.IsNaN(legendWidth); }
            set { }
        }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public enum plotBaseTypeLegendPosition
    {
        /// <summary>
        /// XmlEnum fixes the text in the file; TopLeft, for example, is written as top-left.
        /// </summary>
        [XmlEnum("below")]
        below,

        [XmlEnum("top-left")]
        TopLeft,

        [XmlEnum("top-right")]
        TopRight,

        [XmlEnum("bottom-left")]
        BottomLeft,

        [XmlEnum("bottom-right")]
        BottomRight,

        /// <summary>
        /// The same value as <see cref="below"/>.
        /// </summary>
        [XmlIgnore]
        Below = below
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class trace2DType
    {
        [XmlElement("traceStyle")]
        public traceStyleType traceStyle { get; set; }

        [XmlAttribute("trace-label")]
        public string traceLabel { get; set; }

        /// <summary>
        /// Kept as text; nothing here parses it as a count.
        /// </summary>
        [XmlAttribute("num-of-points")]
        public string numofpoints { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class trace3DType
    {
        [XmlElement("traceStyle")]
        public traceStyleType traceStyle { get; set; }

        [XmlAttribute("surface-fill")]
        public string SurfaceFill { get; set; }
    }

    /// <summary>
    /// How a trace is drawn: its kind (the element's text), colour, line and symbol.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class traceStyleType
    {
        /// <summary>
        /// The element's text must be exactly one of the enum names, such as LINE or SCATTER; any
        /// other text makes deserialization fail.
        /// </summary>
        [XmlText]
        public traceStyleEnumCommonType Value { get; set; }

        [XmlAttribute("color")]
        public string color { get; set; }

        [XmlAttribute("line-style")]
        public traceLineStyle linestyle { get; set; }

        [XmlAttribute("line-weight")]
        public double lineweight { get; set; }

        [XmlAttribute("symbol")]
        public traceSymbolType symbol { get; set; }

        /// <summary>
        /// Starts at 1 and has no DefaultValue, so it is always written, and a missing attribute
        /// keeps 1.
        /// </summary>
        [XmlAttribute("symbol-frequency")]
        public uint symbolfrequency { get; set; } = 1;

        [XmlAttribute("symbol-weight")]
        public double symbolweight { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum traceStyleEnumCommonType
    {
        LINE,
        SCATTER,
        SURFACE,
        STEMTRACE,
        ERRORTRACE,
        BARTRACE
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum traceLineStyle
    {
        /// <summary>
        /// The zero value, which an unset line style holds.
        /// </summary>
        None,
        Solid,
        Dotted,
        Dashed,
        DashDotted,
        linestyle3
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum traceSymbolType
    {
        /// <summary>
        /// The zero value: a trace without a symbol attribute reads as None.
        /// </summary>
        None,
        Asterisk,
        Plus,
        Circle,
        FCircle,
        Square,
        FSquare,
        Diamond,
        FDiamond,
        Triangle,
        FTriangle
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class SizeType
    {
        /// <summary>
        /// No DefaultValue, so width and height are always written, including as 0.
        /// </summary>
        [XmlAttribute("width")]
        public double width { get; set; }

        [XmlAttribute("height")]
        public double height { get; set; }
    }

    /// <summary>
    /// A matrix of numbers: its size and its cells row by row.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class MatrixOfDoubles
    {
        /// <summary>
        /// Rows and Columns are strings and are not checked against the length of Cells here.
        /// </summary>
        [XmlAttribute("rows")]
        public string Rows { get; set; }

        [XmlAttribute("columns")]
        public string Columns { get; set; }

        /// <summary>
        /// A double array on an attribute is written as one space-separated list. For example, a
        /// 4×4 camera transform gives 16 numbers in a single cells attribute.
        /// </summary>
        [XmlAttribute("cells")]
        public double[] Cells { get; set; }
    }
}
