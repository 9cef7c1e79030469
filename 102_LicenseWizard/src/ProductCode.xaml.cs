using System.Windows.Controls;
using LicenseWizard.Model;

namespace LicenseWizard
{
    /// <summary>
    /// The three fields of a product code; each change is handed to the page's data as its
    /// product code.
    /// </summary>
    public partial class ProductCode : UserControl
    {
        public ProductCode()
        {
            InitializeComponent();
        }

        private void FieldChanged(object sender, TextChangedEventArgs e)
        {
            if (DataContext is PageModel model && FIELD1 != null && FIELD2 != null && FIELD3 != null)
            {
                model.UserData.ProductCode = new Valbeza.License.ProductCode { Code = FIELD1.Text + FIELD2.Text + FIELD3.Text };
            }
        }
    }
}
