using System.Windows;
using DevComponents.WpfRibbon;
using Valbeza.Controls;
using Valbeza.Controls.Worksheet;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    /// Derived class with some new dependency properties
    /// </summary>
    public class ButtonDropDownSelection : ButtonDropDown
    {
        #region Constructor

        static ButtonDropDownSelection()
        {
            // Makes the control look up a default style keyed by this type instead of the one for
            // ButtonDropDown.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonDropDownSelection),
                new FrameworkPropertyMetadata(typeof(ButtonDropDownSelection)));
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Call base class EndInit method
        /// this class has a DependencyProperty change handler that can't be calledd until the class is entirely initialized.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
        }

        private void childButton_Checked(object sender, RoutedEventArgs e)
        {
            // The sender must be a ButtonDropDown or the cast throws; a null sender passes the
            // cast and is then ignored.
            ButtonDropDown button = (ButtonDropDown)sender;
            if (button != null && button.IsChecked)
            {
                // The header follows the last checked child, so the button shows the current
                // choice.
                Header = button.Header;
            }
        }

        #endregion

       
    }
}
