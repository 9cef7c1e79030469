using System;
using System.Xml.Serialization;

namespace Valbeza.PersistentDataObjects
{ 
    /// <summary>
    /// Worksheet default units system.
    /// </summary>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public enum MC14unitSystemType { 
        
        /// <remarks/>
        si,
        
        /// <remarks/>
        mks,
        
        /// <remarks/>
        cgs,
        
        /// <remarks/>
        us,
        
        /// <remarks/>
        none,
    }
    
    /// <summary>
    /// Worksheet Real/Imaginary display format.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum MC14resultFormatGeneralTypeImaginaryvalue {
        
        /// <remarks/>
        i,
        
        /// <remarks/>
        j,
    }
    
    /// <summary>
    /// Worksheet default landscape or portrait sizing.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum MC14presentationPageModelOrientation {
        
        /// <remarks/>
        landscape,
        
        /// <remarks/>
        portrait,
    }
}
