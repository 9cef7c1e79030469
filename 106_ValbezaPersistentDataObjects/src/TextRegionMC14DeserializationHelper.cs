/*
 * Converts the paragraph XML of a legacy text region into the region's FlowDocument.
 * DeserializeText builds one helper per region and walks each ws:p element. It resolves a
 * paragraph style, turns child elements into runs, hyperlinks or embedded-region placeholders, and
 * groups consecutive paragraphs that share a marker style into lists. Embedded math regions are
 * converted and remembered against their placeholder containers. Once every block is in the
 * document, their text offsets are measured and stored on the region. Conversion losses are
 * recorded as annotations on the region, and other problems are logged.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.PersistentData;
using Valbeza.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace Valbeza.PersistentDataObjects
{
    public class TextRegionMC14DeserializationHelper
    {
        /// <summary>
        /// Shared fallback used when the helper has no styles. The shown code only reads it.
        /// </summary>
        private static readonly Dictionary<string, Mathcad14TextStyle> EMPTY_TEXT_STYLES_DICTIONARY = 
            new Dictionary<string, Mathcad14TextStyle>();  

        private readonly textType _region;
        private readonly DataObjectHelper _dataObjectHelper;
        /// <summary>
        /// This is the region's own Document, so the blocks added here land directly in the region.
        /// The Document must be set before deserializing.
        /// </summary>
        private readonly FlowDocument _resultingDoc;

        private readonly DelegateFunction1<BitmapImage, XmlNode> _getRegionAsImage;
        /// <summary>
        /// Maps each placeholder container to the region converted for it. It is filled while
        /// inlines are built and read once all blocks exist.
        /// </summary>
        private readonly Dictionary<InlineUIContainer, textEmbeddedRegionType> _embeddedRegions;

        /// <summary>
        /// The background brush may be null, in which case the default text format keeps its own
        /// background.
        /// </summary>
        public static void DeserializeText(XmlElement root, DataObjectHelper dataObjectHelper, DelegateFunction1<BitmapImage, XmlNode> getRegionAsImage, textType region, 
                                                        SolidColorBrush textRegionBackgroundColorBrush)
        {
            TextRegionMC14DeserializationHelper helper = new TextRegionMC14DeserializationHelper(dataObjectHelper, region, getRegionAsImage);
            helper.DoDeserializeText(root, textRegionBackgroundColorBrush);
        }

        private TextRegionMC14DeserializationHelper(DataObjectHelper dataObjectHelper, textType region, DelegateFunction1<BitmapImage, XmlNode> getRegionAsImage)
        {
            _region = region;
            _dataObjectHelper = dataObjectHelper;
            _resultingDoc = region.Document;
            _getRegionAsImage = getRegionAsImage;
            _embeddedRegions = new Dictionary<InlineUIContainer, textEmbeddedRegionType>();
        }
        
        /// <summary>
        /// Falling back to the empty dictionary lets Count and TryGetValue run even when the helper
        /// has no styles.
        /// </summary>
        private Dictionary<string, Mathcad14TextStyle> TextStyles => _dataObjectHelper.MC14TextStyles ?? EMPTY_TEXT_STYLES_DICTIONARY;

        private void AddEmbeddedRegion(XmlNode embeddedRegionXml, InlineCollection inlines)
        {
            textEmbeddedRegionType newEmbeddedRegion = null;
            // The image is fetched before conversion is tried because its size is needed either
            // way: it sets the placeholder's size on success and is inserted itself on failure.
            Image imageControl = GetEmbeddedRegionAsImage(embeddedRegionXml);
            
            if (embeddedRegionXml.HasChildNodes)
            {
                // Only a region whose first child is named math is converted. Any other content
                // falls through to the image path.
                if (embeddedRegionXml.FirstChild.Name.Equals("math"))
                {
                    newEmbeddedRegion = new textEmbeddedRegionType();
                    try
                    {
                        newEmbeddedRegion.Item = MathTypeCreator.CreateFromMathXml(embeddedRegionXml.FirstChild, newEmbeddedRegion, _dataObjectHelper, embeddedRegionXml as XmlElement);

                    }
                    catch(MC14ConversionLossException ex)
                    {
                        newEmbeddedRegion = null;
                        foreach (string message in ex.Messages)
                        {
                            // Each message that names an annotation type is added to the region.
                            // Unknown messages are only logged.
                            if (Enum.TryParse(message, out MC14ConversionAnnotationType annotationType))
                                _region.AddAnnotation(annotationType);         
                            else
                                DebugTools.LogError($"Unknown annotation in MC14ConversionLossException: {message}");
                        }
                    }
                    catch (Exception ex)
                    {
                        newEmbeddedRegion = null;
                        DebugTools.LogError($"Unknown exception thrown when converting an embedded region: {ex.Message}");
                    }
                }
            }
            
            // On success, a blank element sized like the image takes the region's place in the
            // text, and the converted region is kept in _embeddedRegions for later positioning.
            if (newEmbeddedRegion != null)
            {
                InlineUIContainer container = new InlineUIContainer(new FrameworkElement { Width = imageControl.Width, Height = imageControl.Height });
                inlines.Add(container);
                XmlAttribute tagAttribute = embeddedRegionXml.Attributes?["tag"];
                if (tagAttribute != null)
                {
                    string tag = tagAttribute.Value;
                    // A missing or empty tag attribute leaves the region's Tag unset.
                    if (tag.IsNotEmpty())
                    {
                        newEmbeddedRegion.Tag = tag;
                    }
                }

                _embeddedRegions.Add(container, newEmbeddedRegion);
            }
            else
            {
                // Failed or non-math regions stay visible as a static image and are marked as an
                // unsupported visual. This happens even after a conversion-loss exception has
                // already added its own annotations.
                inlines.Add(new InlineUIContainer(imageControl));    
                _region.AddAnnotation(MC14ConversionAnnotationType.UnsupportedVisual);
            }
        }

        /// <summary>
        /// Recursive walk. Region elements become embedded regions, link elements become
        /// hyperlinks, and every other element derives a style from baseStyle. That element's
        /// children are then walked with this style, or, if it has no children, its text becomes a
        /// run.
        /// </summary>
        private void AddTextRunsFromChildNodes(XmlNode node, InlineCollection inlines, Mathcad14TextStyle baseStyle, bool isInHyperlink = false)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name.Equals("region"))
                {
                    AddEmbeddedRegion(childNode, inlines);
                }
                else if (childNode.Name == "link")
                {
                    XmlAttribute hrefAttr = childNode.Attributes["href"];
                    Hyperlink link = null;
                    // Only direct ws:region children of the link are checked, through the
                    // worksheet namespace manager.
                    bool hasEmbeddedRegions = HasEmbededRegion(childNode);
                    // A Hyperlink is created only for a non-empty href that parses as a relative
                    // or absolute URI and only when the link has no embedded regions. Otherwise
                    // the link's content is added straight to the enclosing inlines.
                    if ((hrefAttr != null) && hrefAttr.Value.IsNotEmpty() && Uri.TryCreate(hrefAttr.Value, UriKind.RelativeOrAbsolute, out Uri hrefUri))
                    {
                        if (!hasEmbeddedRegions)
                        {
                            link = new Hyperlink { NavigateUri = hrefUri };
                            inlines.Add(link);
                        }
                        else
                        {
                            // Embedded regions are not supported inside of hyperlinks.
                            // It is intentional that the Hyperlink is not created.
                            // The hyperlink tag will still appear, giving us a chance to create the annotation
                            // When we include the content of the hyperlink, we go past embedded regions.
                            _region.AddAnnotation(MC14ConversionAnnotationType.RegionInTextStartTagInLinkTextElement);
                        }
                    }
                    else
                    {
                        DebugTools.LogError("Failed to resolve URL in link element.");
                    }
                    // The true flag reaches every leaf under the link, even when no Hyperlink was
                    // created.
                    AddTextRunsFromChildNodes(childNode, link == null ? inlines : link.Inlines, baseStyle, true);
                }
                else
                {
                    // Each element gets its own copy of the inherited style, so its changes do not
                    // leak into siblings.
                    Mathcad14TextStyle childStyle = new Mathcad14TextStyle(baseStyle);
                    childStyle.SetInlineTextClassProperty(childNode.Name, childNode.Attributes);
                    if (childNode.HasChildNodes)
                    {
                        AddTextRunsFromChildNodes(childNode, inlines, childStyle, isInHyperlink);
                    }
                    else
                    {
                        Run run = new Run(GetElementStringContent(childNode));
                        // OK to do this here because childNode.HasChildNodes == false, so there are no more XML elements further down the tree.
                        // If this changes, #1130 may come back.
                        if (isInHyperlink)
                        {
                            // don't apply underline to hyperlinks, as they already have the underline effects
                            childStyle.TextDecorations = new TextDecorationCollection();
                        }
                        // Superscript and subscript are carried by the run's type. The variant is
                        // reset on the style before the style is applied to that run.
                        if (childStyle.Variants.HasValue)
                        {
                            switch (childStyle.Variants.Value)
                            {
                                case FontVariants.Superscript:
                                    run = new SuperscriptRun(run.Text);
                                    childStyle.ResetVariantsToDeafault();
                                    break;
                                case FontVariants.Subscript:
                                    run = new SubscriptRun(run.Text);
                                    childStyle.ResetVariantsToDeafault();
                                    break;
                            }
                        }

                        // A style without a font family is recorded under the default font name,
                        // and every leaf run adds its font name to the region.
                        string fontName = childStyle.FontFamily == null ? "Mathcad UniMath Prime" : childStyle.FontFamily.ToString();
                        _region.AddFontName(fontName);
                        
                        childStyle.ApplyInlineAttr(run);
                        inlines.Add(run);
                    }
                }
            }
        }

        private bool HasEmbededRegion(XmlNode childNode)
        {
            XmlNodeList nodeList = childNode.SelectNodes("ws:region", XmlWorksheetData.Mathcad14NameSpaceManager);
            return (nodeList != null) && (nodeList.Count > 0);
        }

        /// <summary>
        /// Maps a leaf element to its text. Example for sp: no count gives one space, count="3"
        /// gives three spaces, and a non-numeric or negative count is logged and gives an empty
        /// string.
        /// </summary>
        private static string GetElementStringContent(XmlNode element)
        {
            switch (element.Name)
            {
                case "sp":
                    int spaceCount = 1;
                    XmlAttribute countAttribute = element.Attributes["count"];
                    if (countAttribute != null && (!Int32.TryParse(countAttribute.Value, out spaceCount) || spaceCount < 0))
                    {
                        DebugTools.LogError("invalid value for sp.count attribute: " + countAttribute.Value);
                        spaceCount = 0;
                    }
                    return new string(' ', spaceCount);
                case "br":
                    return "\n";
                case "tab":
                    return "\t";
                default:    
                    // Since legacy region <xml> content is encoded in backing MC14 worksheet <text>,
                    // we don't need to take any extra steps for encoding
                    return element.InnerText;
            }
        }

        private Image GetEmbeddedRegionAsImage(XmlNode embeddedRegion)
        {
            Image image = new Image
            {
                Source = _getRegionAsImage(embeddedRegion)
            };
            try
            {
                if (embeddedRegion.Attributes["height"] != null)
                {
                    // The height and width attributes are parsed with the invariant culture and
                    // multiplied by a fixed factor. Example: height="30" gives about 40.0000012.
                    // If the height fails to parse, the error is logged, and width is not tried.
                    image.Height = 1.3333333730697632 * double.Parse(embeddedRegion.Attributes["height"].Value, CultureInfo.InvariantCulture);
                }
                if (embeddedRegion.Attributes["width"] != null)
                {
                    image.Width = 1.3333333730697632 * double.Parse(embeddedRegion.Attributes["width"].Value, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                DebugTools.LogError("Invalid dimensions for image in text region");
            }

            return image;
        }

        /// <summary>
        /// Default formatting is applied to the region first. The method returns without touching
        /// Regions when the root has no ws:p elements.
        /// </summary>
        private void DoDeserializeText(XmlElement root, Brush textRegionBackgroundColorBrush)
        {
            TextFormat defaultTextFormatValues = new TextFormat();
            if (textRegionBackgroundColorBrush != null)
            {
                defaultTextFormatValues.Background = textRegionBackgroundColorBrush;
            }
            defaultTextFormatValues.ApplyAllTextFormatValuesToControl(_region);
            
            XmlNodeList docNodes = root.SelectNodes("ws:p", XmlWorksheetData.Mathcad14NameSpaceManager);
            if (docNodes.Count < 1)
                return;    

            // If there are no styles at all, every paragraph is built without a paragraph style.
            bool foundNormalStyle = TextStyles.Count() > 0;
            // Whenever a block has a different MarkerStyle, a new list should be created.
            // Empty lines are Paragraphs too.
            BlockCollection docBlocks = _resultingDoc.Blocks;
            List currentList = null;

            // These legacy names decide in GetParagraphStyle which style names receive the "Legacy
            // " prefix.
            string[] textStylesLegacyNames = new string[TextStylesDictionary.Instance.Keys.Count];
            TextStylesDictionary.Instance.Keys.CopyTo(textStylesLegacyNames, 0);
            foreach (XmlNode pNode in docNodes)
            {
                Mathcad14TextStyle paraStyle = foundNormalStyle ? GetParagraphStyle(pNode, textStylesLegacyNames) : null;
                Paragraph p = new Paragraph();
                AddTextRunsFromChildNodes(pNode, p.Inlines, paraStyle, false);
                paraStyle?.ApplyBlockAttr(p);

                // Consecutive paragraphs with the same non-None marker share one List, and a
                // different marker starts a new one. Example: Disc, Disc, None, Disc gives a List
                // of two items, a Paragraph, then a List of one item.
                if (paraStyle != null && paraStyle.MarkerStyle != null && paraStyle.MarkerStyle != TextMarkerStyle.None)
                {
                    if (currentList == null || currentList.MarkerStyle != paraStyle.MarkerStyle.Value)
                    {
                        currentList = new List { MarkerStyle = paraStyle.MarkerStyle.Value };
                        docBlocks.Add(currentList);
                    }
                    ListItem currentListItem = new ListItem(p);
                    currentList.ListItems.Add(currentListItem);
                }
                else
                {
                    // A paragraph that is not in a list breaks the run, so a later list paragraph
                    // starts a fresh List.
                    currentList = null;
                    docBlocks.Add(p);
                }
            }

            _resultingDoc.SetValue(CustomScriptRunBase.IsInSerializationProperty, true);
            // Offsets are taken only now, after every block has been added to the document they
            // are measured in.
            IEnumerable<IRegionType> allRegionsInText = _embeddedRegions.Select(ProcessesEmbeddedRegion);
            if (!allRegionsInText.IsNullOrEmpty())
            {
                _region.Regions = allRegionsInText;
            }
        }

        /// <summary>
        /// Stores the container's offset in the finished document on the region as an
        /// invariant-culture string. A container that is not in the document is logged and rethrown
        /// as a plain Exception that wraps the original.
        /// </summary>
        private IRegionType ProcessesEmbeddedRegion(KeyValuePair<InlineUIContainer, textEmbeddedRegionType> pair) 
        {
            InlineUIContainer inlineUiContainer = pair.Key;
            
            int textCaretPosition;
            try
            {
                textCaretPosition = textType.GetOffsetToPosition(_resultingDoc, inlineUiContainer.ElementStart);
            }
            catch (ArgumentException e)
            {
                DebugTools.LogError("Container for embedded region in text is not in the resulting document");
                throw new Exception(e.Message, e);
            }

            textEmbeddedRegionType embeddedRegion = pair.Value;
            embeddedRegion.textcaretposition = textCaretPosition.ToString(CultureInfo.InvariantCulture);
            return embeddedRegion;
        }
        
        /// <summary>
        /// Looks up the paragraph's style attribute in TextStyles. A missing attribute, or a name
        /// that is not found (which is logged), gives null. Otherwise a new style is built from the
        /// entry, so the shared dictionary entry is left untouched.
        /// </summary>
        private Mathcad14TextStyle GetParagraphStyle(XmlNode paragraph, string[] textStylesLegacyNames)
        {
            Mathcad14TextStyle paraStyle = null;
            XmlAttribute paraStyleName = paragraph.Attributes["style"];
            if (paraStyleName != null)
            {
                if (!TextStyles.TryGetValue(paraStyleName.Value, out Mathcad14TextStyle s))
                {
                    DebugTools.LogError(string.Format("Style {0} not found in dictionary", paraStyleName.Value));
                }
                else
                {
                    System.Xml.Linq.XElement paraX = XmlHelper.XmlNodeToXElement(paragraph);
                    paraStyle = new Mathcad14TextStyle(s);
                    paraStyle.Name = Mathcad14TextStyle.MC14TextStyleNameConverter(paraStyle.Name);
                    if (paraStyle.BaseStyleName.IsNotEmpty())
                    {
                        paraStyle.BaseStyleName = Mathcad14TextStyle.MC14TextStyleNameConverter(paraStyle.BaseStyleName);
                    }

                    // A converted name that is one of the legacy keys becomes "Legacy " plus that
                    // name, and the same rule applies to the base style name.
                    if (textStylesLegacyNames.Contains(paraStyle.Name))
                    {
                        paraStyle.Name = "Legacy " + paraStyle.Name;
                    }

                    if (textStylesLegacyNames.Contains(paraStyle.BaseStyleName))
                    {
                        paraStyle.BaseStyleName = "Legacy " + paraStyle.BaseStyleName;
                    }

                    // Block attributes written on this paragraph are read last, after the name
                    // changes.
                    paraStyle.ReadBlockAttr(paraX);
                }
            }

            return paraStyle;
        }
    }
}
