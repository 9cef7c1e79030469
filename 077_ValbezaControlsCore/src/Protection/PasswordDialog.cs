/*
 * Abstract base for WPF password dialogs: a derived window supplies DoPasswordsMatch and wires its
 * buttons and password boxes to the protected handlers. Accepting either closes the dialog with
 * DialogResult true or sets ShowError, which bindings see through PropertyChanged. Editing a
 * password clears the flag again.
 */
using System.ComponentModel;
using System.Windows;

namespace Valbeza.Controls.Core.Protection
{
    public abstract class PasswordDialog : Window, INotifyPropertyChanged
    {
        abstract protected bool DoPasswordsMatch { get; }

        private bool _showError = false;

        public class Properties
        {
            public const string ShowError = "ShowError";
            public const string AreaBorder = "AreaBorder";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public bool ShowError
        {
            get => _showError;
            protected set
            {
                // Equal values return early, so bindings get PropertyChanged only on a real
                // change.
                if (_showError == value)
                {
                    return;
                }
                _showError = value;
                FirePropertyChanged(nameof(ShowError));
            }
        }

        protected void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        protected void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ShowError = false;
        }

        protected virtual void OnAcceptPasswordButtonClick(object sender, RoutedEventArgs e)
        {
            // ShowError doubles as the outcome: on a mismatch it turns true and the dialog stays
            // open until a password edit resets it.
            ShowError = !DoPasswordsMatch;
            if (!ShowError)
            {
                DialogResult = true;
                Close();
            }
        }
    }
}
