using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    /// <summary>
    /// Keeps the element's focus and the IsActive of its DataContext's IActivator in step. Getting
    /// focus activates the IActivator, and activation moves focus to the element.
    /// </summary>
    class FocusActivator : IAttachedBehavior
    {
        private FrameworkElement _element = null;
        private IActivator _activator = null;

        #region IAttachedBehavior Members

        public void Attach(FrameworkElement element)
        {
            if (DebugTools.DevAssert(element != null).Failed)
            {
                return;
            }

            // Hookup to element events.
            HookupToElementEvents(element);

            // Hookup to activator events.
            HookupToActivatorEvents(element.DataContext as IActivator);
        }

        public void Detach(FrameworkElement element)
        {
            DebugTools.DevAssert(element == _element);

            // Unhook activator events.
            UnhookFromActivatorEvents();

            // Unhook element events.
            UnhookFromElementEvents();
        }

        #endregion

        #region Event Handling

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The old activator must be unhooked first, or its Activated event would keep moving
            // focus to this element after the DataContext has changed.
            UnhookFromActivatorEvents();

            HookupToActivatorEvents(e.NewValue as IActivator);
        }

        private void ElementGotFocus(object sender, RoutedEventArgs e)
        {
            if (_activator != null)
            {
                _activator.IsActive = true;
            }
        }

        // This is necessary in the case of a collection of Activatable objects, each of which has a TextBox.
        // Not only is an activator set for each TextBox based on the item it displays, but the PropertyGrid
        // binds IsActive to SelectedObject.IsActive, and therefore activates the last object on the PropertyGrid.
        // To work around this, events in control collections that get focus but not activation are ignored if their focus is then moved within the scope.
        private void ElementLostFocus(object sender, RoutedEventArgs e)
        {
            if (_activator != null)
            {
                //Determine if the focus was moved to a different location.
                var newlyFocusedElement = (DependencyObject)_element.GetFocusedElementInSameScope();

                //Deactivate unless the new element is within the current element.
                if(!WpfUtils.IsAncestorOf(_element, newlyFocusedElement))
                {
                    _activator.IsActive = false;
                }
            }
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Passing true for handledEventsToo means focus changes are still seen when an inner
        /// control has already marked the event handled.
        /// </summary>
        private void HookupToElementEvents(FrameworkElement element)
        {
            if (element != null)
            {
                _element = element;
                _element.DataContextChanged += OnDataContextChanged;

                _element.AddHandler(FocusManager.LostFocusEvent, new RoutedEventHandler(ElementLostFocus), true);
                _element.AddHandler(FocusManager.GotFocusEvent, new RoutedEventHandler(ElementGotFocus), true);
            }
        }

        private void HookupToActivatorEvents(IActivator activator)
        {
            if (activator != null)
            {
                _activator = activator;
                _activator.Activated += HandleMoveFocus;

                // When the activator is already active at hookup, focus is moved at once, because
                // no Activated event will come for the current state.
                if (_activator.IsActive && !_element.IsFocused)
                {
                    HandleMoveFocus(_activator, new EventArgs());
                }
            }
        }

        private void UnhookFromElementEvents()
        {
            if (_element != null)
            {
                // These removals match the handlers added in hookup, so removing them leaves no
                // handler behind.
                _element.RemoveHandler(FocusManager.GotFocusEvent, new RoutedEventHandler(ElementGotFocus));
                _element.RemoveHandler(FocusManager.LostFocusEvent, new RoutedEventHandler(ElementLostFocus));

                _element.DataContextChanged -= OnDataContextChanged;
                _element = null;
            }
        }

        private void UnhookFromActivatorEvents()
        {
            if (_activator != null)
            {
                _activator.Activated -= HandleMoveFocus;
                _activator = null;
            }
        }

        private void HandleMoveFocus(object sender, EventArgs e)
        {
            // Because of a possible combo box, do these asynchronously so all
            // IsActive properties are set properly.
            _element.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(ActivateElement));
        }

        private void ActivateElement()
        {
            // Focus is passed on only when the element cannot take focus itself. Otherwise Focus
            // is called directly.
            if (!_element.Focusable && (_element is IDelegateFocus))
            {
                //This element doesn't take focus, but its subelements might.
                ((IDelegateFocus)_element).DelegateFocus();
            }
            else
            {
                _element.Focus();
            }
        }
        #endregion
    }
}
