using System.Windows;
using System.Windows.Documents;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Finding the text elements around a position of a flow document.
    /// </summary>
    public static class TextPointerExtensions
    {
        /// <summary>The innermost element of type T that holds the position, or null.</summary>
        public static T GetTextElementFromTextPointer<T>(this TextPointer pointer) where T : TextElement
        {
            return pointer == null ? null : FrameworkTextElementExtensions.GetTextElementParentOrSelf<T>(pointer.Parent as TextElement);
        }

        /// <summary>
        /// The hyperlink whose edge the position touches from the given side: the link that ends
        /// just before it (Backward) or starts just after it (Forward), else null.
        /// </summary>
        public static Hyperlink GetAdjacentHyperlink(this TextPointer pointer, LogicalDirection direction)
        {
            if (pointer == null)
                return null;
            var position = pointer;
            // Walk out of the run (and other inlines) the position sits at the edge of.
            while (position != null)
            {
                var context = position.GetPointerContext(direction);
                var adjacent = position.GetAdjacentElement(direction);
                if (adjacent is Hyperlink link)
                    return link;
                var edge = direction == LogicalDirection.Forward ? TextPointerContext.ElementStart : TextPointerContext.ElementEnd;
                if (context != edge || !(adjacent is Inline))
                    return null;
                position = direction == LogicalDirection.Forward ? ((Inline)adjacent).ContentStart : ((Inline)adjacent).ContentEnd;
            }
            return null;
        }
    }

    public static class FrameworkTextElementExtensions
    {
        /// <summary>The element itself when it is a T, else its nearest T ancestor among the text elements, else null.</summary>
        public static T GetTextElementParentOrSelf<T>(this TextElement element) where T : TextElement
        {
            for (DependencyObject current = element; current is TextElement textElement; current = textElement.Parent)
            {
                if (current is T found)
                    return found;
            }
            return null;
        }
    }
}
