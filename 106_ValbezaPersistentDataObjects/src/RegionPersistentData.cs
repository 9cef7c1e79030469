namespace Valbeza.PersistentDataObjects {
    using System.Xml.Serialization;
    using System;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public partial class MC14resultFormatScientificType : IMathcad14NumberFormat {
        private MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalueField;

        private string precisionField;

        private string complexthresholdField;

        private string zerothresholdField;

        private MC14RadixType radixField;

        private bool radixFieldSpecified;

        private bool showtrailingzerosField;

        private bool useenotationField;

        /// <remarks/>
        public MC14resultFormatScientificType() {
            this.imaginaryvalueField = MC14resultFormatGeneralTypeImaginaryvalue.i;
            this.precisionField = "3";
            this.complexthresholdField = "10";
            this.zerothresholdField = "15";
            this.radixField = MC14RadixType.dec;
            this.showtrailingzerosField = false;
            this.useenotationField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("imaginary-value")]
        [System.ComponentModel.DefaultValueAttribute(MC14resultFormatGeneralTypeImaginaryvalue.i)]
        public MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalue {
            get {
                return this.imaginaryvalueField;
            }
            set {
                this.imaginaryvalueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("3")]
        public string precision {
            get {
                return this.precisionField;
            }
            set {
                this.precisionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("complex-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("10")]
        public string complexthreshold {
            get {
                return this.complexthresholdField;
            }
            set {
                this.complexthresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("zero-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("15")]
        public string zerothreshold {
            get {
                return this.zerothresholdField;
            }
            set {
                this.zerothresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MC14RadixType radix {
            get {
                return this.radixField;
            }
            set {
                this.radixField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool radixSpecified {
            get {
                return this.radixFieldSpecified;
            }
            set {
                this.radixFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("show-trailing-zeros")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showtrailingzeros {
            get {
                return this.showtrailingzerosField;
            }
            set {
                this.showtrailingzerosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("use-e-notation")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool useenotation {
            get {
                return this.useenotationField;
            }
            set {
                this.useenotationField = value;
            }
        }

        public Mathcad14NumberFormatNotation NumberFormatNotation {
            get {
                return Mathcad14NumberFormatNotation.Scientific;
            }
        }

        public bool ShowTrailingZeros {
            get {
                return showtrailingzeros;
            }
        }

        public uint Precision {
            get {
                return uint.Parse(this.precision);
            }
        }

        public uint ExponentialThreshold {
            get {
    	        throw new NotImplementedException();
            }
        }

        public bool ShowExponentsInEngineeringFormat {
            get {
                throw new NotImplementedException();
            }
        }

        public bool ShowExponentsAsE {
            get {
                return useenotation;
            }
        }

        public uint FractionPrecision {
            get {
                throw new NotImplementedException();
            }
        }

        public bool UseMixedNumbers {
            get {
                throw new NotImplementedException();
            }
        }

        public bool IsNumericOnly {
            get {
                throw new NotImplementedException();
            }
        }

        #region IMathcad14NumberFormat Members


        public string Radix
        {
            get { throw new NotImplementedException(); }
        }

        public string Imaginary
        {
            get { return imaginaryvalue.ToString(); }
        }

        public uint ZeroThreshold
        {
            get { return (uint)int.Parse(this.zerothreshold); }
        }

        public uint ComplexThreshold
        {
            get { return (uint)int.Parse(this.complexthreshold); }
        }

        public string DisplayStyle
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsExpandedNestedArrays
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFormatUnits
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsSimplifyUnits
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFractionalUnitExponent
        {
            get { throw new NotImplementedException(); }
        }
        #endregion
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public partial class MC14resultFormatDecimalType : IMathcad14NumberFormat {
        private MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalueField;

        private string precisionField;

        private string complexthresholdField;

        private string zerothresholdField;

        private MC14RadixType radixField;

        private bool showtrailingzerosField;

        /// <remarks/>
        public MC14resultFormatDecimalType() {
            this.imaginaryvalueField = MC14resultFormatGeneralTypeImaginaryvalue.i;
            this.precisionField = "3";
            this.complexthresholdField = "10";
            this.zerothresholdField = "15";
            this.radixField = MC14RadixType.dec;
            this.showtrailingzerosField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("imaginary-value")]
        [System.ComponentModel.DefaultValueAttribute(MC14resultFormatGeneralTypeImaginaryvalue.i)]
        public MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalue {
            get {
                return this.imaginaryvalueField;
            }
            set {
                this.imaginaryvalueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("3")]
        public string precision {
            get {
                return this.precisionField;
            }
            set {
                this.precisionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("complex-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("10")]
        public string complexthreshold {
            get {
                return this.complexthresholdField;
            }
            set {
                this.complexthresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("zero-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("15")]
        public string zerothreshold {
            get {
                return this.zerothresholdField;
            }
            set {
                this.zerothresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MC14RadixType.dec)]
        public MC14RadixType radix {
            get {
                return this.radixField;
            }
            set {
                this.radixField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("show-trailing-zeros")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showtrailingzeros {
            get {
                return this.showtrailingzerosField;
            }
            set {
                this.showtrailingzerosField = value;
            }
        }

        public Mathcad14NumberFormatNotation NumberFormatNotation {
            get {
                return Mathcad14NumberFormatNotation.Decimal;
            }
        }

        public bool ShowTrailingZeros {
            get {
    	        return showtrailingzeros;
            }
        }

        public uint Precision {
            get {
    	        return uint.Parse(this.precision);
            }
        }

        public bool ShowExponentsInEngineeringFormat {
            get {
                throw new NotImplementedException();
            }
        }

        public uint ExponentialThreshold {
            get {
                throw new NotImplementedException();
            }
        }

        public bool ShowExponentsAsE {
            get {
                throw new NotImplementedException();
            }
        }

        public uint FractionPrecision {
            get {
                throw new NotImplementedException();
            }
        }

        public bool UseMixedNumbers {
            get {
                throw new NotImplementedException();
            }
        }

        public bool IsNumericOnly {
            get {
                throw new NotImplementedException();
            }
        }

        #region IMathcad14NumberFormat Members


        public string Radix
        {
            get { return radix.ToString(); }
        }

        public string Imaginary
        {
            get { return imaginaryvalue.ToString(); }
        }

        public uint ZeroThreshold
        {
            get { return (uint)int.Parse(this.zerothreshold); }
        }

        public uint ComplexThreshold
        {
            get { return (uint)int.Parse(this.complexthreshold); }
        }

        public string DisplayStyle
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsExpandedNestedArrays
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFormatUnits
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsSimplifyUnits
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFractionalUnitExponent
        {
            get { throw new NotImplementedException(); }
        }
        #endregion
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public partial class MC14resultFormatGeneralType : IMathcad14NumberFormat {
        private MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalueField;

        private string precisionField;

        private string complexthresholdField;

        private string zerothresholdField;

        private MC14RadixType radixField;

        private bool showtrailingzerosField;

        private bool useengineeringformatField;

        private string exponentialthresholdField;

        /// <remarks/>
        public MC14resultFormatGeneralType() {
            this.imaginaryvalueField = MC14resultFormatGeneralTypeImaginaryvalue.i;
            this.precisionField = "3";
            this.complexthresholdField = "10";
            this.zerothresholdField = "15";
            this.radixField = MC14RadixType.dec;
            this.showtrailingzerosField = false;
            this.useengineeringformatField = false;
            this.exponentialthresholdField = "3";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("imaginary-value")]
        [System.ComponentModel.DefaultValueAttribute(MC14resultFormatGeneralTypeImaginaryvalue.i)]
        public MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalue {
            get {
                return this.imaginaryvalueField;
            }
            set {
                this.imaginaryvalueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("3")]
        public string precision {
            get {
                return this.precisionField;
            }
            set {
                this.precisionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("complex-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("10")]
        public string complexthreshold {
            get {
                return this.complexthresholdField;
            }
            set {
                this.complexthresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("zero-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("15")]
        public string zerothreshold {
            get {
                return this.zerothresholdField;
            }
            set {
                this.zerothresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MC14RadixType.dec)]
        public MC14RadixType radix {
            get {
                return this.radixField;
            }
            set {
                this.radixField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("show-trailing-zeros")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showtrailingzeros {
            get {
                return this.showtrailingzerosField;
            }
            set {
                this.showtrailingzerosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("use-engineering-format")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool useengineeringformat {
            get {
                return this.useengineeringformatField;
            }
            set {
                this.useengineeringformatField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("exponential-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("3")]
        public string exponentialthreshold {
            get {
                return this.exponentialthresholdField;
            }
            set {
                this.exponentialthresholdField = value;
            }
        }

        public Mathcad14NumberFormatNotation NumberFormatNotation {
            get {
    	        return Mathcad14NumberFormatNotation.General;
            }
        }

        public bool ShowTrailingZeros {
            get {
    	        return showtrailingzeros;
            }
        }

        public uint Precision
        {
            get {
    	        return uint.Parse(this.precision);
            }
        }

        public uint ExponentialThreshold {
            get {
                return (uint)int.Parse(this.exponentialthreshold);
            }
        }

        public bool ShowExponentsInEngineeringFormat {
            get {
                return useengineeringformat;		
            }
        }

        public bool ShowExponentsAsE {
            get {
                throw new NotImplementedException();
            }
        }

        public uint FractionPrecision {
            get {
                throw new NotImplementedException();
            }
        }

        public bool UseMixedNumbers {
            get {
                throw new NotImplementedException();
            }
        }

        public bool IsNumericOnly {
            get {
                throw new NotImplementedException();
            }
        }


        #region IMathcad14NumberFormat Members


        public string Radix
        {
            get { return radix.ToString(); }
        }

        public string Imaginary
        {
            get { return imaginaryvalue.ToString(); }
        }

        public uint ZeroThreshold
        {
            get { return (uint)int.Parse(this.zerothreshold); }
        }

        public uint ComplexThreshold
        {
            get { return (uint)int.Parse(this.complexthreshold); }
        }

        public string DisplayStyle
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsExpandedNestedArrays
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFormatUnits
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsSimplifyUnits
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFractionalUnitExponent
        {
            get { throw new NotImplementedException(); }
        }
        #endregion
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public partial class MC14resultFormatType {
        
        private object itemField;

        private MC14resultFormatTypeMatrix matrixField;

        private MC14resultFormatTypeUnit unitField;

        private MC14resultFormatTypeTable tableField;

        private bool numericonlyField;

        /// <remarks/>
        public MC14resultFormatType() {
            this.numericonlyField = true;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("decimal", typeof(MC14resultFormatDecimalType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("engineering", typeof(MC14resultFormatEngineeringType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("fraction", typeof(MC14resultFormatFractionType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("general", typeof(MC14resultFormatTypeGeneral), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("scientific", typeof(MC14resultFormatScientificType), Order=0)]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MC14resultFormatTypeMatrix matrix {
            get {
                return this.matrixField;
            }
            set {
                this.matrixField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public MC14resultFormatTypeUnit unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public MC14resultFormatTypeTable table {
            get {
                return this.tableField;
            }
            set {
                this.tableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("numeric-only")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool numericonly {
            get {
                return this.numericonlyField;
            }
            set {
                this.numericonlyField = value;
            }
        }

        private const string _rootAttributeName = "results";

        private static readonly System.Type _typeOfThis = typeof(MC14resultFormatType);

        private static System.Xml.Serialization.XmlSerializer _xmlSerializer = null;

        #region Xml Serializer Support
        public static System.Xml.Serialization.XmlSerializer XmlSerializer {
            get {
                if (_xmlSerializer == null) {
                    using (new Valbeza.Xml.XmlSerializerCreationWrapper()) {
                        _xmlSerializer = new System.Xml.Serialization.XmlSerializer(_typeOfThis,
                            new System.Xml.Serialization.XmlRootAttribute(_rootAttributeName) { Namespace = "http://schemas.selnozo.com/worksheet30" });
                    }
                }

                return _xmlSerializer;
            }
        }
        #endregion
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public partial class MC14resultFormatTypeGeneral : MC14resultFormatGeneralType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public partial class MC14resultFormatTypeMatrix : IMathcad14MatrixFormat {
        private MC14matrixDisplayStyleType displaystyleField;

        private bool expandnestedarraysField;

        /// <remarks/>
        public MC14resultFormatTypeMatrix() {
            this.displaystyleField = MC14matrixDisplayStyleType.auto;
            this.expandnestedarraysField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("display-style")]
        [System.ComponentModel.DefaultValueAttribute(MC14matrixDisplayStyleType.auto)]
        public MC14matrixDisplayStyleType displaystyle {
            get {
                return this.displaystyleField;
            }
            set {
                this.displaystyleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("expand-nested-arrays")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool expandnestedarrays {
            get {
                return this.expandnestedarraysField;
            }
            set {
                this.expandnestedarraysField = value;
            }
        }

        #region IMathcad14MatrixFormat Members

        public string DisplayStyle {
	        get { return displaystyle.ToString(); }
        }

        public bool IsExpandedNestedArrays {
            get { return expandnestedarrays; }
        }

        #endregion
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public partial class MC14resultFormatTypeUnit : IMathcad14UnitFormat {
        private bool formatunitsField;

        private bool simplifyunitsField;

        private bool fractionalunitexponentField;

        /// <remarks/>
        public MC14resultFormatTypeUnit() {
            this.formatunitsField = true;
            this.simplifyunitsField = true;
            this.fractionalunitexponentField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("format-units")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool formatunits {
            get {
                return this.formatunitsField;
            }
            set {
                this.formatunitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("simplify-units")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool simplifyunits {
            get {
                return this.simplifyunitsField;
            }
            set {
                this.simplifyunitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("fractional-unit-exponent")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool fractionalunitexponent {
            get {
                return this.fractionalunitexponentField;
            }
            set {
                this.fractionalunitexponentField = value;
            }
        }

        #region IMathcad14UnitFormat Members

        public bool IsFormatUnits {
	        get {return this.formatunits;}
        }

        public bool IsSimplifyUnits {
	        get {return this.simplifyunits;}
        }

        public bool IsFractionalUnitExponent {
	        get {return this.fractionalunitexponent;}
        }

        #endregion
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public partial class MC14resultFormatTypeTable : IMathcad14TableFormat {
        
        private string itemidrefField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("item-idref", DataType="nonNegativeInteger")]
        public string itemidref {
            get {
                return this.itemidrefField;
            }
            set {
                this.itemidrefField = value;
            }
        }
    }

    public struct Mathcad14RgbColor
    {
        private readonly byte _red;
        private readonly byte _green;
        private readonly byte _blue;

        public Mathcad14RgbColor(byte red, byte green, byte blue)
        {
            _red = red;
            _green = green;
            _blue = blue;
        }

        public byte Red
        {
            get { return _red; }
        }

        public byte Green
        {
            get { return _green; }
        }

        public byte Blue
        {
            get { return _blue; }
        }
    }

    public struct Mathcad14RgbaColor
    {
        private readonly Mathcad14RgbColor _rgb;
        private readonly byte _alpha;

        public Mathcad14RgbaColor(byte red, byte green, byte blue, byte alpha)
        {
            _rgb = new Mathcad14RgbColor(red, green, blue);
            _alpha = alpha;
        }

        public byte Red
        {
            get { return _rgb.Red; }
        }

        public byte Green
        {
            get { return _rgb.Green; }
        }

        public byte Blue
        {
            get { return _rgb.Blue; }
        }

        public byte Alpha
        {
            get { return _alpha; }
        }
    }

    public struct WebControlDataTableElement
    {
        public WebControlDataTableElement(string name, string value, bool isSelected)
        {
            Name = name;
            Value = value;
            IsSelected = isSelected;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Value
        {
            get;
            private set;
        }

        public bool IsSelected
        {
            get;
            private set;
        }
    }

    public struct Mathcad14SelnozoControlFont
    {
        public string Name
        {
            get;
        }

        public string Size
        {
            get;
        }

        public Mathcad14SelnozoControlFontStyle Style
        {
            get;
        }

        public bool IsStrikeout
        {
            get;
        }

        public bool IsUnderline
        {
            get;
        }

        public Mathcad14SelnozoControlFont(string name, string size, Mathcad14SelnozoControlFontStyle style, bool isStrikeout, bool isUnderline)
        {
            Name = name;
            Size = size;
            Style = style;
            IsStrikeout = isStrikeout;
            IsUnderline = isUnderline;
        }
    }

    public struct Mathcad14SelnozoControlButtonProperties : IMathcad14SelnozoControlProperties
    {
        public string Caption
        {
            get;
        }

        public bool AutoSize
        {
            get;
        }

        public bool LeftText
        {
            get;
        }

        public bool Multiline
        {
            get;
        }

        public bool PushLike
        {
            get;
        }

        public bool Bitmap
        {
            get;
        }

        public bool Icon
        {
            get;
        }

        public bool Flat
        {
            get;
        }

        public short GroupId
        {
            get;
        }

        public short ButtonId
        {
            get;
        }

        public string HorAlignment
        {
            get;
        }

        public string VerAlignment
        {
            get;
        }

        public Mathcad14SelnozoControlButtonProperties(string caption, bool autoSize, bool leftText, bool multiline, bool pushLike, bool bitmap, bool icon, bool flat, short groupID, short buttonID, string horAlignment, string verAlignment)
        {
            Caption = caption;
            AutoSize = autoSize;
            LeftText = leftText;
            Multiline = multiline;
            PushLike = pushLike;
            Bitmap = bitmap;
            Icon = icon;
            Flat = flat;
            GroupId = groupID;
            ButtonId = buttonID;
            HorAlignment = horAlignment;
            VerAlignment = verAlignment;
        }
    }

    public struct Mathcad14SelnozoControlTextBoxProperties : IMathcad14SelnozoControlProperties
    {
        public string Text
        {
            get;
        }

        public bool Multiline
        {
            get;
        }

        public bool Number
        {
            get;
        }

        public bool HScroll
        {
            get;
        }

        public bool AutoHScroll
        {
            get;
        }

        public bool VScroll
        {
            get;
        }

        public bool AutoVScroll
        {
            get;
        }

        public bool Password
        {
            get;
        }

        public bool NoHideSelect
        {
            get;
        }

        public bool OemConvert
        {
            get;
        }

        public bool WantsReturn
        {
            get;
        }

        public bool Border
        {
            get;
        }

        public bool Uppercase
        {
            get;
        }

        public bool Lowercase
        {
            get;
        }

        public bool ReadOnly
        {
            get;
        }

        public bool ClientEdge
        {
            get;
        }

        public bool RightToLeft
        {
            get;
        }

        public bool LeftScrollBar
        {
            get;
        }

        public Mathcad14SelnozoControlTextBoxProperties(string text, bool multiline, bool number, bool hScroll, bool autoHScroll, bool vScroll, bool autoVScroll, bool password, bool noHideSelect, bool oemConvert, bool wantsReturn, bool border, bool uppercase, bool lowercase, bool readOnly, bool clientEdge, bool rightToLeft, bool leftScrollBar)
        {
            Text = text;
            Multiline = multiline;
            Number = number;
            HScroll = hScroll;
            AutoHScroll = autoHScroll;
            VScroll = vScroll;
            AutoVScroll = autoVScroll;
            Password = password;
            NoHideSelect = noHideSelect;
            OemConvert = oemConvert;
            WantsReturn = wantsReturn;
            Border = border;
            Uppercase = uppercase;
            Lowercase = lowercase;
            ReadOnly = readOnly;
            ClientEdge = clientEdge;
            RightToLeft = rightToLeft;
            LeftScrollBar = leftScrollBar;
        }
    }

    public struct Mathcad14SelnozoControlListBoxProperties : IMathcad14SelnozoControlProperties
    {
        public int CurSel
        {
            get;
        }

        public int Count
        {
            get;
        }

        public bool Sort
        {
            get;
        }

        public bool HScroll
        {
            get;
        }

        public bool VScroll
        {
            get;
        }

        public bool DisableNoScroll
        {
            get;
        }

        public bool NoIntegralHeight
        {
            get;
        }

        public bool ClientEdge
        {
            get;
        }

        public bool StaticEdge
        {
            get;
        }

        public bool ModalFrame
        {
            get;
        }

        public bool Transparent
        {
            get;
        }

        public bool AcceptFiles
        {
            get;
        }

        public bool RightAlignedText
        {
            get;
        }

        public bool RightToLeft
        {
            get;
        }

        public Mathcad14SelnozoControlListBoxProperties(int curSel, int count, bool sort, bool hScroll, bool vScroll, bool disableNoScroll, bool noIntegralHeight, bool clientEdge, bool staticEdge, bool modalFrame, bool transparent, bool acceptFiles, bool rightAlignedText, bool rightToLeft)
        {
            CurSel = curSel;
            Count = count;
            Sort = sort;
            HScroll = hScroll;
            VScroll = vScroll;
            DisableNoScroll = disableNoScroll;
            NoIntegralHeight = noIntegralHeight;
            ClientEdge = clientEdge;
            StaticEdge = staticEdge;
            ModalFrame = modalFrame;
            Transparent = transparent;
            AcceptFiles = acceptFiles;
            RightAlignedText = rightAlignedText;
            RightToLeft = rightToLeft;
        }
    }

    public struct Mathcad14SelnozoControlSliderProperties : IMathcad14SelnozoControlProperties
    {
        public int Position
        {
            get;
        }

        public int Orientation
        {
            get;
        }

        public int Point
        {
            get;
        }

        public bool TickMarks
        {
            get;
        }

        public bool AutoTicks
        {
            get;
        }

        public bool Border
        {
            get;
        }

        public int TickFrequency
        {
            get;
        }

        public bool EnableSelection
        {
            get;
        }

        public int Minimum
        {
            get;
        }

        public int Maximum
        {
            get;
        }

        public bool ClientEdge
        {
            get;
        }

        public bool StaticEdge
        {
            get;
        }

        public bool ModalFrame
        {
            get;
        }

        public bool Transparent
        {
            get;
        }

        public bool AcceptFiles
        {
            get;
        }

        public Mathcad14SelnozoControlSliderProperties(int position, int orientation, int point, bool tickMarks, bool autoTicks, bool border, int tickFrequency, bool enableSelection, int minimum, int maximum, bool clientEdge, bool staticEdge, bool modalFrame, bool transparent, bool acceptFiles)
        {
            Position = position;
            Orientation = orientation;
            Point = point;
            TickMarks = tickMarks;
            AutoTicks = autoTicks;
            Border = border;
            TickFrequency = tickFrequency;
            EnableSelection = enableSelection;
            Minimum = minimum;
            Maximum = maximum;
            ClientEdge = clientEdge;
            StaticEdge = staticEdge;
            ModalFrame = modalFrame;
            Transparent = transparent;
            AcceptFiles = acceptFiles;
        }
    }

    public static class PictureTypeDataObjectsCreator
    {
        /// <summary>
        /// Create element to insert png file into the worksheet.
        /// </summary>
        /// <param name="path">Full path to png file on disk</param>
        /// <returns>Instance of element to be inserted in worksheet</returns>
        public static pictureType CreatePNGPictureDataObject(string path)
        {
            return CreatePictureDataObject(ItemChoiceType.png, path);
        }

        private static pictureType CreatePictureDataObject(ItemChoiceType imageType, string path)
        {
            var result = new pictureType(new Uri(path)) { ItemElementName = imageType };
            // Create image type, based on image format
            result.Item = imageType == ItemChoiceType.jpg ? new pictureTypeJpg() : new basePictureType();
            result.Item.S11NProvider = result;

            return result;
        }

        /// <summary>
        /// Create element to insert jpg file into the worksheet.
        /// </summary>
        /// <param name="path">Full path to jpg file on disk</param>
        /// <param name="quality">jpg quality (0 - low, 100 - maximum)</param>
        /// <returns>Instance of element to be inserted in worksheet</returns>
        public static pictureType CreateJPGPictureDataObject(string path, int quality)
        {
            var result = CreatePictureDataObject(ItemChoiceType.jpg, path);
            var jpegPicture = result.Item as pictureTypeJpg;
            if (jpegPicture == null)
            {
                Valbeza.DebugTools.DevAssert(false, "Incorrect type of picture created");
                return result;
            }

            jpegPicture.quality = quality.ToString();
            return result;
        }
    }
}
