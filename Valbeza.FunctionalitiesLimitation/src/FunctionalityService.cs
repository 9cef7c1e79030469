using System;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.License;

namespace Valbeza.Services
{
    public interface IFunctionalityService
    {
        bool IsFunctionalityEnabled(EnumFunctionalityKey functionalityKey);
    }

    /// <summary>
    /// Which of the limited functionalities (<see cref="EnumFunctionalityKey"/>) the licence
    /// allows: all of them under a valid premium licence from <see cref="LicenseManager"/>;
    /// without one (or with an Express licence), the ones the freemium edition keeps.
    /// </summary>
    public class FunctionalityService : IFunctionalityService
    {
        public static FunctionalityService Instance { get; } = new FunctionalityService();

        public bool IsFunctionalityEnabled(EnumFunctionalityKey functionalityKey)
        {
            var licenseManager = LicenseManager.Instance;
            return FunctionalitiesLimitationDictionary.IsInFreemium(functionalityKey)
                || licenseManager != null && licenseManager.HasValidLicense && licenseManager.LicenseType != LicenseType.Express;
        }
    }

    /// <summary>
    /// <see cref="FunctionalityService"/> together with notice of the licence type changing.
    /// </summary>
    public class FunctionalityServiceWrapper : IFunctionalityService
    {
        private LicenseManager _subscribedTo;
        private EventHandler _licenseTypeChanged;

        public static FunctionalityServiceWrapper Instance { get; } = new FunctionalityServiceWrapper();

        /// <summary>
        /// Raised when the licence type changes, and so what is enabled may change.
        /// </summary>
        public event EventHandler FunctionalityServiceLicenseTypeChanged
        {
            add
            {
                Subscribe();
                _licenseTypeChanged += value;
            }
            remove { _licenseTypeChanged -= value; }
        }

        public bool IsFunctionalityEnabled(EnumFunctionalityKey functionalityKey)
        {
            return FunctionalityService.Instance.IsFunctionalityEnabled(functionalityKey);
        }

        public EnumFunctionalityBehaviorKey GetFunctionalityBehaviorKey(EnumFunctionalityKey functionalityKey)
        {
            return IsFunctionalityEnabled(functionalityKey) ? EnumFunctionalityBehaviorKey.Enabled : EnumFunctionalityBehaviorKey.DisabledWithPopup;
        }

        private void Subscribe()
        {
            var licenseManager = LicenseManager.Instance;
            if (licenseManager == null || licenseManager == _subscribedTo)
            {
                return;
            }
            if (_subscribedTo != null)
            {
                _subscribedTo.LicenseTypeChanged -= OnLicenseTypeChanged;
            }
            _subscribedTo = licenseManager;
            licenseManager.LicenseTypeChanged += OnLicenseTypeChanged;
        }

        private void OnLicenseTypeChanged(object sender, EventArgs e)
        {
            _licenseTypeChanged?.Invoke(this, e);
        }
    }
}
