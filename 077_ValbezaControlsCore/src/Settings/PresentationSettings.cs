/*
 * Abstract base for a document's presentation settings. It owns a page-model serializer obtained
 * from the document and a MathRendering part, and it reads or writes both, in that order, inside a
 * presentation element in the settings namespace. Derived classes supply the schema and may add
 * their own parts around the base calls. The XmlReader, XmlWriter and XDocument entry points all
 * lead into the XElement overloads, and validation is requested for both reading and writing.
 */
using System;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Core.Settings;

/// <summary>
/// Represents Presentation settings serializer.
/// </summary>
public abstract class PresentationSettings : IXmlAndXElementSerializable, IXDocumentRepairer, IShouldValidate 
{
    public const string pageModelName = "pageModel";
    public const string textStyleName = "textStyle";
    public static string localName = "presentation";
    protected internal readonly IEngineeringDocument document;
    protected readonly string _namespaceName;
    private readonly string _resultsNS;
    protected internal XElementSerializable pageModel;
    private readonly MathRendering mathRendering;

    protected internal PresentationSettings(IEngineeringDocument document, string namespaceName, string resultsNS)
    {
        this.document = document;
        _namespaceName = namespaceName;
        _resultsNS = resultsNS;
        // MathRenderingName and PageModelName read _namespaceName, so it must be assigned before
        // these two lines run.
        mathRendering = new MathRendering(document, MathRenderingName, resultsNS);
        pageModel = document.GetMcdxPageModel(PageModelName);
    }


    private XName GetXName(string name) => XName.Get(name, _namespaceName);


    protected internal XName PageModelName => GetXName(pageModelName);

    private XName MathRenderingName => GetXName(MathRendering.LocalName);


    public void ReadXml(XmlReader reader)
    {
        XElement xElement = XElement.Load(reader);
        ReadXml(xElement);
    }

    public void WriteXml(XmlWriter writer) => CreateXElement().WriteTo(writer);

    private XElement CreateXElement()
    {
        XElement xElement = new XElement(GetXName(localName));
        // When the results namespace differs from the settings namespace, the root declares it
        // with the prefix ws. LINQ to XML then uses that prefix for descendants in that namespace.
        if (!_namespaceName.Equals(_resultsNS))
        {
            xElement.Add(new XAttribute(XName.Get("ws", "http://www.w3.org/2000/xmlns/"), _resultsNS));
        }
        WriteXml(xElement);
        return xElement;
    }

    public abstract XmlSchema GetSchema();

    protected static void OnSchemaValidation(object sender, ValidationEventArgs e)
    {
    }


    public virtual void ReadXml(XElement xElement)
    {
        pageModel.ReadXml(xElement);
        mathRendering.ReadXml(xElement);
    }

    public virtual void WriteXml(XElement xElement)
    {
        pageModel.WriteXml(xElement);
        mathRendering.WriteXml(xElement);
    }

    public void WriteXml(XDocument xDocument) => xDocument.Add(CreateXElement());

    public void RepairXDocument(XDocument xDocument)
    {
        Presentation10Repairer.RepairXDocument(xDocument);
    }

    #region IShouldValidate

    public bool ShouldValidateOnWrite => true;
    public bool ShouldValidateOnRead => true;
    #endregion
}
