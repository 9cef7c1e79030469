/*
 * Carries the details of a resize drag in a routed event. Only this assembly can build it, and its
 * fields are fixed once it is built. Any handler can set Resizer, but only code inside this
 * assembly can read it.
 */
using System.Windows;

namespace Valbeza.Controls.Core
{
    public class ResizeEventMouseArgs : RoutedEventArgs
    {
        public readonly DragMode DragMode;
        public readonly FrameworkElement SourceElement;
        public readonly Point StartPoint;
        public readonly DependencyObject OriginalEventSource;
        public readonly bool Automation;

        public IResizer? Resizer { internal get; set; }

        internal ResizeEventMouseArgs(RoutedEvent routedEvent, DragMode mode, FrameworkElement element, Point startPosition,
            DependencyObject originalEventSource, bool automation)
            : base(routedEvent)
        {
            Automation = automation;
            DragMode = mode;
            SourceElement = element;
            StartPoint = startPosition;
            OriginalEventSource = originalEventSource;
        }
    }
}
