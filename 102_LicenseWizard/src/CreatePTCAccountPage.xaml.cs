using System.ComponentModel;
using System.Windows.Input;
using LicenseWizard.Model;

namespace LicenseWizard
{
    /// <summary>
    /// Takes the details of a new account (the e-mail address and password come from the login
    /// page). Next has the account service create the account and goes on only when it has.
    /// </summary>
    public partial class CreatePTCAccountPage : BasePage
    {
        private readonly LicenseService _licenseService = new LicenseService();

        public CreatePTCAccountPage()
        {
            InitializeComponent();
            LicenseService.Resources = Resources;
            LicenseService.PropertyChanged += LicenseServicePropertyChanged;
        }

        public LicenseService LicenseService
        {
            get { return _licenseService; }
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
            LicenseService.BeginCreateAccount(UserData);
        }

        internal override void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            base.NextPageCanExecute(sender, e);
            e.CanExecute &= !LicenseService.IsBusy && !string.IsNullOrEmpty(UserData.FirstName) && !string.IsNullOrEmpty(UserData.LastName);
        }
    }
}
