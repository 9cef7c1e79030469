namespace Valbeza.PersistentDataObjects
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
public class MC14calculationUnitsCustomUnitSystem 
{
    
    private MC14calculationUnitsCustomUnitSystemBaseUnits baseUnitsField;
    
    private MC14calculationUnitsCustomUnitSystemDerivedUnits derivedUnitsField;
    
    private MC14calculationUnitsCustomUnitSystemBaseunitsystem baseunitsystemField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public MC14calculationUnitsCustomUnitSystemBaseUnits baseUnits {
        get {
            return this.baseUnitsField;
        }
        set {
            this.baseUnitsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public MC14calculationUnitsCustomUnitSystemDerivedUnits derivedUnits {
        get {
            return this.derivedUnitsField;
        }
        set {
            this.derivedUnitsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute("base-unit-system")]
    public MC14calculationUnitsCustomUnitSystemBaseunitsystem baseunitsystem {
        get {
            return this.baseunitsystemField;
        }
        set {
            this.baseunitsystemField = value;
        }
    }
 
}
}
