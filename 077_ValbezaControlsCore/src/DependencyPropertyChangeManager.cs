/*
 * Lets a caller hear value changes of one dependency property on one object, with old and new
 * values, which DependencyPropertyDescriptor.AddValueChanged alone does not pass. Each
 * subscription wraps the handler in an EventHandler closure that remembers the last value seen,
 * and is stored per owner so that removal can find that same closure to detach.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Subscribes handlers to the changes of a dependency property of one object (which the
    /// property's metadata does not announce), with the old and new values.
    /// </summary>
    public static class DependencyPropertyChangeManager
    {
        /// <summary>
        /// Pairs the caller's handler with the wrapper added on the descriptor; removal must pass
        /// that same wrapper delegate.
        /// </summary>
        private class Subscription
        {
            public DependencyProperty Property;
            public DependencyPropertyChangedEventHandler Handler;
            public EventHandler ValueChanged;
        }

        /// <summary>
        /// Keyed weakly, so this table does not by itself keep an owner alive.
        /// </summary>
        private static readonly ConditionalWeakTable<DependencyObject, List<Subscription>> _subscriptions =
            new ConditionalWeakTable<DependencyObject, List<Subscription>>();

        public static void AddPropertyChangedHandler(DependencyProperty property, DependencyObject owner, DependencyPropertyChangedEventHandler handler)
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(property, owner.GetType());
            if (DebugTools.AssertNotNull(descriptor).Failed)
            {
                return;
            }
            // Captured start value, replaced on each change. Example: value 1, then set to 2 and
            // to 3, gives the handler (1,2) and then (2,3).
            var oldValue = owner.GetValue(property);
            var subscription = new Subscription { Property = property, Handler = handler };
            subscription.ValueChanged = (sender, args) =>
            {
                var newValue = owner.GetValue(property);
                var previous = oldValue;
                oldValue = newValue;
                handler(owner, new DependencyPropertyChangedEventArgs(property, previous, newValue));
            };
            _subscriptions.GetOrCreateValue(owner).Add(subscription);
            descriptor.AddValueChanged(owner, subscription.ValueChanged);
        }

        public static void RemovePropertyChangedHandler(DependencyProperty property, DependencyObject owner, DependencyPropertyChangedEventHandler handler)
        {
            List<Subscription> subscriptions;
            if (!_subscriptions.TryGetValue(owner, out subscriptions))
            {
                return;
            }
            // When the same pair was added twice, each call removes only the first match.
            var subscription = subscriptions.Find(s => s.Property == property && s.Handler == handler);
            if (subscription == null)
            {
                return;
            }
            subscriptions.Remove(subscription);
            DependencyPropertyDescriptor.FromProperty(property, owner.GetType()).RemoveValueChanged(owner, subscription.ValueChanged);
        }
    }
}
