using System.ComponentModel;
using System.Windows.Input;
using LicenseWizard.Model;

namespace LicenseWizard
{
    /// <summary>
    /// Takes the user's e-mail address and password. With an account, Next has the account
    /// service check them and goes on only when it accepts them; without one, the window puts the
    /// create-account page next and Next goes there.
    /// </summary>
    public partial class LoginPage : BasePage
    {
        private readonly LicenseService _licenseService = new LicenseService();
        private bool _haveAccount = true;

        public LoginPage()
        {
            InitializeComponent();
            LicenseService.Resources = Resources;
            LicenseService.PropertyChanged += LicenseServicePropertyChanged;
        }

        public LicenseService LicenseService
        {
            get { return _licenseService; }
        }

        public bool HaveAccount
        {
            get { return _haveAccount; }
            set
            {
                _haveAccount = value;
                FirePropertyChanged("HaveAccount");
            }
        }

        private void LicenseServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsComplete" && LicenseService.IsComplete)
            {
                base.NextPageExecuted(this, null);
            }
        }

        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e)
        {
            UserData.Password = PASSWORD.SecurePassword;
            if (HaveAccount)
            {
                LicenseService.BeginCheckCredentials(UserData);
            }
            else
            {
                base.NextPageExecuted(target, e);
            }
        }

        internal override void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            base.NextPageCanExecute(sender, e);
            e.CanExecute &= !LicenseService.IsBusy && !string.IsNullOrEmpty(UserData.Username) && PASSWORD.SecurePassword.Length > 0;
        }
    }
}
