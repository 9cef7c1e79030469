// The worksheet file format's settings classes: calculation settings (schema calculation10) and
// presentation settings (schema presentation10), each written as a package part of its own.
// Element and attribute names are those the settings readers of Valbeza.Controls.Core use.
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Calculation settings: built-in variables, calculation behaviour and units.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    [XmlRoot("calculation", Namespace = XmlWorksheetData.CalculationNamespaceUri, IsNullable = false)]
    public class calculation
    {
        /// <summary>
        /// Holds the serializer for the calculation root. It is built on the first read of
        /// XmlSerializer and reused afterwards, because constructing an XmlSerializer generates
        /// serialization code and is costly.
        /// </summary>
        private static XmlSerializer _xmlSerializer;

        [XmlElement("builtInVariables")]
        public calculationBuiltInVariables builtInVariables { get; set; }

        [XmlElement("calculationBehavior")]
        public calculationCalculationBehavior calculationBehavior { get; set; }

        [XmlElement("units")]
        public calculationUnits units { get; set; }

        public static XmlSerializer XmlSerializer
        {
            get { return _xmlSerializer ?? (_xmlSerializer = new XmlSerializer(typeof(calculation))); }
        }
    }

    [XmlType(AnonymousType = true, Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    public class calculationBuiltInVariables
    {
        /// <summary>
        /// Each attribute in this class pairs a DefaultValue with an equal initializer. The
        /// serializer leaves out an attribute whose value equals its DefaultValue, and on read a
        /// missing attribute keeps the initializer value. So a new object writes an empty element
        /// and reads back unchanged, and changing only one side would change what a file without
        /// the attribute means. The xsd integer type maps to string in XmlSerializer, which is why
        /// the property and its default are the string "0".
        /// </summary>
        [XmlAttribute("array-origin", DataType = "integer")]
        [DefaultValue("0")]
        public string arrayorigin { get; set; } = "0";

        /// <summary>
        /// The default is compared exactly: a tolerance of 0.001 is left out of the file, while
        /// 0.0010001 is written.
        /// </summary>
        [XmlAttribute("convergence-tolerance")]
        [DefaultValue(0.001)]
        public double convergencetolerance { get; set; } = 0.001;

        [XmlAttribute("constraint-tolerance")]
        [DefaultValue(0.001)]
        public double constrainttolerance { get; set; } = 0.001;

        [XmlAttribute("random-seed", DataType = "integer")]
        [DefaultValue("1")]
        public string randomseed { get; set; } = "1";

        [XmlAttribute("prn-precision", DataType = "integer")]
        [DefaultValue("4")]
        public string prnprecision { get; set; } = "4";

        [XmlAttribute("prn-col-width", DataType = "integer")]
        [DefaultValue("8")]
        public string prncolwidth { get; set; } = "8";
    }

    [XmlType(AnonymousType = true, Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    public class calculationCalculationBehavior
    {
        /// <summary>
        /// Attributes that default to true are written only when false, for example
        /// automatic-recalculation="false". Those that default to false are written only when true,
        /// and they need no initializer because a bool already starts as false.
        /// </summary>
        [XmlAttribute("automatic-recalculation")]
        [DefaultValue(true)]
        public bool automaticrecalculation { get; set; } = true;

        [XmlAttribute("matrix-strict-singularity-check")]
        [DefaultValue(true)]
        public bool matrixstrictsingularitycheck { get; set; } = true;

        [XmlAttribute("optimize-expressions")]
        [DefaultValue(false)]
        public bool optimizeexpressions { get; set; }

        [XmlAttribute("exact-boolean")]
        [DefaultValue(true)]
        public bool exactboolean { get; set; } = true;

        [XmlAttribute("strings-use-origin")]
        [DefaultValue(false)]
        public bool stringsuseorigin { get; set; }

        [XmlAttribute("units-in-symbolics")]
        [DefaultValue(true)]
        public bool unitsinsymbolics { get; set; } = true;

        [XmlAttribute("constants-in-symbolics")]
        [DefaultValue(true)]
        public bool constantsinsymbolics { get; set; } = true;

        [XmlAttribute("bin-oct-hex-mode")]
        [DefaultValue(false)]
        public bool binocthexmode { get; set; }

        /// <summary>
        /// With no DefaultValue, a null engine name is left out. Any other string, including an
        /// empty one, is written.
        /// </summary>
        [XmlAttribute("symbolic-engine")]
        public string symbolicengine { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    public class calculationUnits
    {
        /// <summary>
        /// A null child element is not written. On read, a missing element leaves the property
        /// null, so code that reads units must handle null for either system.
        /// </summary>
        [XmlElement("currentUnitSystem")]
        public calculationUnitsCurrentUnitSystem currentUnitSystem { get; set; }

        [XmlElement("customUnitSystem")]
        public calculationUnitsCustomUnitSystem customUnitSystem { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    public class calculationUnitsCurrentUnitSystem
    {
        /// <summary>
        /// An enum attribute without a DefaultValue is always written. A new object holds SI, the
        /// member with value 0.
        /// </summary>
        [XmlAttribute("name")]
        public unitSystemType name { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    public class calculationUnitsCustomUnitSystem
    {
        [XmlElement("baseUnits")]
        public calculationUnitsCustomUnitSystemBaseUnits baseUnits { get; set; }

        [XmlElement("derivedUnits")]
        public calculationUnitsCustomUnitSystemDerivedUnits derivedUnits { get; set; }

        [XmlAttribute("base-unit-system")]
        public unitSystemType baseunitsystem { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    public class calculationUnitsCustomUnitSystemBaseUnits
    {
        /// <summary>
        /// XmlElement on an array writes each entry as a sibling unit element directly inside
        /// baseUnits, with no wrapper element. On read, the unit elements are collected into the
        /// array. A null array writes no unit elements.
        /// </summary>
        [XmlElement("unit")]
        public customUnitType[] unit { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    public class calculationUnitsCustomUnitSystemDerivedUnits
    {
        [XmlElement("unit")]
        public customUnitType[] unit { get; set; }
    }

    [XmlType(Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    public class customUnitType
    {
        [XmlAttribute("unit-name")]
        public string unitname { get; set; }

        [XmlAttribute("quantity-name")]
        public string quantityname { get; set; }
    }

    /// <summary>
    /// The worksheet's unit system. Customized marks a system whose units were changed.
    /// </summary>
    [XmlType(Namespace = XmlWorksheetData.CalculationNamespaceUri)]
    public enum unitSystemType
    {
        /// <summary>
        /// The XmlEnum names are the tokens stored in the file, and the member names exist only in
        /// C#. For example, SiTemperatureAsCelsius is written and read as
        /// si-temperature-as-celsius. A token not in this list makes deserialization fail with an
        /// InvalidOperationException.
        /// </summary>
        [XmlEnum("si")]
        SI,

        [XmlEnum("mks")]
        MKS,

        [XmlEnum("cgs")]
        CGS,

        [XmlEnum("us")]
        US,

        [XmlEnum("none")]
        None,

        [XmlEnum("custom")]
        Custom,

        [XmlEnum("si-temperature-as-celsius")]
        SiTemperatureAsCelsius,

        [XmlEnum("customized")]
        Customized
    }

    /// <summary>
    /// Presentation settings: page model, math rendering (formatting and result format) and text
    /// rendering (text styles).
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = PresentationNamespace)]
    [XmlRoot("presentation", Namespace = PresentationNamespace, IsNullable = false)]
    public class presentation
    {
        /// <summary>
        /// A constant, so that the XmlType and XmlRoot attributes of the presentation classes can
        /// use it. Each of them must use this exact string for its elements to fall in the same
        /// namespace.
        /// </summary>
        public const string PresentationNamespace = "http://schemas.valbeza.com/mathcad/settings/presentation10";

        private static XmlSerializer _xmlSerializer;

        [XmlElement("pageModel")]
        public presentationPageModel pageModel { get; set; }

        [XmlElement("mathRendering")]
        public presentationMathRendering mathRendering { get; set; }

        [XmlElement("textRendering")]
        public presentationTextRendering textRendering { get; set; }

        public static XmlSerializer XmlSerializer
        {
            // Built once on first read and then reused, in the same way as the calculation
            // serializer.
            get { return _xmlSerializer ?? (_xmlSerializer = new XmlSerializer(typeof(presentation))); }
        }
    }

    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public class presentationPageModel
    {
        /// <summary>
        /// Shared store for PageMargin and custommargin; null means the page has no custom margins.
        /// PageMargin is ignored by the serializer, so the custom-margin attribute is the only
        /// persisted form of this value.
        /// </summary>
        private Thickness? _pageMargin;

        /// <summary>
        /// The four enum attributes of the page model have no DefaultValue, so they are always
        /// written. The initializers give a new page model paper code 3 and orientation 1 (Letter
        /// and portrait by the enum comments), normal margins and grid size 1.
        /// </summary>
        [XmlAttribute("paper-code")]
        public presentationPageModelPapercode papercode { get; set; } = presentationPageModelPapercode.Item3;

        [XmlAttribute("orientation")]
        public presentationPageModelOrientation orientation { get; set; } = presentationPageModelOrientation.Item1;

        [XmlAttribute("margin-type")]
        public presentationPageModelMargintype margintype { get; set; } = presentationPageModelMargintype.normal;

        /// <summary>
        /// The margins of a custom margin type, in device-independent pixels.
        /// </summary>
        [XmlIgnore]
        public Thickness? PageMargin
        {
            get { return _pageMargin; }
            set { _pageMargin = value; }
        }

        /// <summary>
        /// <see cref="PageMargin"/> as "left,top,right,bottom".
        /// </summary>
        [XmlAttribute("custom-margin")]
        public string custommargin
        {
            get
            {
                // The invariant culture keeps '.' as the decimal separator, so the ',' between
                // values cannot clash with a decimal comma. For example, Thickness(72, 72, 54.5,
                // 72) yields "72,72,54.5,72". Without a margin the getter returns null, and the
                // serializer then leaves the attribute out.
                return _pageMargin.HasValue
                    ? string.Join(",", new[] { _pageMargin.Value.Left, _pageMargin.Value.Top, _pageMargin.Value.Right, _pageMargin.Value.Bottom }.Select(v => v.ToString(CultureInfo.InvariantCulture)))
                    : null;
            }
            set
            {
                // A missing or empty attribute clears the margin. A page model read without
                // custom-margin therefore has a null PageMargin.
                if (string.IsNullOrEmpty(value))
                {
                    _pageMargin = null;
                    return;
                }
                // Each comma-separated part must parse as an invariant-culture double, or
                // double.Parse throws a FormatException. White space around a number is accepted.
                var parts = value.Split(',').Select(part => double.Parse(part, CultureInfo.InvariantCulture)).ToArray();
                // The parts are taken in left, top, right, bottom order, the same order the getter
                // writes. Fewer than four parts throw an IndexOutOfRangeException, and parts past
                // the fourth are ignored.
                _pageMargin = new Thickness(parts[0], parts[1], parts[2], parts[3]);
            }
        }

        [XmlAttribute("grid-size")]
        public presentationPageModelGridsize gridsize { get; set; } = presentationPageModelGridsize.Item1;

        [XmlAttribute("show-grid")]
        [DefaultValue(false)]
        public bool showgrid { get; set; }

        [XmlAttribute("show-page-frame")]
        [DefaultValue(false)]
        public bool showpageframe { get; set; }

        [XmlAttribute("show-header-frame")]
        [DefaultValue(false)]
        public bool showheaderframe { get; set; }

        [XmlAttribute("show-footer-frame")]
        [DefaultValue(false)]
        public bool showfooterframe { get; set; }

        [XmlAttribute("is-solve-block-label-visible")]
        [DefaultValue(true)]
        public bool issolveblocklabelvisible { get; set; } = true;

        [XmlAttribute("is-first-page-header-footer-different")]
        [DefaultValue(false)]
        public bool isfirstpageheaderfooterdifferent { get; set; }

        /// <summary>
        /// The xsd positiveInteger type also maps to string. The default is therefore compared as
        /// text: "1" is left out, but "01" is written.
        /// </summary>
        [XmlAttribute("starting-page-number", DataType = "positiveInteger")]
        [DefaultValue("1")]
        public string startingpagenumber { get; set; } = "1";
    }

    /// <summary>
    /// Paper size: 0 A3, 1 A4, 2 A5, 3 Letter, 4 Legal, and Tabloid.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public enum presentationPageModelPapercode
    {
        [XmlEnum("0")]
        Item0,

        [XmlEnum("1")]
        Item1,

        [XmlEnum("2")]
        Item2,

        [XmlEnum("3")]
        Item3,

        [XmlEnum("4")]
        Item4,

        /// <summary>
        /// Without an XmlEnum, the member name itself is the token, so this value is written as
        /// "tabloid" while the other paper codes are digits.
        /// </summary>
        tabloid
    }

    /// <summary>
    /// 0 landscape, 1 portrait.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public enum presentationPageModelOrientation
    {
        [XmlEnum("0")]
        Item0,

        [XmlEnum("1")]
        Item1
    }

    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public enum presentationPageModelMargintype
    {
        /// <summary>
        /// These members have no XmlEnum, so their names are the written tokens. For example,
        /// custom is stored as margin-type="custom", the margin type whose values custom-margin
        /// holds.
        /// </summary>
        normal,
        narrow,
        wide,
        none,
        custom
    }

    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public enum presentationPageModelGridsize
    {
        [XmlEnum("0")]
        Item0,

        [XmlEnum("1")]
        Item1,

        [XmlEnum("2")]
        Item2
    }

    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public class presentationMathRendering
    {
        [XmlElement("formatting")]
        public mathFormattingType formatting { get; set; }

        /// <summary>
        /// The result format, written in the worksheet namespace as the settings reader expects.
        /// </summary>
        [XmlElement("results", Namespace = RegionSerialization.WorksheetNamespace)]
        public resultFormatType results { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public enum presentationMathRenderingMathStyleFontweight
    {
        normal,
        bold
    }

    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public enum presentationMathRenderingMathStyleFontstyle
    {
        normal,
        italic
    }

    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public enum presentationMathRenderingOperatorsDerivative
    {
        derivative,
        partial
    }

    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public class presentationTextRendering
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances when reading.
        /// </summary>
        public presentationTextRendering()
        {
        }

        public presentationTextRendering(presentationTextRenderingTextStyle[] textStyles)
        {
            // Keeps the array reference it is given, so later changes to that array show in the
            // written styles.
            this.textStyles = textStyles;
        }

        /// <summary>
        /// The entries are written wrapped, as textStyles containing one textStyle element per
        /// style. A null array leaves out the wrapper, and an empty array writes an empty
        /// textStyles element.
        /// </summary>
        [XmlArray("textStyles")]
        [XmlArrayItem("textStyle")]
        public presentationTextRenderingTextStyle[] textStyles { get; set; }

        /// <summary>
        /// Left out when the value equals "en-US". On read, a missing attribute keeps "en-US" from
        /// the initializer.
        /// </summary>
        [XmlAttribute("proofing-language")]
        [DefaultValue("en-US")]
        public string ProofingLanguage { get; set; } = "en-US";
    }

    /// <summary>
    /// A text style; only the attributes that were set are written.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = presentation.PresentationNamespace)]
    public class presentationTextRenderingTextStyle
    {
        /// <summary>
        /// Backing fields for the three value-type attributes. A value type cannot be null, so the
        /// matching Specified flags record whether each one was set.
        /// </summary>
        private float _fontsize;
        private presentationMathRenderingMathStyleFontweight _fontweight;
        private presentationMathRenderingMathStyleFontstyle _fontstyle;

        [XmlAttribute("name")]
        public string name { get; set; }

        [XmlAttribute("style-key")]
        public string styleKey { get; set; }

        [XmlAttribute("based-on-key")]
        public string basedOnKey { get; set; }

        [XmlAttribute("font-family")]
        public string fontfamily { get; set; }

        [XmlAttribute("font-size")]
        public float fontsize
        {
            get { return _fontsize; }
            set
            {
                // Every assignment, whether by code or by the serializer on read, sets the
                // Specified flag. Even a size of 0 assigned explicitly is therefore written.
                _fontsize = value;
                fontsizeSpecified = true;
            }
        }

        /// <summary>
        /// The serializer looks for a public bool named after the member plus Specified. It writes
        /// font-size only when this flag is true, and it sets the flag when reading the attribute.
        /// For example, a style whose code sets only fontweight to bold is written with
        /// font-weight="bold" and neither font-size nor font-style. Setting the flag back to false
        /// hides the value without clearing it.
        /// </summary>
        [XmlIgnore]
        public bool fontsizeSpecified { get; set; }

        [XmlAttribute("font-weight")]
        public presentationMathRenderingMathStyleFontweight fontweight
        {
            get { return _fontweight; }
            set
            {
                _fontweight = value;
                fontweightSpecified = true;
            }
        }

        [XmlIgnore]
        public bool fontweightSpecified { get; set; }

        [XmlAttribute("font-style")]
        public presentationMathRenderingMathStyleFontstyle fontstyle
        {
            get { return _fontstyle; }
            set
            {
                _fontstyle = value;
                fontstyleSpecified = true;
            }
        }

        [XmlIgnore]
        public bool fontstyleSpecified { get; set; }

        /// <summary>
        /// These string attributes are left out when null and are stored as plain text, not parsed
        /// here.
        /// </summary>
        [XmlAttribute("underline")]
        public string underline { get; set; }

        [XmlAttribute("foreground")]
        public string foreground { get; set; }

        [XmlAttribute("margin")]
        public string margin { get; set; }

        [XmlAttribute("marker-style")]
        public string markerStyle { get; set; }

        [XmlAttribute("text-indent")]
        public string textIndent { get; set; }

        [XmlAttribute("text-align")]
        public string textAlignment { get; set; }
    }
}
