/*
 * Hosts a WPF button bound to a view model built from calculated-value data, and exposes the
 * control's own properties through explicit interface members. Clicks go to the view model's
 * OnClick, and right mouse presses are handled before the button receives them.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Interaction logic for ButtonControl.xaml
    /// </summary>
    public partial class ButtonControl : IInputScriptableControl
    {
        public ButtonControl(Valbeza.EquationEditor.Tree.IInputControlDataCalculatedValue data)
        {
            // The view model is assigned before InitializeComponent, so the XAML's bindings find
            // it when the component loads.
            DataContext = new ButtonViewModel(data);
            InitializeComponent();
        }

        /// <summary>
        /// Hard cast, so replacing DataContext with another type makes this getter throw.
        /// </summary>
        public IInputControlViewModel ViewModel => (ButtonViewModel)DataContext;
        #region IInputScriptableControlBase Implementation
        Brush IInputControlBase.Background
        {
            get => this.Background;
            set => this.Background = value;
        }

        bool IInputControlBase.IsVisible => this.IsVisible;

        /// <summary>
        /// Write-only through the interface; callers can enable or disable the control but not read
        /// the state back.
        /// </summary>
        bool IInputControlBase.IsEnabled { set => this.IsEnabled = value; }

        bool IInputControlBase.IsHitTestVisible { get => this.IsHitTestVisible; set => this.IsHitTestVisible = value; }

        event DependencyPropertyChangedEventHandler IInputControlBase.IsVisibleChanged
        {
            add => IsVisibleChanged += value;
            remove => IsVisibleChanged -= value;
        }

        bool IInputControlBase.IsFocused => this.IsFocused;

        Size IInputControlBase.RenderSize => this.RenderSize;
        #endregion
        #region Event Handlers
        private void ButtonControl_OnClick(object sender, RoutedEventArgs e)
        {
            ((ButtonViewModel)ViewModel).OnClick();
        }

        /// <summary>
        /// Stop this control taking the focus to allow the Calculator to copy and paste cut and commit
        /// edits.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
            // Marking the tunnelling preview event handled stops the matching bubbling
            // right-button event from reaching ordinary handlers.
            e.Handled = true;
        }
        #endregion
    }
}
