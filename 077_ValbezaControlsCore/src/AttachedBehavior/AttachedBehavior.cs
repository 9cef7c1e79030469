/*
 * Registers attached properties that hold behaviours for a FrameworkElement and hooks them to it.
 * All of these properties share one change callback. It detaches the old value and attaches the
 * new one whenever either implements IAttachedBehavior, so setting, replacing or clearing a
 * property hooks or unhooks the element. Three properties coerce the set value before the callback
 * sees it: a bool becomes a FocusActivator, a lone PropertiesBinder becomes a one-item collection,
 * and a RoutedEventBindingCollection is wrapped in a RoutedEventHandlersBinder.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public static class AttachedBehavior
    {
        private static readonly Type _typeOfThis = typeof(AttachedBehavior);

        /// <summary>
        /// The type is object so that a bool can be stored and then coerced. True becomes a new
        /// FocusActivator and false stays false, which is why the getter reports true whenever a
        /// behaviour is stored.
        /// </summary>
        public static readonly DependencyProperty CanBeActivatedProperty = DependencyProperty.RegisterAttached("CanBeActivated", typeof(object), _typeOfThis,
            new PropertyMetadata(false, OnAttachedBehaviorValueChanged, CoerceBooleanToAttachedBehavior<FocusActivator>));
        /// <summary>
        /// This property, ChildPropertyValueFinders and MessagesDecorator store their values
        /// unchanged. Each of those types implements IAttachedBehavior itself, so the shared
        /// callback attaches it directly.
        /// </summary>
        public static readonly DependencyProperty ParentPropertyValueKeepersProperty = DependencyProperty.RegisterAttached("ParentPropertyValueKeepers", typeof(ParentPropertyValueKeepers), _typeOfThis,
            new PropertyMetadata(null, OnAttachedBehaviorValueChanged));
        public static readonly DependencyProperty ChildPropertyValueFindersProperty = DependencyProperty.RegisterAttached("ChildPropertyValueFinders", typeof(ChildPropertyValueFinders), _typeOfThis,
            new PropertyMetadata(null, OnAttachedBehaviorValueChanged));
        /// <summary>
        /// Typed as object so that either a single PropertiesBinder or a whole
        /// PropertyBindersCollection can be given. Coercion leaves only a collection or null, which
        /// is why GetPropertyBinders can cast.
        /// </summary>
        public static readonly DependencyProperty PropertyBindersProperty = DependencyProperty.RegisterAttached("PropertyBinders", typeof(object), _typeOfThis,
            new PropertyMetadata(null, OnAttachedBehaviorValueChanged, CoerceItemToCollection<PropertiesBinder, PropertyBindersCollection>));
        /// <summary>
        /// The stored value is a RoutedEventHandlersBinder that wraps the collection, so
        /// GetRoutedEventBindings reads the collection back from the binder.
        /// </summary>
        public static readonly DependencyProperty RoutedEventBindingsProperty = DependencyProperty.RegisterAttached("RoutedEventBindings", typeof(object), _typeOfThis,
            new PropertyMetadata(null, OnAttachedBehaviorValueChanged, CoerceAttachedBehavior<RoutedEventHandlersBinder, RoutedEventBindingCollection>));
        public static readonly DependencyProperty MessagesDecoratorProperty = DependencyProperty.RegisterAttached("MessagesDecorator", typeof(MessagesDecorator), _typeOfThis,
            new PropertyMetadata(null, OnAttachedBehaviorValueChanged));

        #region Visual Studio Attributes
        /// <summary>
        /// Hidden keeps the designer from serializing the value through this accessor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public static bool GetCanBeActivated(FrameworkElement elem)
        {
            // After setting false, the stored value is the bool false, which fails this test.
            return elem.GetValue(CanBeActivatedProperty) is IAttachedBehavior;
        }

        public static void SetCanBeActivated(FrameworkElement elem, bool value)
        {
            // Example: setting true stores a new FocusActivator, which the callback attaches.
            // Setting false afterwards stores false, so the callback only detaches the old
            // activator.
            elem.SetValue(CanBeActivatedProperty, value);
        }
        #region Visual Studio Attributes
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public static ParentPropertyValueKeepers GetParentPropertyValueKeepers(FrameworkElement elem)
        {
            return (ParentPropertyValueKeepers)elem.GetValue(ParentPropertyValueKeepersProperty);
        }

        public static void SetParentPropertyValueKeepers(FrameworkElement elem, ParentPropertyValueKeepers value)
        {
            elem.SetValue(ParentPropertyValueKeepersProperty, value);
        }
        #region Visual Studio Attributes
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public static ChildPropertyValueFinders GetChildPropertyValueFinders(FrameworkElement elem)
        {
            return (ChildPropertyValueFinders)elem.GetValue(ChildPropertyValueFindersProperty);
        }

        public static void SetChildPropertyValueFinders(FrameworkElement elem, ChildPropertyValueFinders value)
        {
            elem.SetValue(ChildPropertyValueFindersProperty, value);
        }
        #region Visual Studio Attributes
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public static PropertyBindersCollection GetPropertyBinders(FrameworkElement elem)
        {
            return (PropertyBindersCollection)elem.GetValue(PropertyBindersProperty);
        }

        public static void SetPropertyBinders(FrameworkElement elem, object value)
        {
            // Takes object so that a single binder can be passed. Any value other than null, a
            // PropertiesBinder or a PropertyBindersCollection fails the coercion's assertion and
            // stores null.
            elem.SetValue(PropertyBindersProperty, value);
        }
        public static void SetRoutedEventBindings(FrameworkElement element, RoutedEventBindingCollection value)
        {
            element.SetValue(RoutedEventBindingsProperty, value);
        }
        #region Visual Studio Attributes
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public static RoutedEventBindingCollection GetRoutedEventBindings(FrameworkElement element)
        {
            var binder = element.GetValue(RoutedEventBindingsProperty) as IAttachedBehavior<RoutedEventBindingCollection>;
            // Returns null when nothing is stored or when coercion rejected the value.
            return binder == null ? null : binder.OriginalValue;
        }
        #region Visual Studio Attributes
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public static MessagesDecorator GetMessagesDecorator(this FrameworkElement elem)
        {
            return (MessagesDecorator)elem.GetValue(MessagesDecoratorProperty);
        }

        public static void SetMessagesDecorator(FrameworkElement elem, MessagesDecorator decorator)
        {
            elem.SetValue(MessagesDecoratorProperty, decorator);
        }

        #region Private Methods
        /// <summary>
        /// Wraps a TValueType value in a fresh TAttachedBehavior whose OriginalValue holds it, and
        /// null passes through. Any other type fails the assertion and stores null, which makes the
        /// callback detach any previous behaviour.
        /// </summary>
        private static object CoerceAttachedBehavior<TAttachedBehavior, TValueType>(DependencyObject dObj, object basevalue)
            where TAttachedBehavior : IAttachedBehavior<TValueType>, new()
            where TValueType : class
        {
            if (basevalue == null)
            {
                return null;
            }

            if (basevalue is TValueType)
            {
                TAttachedBehavior behavior = new TAttachedBehavior();
                behavior.OriginalValue = basevalue as TValueType;
                return behavior;
            }
            else
            {
                DebugTools.FailAssertion();
                return null;
            }
        }

        private static object CoerceBooleanToAttachedBehavior<TAttachedBehavior>(DependencyObject dObj, object basevalue)
            where TAttachedBehavior : class, IAttachedBehavior, new()
        {
            bool val;
            // Parses the value's text, so both a bool and the strings True or False in any letter
            // case are accepted. True yields a new behaviour instance each time, while false is
            // returned as the bool itself and so is never attached. Unparsable input falls back to
            // false after the assertion.
            if (bool.TryParse(basevalue.ToString(), out val))
            {
                return val ? new TAttachedBehavior() : val;
            }
            else
            {
                DebugTools.FailAssertion();
                return false;
            }
        }

        private static object CoerceItemToCollection<TItem, TCollection>(DependencyObject dObj, object basevalue)
            where TItem : class
            where TCollection : class, System.Collections.Generic.ICollection<TItem>, new()
        {
            // A ready-made collection and null are kept as they are; only a single TItem is
            // wrapped in a new collection.
            if (basevalue == null || basevalue is TCollection)
            {
                return basevalue;
            }

            if (DebugTools.DevAssert(basevalue is TItem).Failed)
            {
                return null;
            }

            var result = new TCollection();
            result.Add(basevalue as TItem);
            return result;
        }

        /// <summary>
        /// Runs after coercion, so it sees the wrapped behaviours rather than the raw values that
        /// were set.
        /// </summary>
        private static void OnAttachedBehaviorValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement elem = sender as FrameworkElement;
            // On anything that is not a FrameworkElement, nothing is attached or detached.
            if (DebugTools.AssertNotNull(elem).Failed)
            {
                return;
            }

            // The old value is detached before the new one is attached, so the element never
            // carries both behaviours' hooks at once. Values that are not behaviours, such as
            // false or null, are skipped.
            if (e.OldValue is IAttachedBehavior)
            {
                ((IAttachedBehavior)e.OldValue).Detach(elem);
            }

            if (e.NewValue is IAttachedBehavior)
            {
                ((IAttachedBehavior)e.NewValue).Attach(elem);
            }
        }
        #endregion
    }
}
