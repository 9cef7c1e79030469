using System.Windows.Documents;

namespace Valbeza.Controls.Core.Serialization
{
    public static class TextRegionSerializationHelper
    {
        /// <summary>
        /// The range of the whole content of the document, to save or load it as one.
        /// </summary>
        public static TextRange GetTextRangeFromStartToEnd(FlowDocument flowDocument)
        {
            return new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
        }
    }
}
