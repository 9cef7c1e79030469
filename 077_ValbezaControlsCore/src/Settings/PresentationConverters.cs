/*
 * Two small serialization helpers for presentation settings. UnitSystemsConverter maps UnitSystems
 * values to lowercase text and back, with two spellings that both mean None.
 * DependencyObjectSerializer writes chosen dependency property values of one object as attributes
 * of a single element, and it supports writing only.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;
using System.Windows.Input;
using Valbeza.Xml;
using System.ComponentModel;

namespace Valbeza.Controls.Core.Settings;

internal class UnitSystemsConverter : EnumConverter
{
    /// <summary>
    /// Default constructor
    /// </summary>
    public UnitSystemsConverter()
            : base(typeof (UnitSystems))
    {
    }

    /// <summary>
    /// This method is being overridden in order to return "none" if corresponding UnitSystems enum value is 0 (UnitSystems.None)
    /// and in lowercase regardless of the converter class
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        // Any value that is not a UnitSystems, including null, is written as None. destinationType
        // is ignored, so the result is always a lowercase string; for example, None becomes
        // "none".
        var val = value is UnitSystems ? (UnitSystems)value : UnitSystems.None;
        return val.ToString().ToLowerInvariant();
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
        if (value is string)
        {
            // "mks" and "none" match regardless of case, and both read back as None; any other
            // text goes to the standard enum parsing.
            if (string.Compare(value as string, "mks", true) == 0 || string.Compare(value as string, "none", true) == 0)
                return UnitSystems.None;
        }
        return base.ConvertFrom(context, culture, value);
    }
}

internal class DependencyObjectSerializer : IXmlSerializable
{
    private readonly Dictionary<string, DependencyProperty> property;
    protected DependencyObject dependencyObject;
    private readonly string localName;

    public DependencyObjectSerializer(Dictionary<string, DependencyProperty> property, DependencyObject dependencyObject, string localName)
    {
        this.property = property;
        this.dependencyObject = dependencyObject;
        this.localName = localName;
    }

    public XmlSchema GetSchema() => throw new NotSupportedException();

    public void ReadXml(XmlReader reader) => throw new NotSupportedException();

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement(localName);
        // Each dictionary key becomes an attribute name, and its value is read from the wrapped
        // object, in the dictionary's enumeration order.
        foreach (var prop in property)
        {
            writer.WriteStartAttribute(prop.Key);
            writer.WriteValue(dependencyObject.GetValue(prop.Value));
            writer.WriteEndAttribute();
        }
        writer.WriteEndElement();
    }
}
