/*
 * Hosts an input control in WPF and gates user interaction on the view model's
 * IsFunctionalityEnabled flag. While that flag is false, left mouse presses and the Up, Down,
 * PageUp and PageDown keys are swallowed, and the freemium about box is shown instead. The control
 * also refuses keyboard focus for itself and lets a drag thumb resize it down to its minimum size.
 * The IInputControlBase members are forwarded straight to the inherited UserControl properties and
 * event.
 */
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Valbeza.Controls.InputControls
{
    public class InputControl : UserControl, IInputControl
    {
        #region ---[ Fields ]---

        /// <summary>
        /// Both preview handlers read this without a null check, so it must be set before the
        /// control receives any mouse or key input.
        /// </summary>
        protected IInputControlViewModel _viewModel;
        #endregion

        #region ---[ Constructors ]---

        public InputControl()
        {
        }
        #endregion

        #region ---[ Public Methods ]---

        #region ---[ Input Controls Data / Events / Logic ]---
        public IInputControlViewModel ViewModel
        {
            get { return _viewModel; }
        }

        public void EditingCompleted(bool shouldKeepFocus)
        {
        }


        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // The base handler runs first. Marking the event handled afterwards stops the bubbling
            // GotKeyboardFocus from reaching handlers on ancestor elements.
            base.OnGotKeyboardFocus(e);

            //  Prevent the keyboard from been focused on this input control.
            e.Handled = true;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs mouseEventArgs)
        {
            if (!ViewModel.IsFunctionalityEnabled)
            {
                // The command gets this control as its source and the submit-button key, which is
                // the same key InputControlModel.IsFunctionalityEnabled queries.
                FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(new DisplayFreemiumAboutBoxCommandParameter(this, EnumFunctionalityKey.InputControlSubmitButton), null);

                // We need to raise the general and particular BlockedPreviewMouseDown event on this panel because we don't
                // receive them from child controls when their event args are Handled.
                RaiseEvent(new CustomRoutedEventArgs<MouseButtonEventArgs>(CommonRoutedEvents.BlockedPreviewMouseDownEvent, mouseEventArgs));
                // Handled is set only after the blocked event is raised, so the tunnelling press
                // stops here and does not reach the child controls.
                mouseEventArgs.Handled = true;
            }
            else
            {
                // The press continues through normal handling only when the functionality is
                // enabled.
                base.OnPreviewMouseLeftButtonDown(mouseEventArgs);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e) 
        { 
            if (!ViewModel.IsFunctionalityEnabled)
            { 
                // Keys UP / DOWN / PAGE DOWN / PAGE UP 
                if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.PageDown || e.Key == Key.PageUp)
                {
                    // Only these four navigation keys are blocked. Typing and all other keys fall
                    // through to the base handler even while the functionality is off.
                    FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(new DisplayFreemiumAboutBoxCommandParameter(this, EnumFunctionalityKey.InputControlSubmitButton), null);
                    e.Handled = true;
                    return;
                }
            } 
            base.OnPreviewKeyDown(e); 
        }

        public void Resize(object sender, DragDeltaEventArgs e)
        {
            // The new size is the current actual size plus the drag delta, clamped at the minimum.
            // For example, ActualWidth 120, HorizontalChange -50 and MinWidth 100 give 100.
            SetValue(WidthProperty, Math.Max(ActualWidth + e.HorizontalChange, MinWidth));
            SetValue(HeightProperty, Math.Max(ActualHeight + e.VerticalChange, MinHeight));
        }

        #endregion

        #endregion

        #region ---[ Implementation of IInputControlBase ]---

        /// <summary>
        /// The explicit interface members below forward to the inherited UserControl members, so
        /// interface callers and WPF see the same state.
        /// </summary>
        Brush IInputControlBase.Background
        {
            get
            {
                return Background;
            }
            set
            {
                Background = value;
            }
        }
        
        bool IInputControlBase.IsVisible
        {
            get
            {
                return IsVisible;
            }
        }
        
        bool IInputControlBase.IsHitTestVisible
        {
            get
            {
                return IsHitTestVisible;
            }
            set
            {
                IsHitTestVisible = value;
            }
        }
        
        bool IInputControlBase.IsFocused
        {
            get
            {
                return IsFocused;
            }
        }

        /// <summary>
        /// The interface exposes only a setter here; the enabled state is read through the control
        /// itself.
        /// </summary>
        bool IInputControlBase.IsEnabled
        {
            set
            {
                IsEnabled = value;
            }
        }

        event DependencyPropertyChangedEventHandler IInputControlBase.IsVisibleChanged
        {
            add
            {
                // Subscriptions pass straight to the UIElement event, so removing a handler
                // through the interface detaches the same delegate.
                IsVisibleChanged += value;
            }
            remove
            {
                IsVisibleChanged -= value;
            }
        }

        Size IInputControlBase.RenderSize
        {
            get
            {
                return RenderSize;
            }
        }

        #endregion
    }
}
