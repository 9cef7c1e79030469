/*
 * Builds the About box in code and shows the product name, version and licence type with an OK
 * button. The constructor first places and sizes the window against its owner, then reads the
 * version and the licence, and stacks the text lines and the button in a panel. The licence type
 * falls back to NotLicensed when there is no licence manager instance.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Valbeza.License;
using Valbeza.Wpf;

namespace Spirit
{
    /// <summary>
    /// The About box: the program's name and version and the licence it runs under.
    /// </summary>
    public class AboutWindow : Window
    {
        public AboutWindow(SpiritMainWindow owner)
        {
            Owner = owner;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            Title = WpfUtils.ApplicationFullName;

            // The entry assembly can be null, for example when the process was not started from a
            // managed executable, so the version falls back to the assembly that declares this
            // window.
            var version = Assembly.GetEntryAssembly()?.GetName().Version ?? GetType().Assembly.GetName().Version;
            var licenseType = LicenseManager.Instance?.LicenseType ?? LicenseType.NotLicensed;
            // Both IsDefault and IsCancel are set, so Enter and Escape each press OK and close the
            // box.
            var close = new Button { Content = "OK", IsDefault = true, IsCancel = true, Width = 75, Margin = new Thickness(6), HorizontalAlignment = HorizontalAlignment.Right };
            close.Click += (sender, args) => Close();

            var panel = new StackPanel { Margin = new Thickness(12) };
            // The bold heading uses the main window's full title for this licence type and falls
            // back to the plain application name only when that title is null.
            panel.Children.Add(new TextBlock { Text = SpiritMainWindow.GetApplicationFullWindowTitle(licenseType, owner, null) ?? WpfUtils.ApplicationFullName, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = "Version " + version });
            panel.Children.Add(new TextBlock { Text = licenseType.ToString() });
            panel.Children.Add(close);
            Content = panel;
        }
    }
}
