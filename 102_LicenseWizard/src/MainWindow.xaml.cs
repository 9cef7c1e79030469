using LicenseWizard.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Navigation;

namespace LicenseWizard
{
    /// <summary>
    /// The dialog used for license management
    /// </summary>
    public partial class MainWindow : NavigationWindow
    {
        /// <summary>
        /// Drag-move this window around
        /// </summary>
        const int WM_NCLBUTTONDOWN = 0xA1;
        /// <summary>
        /// Together with WM_NCLBUTTONDOWN, this tells Windows the left button went down on the
        /// caption bar, so the system runs its own window drag. The window has no standard title
        /// bar (WindowStyle is None).
        /// </summary>
        const int HT_CAPTION = 0x2;
        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern bool ReleaseCapture();

        #region Members
        /// <summary>
        /// Ordered list of the pages on the current path. The XAML side list binds to it, so each
        /// insert, remove or clear shows up in the UI. It must stay in step with the NextPage
        /// links.
        /// </summary>
        private readonly ObservableCollection<Page> _pageSequence = new ObservableCollection<Page>();
        /// <summary>
        /// Each page is created once and reused across path changes. Switching sequences only
        /// relinks NextPage, so anything a user entered on a page is kept.
        /// </summary>
        private readonly WelcomePage _welcomePage = new WelcomePage();
        private readonly LoginPage _loginPage = new LoginPage();
        private readonly CreatePTCAccountPage _createPtcAccountPage = new CreatePTCAccountPage();
        private readonly ProvideInfoPage _provideInfoPage = new ProvideInfoPage();
        private readonly AcquireLicensePage _acquireLicensePage = new AcquireLicensePage();
        private readonly ConfigureLicensePage _configureLicensePage = new ConfigureLicensePage();
        private readonly DonePage _donePage = new DonePage();
        #endregion

        #region Construction
        /// <summary>
        /// Creates the wizard to guide the user through the license acquisition process.
        /// </summary>
        public MainWindow()
        {
            // Collect tidbits of data we may want to capture along the way
            CollectedData collectedPageData = new CollectedData();
            // Every page model below wraps this same CollectedData instance. Values entered on one
            // page are therefore visible to all later pages.
            collectedPageData.InstalledProducts = ProductSpy.InstalledProducts;
            var welcomePageModel = new PageModel(collectedPageData);
            var loginPageModel = new PageModel(collectedPageData);
            var createPtcAccountModel = new PageModel(collectedPageData);
            var provideInfoModel = new PageModel(collectedPageData);
            var acquireLicenseModel = new PageModel(collectedPageData);
            var configureLicenseModel = new PageModel(collectedPageData);
            var donePageModel = new PageModel(collectedPageData);


            // Set ".Next" after all pages have been alloc'ed
            SetupPurchasedLicenseSequence();

            // Assign data contexts (typically data that'll be filled/edited in page)
            // NOTE: Only DataContext properties AND CONTROL names accessed directly within XAML need be assigned (belt-and-suspenders approach)
            _welcomePage.DataContext = welcomePageModel;
            // Must run after the DataContext is set and before InitializeComponent on the window.
            // Which welcome options appear depends on flags held by App.
            _welcomePage.SetupOptions((Application.Current as App).IncludeNoLicenseOption, (Application.Current as App).IncludeTrialLicenseOption);

            // Hook to events of interest
            _welcomePage.PropertyChanged += HandlePagePropertyChanged;

            // Preselect the trial option when it was requested as the default license type
            _welcomePage.TrialLicenseChoice.IsChecked = (Application.Current as App).DefaultLicenseType == "trial";

            // The login page raises HaveAccount changes. These splice the create-account page into
            // or out of the sequence.
            _loginPage.DataContext = loginPageModel;
            _loginPage.PropertyChanged += HandlePagePropertyChanged;

            _createPtcAccountPage.DataContext = createPtcAccountModel;

            _provideInfoPage.DataContext = provideInfoModel;
            // An invalid or unrecognised preferred host id is ignored, and the combo box stays
            // unselected.
            _provideInfoPage.SetPreferredHostId((Application.Current as App).PreferredHostId);
            _provideInfoPage.SetProductCode((Application.Current as App).InitialProductCode);

            _acquireLicensePage.DataContext = acquireLicenseModel;
            _configureLicensePage.DataContext = configureLicenseModel;
            _donePage.DataContext = donePageModel;

            // Build up the controls
            InitializeComponent();

            // Complete wiring ups
            NavigationService.Navigated += NavigationServiceNavigated;

            // Initial navigation
            Navigate(_welcomePage);
        }
        #endregion

        #region Events
        /// <summary>
        /// React to changes in journey dictated by page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandlePagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the welcome page's choice of path rebuilds the sequence. Other property changes
            // from the welcome page are ignored.
            if (sender is WelcomePage && e.PropertyName == "SequenceType")
            {
                // The comparison is lowercased, so "Trial" and "TRIAL" both match. A value
                // matching no case leaves the current sequence unchanged.
                switch ((sender as WelcomePage).SequenceType.ToLower())
                {
                    case "trial":
                        SetupTrialLicenseSequence();
                        break;
                    case "puchased":
                        SetupPurchasedLicenseSequence();
                        break;
                    case "free":
                        SetupNoLicenseSequence();
                        break;
                    case "configure":
                        SetupConfigureLicenseSequence();
                        break;
                }

                // Every Setup*Sequence call clears the list, which drops the create-account page.
                // It is re-inserted here when the user still has no account. If the new path has
                // no login page, InsertCreateAccountPage does nothing.
                if (!_loginPage.HaveAccount)
                {
                    InsertCreateAccountPage();
                }

            }
            else if (sender is LoginPage && e.PropertyName == "HaveAccount")
            {
                // A toggle to true removes the create-account page that was spliced in after
                // login. A toggle to false inserts it again.
                if (!(sender as LoginPage).HaveAccount)
                {
                    InsertCreateAccountPage();
                }
                else
                {
                    RemoveCreateAccountPage();
                }
            }
        }

        #region Page sequence building
        /// <summary>
        /// Configure NextPage for each page in the purchased-license acquision sequence
        /// </summary>
        private void SetupPurchasedLicenseSequence()
        {
            // This is the default path, set up before any welcome choice is made. Order: welcome,
            // login, product info, acquire, done.
            _welcomePage.NextPage = _loginPage;
            _loginPage.NextPage = _provideInfoPage;
            _provideInfoPage.NextPage = _acquireLicensePage;
            _acquireLicensePage.NextPage = _donePage;

            _pageSequence.Clear();
            _pageSequence.Add(_welcomePage);
            _pageSequence.Add(_loginPage);
            _pageSequence.Add(_provideInfoPage);
            _pageSequence.Add(_acquireLicensePage);
            _pageSequence.Add(_donePage);
        }

        /// <summary>
        /// Configure NextPage for each page in the trial-license acquision sequence
        /// </summary>
        private void SetupTrialLicenseSequence()
        {
            // A trial skips the product info page, so no product code or host id is collected on
            // this path.
            _welcomePage.NextPage = _loginPage;
            _loginPage.NextPage = _acquireLicensePage;
            _acquireLicensePage.NextPage = _donePage;

            _pageSequence.Clear();
            _pageSequence.Add(_welcomePage);
            _pageSequence.Add(_loginPage);
            _pageSequence.Add(_acquireLicensePage);
            _pageSequence.Add(_donePage);
        }

        /// <summary>
        /// Configure NextPage for each page in the no-license sequence
        /// </summary>
        private void SetupNoLicenseSequence()
        {
            // The free path goes from welcome straight to done, with no sign-in.
            _welcomePage.NextPage = _donePage;

            _pageSequence.Clear();
            _pageSequence.Add(_welcomePage);
            _pageSequence.Add(_donePage);
        }

        /// <summary>
        /// Configure NextPage for each page in the license configuration sequence
        /// </summary>
        private void SetupConfigureLicenseSequence()
        {
            // The configure path needs no login, so InsertCreateAccountPage finds no login page
            // here and returns without change.
            _welcomePage.NextPage = _configureLicensePage;
            _configureLicensePage.NextPage = _donePage;

            _pageSequence.Clear();
            _pageSequence.Add(_welcomePage);
            _pageSequence.Add(_configureLicensePage);
            _pageSequence.Add(_donePage);
        }

        /// <summary>
        /// Inject <c>_createPtcAccountPage</c> into the sequence of pages AFTER <c>_loginPage</c>
        /// </summary>
        private void InsertCreateAccountPage()
        {
            // A result of -1 means the current path has no login page, as in the free and
            // configure paths.
            int index = GetPageIndex(_loginPage);
            if (index < 0) return;

            // The create-account page is spliced between login and login's old successor. The
            // NextPage chain and the list change together.
            var originalNext = _loginPage.NextPage;
            _loginPage.NextPage = _createPtcAccountPage;
            _createPtcAccountPage.NextPage = originalNext;
            _pageSequence.Insert(index + 1, _createPtcAccountPage);
        }

        /// <summary>
        /// Remove <c>_createPtcAccountPage</c> from the sequence of pages following <c>_loginPage</c>
        /// </summary>
        private void RemoveCreateAccountPage()
        {
            // Make a link into this page irrelevant
            var nextOfCreateAccount = _createPtcAccountPage.NextPage;
            (_pageSequence[GetPageIndex(_createPtcAccountPage) - 1] as BasePage).NextPage = nextOfCreateAccount;

            // Before the page leaves the list, the page just before it (normally login) is
            // relinked to create-account's successor. This keeps the NextPage chain unbroken.
            _pageSequence.Remove(_createPtcAccountPage);
        }

        /// <summary>
        /// Find the "page sequence" index of the specified page.
        /// </summary>
        /// <param name="page">The target of the search.</param>
        /// <returns>The index if found; otherwise, -1.</returns>
        private int GetPageIndex(Page page)
        {
            // Matching uses reference equality, because each page type exists as a single
            // instance.
            int index = -1;
            foreach (Page p in _pageSequence)
            {
                ++index;
                if (p == page)
                {
                    return index;
                }
            }

            return -1;
        }
        #endregion

        #region PageActionHeader DependencyProperty
        /// <summary>
        /// Identifies the <see cref="PageActionHeader" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PageActionHeaderProperty =
            DependencyProperty.Register("PageActionHeader", typeof(string), typeof(MainWindow));

        /// <summary>
        /// Question that the current page wants answered
        /// </summary>
        public string PageActionHeader
        {
            get { return (string)GetValue(PageActionHeaderProperty); }
            set { SetValue(PageActionHeaderProperty, value); }
        }
        #endregion
        #endregion

        /// <summary>
        /// React to navigation to a new page
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data.</param>
        private void NavigationServiceNavigated(object sender, NavigationEventArgs e)
        {
            // Content might not be a BasePage, so the cast can yield null. The header assignment
            // tolerates that through the null-conditional.
            var newPage = NavigationService.Content as BasePage;
            // Must be done before the call to newPage.OnNavigated() because that can trigger a NavigationCompleted event
            this.PageActionHeader = newPage?.PageActionHeader;
            // OnNavigated runs after the header is set. By then the header already shows the new
            // page's question.
            newPage.OnNavigated();
        }

        /// <summary>
        /// As the actual pages change we need to inform the UI in case other pages are inserted or removed.
        /// </summary>
        public ObservableCollection<Page> PageSequence { get { return _pageSequence; } }

        /// <summary>
        /// Closes the wizard.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data.</param>
        private void CloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Passes the next-page request on to the current page.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data.</param>
        private void NextPageExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Next is delegated to whichever page is showing. Each page follows its own NextPage
            // link.
            var curPage = (NavigationService.Content as BasePage);
            if (curPage != null) curPage.NextPageExecuted(sender, e);
        }

        /// <summary>
        /// Lets the current page decide whether moving on is allowed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data.</param>
        private void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var curPage = (NavigationService.Content as BasePage);
            // If the page sets nothing, CanExecute stays at its default of false, which leaves the
            // Next button disabled.
            if (curPage != null) curPage.NextPageCanExecute(sender, e);
        }

        /// <summary>
        /// Starts dragging the window.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data.</param>
        private void MoveWindow(object sender, MouseButtonEventArgs e)
        {
            // The mouse capture WPF took on MouseDown has to be released first. Otherwise the
            // system drag loop will not receive the mouse.
            ReleaseCapture();
            SendMessage(new WindowInteropHelper(this).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
        }
    }
}
