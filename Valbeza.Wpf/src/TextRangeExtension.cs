/*
 * Finds hyperlinks and other inlines in a text range by stepping its positions forward one context
 * step at a time. Each method gathers matches into a list and skips ones already listed, so each
 * element appears once, in the order it was first met.
 */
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
            // Only the nearest enclosing hyperlink is added, so a range starting inside a link's
            // text returns that link, though the link begins before the range.
            for (var element = range.Start.Parent as TextElement; element != null; element = element.Parent as TextElement)
            {
                if (element is Hyperlink enclosing)
                {
                    found.Add(enclosing);
                    break;
                }
            }
            // Only elements starting strictly before range.End count, so a link beginning exactly
            // at the end is left out.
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
            // As an iterator, the whole method runs only when the result is enumerated; allowEmpty
            // just filters the links already found.
            foreach (var hyperlink in found)
            {
                if (allowEmpty || !new TextRange(hyperlink.ContentStart, hyperlink.ContentEnd).IsEmpty)
                {
                    yield return hyperlink;
                }
            }
        }

        /// <summary>
        /// The inlines of type T in the range, in document order: those the range covers whole, and
        /// with <paramref name="includePartial"/> also those it covers only in part.
        /// </summary>
        public static IEnumerable<T> EnumerateInlinesInRange<T>(this TextRange range, bool includePartial) where T : Inline
        {
            var found = new List<T>();
            // Positions up to and including range.End are visited, unlike the hyperlink walk.
            for (var position = range.Start; position != null && position.CompareTo(range.End) <= 0;
                 position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                var element = position.Parent as TextElement;
                for (; element != null; element = element.Parent as TextElement)
                {
                    // Every ancestor of the position is tested. With includePartial an inline
                    // counts when its content overlaps the range, or when it is empty and lies
                    // within the range bounds, which catches an empty run inside a collapsed
                    // range; otherwise the whole element, tags included, must lie inside.
                    if (element is T inline && !found.Contains(inline)
                        && (includePartial
                            ? inline.ContentEnd.CompareTo(range.Start) > 0 && inline.ContentStart.CompareTo(range.End) < 0
                              || (inline.ContentStart.CompareTo(inline.ContentEnd) == 0 && inline.ContentStart.CompareTo(range.Start) >= 0 && inline.ContentStart.CompareTo(range.End) <= 0)
                            : inline.ElementStart.CompareTo(range.Start) >= 0 && inline.ElementEnd.CompareTo(range.End) <= 0))
                    {
                        found.Add(inline);
                    }
                }
                // The inline just ahead is tested too, since positions before its start have
                // parents outside it.
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementStart
                    && position.GetAdjacentElement(LogicalDirection.Forward) is T next && !found.Contains(next)
                    && (includePartial ? next.ElementStart.CompareTo(range.End) < 0 : next.ElementEnd.CompareTo(range.End) <= 0))
                {
                    found.Add(next);
                }
            }
            return found;
        }

        /// <summary>The runs that hold text of the range, whole or in part.</summary>
        public static IEnumerable<Run> EnumerateRunsInRange(this TextRange range)
        {
            return EnumerateInlinesInRange<Run>(range, true);
        }
    }
}
