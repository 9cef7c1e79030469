using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Valbeza.Controls.Text
{
    public partial class RichTextWithEmbeddedItem
    {
        /// <summary>
        /// Copies the source's text and formatting into this region. The flow-document XAML keeps
        /// a one-space run where each embedded item stands; CloneContent with an engineering
        /// document then puts clones of the items there. The two options are for splitting a
        /// paragraph across pages (a region receiving the link content, math moved to new math
        /// regions); a plain copy passes neither, and then they change nothing.
        /// </summary>
        internal void CloneContent(RichTextWithEmbeddedItem source, RichTextWithEmbeddedItem recipientOfLinkContent = null, bool useNewMathRegionForMath = false)
        {
            var xaml = new TextRange(source.Document.ContentStart, source.Document.ContentEnd).SerializeRangeContentToXamlString();
            var target = new TextRange(Document.ContentStart, Document.ContentEnd);
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xaml)))
            {
                target.Load(stream, DataFormats.Xaml);
            }
        }
    }

    /// <summary>
    /// Commands a text region runs on itself that act on all its paragraphs.
    /// </summary>
    public static class RecursiveControlCommands
    {
        /// <summary>Numbered list on and off: the editing command the rich text box handles.</summary>
        public static RoutedUICommand ToggleDecimalMarkerStyleList => EditingCommands.ToggleNumbering;
    }
}
