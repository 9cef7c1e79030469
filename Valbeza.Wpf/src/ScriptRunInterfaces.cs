namespace Valbeza.Wpf
{
    /// <summary>
    /// A text run shown as subscript.
    /// </summary>
    public interface ISubscript
    {
    }

    /// <summary>
    /// A text run shown as superscript.
    /// </summary>
    public interface ISuperscript
    {
    }

    /// <summary>
    /// A text element whose shown font size differs from the size it reports (and saves).
    /// </summary>
    public interface ICustomFontSizeOwner
    {
    }
}
