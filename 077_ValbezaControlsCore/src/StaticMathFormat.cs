using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// This class is used when we want to pass around an immutable snapshot of a MathFormat object (e.g. for the
    /// LineGraph drawing control). This ensures that when the format of an equation changes, it doesn't keep the
    /// instance that was given to LineGraph drawing code maintained.
    /// </summary>
    public class StaticMathFormat : IMathFormat
    {
        /// <summary>
        /// Null on any property means "not specified" for that aspect of the format.
        /// </summary>
        public string FontFamilyName { get; set; }
        public double? FontSize { get; set; }
        public bool? IsBold { get; set; }
        public bool? IsItalic { get; set; }
        public bool? IsUnderline { get; set; }
        public Color? FontColor { get; set; }
        public Color? HighlightColor { get; set; }

        /// <summary>
        /// Every property starts unset (null), so this instance specifies no formatting.
        /// </summary>
        public StaticMathFormat()
        {
            FontFamilyName = null;
            FontSize = null;
            IsItalic = null;
            IsBold = null;
            IsUnderline = null;
            FontColor = null;
            HighlightColor = null;
        }

        /// <summary>
        /// Copies the current values so later changes to the source do not show up in this
        /// snapshot. Color and the nullable values are value types, and string is immutable.
        /// </summary>
        public StaticMathFormat(IMathFormat other)
        {
            FontFamilyName = other.FontFamilyName;
            FontSize = other.FontSize;
            IsItalic = other.IsItalic;
            IsBold = other.IsBold;
            IsUnderline = other.IsUnderline;
            FontColor = other.FontColor;
            HighlightColor = other.HighlightColor;
        }

        public StaticMathFormat(string fontFamilyName,
                                double? fontSize,
                                bool? isItalic,
                                bool? isBold,
                                bool? isUnderline,
                                Color? fontColor,
                                Color? highlightColor)
        {
            FontFamilyName = fontFamilyName;
            FontSize = fontSize;
            IsItalic = isItalic;
            IsBold = isBold;
            IsUnderline = isUnderline;
            FontColor = fontColor;
            HighlightColor = highlightColor;
        }
    }
}
