/*
 * Font slant choices for text: normal, italic or oblique.
 */
namespace Valbeza.SpiritAutomation
{
    public enum FontStyles
    {
        Normal = 0,
        Italic = 1,
        Oblique = 2,
    }
}
