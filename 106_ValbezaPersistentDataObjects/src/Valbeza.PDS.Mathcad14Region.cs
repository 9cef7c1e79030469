namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Font style of inline text.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum regionTypeTextPInlineAttrFontstyle
    {
        inherit,
        normal,
        italic,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum regionTypeTextPInlineAttrFontweight
    {
        inherit,
        normal,
        bold,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum regionTypeTextPInlineAttrVerticalalign
    {
        inherit,
        baseline,
        sub,
        super,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum regionTypeTextPTextalign
    {
        inherit,
        left,
        right,
        center,
        justify,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum regionTypeTextPListstyletype
    {
        inherit,
        none,
        disc,
        @decimal,
    }
}
