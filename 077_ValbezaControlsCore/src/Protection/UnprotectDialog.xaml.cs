using Microsoft.Win32;
using Valbeza.Wpf;
using System;
using System.Windows;
using System.Windows.Interop;

namespace Valbeza.Controls.Core.Protection
{
    /// <summary>
    /// Interaction logic for UnprotectDialog.xaml
    /// </summary>
    public partial class UnprotectDialog : PasswordDialog
    {
        readonly Func<string, bool> _doesPasswordsMatch;
        readonly bool _hasPassword;

        /// <summary>
        /// Returns true only when the dialog is accepted. The password never leaves the dialog; the
        /// caller's delegate decides whether it matches.
        /// </summary>
        public static bool ShowUnProtectDialog(Func<string, bool> doesPasswordMatch, ResourceDictionary customControlStringsDictionary, Window owner) {
            var protectDialog = new UnprotectDialog(doesPasswordMatch, customControlStringsDictionary);
            if(owner != null) {
                protectDialog.Owner = owner;
                protectDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            var showDialog = protectDialog.ShowDialog();

            return showDialog == true;
        }

        private UnprotectDialog(Func<string, bool> doesPasswordsMatch, ResourceDictionary customControlStringsDictionary) {
            DataContext = this;

            // this delegate lets us check passwords without exposing what those passwords are
            _doesPasswordsMatch = doesPasswordsMatch;

            // having a blank password will affect how we handle the "return" button as well as give us a different
            // initial message, so determine that here
            _hasPassword = !_doesPasswordsMatch(string.Empty);

            // _hasPassword is set before the XAML loads, so it is already fixed when the controls
            // are created.
            InitializeComponent();

            ResourceProvider<ResourceDictionary>.VerifyResources(customControlStringsDictionary, typeof(UnprotectDialogKeys));
            Resources.MergedDictionaries.Add(customControlStringsDictionary);

            _PasswordBox.Focus();
        }

        /// <summary>
        /// False when the delegate accepts an empty string.
        /// </summary>
        public bool HasPassword => _hasPassword;

        /// <summary>
        /// With no password set, any entry is accepted. Otherwise the delegate judges the typed
        /// text.
        /// </summary>
        protected override bool DoPasswordsMatch => !HasPassword || _doesPasswordsMatch(_PasswordBox.Password);
    }
}
