/*
 * Reads and writes the document's per-label math fonts as a mathStyles element that holds one
 * mathStyle element per label. Writing walks the document's LabeledIdFormat map and serializes
 * each entry through a MathStyle. Reading parses each mathStyle child back into a MathStyle and,
 * only if at least one was found, replaces that map as a whole. The XmlReader and XmlWriter
 * overloads convert to and from XElement and delegate to the XElement overloads.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Xml;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core.Settings;

/// <summary>
/// Serializes math styles
/// </summary>
internal class MathStyles : IXmlSerializable, IXElementSerializable
{ 
    public const string localName = @"mathStyles";
    private readonly IEngineeringDocument document;
    private readonly XNamespace nameSpace;
    private readonly XName MathStyleName;

    public MathStyles(IEngineeringDocument document, XNamespace nameSpace)
    {
        this.document = document;
        this.nameSpace = nameSpace;
        MathStyleName = nameSpace + @"mathStyle";
    }

    public XmlSchema GetSchema() => throw new NotSupportedException();

    public void ReadXml(XmlReader reader)
    {
        var xElement = XElement.Load(reader);
        ReadXml(xElement);
    }

    public void WriteXml(XmlWriter writer)
    {
        var xElement = new XElement(XName.Get(localName, nameSpace.NamespaceName));
        WriteXml(xElement);
        xElement.WriteTo(writer);
    }

    public void ReadXml(XElement xElement)
    {
        System.Collections.Generic.IDictionary<IdLabels, ExtendedFont> styles = new System.Collections.Generic.Dictionary<IdLabels, ExtendedFont>();

        // When the development assertion on the namespace fails, reading returns before anything
        // is parsed, and the document keeps its existing styles.
        if (DebugTools.DevAssert(nameSpace.NamespaceName != @"http://schemas.selnozo.com/worksheet30").Failed)
            return;

        var styleElement = xElement.Element(XName.Get(localName, nameSpace.NamespaceName));
        if (styleElement != null)           
        { 
            foreach (var el in styleElement.Elements(MathStyleName))
            {
                var mathStyle = new MathStyle(nameSpace);
                mathStyle.ReadXml(el);
                // Dictionary.Add throws on a repeated key, so two mathStyle elements with the same
                // name attribute abort the read.
                styles.Add(mathStyle.Label, mathStyle.Font);
            }
        }
        if (styles.Count > 0)
            document.LabeledIdFormat = styles;
    }


    public void WriteXml(XElement xElement)
    {
        var styleElement = new XElement(XName.Get(localName, nameSpace.NamespaceName));

        foreach (var ch in document.LabeledIdFormat)
        {
            var mathStyle = new MathStyle(ch.Key, ch.Value, nameSpace);
            mathStyle.WriteXml(styleElement);
        }
        xElement.Add(styleElement);
    }
}
