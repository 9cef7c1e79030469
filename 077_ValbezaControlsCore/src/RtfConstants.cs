/*
 * Control words and field names from the RTF format, written without the leading backslash, plus a
 * font table entry.
 */
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Core
{
    public static class RtfConstants
    {
        /// <summary>
        /// These mark a paragraph end, reset the paragraph properties, and insert a page break.
        /// </summary>
        public const string ParKeyword = "par";
        public const string PardKeyword = "pard";
        public const string PageKeyword = "page";
        /// <summary>
        /// Frame positioning: horizontal relative to the page margin, vertical relative to the
        /// margin or the paragraph, then the x and y offsets.
        /// </summary>
        public const string PhmrgKeyword = "phmrg";
        public const string PvmrgKeyword = "pvmrg";
        public const string PvparaKeyword = "pvpara";
        public const string PosxKeyword = "posx";
        public const string PosyKeyword = "posy";
        /// <summary>
        /// The frame's width and height.
        /// </summary>
        public const string AbswKeyword = "absw";
        public const string AbshKeyword = "absh";
        /// <summary>
        /// A picture group holding PNG data, its size, and its intended display size in twips.
        /// </summary>
        public const string PictKeyword = "pict";
        public const string PngblipKeyword = "pngblip";
        public const string PicwKeyword = "picw";
        public const string PichKeyword = "pich";
        public const string PicwgoalKeyword = "picwgoal";
        public const string PichgoalKeyword = "pichgoal";
        /// <summary>
        /// This lowers text by the given number of half-points.
        /// </summary>
        public const string DnKeyword = "dn";
        /// <summary>
        /// The paper width and height, in twips.
        /// </summary>
        public const string PaperwKeyword = "paperw";
        public const string PaperhKeyword = "paperh";
        /// <summary>
        /// This resets character formatting to the defaults.
        /// </summary>
        public const string PlainKeyword = "plain";
        public const string ShpPictKeyword = "shppict";
        public const string AnchorPrefixTag = "anchor"; // all the tags that start with "anchor" must be removed
        /// <summary>
        /// The background pattern color, followed by the paragraph border sides, the single-line
        /// style, and the border width and color.
        /// </summary>
        public const string CbpatKeyword = "cbpat";
        public const string BrdrlKeyword = "brdrl";
        public const string BrdrrKeyword = "brdrr";
        public const string BrdrtKeyword = "brdrt";
        public const string BrdrbKeyword = "brdrb";
        public const string BrdrsKeyword = "brdrs";
        public const string BrdrwKeyword = "brdrw";
        public const string BrdrcfKeyword = "brdrcf";
        /// <summary>
        /// The field parts: the HYPERLINK field type, the instruction group, the field group and
        /// its displayed result.
        /// </summary>
        public const string FieldHyperlinkType = "HYPERLINK";
        public const string FieldInstructionKeyword = "fldinst";
        public const string FieldKeyWord = "field";
        public const string FieldResultKeyWord = "fldrslt";
        /// <summary>
        /// Font table entries end with a semicolon, which is why this value includes one.
        /// </summary>
        public const string DefaultFont = "Calibri;";
    }
}
