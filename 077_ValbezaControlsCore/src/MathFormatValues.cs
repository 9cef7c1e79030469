/*
 * A plain mutable holder for the seven math format values, kept in auto-properties.
 * SetPropertiesFrom copies every value from another IMathFormat, nulls included, so afterwards
 * this object matches that source until either one changes.
 */
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    public class MathFormatValues : IMathFormat
    {
        public void SetPropertiesFrom(IMathFormat mathFormat)
        {
            FontFamilyName = mathFormat.FontFamilyName;
            FontSize = mathFormat.FontSize;
            IsItalic = mathFormat.IsItalic;
            IsBold = mathFormat.IsBold;
            IsUnderline = mathFormat.IsUnderline;
            FontColor = mathFormat.FontColor;
            HighlightColor = mathFormat.HighlightColor;
        }

        public string FontFamilyName { get; set; }
        public double? FontSize { get; set; }
        public bool? IsBold { get; set; }
        public bool? IsItalic { get; set; }
        public bool? IsUnderline { get; set; }
        public Color? FontColor { get; set; }
        public Color? HighlightColor { get; set; }
    }
}
