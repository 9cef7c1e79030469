/*
 * Carries the vector of a drag along with a routed event, so that handlers up the element tree can
 * read how far the drag moved.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Valbeza.Controls.Core
{
    public class DragEventArgs : RoutedEventArgs
    {
        public DragEventArgs(RoutedEvent routedEvent, Vector vector) : base(routedEvent)
        {
            DraggingVector = vector;
        }
        public Vector DraggingVector { get; private set;}
    }
}
