/*
 * Presentation settings with fixed settings and results namespaces, adding text rendering to the
 * base page-model and math-rendering handling. The constructor seeds three named text styles from
 * the document's content, header and footer formats.
 */
using System.Xml.Linq;
using System.Xml.Schema;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Xml;


namespace Valbeza.Controls.Core.Settings;

public class McdxPresentationSettings : PresentationSettings
{
    private readonly TextRenderingSerializer _textRendering;

    public McdxPresentationSettings(IEngineeringDocument document)
            : base(document, "http://schemas.valbeza.com/mathcad/settings/presentation10", "http://schemas.selnozo.com/worksheet50")
    {
        _textRendering = new TextRenderingSerializer(document.WorksheetData);
        _textRendering.TextStyles.Add("areaLayoutStyle", document.GetContentTextFormat());
        _textRendering.TextStyles.Add("headerLayoutStyle", document.GetHeaderTextFormat());
        _textRendering.TextStyles.Add("footerLayoutStyle", document.GetFooterTextFormat());
    }

    public override XmlSchema GetSchema() => SchemasManager.Presentation10.Schema;

    public override void ReadXml(XElement xElement)
    {
        base.ReadXml(xElement);
        _textRendering.ReadXml(xElement);
        // Reading runs the base first, then the text styles. Without this step the parsed styles
        // stay inside the serializer and the worksheet keeps its old text formats.
        _textRendering.WorksheetData.TextStyles = _textRendering.TextStyles.ToTextFormats();
    }

    public override void WriteXml(XElement xElement)
    {
        base.WriteXml(xElement);
        _textRendering.WriteXml(xElement);
    }
}
