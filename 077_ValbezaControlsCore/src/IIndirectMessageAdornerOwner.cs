/*
 * Supplies the element a message adorner attaches to, along with a readiness flag and a ready
 * event.
 */
using System.Windows;

namespace Valbeza.Controls.Core
{
    public interface IIndirectMessageAdornerOwner
    {
        FrameworkElement GetAdornedElement();
        event System.Action<object, RoutedEventArgs> OnAdornedElementReady;
        bool IsAdornedElementReady { get; }
    }
}
