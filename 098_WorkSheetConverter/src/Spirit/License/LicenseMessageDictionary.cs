using Valbeza;
using Valbeza.License;
using Valbeza.Services;
using System.Windows;
using System.Windows.Markup;

namespace Spirit.License
{
    /// <summary>
    /// This partial class allows the wpf system to be able to locate the license dictionary.
    /// </summary>
    public partial class LicenseMessageDictionary : ResourceDictionary, IComponentConnector
    {
        public LicenseMessageDictionary()
        {
            // Loads the XAML for this dictionary, which is passed to
            // LicenseManager.CreateInstance.
            InitializeComponent();
        }
    }
}
