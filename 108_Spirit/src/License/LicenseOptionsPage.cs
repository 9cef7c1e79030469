using System;
using System.Windows;
using System.Windows.Controls;
using Valbeza.License;

namespace Spirit.License
{
    /// <summary>
    /// The licence tab of the options dialog: the licence the program runs under, its days left,
    /// and a button that asks the licence source again.
    /// </summary>
    public class LicenseOptionsPage : UserControl
    {
        private readonly TextBlock _status = new TextBlock { Margin = new Thickness(6), TextWrapping = TextWrapping.Wrap };

        /// <summary>
        /// The window the licensing dialogs opened from this page belong to.
        /// </summary>
        public static Window ParentOwner { get; set; }

        public LicenseOptionsPage()
        {
            var refresh = new Button { Content = "Refresh licence", Margin = new Thickness(6), HorizontalAlignment = HorizontalAlignment.Left };
            refresh.Click += (sender, args) => LicenseManager.Instance?.RefreshLicense();

            var panel = new StackPanel();
            panel.Children.Add(_status);
            panel.Children.Add(refresh);
            Content = panel;

            Loaded += (sender, args) =>
            {
                UpdateStatus();
                if (LicenseManager.Instance != null)
                {
                    LicenseManager.Instance.LicenseStatusChanged += UpdateStatus;
                }
            };
            Unloaded += (sender, args) =>
            {
                if (LicenseManager.Instance != null)
                {
                    LicenseManager.Instance.LicenseStatusChanged -= UpdateStatus;
                }
            };
        }

        private void UpdateStatus()
        {
            var manager = LicenseManager.Instance;
            if (manager == null)
            {
                _status.Text = LicenseType.NotLicensed.ToString();
                return;
            }

            _status.Text = manager.DaysLeft.HasValue
                ? string.Format("{0} ({1} days left)", manager.LicenseType, manager.DaysLeft.Value)
                : manager.LicenseType.ToString();
        }
    }
}
