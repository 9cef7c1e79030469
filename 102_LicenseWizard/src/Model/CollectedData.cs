/*
 * Holds the answers gathered across the wizard pages and is passed as the worker argument to
 * LicenseService tasks. Username doubles as the account e-mail when an account is created. Only
 * InstalledProducts raises PropertyChanged; the other auto-properties change silently, so bindings
 * see new values only when they read them again.
 */
using System.Collections.Generic;
using System.Security;
using System.ComponentModel;
using Valbeza.License;

namespace LicenseWizard.Model
{
    public class CollectedData : INotifyPropertyChanged
    {
        #region AccountData
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string Company { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public bool IsStudent { get; set; }
        public string Username { get; set; }
        public SecureString Password { get; set; }

        #endregion

        public global::Valbeza.License.ProductCode ProductCode { get; set; }

        public string HostId { get; set; }

        public bool IsHomeUse { get; set; }

        public bool IsTrialRequest { get; set; }


        /// <summary>
        /// GetLicenseWorkerTask joins the FullName of entries whose IsLicenseRequested is true into
        /// the license request. Replacing the whole collection notifies listeners; changing items
        /// inside it does not.
        /// </summary>
        private ICollection<ProductInfo> _installedProducts;
        public ICollection<ProductInfo> InstalledProducts
        {
            get { return _installedProducts; }
            set
            {
                _installedProducts = value;
                FirePropertyChanged("InstalledProducts");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
