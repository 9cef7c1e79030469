using System.Windows;
using System.Windows.Documents;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// The line drawn in the margin beside a region that carries conversion annotations.
    /// </summary>
    public class AnnotationMarginLineApi : IPrimeApi
    {
        private readonly FrameworkElement _line;

        private AnnotationMarginLineApi(FrameworkElement line)
        {
            _line = line;
        }

        /// <summary>
        /// Null when there is no line.
        /// </summary>
        public static AnnotationMarginLineApi Create(FrameworkElement line)
        {
            return line == null ? null : new AnnotationMarginLineApi(line);
        }

        public bool IsVisible => _line.IsVisible;

        /// <summary>
        /// The top left of the line, relative to the element it is drawn beside.
        /// </summary>
        public Point RelativeLocation
        {
            get
            {
                var adornedElement = (_line as Adorner)?.AdornedElement;
                return adornedElement == null ? new Point() : _line.TranslatePoint(new Point(), adornedElement);
            }
        }

        public Size Size => _line.RenderSize;

        public object WrappedObject => _line;
    }
}
