namespace Valbeza.PersistentDataObjects {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationMathRenderingMathStyle {
        
        private string nameField;
        
        private string fontfamilyField;
        
        private string fontcharsetField;
        
        private string fontsizeField;
        
        private regionTypeTextPInlineAttrFontweight fontweightField;
        
        private regionTypeTextPInlineAttrFontstyle fontstyleField;
        
        private string underlineField;
        
        private string linethroughField;
        
        private regionTypeTextPInlineAttrVerticalalign verticalalignField;
        
        private string colorField;
        
        public MC14presentationMathRenderingMathStyle() {
            this.fontfamilyField = "inherit";
            this.fontcharsetField = "inherit";
            this.fontsizeField = "inherit";
            this.fontweightField = regionTypeTextPInlineAttrFontweight.inherit;
            this.fontstyleField = regionTypeTextPInlineAttrFontstyle.inherit;
            this.underlineField = "inherit";
            this.linethroughField = "inherit";
            this.verticalalignField = regionTypeTextPInlineAttrVerticalalign.inherit;
            this.colorField = "inherit";
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("font-family")]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string fontfamily {
            get {
                return this.fontfamilyField;
            }
            set {
                this.fontfamilyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("font-charset")]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string fontcharset {
            get {
                return this.fontcharsetField;
            }
            set {
                this.fontcharsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("font-size")]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string fontsize {
            get {
                return this.fontsizeField;
            }
            set {
                this.fontsizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("font-weight")]
        [System.ComponentModel.DefaultValueAttribute(regionTypeTextPInlineAttrFontweight.inherit)]
        public regionTypeTextPInlineAttrFontweight fontweight {
            get {
                return this.fontweightField;
            }
            set {
                this.fontweightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("font-style")]
        [System.ComponentModel.DefaultValueAttribute(regionTypeTextPInlineAttrFontstyle.inherit)]
        public regionTypeTextPInlineAttrFontstyle fontstyle {
            get {
                return this.fontstyleField;
            }
            set {
                this.fontstyleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string underline {
            get {
                return this.underlineField;
            }
            set {
                this.underlineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("line-through")]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string linethrough {
            get {
                return this.linethroughField;
            }
            set {
                this.linethroughField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("vertical-align")]
        [System.ComponentModel.DefaultValueAttribute(regionTypeTextPInlineAttrVerticalalign.inherit)]
        public regionTypeTextPInlineAttrVerticalalign verticalalign {
            get {
                return this.verticalalignField;
            }
            set {
                this.verticalalignField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string color {
            get {
                return this.colorField;
            }
            set {
                this.colorField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationMathRenderingDimensionNames {
        
        private string massField;
        
        private string lengthField;
        
        private string timeField;
        
        private string currentField;
        
        private string thermodynamictemperatureField;
        
        private string luminousintensityField;
        
        private string amountofsubstanceField;
        
        private bool displayField;
        
        public MC14presentationMathRenderingDimensionNames() {
            this.massField = "mass";
            this.lengthField = "length";
            this.timeField = "time";
            this.currentField = "current";
            this.thermodynamictemperatureField = "temperature";
            this.luminousintensityField = "luminosity";
            this.amountofsubstanceField = "substance";
            this.displayField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("mass")]
        public string mass {
            get {
                return this.massField;
            }
            set {
                this.massField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("length")]
        public string length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("time")]
        public string time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("current")]
        public string current {
            get {
                return this.currentField;
            }
            set {
                this.currentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("thermodynamic-temperature")]
        [System.ComponentModel.DefaultValueAttribute("temperature")]
        public string thermodynamictemperature {
            get {
                return this.thermodynamictemperatureField;
            }
            set {
                this.thermodynamictemperatureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("luminous-intensity")]
        [System.ComponentModel.DefaultValueAttribute("luminosity")]
        public string luminousintensity {
            get {
                return this.luminousintensityField;
            }
            set {
                this.luminousintensityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("amount-of-substance")]
        [System.ComponentModel.DefaultValueAttribute("substance")]
        public string amountofsubstance {
            get {
                return this.amountofsubstanceField;
            }
            set {
                this.amountofsubstanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool display {
            get {
                return this.displayField;
            }
            set {
                this.displayField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationMathRenderingSymbolics {
        
        private MC14presentationMathRenderingSymbolicsDerivationstepsstyle derivationstepsstyleField;
        
        private bool showcommentsField;
        
        private bool evaluateinplaceField;
        
        public MC14presentationMathRenderingSymbolics() {
            this.derivationstepsstyleField = MC14presentationMathRenderingSymbolicsDerivationstepsstyle.verticalinsert;
            this.showcommentsField = false;
            this.evaluateinplaceField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("derivation-steps-style")]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingSymbolicsDerivationstepsstyle.verticalinsert)]
        public MC14presentationMathRenderingSymbolicsDerivationstepsstyle derivationstepsstyle {
            get {
                return this.derivationstepsstyleField;
            }
            set {
                this.derivationstepsstyleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("show-comments")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showcomments {
            get {
                return this.showcommentsField;
            }
            set {
                this.showcommentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("evaluate-in-place")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool evaluateinplace {
            get {
                return this.evaluateinplaceField;
            }
            set {
                this.evaluateinplaceField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationPageModel {
        
        private MC14presentationPageModelMargins marginsField;
        
        private headerFooterType headerField;
        
        private headerFooterType footerField;
        
        private headerFooterType pageOneHeaderField;
        
        private headerFooterType pageOneFooterField;
        
        private bool showpageframeField;
        
        private bool showheaderframeField;
        
        private bool showfooterframeField;
        
        private string headerfooterstartpageField;
        
        private float pagewidthField;
        
        private float pageheightField;
        
        private string papercodeField;
        
        private MC14presentationPageModelOrientation orientationField;
        
        private bool printsinglepagewidthField;
        
        public MC14presentationPageModel() {
            this.showpageframeField = false;
            this.showheaderframeField = false;
            this.showfooterframeField = false;
            this.headerfooterstartpageField = "1";
            this.pagewidthField = 0f;
            this.pageheightField = 0f;
            this.papercodeField = "1";
            this.orientationField = MC14presentationPageModelOrientation.portrait;
            this.printsinglepagewidthField = false;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MC14presentationPageModelMargins margins {
            get {
                return this.marginsField;
            }
            set {
                this.marginsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public headerFooterType header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public headerFooterType footer {
            get {
                return this.footerField;
            }
            set {
                this.footerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public headerFooterType pageOneHeader {
            get {
                return this.pageOneHeaderField;
            }
            set {
                this.pageOneHeaderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public headerFooterType pageOneFooter {
            get {
                return this.pageOneFooterField;
            }
            set {
                this.pageOneFooterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("show-page-frame")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showpageframe {
            get {
                return this.showpageframeField;
            }
            set {
                this.showpageframeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("show-header-frame")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showheaderframe {
            get {
                return this.showheaderframeField;
            }
            set {
                this.showheaderframeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("show-footer-frame")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showfooterframe {
            get {
                return this.showfooterframeField;
            }
            set {
                this.showfooterframeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("header-footer-start-page", DataType="positiveInteger")]
        [System.ComponentModel.DefaultValueAttribute("1")]
        public string headerfooterstartpage {
            get {
                return this.headerfooterstartpageField;
            }
            set {
                this.headerfooterstartpageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("page-width")]
        [System.ComponentModel.DefaultValueAttribute(typeof(float), "0")]
        public float pagewidth {
            get {
                return this.pagewidthField;
            }
            set {
                this.pagewidthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("page-height")]
        [System.ComponentModel.DefaultValueAttribute(typeof(float), "0")]
        public float pageheight {
            get {
                return this.pageheightField;
            }
            set {
                this.pageheightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("paper-code", DataType="integer")]
        [System.ComponentModel.DefaultValueAttribute("1")]
        public string papercode {
            get {
                return this.papercodeField;
            }
            set {
                this.papercodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationPageModelOrientation.portrait)]
        public MC14presentationPageModelOrientation orientation {
            get {
                return this.orientationField;
            }
            set {
                this.orientationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("print-single-page-width")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool printsinglepagewidth {
            get {
                return this.printsinglepagewidthField;
            }
            set {
                this.printsinglepagewidthField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        const string _rootAttributeName="pageModel";

        [System.Xml.Serialization.XmlIgnore]
        static System.Xml.Serialization.XmlSerializer _xmlSerializer;

        public static System.Xml.Serialization.XmlSerializer XmlSerializer
        {
            get
            {
                if (_xmlSerializer == null)
                    using (new Valbeza.Xml.XmlSerializerCreationWrapper())
                        _xmlSerializer = new System.Xml.Serialization.XmlSerializer(_typeOfThis, new System.Xml.Serialization.XmlRootAttribute(_rootAttributeName) { Namespace = "http://schemas.selnozo.com/worksheet30" });
                return _xmlSerializer;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        static readonly System.Type _typeOfThis = typeof(MC14presentationPageModel);
    }



    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationPageModelMargins {
        
        private float leftField;
        
        private float rightField;
        
        private float topField;
        
        private float bottomField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float left {
            get {
                return this.leftField;
            }
            set {
                this.leftField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float top {
            get {
                return this.topField;
            }
            set {
                this.topField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float bottom {
            get {
                return this.bottomField;
            }
            set {
                this.bottomField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationColorModel
    {

        private MC14presentationColorModelPalette paletteField;

        private string backgroundcolorField;

        private string defaulthighlightcolorField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MC14presentationColorModelPalette palette
        {
            get
            {
                return this.paletteField;
            }
            set
            {
                this.paletteField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("background-color")]
        public string backgroundcolor
        {
            get
            {
                return this.backgroundcolorField;
            }
            set
            {
                this.backgroundcolorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("default-highlight-color")]
        public string defaulthighlightcolor
        {
            get
            {
                return this.defaulthighlightcolorField;
            }
            set
            {
                this.defaulthighlightcolorField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        const string _rootAttributeName = "colorModel";

        [System.Xml.Serialization.XmlIgnore]
        static System.Xml.Serialization.XmlSerializer _xmlSerializer;

        public static System.Xml.Serialization.XmlSerializer XmlSerializer
        {
            get
            {
                if (_xmlSerializer == null)
                    using (new Valbeza.Xml.XmlSerializerCreationWrapper())
                        _xmlSerializer = new System.Xml.Serialization.XmlSerializer(_typeOfThis, new System.Xml.Serialization.XmlRootAttribute(_rootAttributeName) { Namespace = "http://schemas.selnozo.com/worksheet30" });
                return _xmlSerializer;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        static readonly System.Type _typeOfThis = typeof(MC14presentationColorModel);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationColorModelPalette {
        
        private string itemidrefField;
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationLanguage
    {

        private string mathField;

        private string uiField;

        public MC14presentationLanguage()
        {
            this.mathField = "en";
            this.uiField = "en";
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "language")]
        [System.ComponentModel.DefaultValueAttribute("en")]
        public string math
        {
            get
            {
                return this.mathField;
            }
            set
            {
                this.mathField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute(DataType = "language")]
        [System.ComponentModel.DefaultValue("en")]
        public string UI
        {
            get
            {
                return this.uiField;
            }
            set
            {
                this.uiField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public class headerFooterType {
        
        private headerFooterPaneType leftField;
        
        private headerFooterPaneType centerField;
        
        private headerFooterPaneType rightField;
        
        private bool usefullpagewidthField;
        
        public headerFooterType() {
            this.usefullpagewidthField = false;
        }
        
        public headerFooterPaneType left {
            get {
                return this.leftField;
            }
            set {
                this.leftField = value;
            }
        }
        
        public headerFooterPaneType center {
            get {
                return this.centerField;
            }
            set {
                this.centerField = value;
            }
        }
        
        public headerFooterPaneType right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("use-full-page-width")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool usefullpagewidth {
            get {
                return this.usefullpagewidthField;
            }
            set {
                this.usefullpagewidthField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public class headerFooterPaneType {
        
        private headerFooterPaneTypeImage imageField;
        
        private string[] textField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public headerFooterPaneTypeImage image {
            get {
                return this.imageField;
            }
            set {
                this.imageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class headerFooterPaneTypeImage {
        
        private string itemidrefField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14resultFormatFractionType:IMathcad14NumberFormat {
        
        private MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalueField;
        
        private string precisionField;
        
        private string complexthresholdField;
        
        private string zerothresholdField;
        
        private MC14RadixType radixField;

        private bool radixFieldSpecified;

        private bool usemixednumbersField;

        public MC14resultFormatFractionType()
        {
            this.imaginaryvalueField = MC14resultFormatGeneralTypeImaginaryvalue.i;
            this.precisionField = "3";
            this.complexthresholdField = "10";
            this.zerothresholdField = "15";
            this.radixField = MC14RadixType.dec;
            this.usemixednumbersField = false;
        }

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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MC14RadixType radix {
            get {
                return this.radixField;
            }
            set {
                this.radixField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool radixSpecified {
            get {
                return this.radixFieldSpecified;
            }
            set {
                this.radixFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("use-mixed-numbers")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool usemixednumbers {
            get {
                return this.usemixednumbersField;
            }
            set {
                this.usemixednumbersField = value;
            }
        }

        public Mathcad14NumberFormatNotation NumberFormatNotation
        {
            get { return Mathcad14NumberFormatNotation.Fraction; }
        }

        public bool ShowTrailingZeros
        {
            get { throw new System.NotSupportedException(); }
        }

        public uint Precision
        {
            get { throw new System.NotSupportedException(); }
        }

        public uint ExponentialThreshold
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool ShowExponentsInEngineeringFormat
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool ShowExponentsAsE
        {
            get { throw new System.NotSupportedException(); }
        }
        
        public uint FractionPrecision
        {
            get { return uint.Parse(precision); }
        }

        public bool UseMixedNumbers
        {
            get { return usemixednumbers; }
        }

        public bool IsNumericOnly
        {
            get { throw new System.NotSupportedException(); }
        }

        public string Radix
        {
            get { throw new System.NotSupportedException(); }
        }

        public string Imaginary
        {
            get { return imaginaryvalue.ToString(); }
        }

        public uint ZeroThreshold
        {
            get { return (uint)int.Parse(zerothreshold); }
        }

        public uint ComplexThreshold
        {
            get { return (uint)int.Parse(complexthreshold); }
        }

        public string DisplayStyle
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsExpandedNestedArrays
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsFormatUnits
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsSimplifyUnits
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsFractionalUnitExponent
        {
            get { throw new System.NotSupportedException(); }
        }
    }



    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14resultFormatEngineeringType:IMathcad14NumberFormat {
        
        private MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalueField;
        
        private string precisionField;
        
        private string complexthresholdField;
        
        private string zerothresholdField;
        
        private MC14RadixType radixField;

        private bool radixFieldSpecified;

        private bool showtrailingzerosField;
        
        private bool useenotationField;
        
        public MC14resultFormatEngineeringType()
        {
            this.imaginaryvalueField = MC14resultFormatGeneralTypeImaginaryvalue.i;
            this.precisionField = "3";
            this.complexthresholdField = "10";
            this.zerothresholdField = "15";
            this.radixField = MC14RadixType.dec;
            this.showtrailingzerosField = false;
            this.useenotationField = false;
        }
        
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MC14RadixType radix {
            get {
                return this.radixField;
            }
            set {
                this.radixField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool radixSpecified {
            get {
                return this.radixFieldSpecified;
            }
            set {
                this.radixFieldSpecified = value;
            }
        }
        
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

        public Mathcad14NumberFormatNotation NumberFormatNotation
        {
            get { return Mathcad14NumberFormatNotation.Engineering; }
        }

        public bool ShowTrailingZeros
        {
            get { return showtrailingzeros; }
        }

        public uint Precision
        {
            get { return uint.Parse(precision); }
        }

        public uint ExponentialThreshold
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool ShowExponentsInEngineeringFormat
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool ShowExponentsAsE
        {
            get { return useenotation; }
        }

        public uint FractionPrecision
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool UseMixedNumbers
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsNumericOnly
        {
            get { throw new System.NotSupportedException(); }
        }

        public string Radix
        {
            get { throw new System.NotSupportedException(); }
        }

        public string Imaginary
        {
            get { return imaginaryvalue.ToString(); }
        }

        public uint ZeroThreshold
        {
            get { return (uint)int.Parse(zerothreshold); }
        }

        public uint ComplexThreshold
        {
            get { return (uint)int.Parse(complexthreshold); }
        }

        public string DisplayStyle
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsExpandedNestedArrays
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsFormatUnits
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsSimplifyUnits
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool IsFractionalUnitExponent
        {
            get { throw new System.NotSupportedException(); }
        }
    }
}
