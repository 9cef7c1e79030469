using System.Collections.Generic;
using System.Windows.Documents;

namespace Valbeza.Wpf
{
    public static class TextRangeExtension
    {
        /// <summary>
        /// The hyperlinks that the range starts in or that start in it, in document order; those
        /// without text only with <paramref name="allowEmpty"/>.
        /// </summary>
        public static IEnumerable<Hyperlink> EnumerateHyperlinksInRange(this TextRange range, bool allowEmpty)
        {
            var found = new List<Hyperlink>();
            for (var element = range.Start.Parent as TextElement; element != null; element = element.Parent as TextElement)
            {
                if (element is Hyperlink enclosing)
                {
                    found.Add(enclosing);
                    break;
                }
            }
            for (var position = range.Start; position != null && position.CompareTo(range.End) < 0;
                 position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementStart
                    && position.GetAdjacentElement(LogicalDirection.Forward) is Hyperlink hyperlink
                    && !found.Contains(hyperlink))
                {
                    found.Add(hyperlink);
                }
            }
            foreach (var hyperlink in found)
            {
                if (allowEmpty || !new TextRange(hyperlink.ContentStart, hyperlink.ContentEnd).IsEmpty)
                {
                    yield return hyperlink;
                }
            }
        }
    }
}
