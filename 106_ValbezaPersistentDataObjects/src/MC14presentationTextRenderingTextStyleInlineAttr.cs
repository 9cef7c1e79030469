namespace Valbeza.PersistentDataObjects
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
public class MC14presentationTextRenderingTextStyleInlineAttr 
{
    
    private string fontfamilyField;
    
    private string fontcharsetField;
    
    private string fontsizeField;
    
    private regionTypeTextPInlineAttrFontweight fontweightField;
    
    private regionTypeTextPInlineAttrFontstyle fontstyleField;
    
    private string underlineField;
    
    private string linethroughField;
    
    private regionTypeTextPInlineAttrVerticalalign verticalalignField;
    
    private string colorField;

    public MC14presentationTextRenderingTextStyleInlineAttr()
    {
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
    
    /// <remarks/>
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
    
    /// <remarks/>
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
    
    /// <remarks/>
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
    
    /// <remarks/>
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
    
    /// <remarks/>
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
    
    /// <remarks/>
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
    
    /// <remarks/>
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
    
    /// <remarks/>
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
    
    /// <remarks/>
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
}
