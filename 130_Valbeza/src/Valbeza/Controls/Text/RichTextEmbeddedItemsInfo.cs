using System;
using System.Windows;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// What copied text holds besides text: worksheet items, other inline elements (images...).
    /// </summary>
    [Flags]
    public enum RichTextEmbeddedItemsInfo
    {
        None = 0,
        ContainsSupportedWhiteboardItem = 1,
        ContainsDifferentInlineElement = 2
    }

    public static class RichTextEmbeddedItemsInfoExtensions
    {
        /// <summary>
        /// The clipboard format that carries the flags beside the copied text.
        /// </summary>
        public const string DataFormat = "Valbeza.RichTextEmbeddedItemsInfo";

        public static void SetTextWithEmbeddedItemsInfo(this IDataObject dataObject, RichTextEmbeddedItemsInfo info)
        {
            dataObject.SetData(DataFormat, ((int)info).ToString());
        }

        /// <summary>True when the data came from a text region (it carries the flags).</summary>
        public static bool HasTextWithEmbeddedItemsInfo(this IDataObject dataObject)
        {
            return dataObject.GetTextWithEmbeddedItemsInfo().HasValue;
        }

        /// <summary>
        /// The flags of copied text, or null when the data did not come from a text region.
        /// </summary>
        public static RichTextEmbeddedItemsInfo? GetTextWithEmbeddedItemsInfo(this IDataObject dataObject)
        {
            if (dataObject == null || !dataObject.GetDataPresent(DataFormat))
                return null;
            return int.TryParse(dataObject.GetData(DataFormat) as string, out int value) ? (RichTextEmbeddedItemsInfo)value : null;
        }
    }
}
