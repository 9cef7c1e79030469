/*
 * A WPF TextBox that serves as a scriptable input control. Its view model is built from the
 * supplied data and set as DataContext, and the view model is notified when focus leaves. The
 * control exposes its inherited layout, visibility and hit-test members through IInputControlBase,
 * so callers can use it without depending on TextBox.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    public partial class TextBoxControl : TextBox, IInputScriptableControl
    {
        #region Public Proeprties

        /// <summary>
        /// Casts DataContext on every read, so replacing DataContext with another type makes this
        /// getter throw InvalidCastException.
        /// </summary>
        public IInputControlViewModel ViewModel
        {
            get { return (TextBoxViewModel)DataContext; }
        }

        #endregion

        #region Construction

        public TextBoxControl(IInputControlDataCalculatedValue data)
        {
            // DataContext is assigned before InitializeComponent so the XAML bindings resolve
            // against the view model as soon as they load.
            DataContext = new TextBoxViewModel(data);
            InitializeComponent();
        }
        
        #endregion

        #region Override

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
            // Setting Handled in the tunnelling preview marks the right-button press as handled,
            // so the TextBox and the bubbling MouseRightButtonDown handlers skip it.
            e.Handled = true;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // The base call runs first, so the view model's OnLostFocus sees the control after the
            // normal lost-focus processing.
            base.OnLostFocus(e);
            ((TextBoxViewModel)ViewModel).OnLostFocus();
        }
        #endregion

        #region IInputControlBase

        /// <summary>
        /// These explicit implementations forward straight to the inherited FrameworkElement
        /// members and add no state of their own.
        /// </summary>
        Brush IInputControlBase.Background
        {
            get { return base.Background; }
            set { base.Background = value; }
        }

        bool IInputControlBase.IsVisible
        {
            get { return base.IsVisible; }
        }

        bool IInputControlBase.IsHitTestVisible
        {
            get { return base.IsHitTestVisible; }
            set { base.IsHitTestVisible = value; }
        }

        bool IInputControlBase.IsFocused
        {
            get { return base.IsFocused; }
        }

        /// <summary>
        /// Set-only through the interface; callers can disable the control but cannot read
        /// IsEnabled this way.
        /// </summary>
        bool IInputControlBase.IsEnabled { set
        {
            base.IsEnabled = value;
        } }

        /// <summary>
        /// Subscriptions go directly to the inherited event, so handlers receive the TextBox as
        /// sender.
        /// </summary>
        event DependencyPropertyChangedEventHandler IInputControlBase.IsVisibleChanged
        {
            add { base.IsVisibleChanged += value; }
            remove { base.IsVisibleChanged -= value; }
        }

        Size IInputControlBase.RenderSize
        {
            get { return base.RenderSize; }
        }
        #endregion
    }
}
