/*
 * Keeps the quality agent manager's report-sending switch in step with the application variant,
 * the license type and the user's opt-out setting. The constructor works out the first value and
 * then subscribes to PropertyChanged on both the license manager and the settings. After that,
 * changes to LicenseType, IsEngNbPlus, IsEngNb or OptOutQualityAgent recompute it.
 * DisableQualityAgentManager overrides the result: while it is true the manager is held at false,
 * and the computed value is pushed again once the flag is cleared.
 */
using System.ComponentModel;
using Valbeza.License;
using Valbeza.QualityAgentManager;
using Valbeza.Services;
using Spirit.Properties;
using LicenseManager = Valbeza.License.LicenseManager;

namespace Spirit
{
    /// <summary>
    /// Manages quality agent according to the Opt-Out option and licence type
    /// </summary>
    public class OptOutQualityAgentHandler
    {
        private readonly ILicenseManager _licenseManager;
        private readonly Settings _settings;
        private readonly IQualityAgentManager _qualityAgentManager;
        private bool _disableQualityAgentManager;
        /// <summary>
        /// Starts true, but the constructor's first update replaces it before any caller can read
        /// it.
        /// </summary>
        private bool _isReportSendingEnabled = true;

        public OptOutQualityAgentHandler(IQualityAgentManager qualityAgentManager)
        {
            _licenseManager = LicenseManager.Instance;
            _settings = Settings.Default;
            _qualityAgentManager = qualityAgentManager;
            UpdateIsReportSendingEnabled();
            BindToPropertyChange();
        }

        public bool IsReportSendingEnabled
        {
            get => _isReportSendingEnabled;
            // The value is stored even while DisableQualityAgentManager is true, so clearing that
            // flag can push the latest computed value to the manager.
            private set
            {
                _isReportSendingEnabled = value;
                if (!DisableQualityAgentManager)
                {
                    _qualityAgentManager.IsReportSendingEnabled = _isReportSendingEnabled;
                }
            }
        }

        public bool DisableQualityAgentManager
        {
            private get => _disableQualityAgentManager;
            set
            {
                _disableQualityAgentManager = value;
                // we will let quality agent manager control this
                if (_disableQualityAgentManager)
                {
                    _qualityAgentManager.IsReportSendingEnabled = false;
                }
                else
                {
                    _qualityAgentManager.IsReportSendingEnabled = IsReportSendingEnabled;
                }
            }
        }

        private void BindToPropertyChange()
        {
            _licenseManager.PropertyChanged += OnPropertyChanged;
            _settings.PropertyChanged += OnPropertyChanged;
        }


        // Change event handler
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other property name, or a change raised by another sender, is ignored.
            if ((sender == _licenseManager && e.PropertyName == nameof(LicenseManager.LicenseType)) ||
                (sender == _licenseManager && e.PropertyName == nameof(LicenseManager.IsEngNbPlus)) ||
                (sender == _licenseManager && e.PropertyName == nameof(LicenseManager.IsEngNb)) ||
                (sender == _settings && e.PropertyName == nameof(Settings.OptOutQualityAgent)))
            {
                UpdateIsReportSendingEnabled();
            }
        }

        private void UpdateIsReportSendingEnabled()
        {
            // Either ApplicationVariant flag turns sending off, whatever the license type or
            // opt-out setting.
            if (ApplicationVariant.IsEngNbPlus == true || ApplicationVariant.IsEngNb == true)
            {
                IsReportSendingEnabled = false;
            }
            else if (_licenseManager.LicenseType != LicenseType.NotLicensed && _licenseManager.LicenseType != LicenseType.Express)
            {
                // Other license types honour the user's opt-out, so OptOutQualityAgent true gives
                // false; NotLicensed and Express fall through to the last branch, which turns
                // sending on.
                IsReportSendingEnabled = !_settings.OptOutQualityAgent;
            }
            else // LicenseType.NotLicensed case
            {
                // Currently the quality agent server de facto only works for local certificates
                IsReportSendingEnabled = true;
            }
        }
    }
}
