namespace Valbeza.PersistentDataObjects
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14RadixType
    {
        dec,
        bin,
        oct,
        hex,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14presentationMathRenderingOperatorsMultiplication
    {
        [XmlEnum("auto-select")] autoselect, dot, [XmlEnum("narrow-dot")] narrowdot, [XmlEnum("large-dot")] largedot, x, [XmlEnum("thin-space")] thinspace, [XmlEnum("no-space")] nospace,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14presentationMathRenderingOperatorsDerivative
    {
        derivative, partial,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14presentationMathRenderingOperatorsSymbolicevaluation
    {
        [XmlEnum("right-arrow")] rightarrow, equals,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14presentationMathRenderingOperatorsGlobaldefinition
    {
        equal,
        [XmlEnum("triple-equal")] tripleequal,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14presentationMathRenderingOperatorsLocaldefinition
    {
        [XmlEnum("left-arrow")] leftarrow, equal,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14presentationMathRenderingOperatorsLiteralsubscript
    {
        large, small,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14presentationMathRenderingOperatorsEquality
    {
        [XmlEnum("bold-equal")] boldequal, equal,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14presentationMathRenderingOperatorsDefinition
    {
        [XmlEnum("colon-equal")] colonequal, equal,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14presentationMathRenderingSymbolicsDerivationstepsstyle
    {
        [XmlEnum("vertical-insert")] verticalinsert, vertical, horizontal,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14matrixDisplayStyleType
    {
        auto,
        matrix,
        table,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14calculationCalculationBehaviorZerooverzero
    {
        error,
        [XmlEnum("0")] Item0,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public enum MC14calculationUnitsCustomUnitSystemBaseunitsystem
    {
        si,
        mks,
        cgs,
        us,
    }

    [Serializable()]
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet50")]
    public enum MC14customBaseUnitTypeQuantityname
    {
        mass, length, time, current, thermodynamic_temperature, luminous_intensity, amount_of_substance, charge, money,
    }

    internal static class MC14WorksheetNodeNames
    {
        public const string AttTextUsePageWidth = "use-page-width";
    }
}
