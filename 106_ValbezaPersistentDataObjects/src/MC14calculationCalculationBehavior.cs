namespace Valbeza.PersistentDataObjects
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
public class MC14calculationCalculationBehavior 
{
    
    private bool stringsuseoriginField;
    
    private bool automaticrecalculationField;
    
    private bool matrixstrictsingularitycheckField;
    
    private bool optimizeexpressionsField;
    
    private bool exactbooleanField;
    
    private MC14calculationCalculationBehaviorZerooverzero zerooverzeroField;

    private bool cacheworksheetField;

    public MC14calculationCalculationBehavior()
    {
        this.stringsuseoriginField = false;
        this.automaticrecalculationField = true;
        this.matrixstrictsingularitycheckField = false;
        this.optimizeexpressionsField = false;
        this.exactbooleanField = false;
        this.zerooverzeroField = MC14calculationCalculationBehaviorZerooverzero.error;
        this.cacheworksheetField = false;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute("strings-use-origin")]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool stringsuseorigin {
        get {
            return this.stringsuseoriginField;
        }
        set {
            this.stringsuseoriginField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute("automatic-recalculation")]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool automaticrecalculation {
        get {
            return this.automaticrecalculationField;
        }
        set {
            this.automaticrecalculationField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute("matrix-strict-singularity-check")]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool matrixstrictsingularitycheck {
        get {
            return this.matrixstrictsingularitycheckField;
        }
        set {
            this.matrixstrictsingularitycheckField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute("optimize-expressions")]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool optimizeexpressions {
        get {
            return this.optimizeexpressionsField;
        }
        set {
            this.optimizeexpressionsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute("exact-boolean")]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool exactboolean {
        get {
            return this.exactbooleanField;
        }
        set {
            this.exactbooleanField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute("zero-over-zero")]
    [System.ComponentModel.DefaultValueAttribute(MC14calculationCalculationBehaviorZerooverzero.error)]
    public MC14calculationCalculationBehaviorZerooverzero zerooverzero {
        get {
            return this.zerooverzeroField;
        }
        set {
            this.zerooverzeroField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute("cache-worksheet")]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool cacheworksheet {
        get {
            return this.cacheworksheetField;
        }
        set {
            this.cacheworksheetField = value;
        }
    }
 
}
}
