using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Valbeza.Wpf;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Cleaning of content pasted into a rich text region from XAML or RTF.
    /// </summary>
    public static class ImportedTextExtensions
    {
        /// <summary>
        /// Repairs the hyperlinks the range holds: each is handed to fixEmptyRuns, and a link left
        /// without text or address is unwrapped (its content stays, the link goes).
        /// </summary>
        public static void FixAndCleanImportedHyperlinksData(this TextRange range, Action<Hyperlink> fixEmptyRuns)
        {
            foreach (var link in range.EnumerateHyperlinksInRange(true).ToList())
            {
                fixEmptyRuns?.Invoke(link);
                if (link.NavigateUri != null && !new TextRange(link.ContentStart, link.ContentEnd).IsEmpty)
                    continue;
                var parentInlines = HyperlinkExtensions.GetParentInlines(link);
                if (parentInlines == null)
                    continue;
                foreach (var inline in link.Inlines.ToList())
                {
                    link.Inlines.Remove(inline);
                    parentInlines.InsertBefore(link, inline);
                }
                parentInlines.Remove(link);
            }
        }

        /// <summary>The range's content as flow-document XAML.</summary>
        public static string SerializeRangeContentToXamlString(this TextRange range)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                range.Save(stream, DataFormats.Xaml);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Clears the listed format properties set on the block and on every text element inside
        /// it that the predicate accepts, so they take the region's format again.
        /// </summary>
        public static void ClearTextFormatPropsRecursively(this TextElement element, Func<TextElement, bool> predicate, IList<DependencyProperty> properties)
        {
            if (predicate(element))
            {
                foreach (var property in properties)
                    element.ClearValue(property);
            }
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<TextElement>().ToList())
                child.ClearTextFormatPropsRecursively(predicate, properties);
        }
    }
}
