using System.Xml.Serialization;
namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Font style enumeration
    /// </summary>
    public enum Mathcad14SelnozoControlFontStyle
    {
        /// <summary>
        /// Regular is zero; BoldItalic is its own value, not Bold combined with Italic.
        /// </summary>
        Regular,
        Bold,
        Italic,
        BoldItalic,
    }
}
