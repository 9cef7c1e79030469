// The worksheet file format's math classes (schemas worksheet50 and math50): math regions and
// values, their formatting override and result format, and the math50 matrix and its cells.
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Math given as math50 markup.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class valueType
    {
        /// <summary>
        /// The math50 elements.
        /// </summary>
        [XmlAnyElement]
        public XmlNode[] InnerXml { get; set; }
    }

    /// <summary>
    /// A math region: its math50 markup, result reference, result format and flags.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class mathType : IMC14AnnotationProvider, ICalculationHideable
    {
        /// <summary>
        /// The math50 elements.
        /// </summary>
        [XmlAnyElement]
        public XmlNode[] InnerXml { get; set; }

        /// <summary>
        /// The s-expression of the math, when it was typed over.
        /// </summary>
        [XmlElement("sExpression")]
        public string[] EquationSExpression { get; set; }

        [XmlElement("resultFormat")]
        public resultFormatType resultFormat { get; set; }

        [XmlElement("formattingOverride")]
        public mathFormattingType formattingOverride { get; set; }

        [XmlAttribute("result-ref")]
        public int resultRef { get; set; }

        [XmlIgnore]
        public bool resultRefSpecified { get; set; }

        [XmlAttribute("disable-calc")]
        [DefaultValue(false)]
        public bool disablecalc { get; set; }

        /// <summary>
        /// The error the legacy worksheet stored for the math.
        /// </summary>
        [XmlAttribute("error")]
        public string error { get; set; }

        [XmlAttribute("lhs-of-definition-visibility")]
        [DefaultValue(LhsOfDefinitionVisibility.Default)]
        public LhsOfDefinitionVisibility visibilityLhsOfDefinition { get; set; }

        [XmlAttribute("symbolic-eval-keywords-visible")]
        [DefaultValue(true)]
        public bool symbolicEvalKeywordsVisibilityState { get; set; } = true;

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; } = new List<string>();

        [XmlIgnore]
        public bool IsCalculationDisabled => disablecalc;

        public void AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType annotation) => MC14Annotations.Add(this, annotation);

        public void AddMC14ConversionLossAnnotations(IEnumerable<MC14ConversionAnnotationType> annotations) => MC14Annotations.Add(this, annotations);
    }

    /// <summary>
    /// How the legacy worksheet showed math operators, as far as converting its math needs it.
    /// </summary>
    public interface IWorksheetMathPresentation
    {
        /// <summary>
        /// Whether derivatives are shown as derivatives or as partial derivatives.
        /// </summary>
        presentationMathRenderingOperatorsDerivative getDerivativeStyle { get; }
    }

    /// <summary>
    /// How the left side of a definition is shown.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum LhsOfDefinitionVisibility
    {
        Default,
        ShowWithoutArguments,
        Hidden
    }

    /// <summary>
    /// Font and colours set on one math region instead of the worksheet's math format.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class mathFormattingType
    {
        [XmlAttribute("font-family")]
        public string FontFamily { get; set; }

        [XmlAttribute("font-size")]
        public double FontSize { get; set; }

        [XmlIgnore]
        public bool FontSizeSpecified { get; set; }

        [XmlAttribute("bold")]
        public bool Bold { get; set; }

        [XmlIgnore]
        public bool BoldSpecified { get; set; }

        [XmlAttribute("italic")]
        public bool Italic { get; set; }

        [XmlIgnore]
        public bool ItalicSpecified { get; set; }

        [XmlAttribute("underline")]
        public bool Underline { get; set; }

        [XmlIgnore]
        public bool UnderlineSpecified { get; set; }

        [XmlAttribute("color")]
        public string ForegroundColor { get; set; }

        [XmlAttribute("background-color")]
        public string BackgroundColor { get; set; }
    }

    /// <summary>
    /// How results are shown: the number format (one of the format types), matrix, unit and table
    /// display.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class resultFormatType
    {
        [XmlElement("general", typeof(resultFormatTypeGeneral))]
        [XmlElement("decimal", typeof(resultFormatDecimalType))]
        [XmlElement("scientific", typeof(resultFormatScientificType))]
        [XmlElement("engineering", typeof(resultFormatEngineeringType))]
        [XmlElement("percent", typeof(resultFormatPercentType))]
        public object Item { get; set; }

        [XmlElement("matrix")]
        public matrixFormatType matrix { get; set; }

        [XmlElement("unit")]
        public resultFormatTypeUnit unit { get; set; }

        [XmlElement("table")]
        public resultFormatTypeTable table { get; set; }

        [XmlAttribute("numeric-only")]
        [DefaultValue(false)]
        public bool numericonly { get; set; }
    }

    /// <summary>
    /// Settings shared by the number format types.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public abstract class resultFormatBaseType
    {
        [XmlAttribute("precision")]
        public string precision { get; set; } = "3";

        [XmlAttribute("show-trailing-zeros")]
        public bool showtrailingzeros { get; set; }

        [XmlAttribute("radix")]
        public radixType radix { get; set; }

        [XmlAttribute("imaginary-value")]
        public resultFormatGeneralTypeImaginaryvalue imaginaryvalue { get; set; }

        [XmlAttribute("complex-threshold")]
        public string complexthreshold { get; set; }

        [XmlAttribute("zero-threshold")]
        public string zerothreshold { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class resultFormatGeneralType : resultFormatBaseType
    {
        [XmlAttribute("exponential-threshold")]
        public string exponentialthreshold { get; set; }

        [XmlAttribute("use-engineering-format")]
        [DefaultValue(false)]
        public bool useengineeringformat { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class resultFormatTypeGeneral : resultFormatGeneralType
    {
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class resultFormatDecimalType : resultFormatBaseType
    {
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class resultFormatPercentType : resultFormatBaseType
    {
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class resultFormatScientificType : resultFormatBaseType
    {
        [XmlAttribute("use-e-notation")]
        public bool useenotation { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class resultFormatEngineeringType : resultFormatBaseType
    {
        [XmlAttribute("use-e-notation")]
        public bool useenotation { get; set; }
    }

    /// <summary>
    /// Radix of shown numbers; the order is that of NumberFormat.RadixStyles, as the number format
    /// serializer casts one to the other.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum radixType
    {
        dec,
        bin,
        oct,
        hex
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum resultFormatGeneralTypeImaginaryvalue
    {
        i,
        j,
        polarRadians,
        polarPiRadians,
        polarDegrees
    }

    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class matrixFormatType
    {
        [XmlAttribute("expand-nested-arrays")]
        [DefaultValue(false)]
        public bool expandnestedarrays { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class resultFormatTypeUnit
    {
        [XmlAttribute("format-units")]
        [DefaultValue(true)]
        public bool formatunits { get; set; } = true;

        [XmlAttribute("simplify-units")]
        [DefaultValue(true)]
        public bool simplifyunits { get; set; } = true;

        [XmlAttribute("fractional-unit-exponent")]
        [DefaultValue(false)]
        public bool fractionalunitexponent { get; set; }
    }

    /// <summary>
    /// Results shown as a table; the table takes its default options.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class resultFormatTypeTable
    {
    }

    /// <summary>
    /// A math50 matrix: its size and its cells, column by column.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.MathNamespace)]
    [XmlRoot("matrix", Namespace = RegionSerialization.MathNamespace)]
    public class matrix
    {
        private static XmlSerializer _xmlSerializer;

        /// <summary>
        /// The part of the matrix that is shown, when it is not the whole.
        /// </summary>
        [XmlElement("display")]
        public matrixDisplay display { get; set; }

        [XmlElement("real", typeof(real))]
        [XmlElement("imag", typeof(imag))]
        [XmlElement("complex", typeof(complex))]
        [XmlElement("str", typeof(str))]
        [XmlElement("matrix", typeof(matrix))]
        [XmlElement("placeholder", typeof(placeholder))]
        public object[] Items { get; set; }

        [XmlAttribute("rows")]
        public string rows { get; set; }

        [XmlAttribute("cols")]
        public string cols { get; set; }

        public static XmlSerializer XmlSerializer
        {
            get { return _xmlSerializer ?? (_xmlSerializer = new XmlSerializer(typeof(matrix))); }
        }
    }

    /// <summary>
    /// The shown part of a matrix: its size ("rows,cols") and the offset of its first cell.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = RegionSerialization.MathNamespace)]
    public class matrixDisplay
    {
        [XmlAttribute("size")]
        public string size { get; set; }

        [XmlAttribute("offset")]
        public string offset { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.MathNamespace)]
    public class real
    {
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.MathNamespace)]
    public class imag
    {
        [XmlAttribute("symbol")]
        public imagSymbol symbol { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.MathNamespace)]
    public enum imagSymbol
    {
        i,
        j
    }

    [XmlType(Namespace = RegionSerialization.MathNamespace)]
    public class complex
    {
        [XmlElement("real")]
        public real real { get; set; }

        [XmlElement("imag")]
        public imag imag { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.MathNamespace)]
    public class str
    {
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(Namespace = RegionSerialization.MathNamespace)]
    public class placeholder
    {
    }
}
