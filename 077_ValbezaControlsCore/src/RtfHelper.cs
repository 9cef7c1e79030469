using MindTouch.IO;
using Net.Sgoliver.NRtfTree.Core;
using Net.Sgoliver.NRtfTree.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valbeza.IO;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Utility methods for generating RTF documents
    /// </summary>
    public static class RtfHelper
    {
        /// <summary>
        /// Multiplier applied to a parsed baseline offset before it becomes a "dn" value; an offset
        /// of 4 gives dn 6.
        /// </summary>
        private const double DnOffsetCoefficient = 1.5;
        /// <summary>
        /// One DIP is 1/96 inch and one twip is 1/1440 inch, so 1440 / 96 = 15 twips per DIP.
        /// </summary>
        private const double PixelsToTwips = 15; // http://msdn.microsoft.com/en-us/library/office/ee491751(v=office.12).aspx
        private const int DipsPerInch = 96;
        private const int RegionMinimumShowingSpace = 96;
        private const int WordWideMargin = 2 * RegionMinimumShowingSpace;
        /// <summary>
        /// 22 inches at 96 DIPs per inch is 2112 DIPs, the upper bound on paper width used by
        /// SetPageSize.
        /// </summary>
        private const int WordPageMaxWidth = (int)(22.0 * DipsPerInch); // "We have to make the page as wide as possible (22in)." https://stackoverflow.com/a/11468626
        /// <summary>
        /// Largest posx allowed, 19 inches in twips: 19 * 96 * 15 = 27360.
        /// </summary>
        private const int RightPointRestriction = (int)(19 * DipsPerInch * PixelsToTwips);
        /// <summary>
        /// Half a DIP is 7.5 twips; round-to-even makes it 8.
        /// </summary>
        private static readonly int TextboxFrameThicknessTwips = ConvertPixelsToTwips(0.5);
        private const int TextboxSideFrameWidth = 50;

        /// <summary>
        /// Name of a keyword that represents a baseline offset. This value is used only for Text.
        /// Math and Lines calculate this offset separately.
        /// </summary>
        public const string BaselineOffsetTagName = "baselineOffsetTag";

        private static void AppendKeywordNode(this RtfTreeNode node, string keyword, int parameter)
        {
            RtfTreeNode keywordNode = new RtfTreeNode(RtfNodeType.Keyword, keyword, true, parameter);
            node.AppendChild(keywordNode);
        }

        private static void InsertKeywordNode(this RtfTreeNode node, string keyword, int parameter, int insertIndex)
        {
            RtfTreeNode keywordNode = new RtfTreeNode(RtfNodeType.Keyword, keyword, true, parameter);
            node.InsertChild(insertIndex, keywordNode);
        }

        private static void AppendKeywordNode(this RtfTreeNode node, string keyword)
        {
            RtfTreeNode keywordNode = new RtfTreeNode(RtfNodeType.Keyword, keyword, false, 0);
            node.AppendChild(keywordNode);
        }

        private static void InsertKeywordNode(this RtfTreeNode node, string keyword, int insertIndex)
        {
            RtfTreeNode keywordNode = new RtfTreeNode(RtfNodeType.Keyword, keyword, false, 0);
            node.InsertChild(insertIndex, keywordNode);
        }

        private static void AppendTextNode(this RtfTreeNode node, string content)
        {
            RtfTreeNode childNode = new RtfTreeNode(RtfNodeType.Text, content, false, 0);

            node.AppendChild(childNode);
        }

        private static RtfTreeNode AppendGroupNode(this RtfTreeNode node)
        {
            RtfTreeNode childNode = new RtfTreeNode(RtfNodeType.Group);

            node.AppendChild(childNode);

            return childNode;
        }

        private static int ConvertPixelsToTwips(double pixels)
        {
            // Banker's rounding sends exact halves to the even neighbour, so 0.5 px gives 8 twips
            // and 1.5 px gives 22 twips.
            return (int)Math.Round(pixels*PixelsToTwips, MidpointRounding.ToEven);
        }

        /// <summary>
        /// Flags defining a position of a Region or a textbox on the page.
        /// </summary>
        [Flags]
        public enum LocationFlags
        {
            None = 0,
            /// <summary>
            /// The layout rectangle is given relative to the caret position.
            /// Else, it is relative to the left upper corner of the page.
            /// </summary>
            RelativeToCaret = 0b01,
            /// <summary>
            /// Denotes that the width is not set. It will be determined by the inner content.
            /// Else, the specific width should be set by layout rectangle.
            /// </summary>
            AutoWidth = 0b10,
            // The names the worksheet's rich-text items use.
            relativeToCursor = RelativeToCaret,
            autoWidth = AutoWidth
        }

        /// <summary>
        /// Inserts a "location" into fragment's RTF node.
        /// Internally, it inserts
        /// "pard" (start of paragraph)
        /// "phmrg" (the horizontal reference of region is column)
        /// "pvmrg" (the vertical reference of region is margin) if relative to left upper corner of the page or
        /// "pvpara" (the vertical reference of region is paragraph) if relative to caret position
        /// "posx" (horizontal position)
        /// "posy" (vertical position)
        /// "absw" (region's absolute width) if autowidth is off
        /// "absh" (negated height) if autowidth is off
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="layout">The layout.</param>
        /// <param name="flags">The flags.</param>
        /// <param name="insertIndex">Index of the insert.</param>
        /// <param name="hasBorder">Indicates if absolute height is absent.</param>
        public static void InsertLocation(this RtfTreeNode node, Rect layout, LocationFlags flags, int insertIndex, bool hasBorder = false)
        {
            // Each insert moves insertIndex forward, so the keywords land in the listed order
            // starting at the given position.
            InsertKeywordNode(node, "pard", insertIndex++);
            InsertKeywordNode(node, "phmrg", insertIndex++);
            InsertKeywordNode(node, flags.HasFlag(LocationFlags.RelativeToCaret) ? "pvpara" : "pvmrg", insertIndex++);
            InsertKeywordNode(node, "posx", NormalizeHorizontalPosition(layout.X), insertIndex++);
            // Only the horizontal position is clamped; posy is written as converted, without any
            // page-height check.
            InsertKeywordNode(node, "posy", ConvertPixelsToTwips(layout.Y), insertIndex++);
            if (!flags.HasFlag(LocationFlags.AutoWidth))
            {
                InsertKeywordNode(node, "absw", ConvertPixelsToTwips(layout.Width), insertIndex++);
            }

            if (!hasBorder)
            {
                // Height is written negated and without advancing the index, because it is always
                // the last keyword inserted.
                InsertKeywordNode(node, "absh", -ConvertPixelsToTwips(layout.Height), insertIndex);
            }
        }

        /// <summary>
        /// Normalizes the horizontal position of drawn item if the end of horizontal size is outside of the page.
        /// It shifts the item to the left on the just enough distance to fit in the page.
        /// Applicable for text boxes and regions. In Word images it doesn't work, so we shouldn't create an image that
        /// doesn't fit the page.
        /// </summary>
        /// <param name="leftPosition">The horizontal coordinate of the left side of an item.</param>
        /// <returns>New horizontal position for the text box.</returns>
        private static int NormalizeHorizontalPosition(double leftPosition)
        {
            // Only the left edge is clamped, and only to a fixed right limit; a left position past
            // 19 inches is pulled back to 27360 twips.
            return Math.Min(ConvertPixelsToTwips(leftPosition), RightPointRestriction);
        }

        /// <summary>
        /// Adds "pict" group of the image to the node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="bitmap">The image.</param>
        public static void AddImage(this RtfTreeNode node, BitmapSource bitmap)
        {
            RtfTreeNode pictNode = AppendGroupNode(node);
            AppendKeywordNode(pictNode, "pict");
            AppendKeywordNode(pictNode, "pngblip");
            // Word satisfies image bound by baseline. When it is bounded by literal bottom, sometimes
            // bottom of descendant letters (like g, y, p) and superscripts sticks out of the element.
            // We must satisfy the images by the baseline of surrounding text.
            AppendKeywordNode(pictNode, "dn", -27);
            Size width_height = bitmap.GetArchitectureIndependentSize();
            AppendKeywordNode(pictNode, "picw", ConvertPixelsToTwips(width_height.Width));
            AppendKeywordNode(pictNode, "pich", ConvertPixelsToTwips(width_height.Height));
            // The image data is appended as a text node, after all of the size keywords.
            AppendTextNode(pictNode, bitmap.BitmapToB16String());
        }

        /// <summary>
        /// Adds the page break node to the RTF code.
        /// </summary>
        /// <param name="node">The node.</param>
        public static void AddPageBreak(this RtfTreeNode node)
        {
            AppendKeywordNode(node, "pard");
            AppendKeywordNode(node, "page");
            AppendKeywordNode(node, "par");
        }

        /// <summary>
        /// Adds the paragraph node to the RTF code.
        /// </summary>
        /// <param name="node">The node.</param>
        public static void AddParagraph(this RtfTreeNode node)
        {
            AppendKeywordNode(node, "par");
        }

        /// <summary>
        /// Sets the size of region or page, in which the region will be inserted.
        ///
        /// If the width of region's content is bigger than page is, the region's width wouldn't be changed.
        /// Page size must be less than 2112 pt. By convention of Word page is centered in the screen and paper width bigger than
        /// page's width is just a drawable area for the page and special service stuff.
        /// If it is during one paragraph save action or during whole document saving. If it is during the paragraph
        /// save, the width of page is limited by the width of content + two right margins. In
        /// such situation pasting a text box won't show garbage to the right of page, but the page still be
        /// bigger than the application's. We must ensure the page is not become wider than 2112 pt., otherwise the garbage will
        /// be pasted to the right of the inserted text box and will be shown in Word and in the application because of uncorrectness
        /// of DIPs [1/96 inch] to TWIPs [1/1440 in] conversion (the application uses DIPs for calculation during rendering, where Word uses TWIPs).
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="contentWidth">Width of the content in the region.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="isSavingWholeDocument">Flag that indicates if it is save of all document or save to insert into Word.</param>
        public static void SetPageSize(this RtfTreeNode node, double contentWidth, Size pageSize, bool isSavingWholeDocument)
        {
            // For a partial save the page is widened to fit the content plus two margins
            // (contentWidth 1000 and page 816 give 1192 DIPs). In every case the width is capped
            // at 2112 DIPs before conversion.
            AppendKeywordNode(node, "paperw", ConvertPixelsToTwips(Math.Min(WordPageMaxWidth, isSavingWholeDocument ? pageSize.Width : Math.Max(pageSize.Width, contentWidth + WordWideMargin))));
            AppendKeywordNode(node, "paperh", ConvertPixelsToTwips(pageSize.Height));
        }

        /// <summary>
        /// Writes a positioned frame that holds the image, then ends the paragraph. A null image is
        /// skipped, and exceptions are reported through DebugTools rather than rethrown.
        /// </summary>
        public static void AddRegion(this RtfTreeNode node, BitmapSource image, Rect clippingRect, LocationFlags flags)
        {
            try
            {
                if (DebugTools.AssertNotNull(image).Failed)
                {
                    return;
                }
                RtfTreeNode regionNode = AppendGroupNode(node);
                // The location keywords go at index 0 so that they come before the picture group
                // in the same frame group.
                InsertLocation(regionNode, clippingRect, flags, 0);
                AddImage(regionNode, image);
                AddParagraph(regionNode);
            }
            catch (Exception e)
            {
                DebugTools.FailAssertion(e.Message);
            }
        }

        /// <summary>
        /// Adds a text box to the fragment RtfTreeNode
        /// </summary>
        /// <param name="node">RTF code representation of the fragment</param>
        /// <param name="rtfModel">Rtf representation of text to be placed to the fragment</param>
        /// <param name="background">The background color of an item</param>
        /// <param name="clippingRect">The rectangle to clip text drawing area for preserving additional space for rectangle drawing</param>
        /// <param name="flags">Location flags for the box – default widow size or autowidth</param>
        /// <param name="merger">Instance of RTF string merger</param>
        /// <param name="hasBorder">Indicates if the rectangle has a border</param>
        /// <param name="borderColor">The rectangle border color</param>
        public static void AddRichTextbox(this RtfTreeNode node, RtfTree rtfModel, Brush background, Rect clippingRect, LocationFlags flags, RtfMerger merger, bool hasBorder, Brush borderColor)
        {
            if (DebugTools.AssertNotNull(rtfModel).Failed)
            {
                return;
            }

            // This assumes the first child of the root is the document group. The formatting is
            // spliced in right after its first "plain" keyword.
            var firstNode = rtfModel.RootNode.FirstChild;
            var textNode = firstNode.FirstChild;
            Func<RtfTreeNode, bool> IsPlainNode = (RtfTreeNode treeNode) => { return treeNode.NodeType == RtfNodeType.Keyword && treeNode.NodeKey == "plain"; };
            Func<RtfTreeNode, bool> IsParagraphNode = (RtfTreeNode treeNode) => { return treeNode.NodeType == RtfNodeType.Keyword && treeNode.NodeKey == "pard"; };
            Func<RtfTreeNode, bool> IsEmptyFont = (RtfTreeNode treeNode) => { return treeNode.NodeType == RtfNodeType.Keyword && treeNode.NodeKey == "par"; };
            while (textNode != null && !IsPlainNode(textNode))
            {
                textNode = textNode.NextSibling;
            }

            if (DebugTools.AssertNotNull(textNode).Passed)
            {
                var nodeFromPar = textNode;
                while (nodeFromPar != null)
                {
                    // Only checks that no "pard" follows "plain", since a later "pard" would reset
                    // the frame settings inserted here.
                    DebugTools.DevAssert(!IsParagraphNode(nodeFromPar));
                    nodeFromPar = nodeFromPar.NextNode;
                }

                // Background and borders are inserted first, then the location is inserted at the
                // same index, so the location keywords end up before the border keywords.
                ApplyBackgroundColor(firstNode, background, textNode.Index + 1, hasBorder, borderColor);

                InsertLocation(firstNode, clippingRect, flags, textNode.Index + 1, hasBorder);
                var lastFontNode = textNode.ParentNode;
                while (lastFontNode.LastChild != null) //searching for the deepest child (presumably "\cf#")
                {
                    lastFontNode = lastFontNode.LastChild;
                }
                // If the deepest last node is not "par", a closing "par" is added so that the
                // frame paragraph is terminated.
                if (DebugTools.DevAssert(IsEmptyFont(lastFontNode)).Failed)
                {
                    lastFontNode.ParentNode.InsertKeywordNode("par", lastFontNode.Index + 1);
                }
            }

            // A unique anchor text is written in place of the textbox. The merger later swaps it
            // for the textbox RTF registered under that name.
            var text = "anchor" + Guid.NewGuid();
            merger.AddPlaceHolder(text, rtfModel);
            AppendTextNode(node, text);
        }

        /// <summary>
        /// Applys the background color to the textbox group.
        /// </summary>
        /// <param name="node">The rich textbox node.</param>
        /// <param name="background">The background brush.</param>
        /// <param name="insertIndex">Index of node of the text which defines absence of the border.</param>
        /// <param name="hasBorder">Indicates whether to set border color or background color.</param>
        /// <param name="borderColor">The rectangle border color.</param>
        private static void ApplyBackgroundColor(this RtfTreeNode node, Brush background, int insertIndex, bool hasBorder, Brush borderColor)
        {
            // Non-solid brushes produce no colour or border keywords at all.
            var backgroundBrush = background as SolidColorBrush;
            if (backgroundBrush == null)
            {
                return;
            }
            RtfColorTable colorTable = node.Tree.GetColorTable();
            var color = System.Drawing.Color.FromArgb(backgroundBrush.Color.A, backgroundBrush.Color.R, backgroundBrush.Color.G, backgroundBrush.Color.B);
            int colorID = node.Tree.GetColorID(colorTable, color);
            // The background shading colour is always written; borders follow it at the advanced
            // index.
            InsertKeywordNode(node, "cbpat", colorID, insertIndex++);

            if (hasBorder)
            {
                backgroundBrush = borderColor as SolidColorBrush;
                if (backgroundBrush == null)
                {
                    return;
                }
                color = System.Drawing.Color.FromArgb(backgroundBrush.Color.A, backgroundBrush.Color.R, backgroundBrush.Color.G, backgroundBrush.Color.B);
                colorID = node.Tree.GetColorID(colorTable, color);
                // Inserts a one dot line border for each direction
                InsertTextBoxFrameBorder(node, "brdrl", TextboxFrameThicknessTwips, colorID, insertIndex);
                InsertTextBoxFrameBorder(node, "brdrr", TextboxFrameThicknessTwips, colorID, insertIndex);
                InsertTextBoxFrameBorder(node, "brdrb", TextboxFrameThicknessTwips, colorID, insertIndex);
                InsertTextBoxFrameBorder(node, "brdrt", TextboxFrameThicknessTwips, colorID, insertIndex);
            }
            else
            {
                // The background of the textbox is serialized like 2 vertical lines with 'background' color.
                InsertFrameBorder(node, "brdrl", TextboxSideFrameWidth, colorID, insertIndex);
                InsertFrameBorder(node, "brdrr", TextboxSideFrameWidth, colorID, insertIndex);
            }
        }

        /// <summary>
        /// Inserts a border line around the image.
        /// </summary>
        /// <param name="node">The node to modify</param>
        /// <param name="orientationTag">The direction of the border – right, left, top, bottom</param>
        /// <param name="width">The width of the line</param>
        /// <param name="color">The color of the border line.</param>
        /// <param name="index">The position of the node in the list</param>
        private static void InsertFrameBorder(this RtfTreeNode node, string orientationTag, int width, int color, int index)
        {
            InsertKeywordNode(node, orientationTag, index++);
            // Makes frame border single line type
            InsertKeywordNode(node, "brdrs", index++);
            InsertKeywordNode(node, "brdrw", width, index++);
            InsertKeywordNode(node, "brdrcf", color, index);
        }

        /// <summary>
        /// Inserts a thin border line around the item - region or textbox.
        /// </summary>
        /// <param name="node">The node to modify</param>
        /// <param name="orientationTag">The direction of the border – right, left, top, bottom</param>
        /// <param name="borderThickness">The width of the line</param>
        /// <param name="borderColor">The color of the border line.</param>
        /// <param name="index">The position of the node in the list</param>
        private static void InsertTextBoxFrameBorder(this RtfTreeNode node, string orientationTag, int borderThickness, int borderColor, int index)
        {
            InsertKeywordNode(node, orientationTag, index++);
            // Makes frame border single line type
            InsertKeywordNode(node, "brdrs", index++);
            InsertKeywordNode(node, "brdrw", borderThickness, index++);
            InsertKeywordNode(node, "brdrcf", borderColor, index);
        }
        public static RtfTree TextboxToRtf(IRichTextWithEmbeddedItem richText, int embeddedItems)
        {
            // Returns null if the text cannot be serialized or parsed into an RTF tree.
            RtfTree rtfModel = TextToRtfTree(richText.SaveWholeTextToRtf);
            if (DebugTools.AssertNotNull(rtfModel).Passed)
            {
                // The number of replaced baseline tags is expected to equal the number of embedded
                // items.
                DebugTools.DevAssert(rtfModel.RootNode.ReplaceBaselineTextTagForRtfTag() == embeddedItems);

                var hyperlinksInRange = richText.TextRange.EnumerateHyperlinksInRange(false).ToList();
                if (hyperlinksInRange.IsNotEmpty())
                {
                    FixHyperlinksRtfSerialization(rtfModel, hyperlinksInRange);
                }
            }
            return rtfModel;
        }

        /// <summary>
        /// Transfors WPF text to RTF tree.
        /// Method extracted from methods that serializes based on whether it is a textbox, region or string.
        /// </summary>
        /// <param name="saveRtfAction">Delegate for stream saving.</param>
        /// <returns>RTF tree instance.</returns>
        private static RtfTree TextToRtfTree(Action<Stream> saveRtfAction)
        {
            RtfTree rtfTree = null;
            try
            {
                rtfTree = new RtfTree();
                using (var savedContentStream = new ChunkedMemoryStream())
                {
                    saveRtfAction(savedContentStream);
                    savedContentStream.Seek(0, SeekOrigin.Begin);
                    StreamReader streamReader = new StreamReader(savedContentStream);
                    // LoadRtfStream returns 0 on success; any other result is treated as failure
                    // and yields null.
                    if (rtfTree.LoadRtfStream(streamReader) != 0)
                    {
                        rtfTree = null;
                    }
                }
            }
            catch (Exception e)
            {
                rtfTree = null;
                DebugTools.FailAssertion(e);
            }

            return rtfTree;
        }

        /// <summary>
        /// Replaces all tags of a baseline shift with coeff of dn for keyword "shppict".
        /// A recursive expansion for each node and its children nodes.
        /// </summary>
        /// <param name="node">Rtf Tree node.</param>
        /// <returns>Amount of resized intems</returns>
        private static int ReplaceBaselineTextTagForRtfTag(this RtfTreeNode node)
        {
            int itemsCount = 0;
            string nodeKey = node.NodeKey;
            int lastSymbolId = nodeKey.Length - 1;
            if (node.NodeType == RtfNodeType.Text && lastSymbolId > 0)
            {
                // Font-table entries end with ';'. Removing the last character compares the bare
                // family name, and either math font is renamed to Calibri.
                if (nodeKey.Remove(lastSymbolId) == FontConstants.DefaultMathFontFamily.Source || nodeKey.Remove(lastSymbolId) == FontConstants.DefaultConverterMathFontFamily.Source)
                {
                    node.NodeKey = "Calibri;";
                }
            }
            // Tag text looks like the tag name followed by a number, for example
            // "baselineOffsetTag4", which gives dn = 4.
            if (node.NodeType == RtfNodeType.Text && node.Text.StartsWith(BaselineOffsetTagName))
            {
                RtfTreeNode offsettingTextNode = node.ParentNode; //"text;\b0 \{tag}"
                if (DebugTools.AssertNotNull(offsettingTextNode).Failed)
                {
                    return -1;
                }
                RtfTreeNode containerGroup = offsettingTextNode.ParentNode; //RTF-format group
                if (DebugTools.AssertNotNull(containerGroup).Failed)
                {
                    return -1;
                }

                double dn;
                if (DebugTools.DevAssert(Double.TryParse(node.Text.Substring(BaselineOffsetTagName.Length), out dn)).Failed)
                {
                    return -1;
                }
                // The picture group must be the sibling that directly follows the tag's group.
                if (DebugTools.DevAssert(containerGroup.ChildNodes != null &&
                                        containerGroup.ChildNodes.Count >= offsettingTextNode.Index + 2).Failed)
                {
                    return -1;
                }
                RtfTreeNode picNode = containerGroup[offsettingTextNode.Index + 1]; //must be "\par\{\*\shppict...}"
                if (DebugTools.DevAssert(picNode?.ChildNodes != null && picNode.ChildNodes.Count >= 2).Failed)
                {
                    return -1;
                }
                RtfTreeNode shpConstructionNode = picNode.SelectSingleChildGroup("shppict", true);
                const int dnAddInsertPos = 1; //the following of "\shppict"
                if (DebugTools.DevAssert(shpConstructionNode?.ChildNodes != null && shpConstructionNode.ChildNodes.Count > dnAddInsertPos &&
                    shpConstructionNode[dnAddInsertPos]?.NodeKey == "shppict").Failed)
                {
                    return -1;
                }
                // The dn keyword goes right after "\shppict" at index 2. The tag group is then
                // removed, so it never appears in the output.
                shpConstructionNode.InsertKeywordNode("dn", (int)Math.Round(dn * DnOffsetCoefficient), dnAddInsertPos + 1);
                // Removing a child inside the parent's loop shifts later siblings; recursion
                // continues from the parent's current index.
                containerGroup.RemoveChild(offsettingTextNode.Index);
                itemsCount = 1;
            }
            else if (node.ChildNodes != null)
            {
                // Count is read on every pass because a child may remove one of its own siblings
                // during recursion.
                for (int index = 0; index < node.ChildNodes.Count; index++)
                {
                    itemsCount += ReplaceBaselineTextTagForRtfTag(node[index]);
                }
            }
            return itemsCount;
        }

        /// <summary>
        /// Fixes the invalid format hyperlinks serialization, adds the hyperlink to rtf tree
        /// for hyperlinks where text differs from the address.
        /// Hyperlinks are saved in RTF as {\fldinst HYPERLINK "address_utf8"}, {\fldrslt{actual text}}
        /// When href is not equal to the text,
        /// the program displays only text and hyperlinks can't be opened. The address
        /// can be deserialized and shown in the tooltip, but when clicking on a text
        /// the hyperlink can't be opened.
        /// </summary>
        /// <param name="rtfStr">RTF string containing text to be modified with working hyperlinks.</param>
        /// <param name="range">TextRange, containing all our hyperlinks.</param>
        /// <returns>True if new hyperlinks have appeared</returns>
        public static bool FixHyperlinksRtfSerialization(ref string rtfStr, TextRange range)
        {
            bool changed = false;
            RtfTree tree = new RtfTree();
            // If the string cannot be parsed, it is left unchanged and false is returned.
            if (tree.LoadRtfText(rtfStr) == 0)
            {
                List<Hyperlink> hyperlinksInRange = range.EnumerateHyperlinksInRange(false).ToList();
                int lastHl = 0;
                // Hyperlinks that only partly overlap the range are not in the saved RTF, so the
                // first and last links are dropped when they start before or end after the range.
                if (hyperlinksInRange.IsNotEmpty() && hyperlinksInRange[lastHl].ElementStart.CompareTo(range.Start) < 0)
                {
                    hyperlinksInRange.RemoveAt(lastHl);
                }
                lastHl = hyperlinksInRange.Count - 1;
                if (hyperlinksInRange.IsNotEmpty() && hyperlinksInRange[lastHl].ElementEnd.CompareTo(range.End) > 0)
                {
                    hyperlinksInRange.RemoveAt(lastHl);
                }

                if (hyperlinksInRange.IsNotEmpty())
                {
                    changed = FixHyperlinksRtfSerialization(tree, hyperlinksInRange);
                }
            }
            if (changed)
            {
                rtfStr = tree.Rtf;
            }

            return changed;
        }

        private static bool FixHyperlinksRtfSerialization(RtfTree tree, List<Hyperlink> links)
        {
            bool changed = false;
            if (DebugTools.DevAssert(links.Count > 0).Failed)
            {
                return false;
            }
            // Search for fields with hyperlinks in them
            var fieldGroups = tree.MainGroup.SelectGroups("fldinst", true).ToEnumerable()
                                 .SelectMany(group => group.ChildNodes.ToEnumerable().Where(inode => inode.Text.Contains("HYPERLINK"))).ToList();
            // If the counts differ, only the common prefix is paired.
            var elementsCount = DebugTools.DevAssert(links.Count == fieldGroups.Count).Passed ? fieldGroups.Count : Math.Min(fieldGroups.Count, links.Count);
            for (int i = 0; i < elementsCount; i++)
            {
                var node = fieldGroups[i];
                var link = links[i];
                // Only addresses containing non-ASCII characters or slashes are rewritten.
                if (link.NavigateUri.GetStringAddressFromUri().ContainsUnicodeCharOrSlash())
                {
                    var rtfKeyValueAddressFixPair = GenerateRtfKeyValueAddressFixPair(link);
                    string rtfKeyAddressPart = rtfKeyValueAddressFixPair.Item1;
                    RtfNodeCollection rtfValueAddressPartChildNodes = rtfKeyValueAddressFixPair.Item2;
                    // The field is replaced only when its raw text matches what WPF produces for
                    // the same address, which confirms that the pairing is right.
                    if (DebugTools.DevAssert(rtfKeyAddressPart != null && rtfValueAddressPartChildNodes != null && rtfKeyAddressPart.Equals(node.RawText)).Passed)
                    {
                        // We found the field we need to fix
                        // So we have to generate a new correct RtfTreeNode object and replace the old one
                        // with a new one
                        var parentNode = new RtfTreeNode(RtfNodeType.Group);
                        parentNode.AppendTextNode(" HYPERLINK \""); // Always a space before and after HYPERLINK
                        parentNode.ChildNodes.AddRange(rtfValueAddressPartChildNodes);
                        parentNode.AppendTextNode("\" ");
                        // The rebuilt group reuses the result text nodes of a freshly serialized
                        // hyperlink whose visible text is the address.
                        node.ParentNode.ChildNodes[node.Index] = parentNode;
                        changed = true;
                    }
                }
            }

            return changed;
        }

        private static (string,RtfNodeCollection) GenerateRtfKeyValueAddressFixPair(Hyperlink source)
        {
            string key = null;
            RtfNodeCollection value = null;
            if (source == null)
            {
                return (key, value);
            }
            var doc = new FlowDocument();
            var paragr = new Paragraph();
            doc.Blocks.Add(paragr);

            var hl = new Hyperlink(new Run(source.NavigateUri.GetStringAddressFromUri()
                                                  .Replace("\\", "\\\\")))
            {
                NavigateUri = source.NavigateUri
            };
            paragr.Inlines.Add(hl);
            RtfTree tree = TextToRtfTree((rtfStream) =>
            {
                TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                range.Save(rtfStream, DataFormats.Rtf);
            });
            if (DebugTools.AssertNotNull(tree).Passed)
            {
                try
                {
                    // Get the field from the result text and extract the key and value parts of the result
                    var fieldRtfNode = tree.MainGroup.SelectSingleGroup("field");
                    // Lookups in a malformed tree can throw. In that case both parts stay null,
                    // and the caller's check rejects them.
                    key = fieldRtfNode.SelectSingleChildGroup("fldinst", true).RawText;
                    value = fieldRtfNode.SelectSingleChildGroup("fldrslt").SelectSingleChildNode(RtfNodeType.Group).ChildNodes;
                }
                catch (Exception e)
                {
                    DebugTools.FailAssertion(e.Message);
                }
            }
            return (key, value);
        }

        public static IEnumerable<RtfTreeNode> ToEnumerable(this RtfNodeCollection collection)
        {
            foreach (RtfTreeNode e in collection)
            {
                yield return e;
            }
        }
    }
}
