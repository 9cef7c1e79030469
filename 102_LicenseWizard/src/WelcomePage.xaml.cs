/*
 * Code-behind for the wizard's first page, where the user picks how to obtain a license. Each
 * radio choice handler writes a keyword into SequenceType, which raises a change notification.
 * NextPageExecuted records in UserData.IsTrialRequest whether the trial choice was picked, then
 * hands navigation to the base page. SetupOptions shows or hides the no-license and trial choices
 * with their info buttons, and the info handlers open the matching popups.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza.Xml;

namespace LicenseWizard
{
    /// <summary>
    /// Interaction logic for WelcomePage.xaml
    /// </summary>
    public partial class WelcomePage : BasePage
    {
        private string _sequenceType;
 
        public WelcomePage()
        {
            // Joins a fixed name and XmlWorksheetData.AppVersionName with a space; it is set only
            // here, since ProductName has no setter.
            ProductName = string.Join(" ", "VALBEZA Mathcad", XmlWorksheetData.AppVersionName);

           InitializeComponent();
        }

        public string Error
        {
            get { return null; }
        }

        public string ProductName { get; }

        public string SequenceType
        {
            get { return _sequenceType; }
            set
            {
                _sequenceType = value;
                FirePropertyChanged("SequenceType");
            }
        }

        public void SetupOptions(bool includeNoLicenseOption, bool includeTrialLicenseOption)
        {
            NoLicenseChoice.Visibility = includeNoLicenseOption ? Visibility.Visible : Visibility.Collapsed;
            TrialLicenseChoice.Visibility = includeTrialLicenseOption ? Visibility.Visible : Visibility.Collapsed;
            NoLicenseChoiceInfoButton.Visibility = includeNoLicenseOption ? Visibility.Visible : Visibility.Collapsed;
            TrialLicenseChoiceInfoButton.Visibility = includeTrialLicenseOption ? Visibility.Visible : Visibility.Collapsed;
            // The group label stays visible when either optional choice is shown and collapses
            // only when both are hidden.
            MathcadExpressLabel.Visibility = includeTrialLicenseOption || includeNoLicenseOption ? Visibility.Visible : Visibility.Collapsed;

        }

        void PurchasedLicenseChoiceChecked(object sender, RoutedEventArgs e)
        {
            SequenceType = "puchased";
        }

        void TrialLicenseChoiceChecked(object sender, RoutedEventArgs e)
        {
            SequenceType = "trial";
        }

        void NoLicenseChoiceChecked(object sender, RoutedEventArgs e)
        {
            SequenceType = "free";
        }

        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Only the trial choice stores true; every other choice, or no choice, stores false.
            UserData.IsTrialRequest = SequenceType == "trial";
            base.NextPageExecuted(target, e);
        }

        void ShowPurchasedLicenseInfo(object sender, RoutedEventArgs e)
        {
            PurchasedLicenseChoiceInfoPopup.IsOpen = true;
        }

        void ShowTrialLicenseChoiceInfo(object sender, RoutedEventArgs e)
        {
            TrialLicenseChoiceInfoPopup.IsOpen = true;
        }

        void ShowNoLicenseChoiceInfo(object sender, RoutedEventArgs e)
        {
            NoLicenseChoiceInfoPopup.IsOpen = true;
        }

        void ConfigureExistingChoiceChecked(object sender, RoutedEventArgs e)
        {
            SequenceType = "configure";
        }

        void ShowConfigureExistingChoiceInfo(object sender, RoutedEventArgs e)
        {
            ConfigureExistingChoiceInfoPopup.IsOpen = true;
        }
    }
}
