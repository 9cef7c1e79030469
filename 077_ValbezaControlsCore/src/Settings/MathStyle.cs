using System.Windows;
using System.Xml.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Core.Settings;

/// <summary>
/// Represents a math style information, presenting it as a name attribute with a math style font settings attributes pairs
/// </summary>
public class MathStyle : XElementSerializable
{
    private ExtendedFont _font;
    public const string localName = "mathStyle";

    public IdLabels Label { get; set; }

    /// <summary>
    /// Gets\sets the math style font
    /// </summary>
    public ExtendedFont Font
    {
        get => _font;
        set
        {
            _font = value;
            // The decoration serializer is rebuilt on every font change, so it always points at
            // the current font's decorations.
            TextDecorationSerializer = new TextDecorationsToAttributesSerializer(Font.TextDecorations, Namespace);
        }
    }

    /// <summary>
    /// Default constructor. Creates the math style with the Default values
    /// </summary>
    public MathStyle()
            : this(FontConstants.GetDefaultFontForMath().Clone())
    {
    }

    public MathStyle(ExtendedFont font, XNamespace nameSpace) : base(XName.Get(localName, nameSpace.NamespaceName)) => Font = font;

    public MathStyle(IdLabels label, ExtendedFont font)
        : this(label, font, XNamespace.None)
    {
    }

    public MathStyle(ExtendedFont font)
        : this(font, XNamespace.None)
    {
    }

    public MathStyle(XNamespace nameSpace)
            : this(FontConstants.GetDefaultFontForMath().Clone(), nameSpace)
    {
    }

    public MathStyle(IdLabels label, ExtendedFont font, XNamespace nameSpace)
        : this(font, nameSpace)
    {
        Label = label;
    }

    /// <summary>
    /// Attribute names follow CSS-style spelling; "name" carries Label so styles can be told apart
    /// when read back.
    /// </summary>
    protected override void CreateChildren(XElement? thisElement = null) =>
            Children = new object[]
                       {
                               new PropertySerializableToXmlAttribute(this, "Label", "name"),
                               new PropertySerializableToXmlAttribute(Font, "FontFamily", "font-family"),
                               new PropertySerializableToXmlAttribute(Font, "FontSize", "font-size"),
                               new PropertySerializableToXmlAttribute(Font, "FontWeight", "font-weight"),
                               new PropertySerializableToXmlAttribute(Font, "FontStyle", "font-style"),
                               new SerializableAsElementContents(TextDecorationSerializer),
                               new PropertySerializableToXmlAttribute(Font, "Foreground", "color"),
                               new PropertySerializableToXmlAttribute(Font, "FontStretch", "font-stretch"),
                       };

    /// <summary>
    /// Gets TextDecorationsToAttributesSerializer which converts text decorations into "text-decoration" pairs values
    /// </summary>
    /// <remarks>The value could be used in two directions
    /// 1. Constructing MathStyle via TextDecorations
    /// 2. Retrieving list of TextDecorations from read-in "text-decoration"</remarks>
    public TextDecorationsToAttributesSerializer TextDecorationSerializer { get; set; }

    /// <summary>
    /// Reads the xElement contents
    /// </summary>
    public override void ReadXml(XElement xElement)
    {
        base.ReadXml(xElement);
        // Decorations are parsed into the serializer during base.ReadXml, so they can be copied
        // onto the font only afterwards.
        Font.TextDecorations = TextDecorationSerializer.TextDecorationsCollection;
    }
}
