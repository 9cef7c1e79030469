/*
 * Converts the items embedded in a rich text into region records for saving. GetRegions walks the
 * text's WhiteboardItems, has the text's RegionFactory convert each one with the stored type
 * creator and the caller's serialization provider, and stamps each in-text region with the item's
 * symbol offset in the text.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Turns the items embedded in a text into region data, each with its caret position in the
    /// text (read back by RichTextDeserializationStrategy).
    /// </summary>
    internal class RichTextSerializationStrategy : ISerializationStrategy
    {
        private readonly IRichTextWithEmbeddedItem _richText;
        private readonly DelegateFunction0<IRegionType> _typeCreator;

        public RichTextSerializationStrategy(IRichTextWithEmbeddedItem richText, DelegateFunction0<IRegionType> typeCreator)
        {
            _richText = richText;
            _typeCreator = typeCreator;
        }

        public void SerializeRegionsEpilog(XmlDocument xmlDocument)
        {
        }

        public IList<IRegionType> GetRegions(IS11NProvider s11NProvider)
        {
            var list = new List<IRegionType>();
            // With no region factory nothing can be converted, so an empty list is returned rather
            // than null.
            if (_richText.RegionFactory == null)
                return list;
            foreach (IWhiteboardItem item in _richText.WhiteboardItems)
            {
                var itemInText = item as IWhiteboardItemInText;
                // Each item must be a UIElement, or this cast throws.
                var region = _richText.RegionFactory.ConvertToIRegionType(_typeCreator, s11NProvider, (UIElement)item);
                // An item is kept only when the factory yields a region and the item is an in-text
                // item; any other item is skipped without error.
                if (region == null || itemInText == null)
                    continue;
                // Only regions of the in-text type get a caret position; other regions are still
                // added, without one. Invariant culture keeps the written offset independent of
                // the user's culture.
                if (region is IRegionInTextType regionInText)
                    regionInText.textcaretposition = _richText.GetEmbeddedItemSymbolOffset(itemInText).ToString(CultureInfo.InvariantCulture);
                list.Add(region);
            }
            return list;
        }
    }
}
