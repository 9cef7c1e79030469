using Valbeza.Controls.Core;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.Controls.Text;
using Valbeza.PersistentData;
using Valbeza.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Math = System.Math;
using System.Windows.Media.Imaging;
using System.Xml;

namespace Valbeza.PersistentDataObjects
{
    public static class TextTypeDataObjectsCreator
    {
        private static FlowDocument CreateBackingFlowDocument()
        {
            return new FlowDocument();
        }

        private static BitmapImage GetRegionAsImage(XmlNode region, IDictionary<uint, string> includedRegions, textType converted)
        {
            // Throws if region-id is missing or not in the included-region map.
            uint regionId = uint.Parse(region.Attributes["region-id"].Value);
            return ImageUtils.CreateBitmapImageWithCacheOptions(new Uri(includedRegions[regionId]));
        }

        /// <summary>
        /// lines holds the original line layout; a single zero entry means the line count is unset
        /// and VisualNumberOfLines becomes 0.
        /// </summary>
        public static textType CreateTextDataObjectFromMC14Xml(XmlElement content, IDictionary<uint, string> includedRegionsFileNames, DataObjectHelper dataObjectHelper, int[] lines)
        {
            // By the time this function is called, lines should have already been processed and have a size of at least one.
            DebugTools.DevAssert(lines != null);
            textType region = new textType();
            XmlElement textElement = content["text"];
            if (textElement != null)
            {
                string useWrapStr = textElement.GetAttribute("use-page-width");
                XmlBooleanConverter boolConverter = new XmlBooleanConverter();
                // istextblock is left at its default when there is no text element.
                region.istextblock = (bool)boolConverter.ConvertFromString(useWrapStr);
            }

            region.Document = CreateBackingFlowDocument();
            TextRegionMC14DeserializationHelper.DeserializeText(textElement, dataObjectHelper, x => GetRegionAsImage(x, includedRegionsFileNames, region), 
                                                                                region, GetTextRegionBackgroundColorBrush(content, dataObjectHelper));
            region.VisualNumberOfLines = lines.Length == 1 && lines[0] == 0 ? 0 : lines.Length;

            return region;
        }

        private static SolidColorBrush GetTextRegionBackgroundColorBrush(XmlElement textRegion, DataObjectHelper helper)
        {
            SolidColorBrush solidColorBrush = null;
            if (ConverterUtils.TryGetBackgroundColorFromXmlElement(textRegion, helper, out string textRegionBackgroundColor))
            {
                try
                {
                    solidColorBrush = new SolidColorBrush(textRegionBackgroundColor.WpfColorFromName());
                }
                catch (Exception ex)
                {
                    DebugTools.LogError(ex.Message);
                }
            }
            return solidColorBrush;
        }

        /// Gets the first descendent of type name
        private static DependencyObject GetFirstVisualDescendentOfNamedType(DependencyObject root, string typeName)
        {
            // note if count is 0, the following is effectively a no op
            int childrenCount = VisualTreeHelper.GetChildrenCount(root);
            DependencyObject[] children = new DependencyObject[childrenCount];
            for (int i = 0; i < childrenCount; ++i)
            {
                children[i] = VisualTreeHelper.GetChild(root, i);
                if (children[i].GetType().Name.Equals(typeName))
                {
                    return children[i];
                }
            }

            // not found at this tree traversal level
            // look deeper
            for (int i = 0; i < childrenCount; ++i)
            {
                DependencyObject descendentOfTypeName = GetFirstVisualDescendentOfNamedType(children[i], typeName);
                if (descendentOfTypeName != null)
                {
                    // found it !
                    return descendentOfTypeName;
                }
            }
            // not found via recursion, not found at this tree traversal level
            return default(DependencyObject);
        }

        /// <summary>
        /// Counts matches at every depth, including descendants of matched elements.
        /// </summary>
        private static int CountVisualDescendentsOfType(DependencyObject root, string typeName)
        {
            int visualTypeCount = 0;

            // note if count is 0, the following is effectively a no op
            int childrenCount = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < childrenCount; ++i)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child.GetType().Name.Equals(typeName))
                {
                    visualTypeCount++;
                }
                visualTypeCount += CountVisualDescendentsOfType(child, typeName);
            }

            return visualTypeCount;
        }

        /// <summary>
        /// A very tall height lets all text lay out so that every line is counted; the result is
        /// the number of LineVisual elements under the FlowDocumentView.
        /// </summary>
        public static int GetRichTextBoxLineCount(RichTextBox richTextBox, double width)
        {
            DebugTools.DevAssert(!double.IsNaN(width) && width > 0);
            richTextBox.ForceRendering(new Size(width, 1000000));
            DebugTools.DevAssert(richTextBox.Document.ContentStart.HasValidLayout);
            
            DependencyObject firstVisualDescendentOfNamedType = GetFirstVisualDescendentOfNamedType(richTextBox, "FlowDocumentView");
            return CountVisualDescendentsOfType(firstVisualDescendentOfNamedType, "LineVisual");
        }

        /// <summary>
        /// Iteratively attempt to get number of lines as previously computed
        /// by adjusting the width of the control incrementally.
        /// Returns the width that produces the specified number of lines.
        /// </summary>
        /// <param name="originalWidth">the width of the text editting region, as presented to the end user</param>
        /// <returns>the matched width</returns>
        public static double MatchWidthToNumberOfLines(textType textRegion, double originalWidth)
        {
            // Width shouldn't change by more than 2% per iteration of this loop.
            // NOTE: This value was previously 10 px; however, this caused infinite loop when rendering certain documents.
            // The line number recalculation would flip-flop between the iterations when they were close to the difference of 10px
            // Introduced a smaller number avoids this.
            // The Math.Max here is to avoid very small widths limiting the speed that we can search for a valid width. 
            double widthDifference = Math.Max(0.02 * originalWidth, 1.5);

            // 10.5 added from MC14. If your original width is too small
            // for rich text box to compute more than one line, the entire 
            // doc will be put on one line, even if it doesn't fit.
            double newWidth = originalWidth + 10.5;

            // don't try to match lines if previously unset or 0
            if (textRegion.VisualNumberOfLines == 0)
            {
                return newWidth;
            }

            RichTextBox richTextBox = new RichTextBox(textRegion.Document);

            int matchContentsCount = GetRichTextBoxLineCount(richTextBox, newWidth);
            int iterations = 1; // we already ran one measure

            if (matchContentsCount != textRegion.VisualNumberOfLines)
            {
                // found means the text wraps too much, so the search widens; otherwise it narrows.
                bool found = matchContentsCount > textRegion.VisualNumberOfLines;
                // When more than one line too many, probe the widest reachable width (50 steps);
                // if even that still has too many lines, iterations becomes 51 so the loop is
                // skipped and the fallback below runs.
                if (matchContentsCount - textRegion.VisualNumberOfLines > 1)
                {
                    // check if called method will loop past limit
                    // if so in next loop, just go back to original width
                    iterations = 50;
                    double testWidth = 10.5 + originalWidth + widthDifference * iterations;

                    int testMatchContentsCount = GetRichTextBoxLineCount(richTextBox, testWidth);

                    if (testMatchContentsCount > textRegion.VisualNumberOfLines)
                    {
                        ++iterations;
                    }
                    else
                    {
                        // just go back to original
                        iterations = 1;
                    }
                }

                while ((found ? matchContentsCount > textRegion.VisualNumberOfLines : matchContentsCount < textRegion.VisualNumberOfLines) && iterations < 51 && (found || newWidth > widthDifference))
                {
                    newWidth += (found ? 1 : -1) * widthDifference;
                    matchContentsCount = GetRichTextBoxLineCount(richTextBox, newWidth);
                    ++iterations;
                }
                
                // after evaluating a certain number of possibilies,
                // if we don't match the new width,
                // set the Visual lines the the current width value and
                // break the control from the contorl's visual tree.
                if (iterations == 51)
                {
                    textRegion.VisualNumberOfLines = GetRichTextBoxLineCount(richTextBox, originalWidth + 10.5);
                    richTextBox.Document = new FlowDocument();
                    return originalWidth + 10.5;
                }
            }
            richTextBox.Document = new FlowDocument();
            return (float)newWidth;
        }
    }
}
