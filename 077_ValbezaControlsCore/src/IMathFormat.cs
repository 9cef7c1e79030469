/*
 * Math text formatting: font family, size, bold, italic, underline, font colour and highlight
 * colour. Each value-type setting is nullable, so it can be left unset.
 */
#region Using directives

using System.Windows.Media;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IMathFormat
    {
        string FontFamilyName { get; set; }

        double? FontSize { get; set; }

        bool? IsBold { get; set; }

        bool? IsItalic { get; set; }

        bool? IsUnderline { get; set; }

        Color? FontColor { get; set; }

        Color? HighlightColor { get; set; }
    }
}
