/*
 * Pairs routed events with handlers and applies them to an element as a behaviour.
 * RoutedEventHandlersBinder gets its collection through OriginalValue, which coercion in
 * AttachedBehavior fills in. Attach adds each handler, and Detach removes the same ones.
 */
using System.Collections.Generic;
using System.Windows;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public class RoutedEventBinding
    {
        private readonly RoutedEvent _routedEvent;
        private readonly RoutedEventHandler _handler;

        public RoutedEventBinding(RoutedEvent routedEvent, RoutedEventHandler handler)
        {
            _routedEvent = routedEvent;
            _handler = handler;
        }

        public RoutedEvent RoutedEvent
        {
            get { return _routedEvent; }
        }

        public RoutedEventHandler Handler
        {
            get { return _handler; }
        }
    }

    public class RoutedEventBindingCollection : List<RoutedEventBinding>
    {
    }

    public class RoutedEventHandlersBinder : IAttachedBehavior<RoutedEventBindingCollection>
    {
        #region IAttachedBehavior Members

        public void Attach(FrameworkElement element)
        {
            if (OriginalValue != null)
            {
                foreach (var ev in OriginalValue)
                {
                    // Added without handledEventsToo, so these handlers are not called for events
                    // already marked handled. Detach removes the very same delegate instances, so
                    // each pair is matched.
                    element.AddHandler(ev.RoutedEvent, ev.Handler);
                }
            }
        }

        public void Detach(FrameworkElement element)
        {
            if (OriginalValue != null)
            {
                foreach (var ev in OriginalValue)
                {
                    element.RemoveHandler(ev.RoutedEvent, ev.Handler);
                }
            }
        }

        #endregion

        public RoutedEventBindingCollection OriginalValue
        {
            get;
            set;
        }
    }
}
