using System.Windows;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Routed event data carrying one value of the event's own.
    /// </summary>
    public class CustomRoutedEventArgs<T> : RoutedEventArgs
    {
        public CustomRoutedEventArgs(RoutedEvent routedEvent, T parameter)
            : base(routedEvent)
        {
            Parameter = parameter;
        }

        public T Parameter { get; }
    }

    public delegate void CustomRoutedEventHandler<T>(object sender, CustomRoutedEventArgs<T> args);
}
