/*
 * Collects the product code and host id needed for the purchased-license path. The host id list is
 * filled from the machine's network interfaces when the page is built, and the main window presets
 * the product code and preferred host id. The next-page check gates on both values while showing
 * or hiding the HOME_USE option.
 */
using LicenseWizard.Model;
using Valbeza.License;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LicenseWizard
{
    /// <summary>
    /// Interaction logic for ProvideInfoPage.xaml
    /// </summary>
    public partial class ProvideInfoPage : BasePage
    {
        public ProvideInfoPage()
        {
            InitializeComponent();
            HOST_ID.ItemsSource = NetworkInterfaces.GetHostIds();
        }

        public void SetPreferredHostId(string hostId)
        {
            if (NetworkInterfaces.IsValidHostId(hostId))
            {
                // The id is uppercased before selecting, and SelectedItem only changes if the host
                // id list holds that exact uppercase string.
                HOST_ID.SelectedItem = hostId.ToUpperInvariant();
            }
        }

        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e)
        {
            base.NextPageExecuted(target, e);
        }

        internal override void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            base.NextPageCanExecute(sender, e);

            if ((UserData.ProductCode != null) &&
                UserData.ProductCode.StartsWithX)
            {
                HOME_USE.Visibility = Visibility.Visible;
            }
            else
            {
                // Unchecked before hiding so HOME_USE never stays checked while it is invisible.
                HOME_USE.IsChecked = false;
                HOME_USE.Visibility = Visibility.Collapsed;
            }

            var context = this.DataContext as PageModel;
            // Using &= keeps the base page's verdict, so each check here can only stop moving on
            // and never allow it.
            e.CanExecute &= (context.UserData.ProductCode != null) && context.UserData.ProductCode.IsValid;
            e.CanExecute &= !string.IsNullOrEmpty(context.UserData.HostId);
        }

        public void SetProductCode(string productCodeString)
        {
            if (productCodeString != null)
            {
                var pc = new Valbeza.License.ProductCode() { Code = productCodeString };
                this.PRODUCT_CODE.FIELD1.Text = pc.Part1;
                this.PRODUCT_CODE.FIELD2.Text = pc.Part2;
                this.PRODUCT_CODE.FIELD3.Text = pc.Part3;
            }
        }
    }
}
