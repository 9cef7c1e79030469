/*
 * Shows one shared popup that explains a locked feature and where to find help on it. Show reads
 * the functionality key from its command parameter, looks up the category title, benefit text and
 * help topic in three resource dictionaries, and positions the window next to the locked item. The
 * window closes itself when its close button is clicked, when a valid license arrives, or when the
 * main window opens its options or about dialog. OnClosed removes every handler the window added,
 * hands activation back to the owner, and clears the shared instance. On load it fixes a minimum
 * size, and once it has a native handle it strips the minimize, maximize and restore system-menu
 * items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Valbeza;
using Valbeza.Controls;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.License;
using Valbeza.Win32;
using Valbeza.Wpf;

namespace Spirit.Freemium
{
    public partial class FreemiumAboutBox : WindowLocatedRelativelyToPositionProvider
    {
        public static readonly DependencyProperty AboutCategoryTitleProperty = DependencyProperty.Register("AboutCategoryTitle", typeof(string), typeof(FreemiumAboutBox), new UIPropertyMetadata(null));

        /// <summary>
        /// Each change scrolls the benefit viewer back to its top through OnBenefitTextChanged.
        /// </summary>
        public static readonly DependencyProperty BenefitTextProperty = DependencyProperty.Register("BenefitText", typeof(string), typeof(FreemiumAboutBox),
                new UIPropertyMetadata(null, OnBenefitTextChanged));

        private readonly ResourceDictionary _aboutCategoryTitleResourceDictionary;

        private readonly ResourceDictionary _premiumBenefitsResourceDictionary;

        private readonly ResourceDictionary _helpLinkResourceDictionary;

        /// <summary>
        /// Created lazily by Instance and reset to null in OnClosed.
        /// </summary>
        private static FreemiumAboutBox _instance;

        /// <summary>
        /// The license manager's instance keeps a reference to this window through the handler, so
        /// OnClosed must unsubscribe it.
        /// </summary>
        private FreemiumAboutBox()
        {
            _aboutCategoryTitleResourceDictionary = new ResourceDictionary { Source = new Uri("pack://application:,,,/MathcadPrime;component/Freemium/FreemiumAboutBoxAboutCategoryTitleResource.xaml") };
            _premiumBenefitsResourceDictionary = new ResourceDictionary { Source = new Uri("pack://application:,,,/MathcadPrime;component/Freemium/PremiumBenefits.xaml") };
            _helpLinkResourceDictionary = new ResourceDictionary { Source = new Uri("pack://application:,,,/MathcadPrime;component/Freemium/FreemiumAboutBoxHelpLinkResource.xaml") };
            Loaded += OnFreemiumAboutBoxLoaded;
            LicenseManager.Instance.LicenseStatusChanged += OnLicenseStatusChanged;

            InitializeComponent();
        }

        /// <summary>
        /// A closed WPF window cannot be shown again, so after OnClosed nulls the field the next
        /// access builds a new window.
        /// </summary>
        public static FreemiumAboutBox Instance => _instance ?? (_instance = new FreemiumAboutBox());

        public void Show(object commandParameter, Window owner)
        {
            Owner = owner;
            if (owner is SpiritMainWindow mainWindow)
            {
                mainWindow.OptionsAboutDialogOpening += OnOptionsWindowOpened;
            }

            // If the parameter has the wrong type, the window still shows, with the values from an
            // earlier call or null on a new instance.
            if (commandParameter is DisplayFreemiumAboutBoxCommandParameter parameter)
            {
                AboutCategoryTitle = GetSuitableResourceFromResourceDictionary(parameter.FunctionalityKey, _aboutCategoryTitleResourceDictionary);
                BenefitText = GetSuitableResourceFromResourceDictionary(parameter.FunctionalityKey, _premiumBenefitsResourceDictionary);
                MoreHelpHyperLink = GetSuitableResourceFromResourceDictionary(parameter.FunctionalityKey, _helpLinkResourceDictionary);
                PositionProvider = parameter.LockedItem;
            }
            else
            {
                DebugTools.DevAssert(false, "Parameter for FreemiumAboutBox is not of DisplayFreemiumAboutBoxCommandParameter type.");
            }

            Show();
        }

        public string AboutCategoryTitle
        {
            get { return (string)GetValue(AboutCategoryTitleProperty); }
            set { SetValue(AboutCategoryTitleProperty, value); }
        }

        public string BenefitText
        {
            get { return (string)GetValue(BenefitTextProperty); }
            set { SetValue(BenefitTextProperty, value); }
        }

        /// <summary>
        /// Help topic passed to DisplayHelp when the benefit hyperlink is clicked.
        /// </summary>
        private string MoreHelpHyperLink { get; set; }

        /// <summary>
        /// Looks up the key and, while nothing is found, moves to its parent key. For example, if
        /// key K has no entry but its parent P does, P's string is returned. The search looks up
        /// INVALID itself before stopping, and it returns null after the assertion if no ancestor
        /// has an entry.
        /// </summary>
        internal static string GetSuitableResourceFromResourceDictionary(EnumFunctionalityKey functionalityKey, ResourceDictionary resourceDictionary)
        {
            // Try to get the resource corresponding to the functionality key, or keep climbing the functionality tree until we find one
            EnumFunctionalityKey currentFunctionality = functionalityKey;
            var resource = resourceDictionary[currentFunctionality] as string;

            while ((resource == null) && (currentFunctionality != EnumFunctionalityKey.INVALID))
            {
                currentFunctionality = FunctionalitiesLimitationDictionary.GetParentFunctionalityKey(currentFunctionality);
                resource = resourceDictionary[currentFunctionality] as string;
            }

            DebugTools.AssertNotNull(resource, string.Format("Could not find the Suitable Resource for {0} functionality in the {1}.", functionalityKey, resourceDictionary.Source));
            return resource;
        }

        /// <summary>
        /// Undoes the subscriptions made in the constructor and in Show, so the closed window is no
        /// longer referenced by the license manager or the main window.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.Loaded -= OnFreemiumAboutBoxLoaded;
            LicenseManager.Instance.LicenseStatusChanged -= OnLicenseStatusChanged;

            if (Owner is SpiritMainWindow mainWindow)
            {
                mainWindow.OptionsAboutDialogOpening -= OnOptionsWindowOpened;
            }

            // Activating the owner gives focus back to the main window once the popup is gone.
            if (Owner.IsActive == false)
            {
                Owner.Activate();
            }

            _instance = null;
        }

        private void OnOptionsWindowOpened()
        {
            Close();
        }

        /// <summary>
        /// The popup advertises premium features, so it closes once the license becomes valid.
        /// </summary>
        private void OnLicenseStatusChanged()
        {
            if (LicenseManager.Instance.HasValidLicense)
            {
                Close();
            }
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BenefitHyperlinkClick(object sender, RoutedEventArgs e)
        {
            AppCommands.DisplayHelp.Execute(MoreHelpHyperLink, Owner);
        }

        /// <summary>
        /// The native handle first exists at this point, which is why the system menu is edited
        /// here and not in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            RemoveMinimizeMaximizeRestoreOptions();
        }

        private void RemoveMinimizeMaximizeRestoreOptions()
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            if (handle != IntPtr.Zero)
            {
                IntPtr systemMenu = User32.GetSystemMenu(handle, false);
                if (systemMenu != IntPtr.Zero)
                {
                    // The flag value 0 removes each item by its command identifier.
                    User32.DeleteMenu(systemMenu, User32.SC_MINIMIZE, 0);
                    User32.DeleteMenu(systemMenu, User32.SC_MAXIMIZE, 0);
                    User32.DeleteMenu(systemMenu, User32.SC_RESTORE, 0);
                }
            }
        }

        /// <summary>
        /// Set the window minimum width and height so that the non-variable controls (VCard section and the vertical scrollbar)
        /// are always fully visible and the BenefitTextScrollViewer has at least one row visible.
        /// </summary>
        private void OnFreemiumAboutBoxLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is Window freemiumAboutBoxWindow)
            {
                if (benefitTextScrollViewer != null && benefitTextBlock != null && vCardDisplay != null)
                {
                    // The font size converted to DIPs serves as the height of one line of benefit
                    // text.
                    double lineHeightDips = WpfUtils.PointsToDips(benefitTextBlock.FontSize);
                    double vCardDipsWidth = vCardDisplay.ActualWidth;

                    // We need the VCard section to be always visible, so set the grid column span to 2 modify the actual VCard section width.
                    vCardDisplay.SetValue(Grid.ColumnSpanProperty, 2);
                    // The layout update makes ActualWidth below reflect the new column span before
                    // it is compared with the earlier width.
                    vCardDisplay.UpdateLayout();

                    // The minimum width is the window width less what the VCard gained by spanning
                    // two columns. For example, a VCard of 200 before and 300 after in a 600-wide
                    // window gives 200 + 600 - 300 = 500.
                    freemiumAboutBoxWindow.MinWidth = vCardDipsWidth + freemiumAboutBoxWindow.ActualWidth - vCardDisplay.ActualWidth;
                    // The minimum height leaves room for one text line in the viewer. For example,
                    // a 16-DIP line in a 400-high window with a 150-high viewport gives 16 + 400 -
                    // 150 = 266.
                    freemiumAboutBoxWindow.MinHeight = lineHeightDips + freemiumAboutBoxWindow.ActualHeight - benefitTextScrollViewer.ViewportHeight;
                }
                else
                {
                    DebugTools.DevAssert(false, "One of the window elements was not found.");
                }
            }
        }

        /// <summary>
        /// The callback is static, so it finds the scroll viewer by name on the changed instance
        /// and scrolls it to the top to show the new text from its start.
        /// </summary>
        private static void OnBenefitTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FreemiumAboutBox freemiumAboutBox)
            {
                if (freemiumAboutBox.FindName("benefitTextScrollViewer") is ScrollViewer scrollViewer)
                {
                    scrollViewer.ScrollToHome();
                }
            }
        }
    }
}
