/*
 * Presents calculated input data as a WPF checkbox: the constructor wraps the data in a view model
 * used as DataContext, ViewModel hands it back, right-button presses are swallowed, and
 * IInputControlBase is implemented explicitly by forwarding each member to the inherited WPF one.
 */
using Valbeza.EquationEditor.Tree;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Interaction logic for CheckBoxControl.xaml
    /// </summary>
    public partial class CheckBoxControl : CheckBox, IInputScriptableControl
    {
        public CheckBoxControl(IInputControlDataCalculatedValue data)
        {
            DataContext = new CheckBoxViewModel(data);

            InitializeComponent();
        }

        public IInputControlViewModel ViewModel
        {
            // The cast fails if DataContext has been replaced with another type.
            get { return (CheckBoxViewModel)DataContext; }
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
            // Marked handled after the base call so handlers further along the route that skip
            // handled events never see the right-button press.
            e.Handled = true;
        }

        #region IInputControlBase

        Brush IInputControlBase.Background { get { return Background; } set { Background = value; } }

        bool IInputControlBase.IsVisible { get { return IsVisible; } }

        bool IInputControlBase.IsHitTestVisible { get { return IsHitTestVisible; } set { IsHitTestVisible = value; } }

        bool IInputControlBase.IsFocused { get { return IsFocused; } }

        bool IInputControlBase.IsEnabled { set
        {
            IsEnabled = value;
        } }

        event DependencyPropertyChangedEventHandler IInputControlBase.IsVisibleChanged
        {
            add
            {
                // Hooks onto the inherited UIElement event, so interface subscribers get the
                // control's own visibility notifications.
                base.IsVisibleChanged += value;
            }

            remove
            {
                base.IsVisibleChanged -= value;
            }
        }

        Size IInputControlBase.RenderSize { get { return RenderSize; } }

        #endregion IInputControlBase
    }
}
