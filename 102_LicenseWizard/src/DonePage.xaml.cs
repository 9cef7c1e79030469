namespace LicenseWizard
{
    /// <summary>
    /// The last page of every path; it has no next page.
    /// </summary>
    public partial class DonePage : BasePage
    {
        public DonePage()
        {
            InitializeComponent();
        }
    }
}
