/*
 * Modal password dialog that collects protection settings. ShowProtectionDialog builds the dialog
 * from a ProtectionDialogState and shows it, and only on confirmation writes the control values
 * back into that same object. The constructor seeds the controls from the state. The selection and
 * check handlers keep DisplayState and AreaBorderState in step and raise change notifications.
 */
using Microsoft.Win32;
using Valbeza.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Core.Protection
{
    /// <summary>
    /// Interaction logic for ProtectDialog.xaml
    /// </summary>
    public partial class ProtectDialog : PasswordDialog
    {
        DisplayStateEnum _displayState;
        AreaBorderStateEnum _areaBorderState;

        public class ProtectProperties : Properties {
            public const string DisplayState = "DisplayState";
        }

        /// <summary>
        /// Show the dialog.
        /// </summary>
        public static bool ShowProtectionDialog(ProtectionDialogState protectionState, ResourceDictionary customControlStringsDictionary, Window owner) {
            var protectDialog = new ProtectDialog(protectionState, customControlStringsDictionary);
            if(owner != null) {
                protectDialog.Owner = owner;
                protectDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // ShowDialog returns a nullable bool, and only true counts as confirmation. Cancel or
            // close (false or null) leaves protectionState untouched and makes the method return
            // false.
            var showDialog = protectDialog.ShowDialog();
            if(showDialog == true) {
                protectionState.Password = protectDialog._primaryPasswordBox.Password;
                // IsChecked is nullable, so comparing with true treats an indeterminate box as
                // unchecked.
                protectionState.IsDisplayStateLocked = protectDialog.lockDisplayStateCheckBox.IsChecked == true;
                protectionState.ShowTimeStamp = protectDialog.showTimeStampCheckBox.IsChecked == true;
                protectionState.IsShowAreaBorder = protectDialog.AreaBorderState == AreaBorderStateEnum.Shown;

                protectionState.IsCollapsed = protectDialog.DisplayState == DisplayStateEnum.Collapsed;
            }
            return showDialog == true ;
        }

        private ProtectDialog(ProtectionDialogState protectionState, ResourceDictionary customControlStringsDictionary) {
            DataContext = this;

            InitializeComponent();

            // The supplied dictionary is checked against ProtectDialogKeys and then merged into
            // this window's resources.
            ResourceProvider<ResourceDictionary>.VerifyResources(customControlStringsDictionary, typeof(ProtectDialogKeys));
            Resources.MergedDictionaries.Add(customControlStringsDictionary);

            // initialize state
            DisplayState = (DebugTools.AssertNotNull(protectionState).Passed && protectionState.IsCollapsed ? DisplayStateEnum.Collapsed : DisplayStateEnum.Normal);
            // The combo box is set after DisplayState, so if OnControlDisplayStateChanged fires it
            // assigns the same value and the setter returns early.
            displayStateComboBox.SelectedItem = DisplayState;
            showAreaBorderCheckBox.IsChecked = protectionState.IsShowAreaBorder;
            AreaBorderState = (protectionState.IsShowAreaBorder ? AreaBorderStateEnum.Shown : AreaBorderStateEnum.Hidden);
            lockDisplayStateCheckBox.IsChecked = protectionState.IsDisplayStateLocked;

            // Focus goes to the first password box, so typing starts there.
            _primaryPasswordBox.Focus();
        }


        public DisplayStateEnum DisplayState {
            get {
                return _displayState;
            }
            set {
                // Equal values return early, so an assignment that changes nothing raises no
                // notification.
                if(value == _displayState)
                    return;

                _displayState = value;

                FirePropertyChanged(nameof(DisplayState));
            }
        }

        public AreaBorderStateEnum AreaBorderState {
            get {
                return _areaBorderState;
            }
            set {
                if(value == _areaBorderState)
                    return;

                _areaBorderState = value;

                FirePropertyChanged("AreaBorder");
            }
        }

        void OnControlDisplayStateChanged(object sender, SelectionChangedEventArgs e) {
            if(sender is not ComboBox comboBox)
                _ = DebugTools.DevAssert(false);
            else
                DisplayState = (DisplayStateEnum)comboBox.SelectedItem;
        }

        /// <summary>
        /// The two boxes are compared by ordinal string equality, so two empty boxes also match.
        /// </summary>
        protected override bool DoPasswordsMatch =>
            _primaryPasswordBox.Password == _reenterPasswordBox.Password;

        void OnChangeBorderVisibilityState(object sender, RoutedEventArgs e) {
            // A sender other than a CheckBox only trips a debug assertion and leaves
            // AreaBorderState unchanged.
            if(sender is not CheckBox checkBox)
                _ = DebugTools.DevAssert(false);
            else
                AreaBorderState = (checkBox.IsChecked == true ? AreaBorderStateEnum.Shown : AreaBorderStateEnum.Hidden);
        }

    }
}
