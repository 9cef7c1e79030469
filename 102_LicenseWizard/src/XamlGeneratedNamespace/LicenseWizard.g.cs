#pragma warning disable 1591

#pragma warning disable 1591

namespace XamlGeneratedNamespace {
    /// <summary>
    /// GeneratedInternalTypeHelper
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.6.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class GeneratedInternalTypeHelper : System.Windows.Markup.InternalTypeHelper {
        
        protected override object CreateInstance(global::System.Type type, global::System.Globalization.CultureInfo culture) {
            return global::System.Activator.CreateInstance(type,  global::System.Reflection.BindingFlags.CreateInstance | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, null, culture);
        }
        
        protected override object GetPropertyValue(global::System.Reflection.PropertyInfo propertyInfo, object target, global::System.Globalization.CultureInfo culture) {
            return propertyInfo.GetValue(target,  global::System.Reflection.BindingFlags.Default, null, null, culture);
        }
        
        protected override void SetPropertyValue(global::System.Reflection.PropertyInfo propertyInfo, object target, object value, global::System.Globalization.CultureInfo culture) {
            propertyInfo.SetValue(target, value,  global::System.Reflection.BindingFlags.Default, null, null, culture);
        }
        
        protected override global::System.Delegate CreateDelegate(global::System.Type delegateType, object target, string handler) {
            return ((global::System.Delegate)(target.GetType().InvokeMember("_CreateDelegate",  global::System.Reflection.BindingFlags.InvokeMethod |  global::System.Reflection.BindingFlags.Instance |  global::System.Reflection.BindingFlags.NonPublic, null, target, new object[] {
                        delegateType,
                        handler})));
        }
        
        protected override void AddEventHandler(global::System.Reflection.EventInfo eventInfo, object target, global::System.Delegate handler) {
            eventInfo.AddEventHandler(target, handler);
        }
    }
}

namespace ProductInfo {
    
    
    /// <summary>
    /// Constants
    /// </summary>
    internal class Constants {
        
        public const string ConverterProductName = "WorksheetConverter";
        
        public const string ConverterExe = "WorksheetConverter.exe";
    }
}

namespace LicenseWizard {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Navigation;
    using System.Windows.Shapes;
    using System.Windows.Shell;
    
    
    /// <summary>
    /// AcquireLicensePage
    /// </summary>
    public class AcquireLicensePage : LicenseWizard.BasePage, System.Windows.Markup.IComponentConnector {
        
        private readonly LicenseWizard.Model.LicenseService _licenseService = new LicenseWizard.Model.LicenseService();
        
        internal LicenseWizard.AcquireLicensePage _this;
        
        internal System.Windows.Controls.TextBlock PART_DESCRIPTION;
        
        internal System.Windows.Controls.ItemsControl PRODUCT_LIST;
        
        private bool _contentLoaded;
        
        public AcquireLicensePage() {
            this.InitializeComponent();
            LicenseService.Resources = this.Resources;
            LicenseService.PropertyChanged += LicenseServicePropertyChanged;
        }
        
        public LicenseWizard.Model.LicenseService LicenseService {
            get {
                return this._licenseService;
            }
        }
        
        private void LicenseServicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if ((e.PropertyName.Equals("IsComplete") && LicenseService.IsComplete)) {
                string licenseText;
                try {
                    licenseText = Model.ProductSpy.SaveLicense(LicenseService.LicenseText);
                    System.Collections.Generic.IEnumerable<Model.ProductInfo> selectedProducts = UserData.InstalledProducts.Where(product => product.IsLicenseRequested);
                    foreach (LicenseWizard.Model.ProductInfo prod in selectedProducts) {
                        try {
                            Model.ProductSpy.InstallLicense(prod, Valbeza.License.LicenseUriType.License_File, licenseText, UserData);
                        }
                        catch (Exception ex) {
                            UserData.InstalledProducts = Model.ProductSpy.InstalledProducts;
                            LicenseService.ErrorMessage = string.Format(Resources["error.cannot.install.license"] as string, prod.FullName, ex.Message);
                            return;
                        }
                    }
                    UserData.InstalledProducts = Model.ProductSpy.InstalledProducts;
                    base.NextPageExecuted(this, null);
                }
                catch (Exception ex) {
                    UserData.InstalledProducts = Model.ProductSpy.InstalledProducts;
                    LicenseService.ErrorMessage = string.Format(Resources["error.cannot.save.license"] as string, ex.Message);
                }
            }
        }
        
        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e) {
            LicenseService.BeginGetLicense((DataContext as Model.PageModel).UserData);
        }
        
        internal override void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            base.NextPageCanExecute(sender, e);
            e.CanExecute &= !LicenseService.IsBusy;
            if (e.CanExecute) {
                int selectedCount = UserData.InstalledProducts.Count(product => product.IsLicenseRequested);
                e.CanExecute = (selectedCount > 0);
            }
        }
        
        internal override void OnNavigated() {
            LicenseService.IsComplete = false;
            LicenseService.CurrentAction = null;
            LicenseService.ErrorMessage = null;
            LicenseService.LicenseText = null;
            LicenseService.ProgressPercentage = 0;
        }
        
        private void CancelExecuted(object sender, ExecutedRoutedEventArgs e) {
            LicenseService.CurrentAction = Resources["action.cancel.pending"] as string;
            LicenseService.Cancel();
        }
        
        private void CancelCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.6.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocator = new System.Uri("/LicenseWizard;component/acquirelicensepage.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\AcquireLicensePage.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocator);
            
            #line default
            #line hidden
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.6.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.6.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this._this = ((LicenseWizard.AcquireLicensePage)(target));
            return;
            case 2:
            System.Windows.Input.CommandBinding that = ((System.Windows.Input.CommandBinding)(target));

            #line 30 "..\..\AcquireLicensePage.xaml"
            that.Executed += this.CancelExecuted;

            #line default
            #line hidden

            #line 31 "..\..\AcquireLicensePage.xaml"
            that.CanExecute += this.CancelCanExecute;

            #line default
            #line hidden
            return;
            case 3:
            this.PART_DESCRIPTION = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 4:
            this.PRODUCT_LIST = ((System.Windows.Controls.ItemsControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

namespace LicenseWizard {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Valbeza.ThirdParty;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Navigation;
    using System.Windows.Shapes;
    using System.Windows.Shell;
    
    
    /// <summary>
    /// App
    /// </summary>
    public class App : Application {
        
        private bool _contentLoaded;
        
        public string PreferredHostId {
            get;
            private set;
        }
        
        public string InitialProductCode {
            get;
            private set;
        }
        
        public string DefaultLicenseType {
            get;
            private set;
        }
        
        public bool IncludeNoLicenseOption {
            get;
            private set;
        }
        
        public bool IncludeTrialLicenseOption {
            get;
            private set;
        }
        
        private void LicenseWizardStartup(object sender, StartupEventArgs e) {
            // Parse the command line arguments
            string[] args = e.Args;
            LicenseWizardCommandLineArguments cmdArgs = new LicenseWizardCommandLineArguments();
            string errorMessage = "";

            bool applicationCanStart = Parser.ParseArgumentsWithUsage(args, cmdArgs, delegate(string error) {
                errorMessage += error + Environment.NewLine;
            });

            if (!applicationCanStart) {
                MessageBox.Show(errorMessage);
                Environment.Exit(0);
            }
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;

            SetupCultureInfo(cmdArgs.Culture);
            PreferredHostId = cmdArgs.HostId;
            InitialProductCode = cmdArgs.ProductCode;

            // "Purchased" license option is default
            DefaultLicenseType = cmdArgs.DefaultLicenseType;
            IncludeNoLicenseOption = cmdArgs.IncludeNoLicenseOption;
            IncludeTrialLicenseOption = cmdArgs.IncludeTrialLicenseOption;
        }

        private static void SetupCultureInfo(string culture) {
            if (String.IsNullOrEmpty(culture)) {
                return;
            }

            try {
                System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(culture);
                System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
            catch (Exception) {
                MessageBox.Show("Unsupported culture string. Using default value.");
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.6.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            
            #line 7 "..\..\App.xaml"
            this.Startup += this.LicenseWizardStartup;
            
            #line default
            #line hidden
            
            #line 8 "..\..\App.xaml"
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
            
            #line default
            #line hidden
            System.Uri resourceLocater = new System.Uri("/LicenseWizard;component/app.xaml", System.UriKind.Relative);

            #line 1 "..\..\App.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.6.0")]
        [System.STAThreadAttribute()]
        public static void Main() {
            LicenseWizard.App app = new LicenseWizard.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

namespace LicenseWizard {
    using Valbeza.ThirdParty;
    
    
    /// <summary>
    /// LicenseWizardCommandLineArguments
    /// </summary>
    public class LicenseWizardCommandLineArguments {
        
        [Argument(ArgumentType.AtMostOnce, ShortName = "c", LongName = "culture", HelpText = "The culture to use for localization purposes.")]
        public string Culture = null;
        
        [Argument(ArgumentType.AtMostOnce, ShortName = "h", LongName = "hostId", HelpText = "The preferred host ID.")]
        public string HostId = null;
        
        [Argument(ArgumentType.AtMostOnce, ShortName = "l", LongName = "licenseType", HelpText = "Default license option ('trial' or 'purchased').", DefaultValue = "purchased")]
        public string DefaultLicenseType = null;
        
        [Argument(ArgumentType.AtMostOnce, ShortName = "p", LongName = "productCode", HelpText = "Product code to prepopulate. Use with /l:purchased")]
        public string ProductCode = null;
        
        [Argument(ArgumentType.AtMostOnce, ShortName = "n", LongName = "includeNoLicenseOption", HelpText = "Include no license option to exit.", DefaultValue = false)]
        public bool IncludeNoLicenseOption = false;
        
        [Argument(ArgumentType.AtMostOnce, ShortName = "t", LongName = "includeTrialLicenseOption", HelpText = "Include trial license option.", DefaultValue = true)]
        public bool IncludeTrialLicenseOption;
    }
}

namespace LicenseWizard {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Navigation;
    using System.Windows.Shapes;
    using System.Windows.Shell;
    
    
    /// <summary>
    /// BasePage
    /// </summary>
    public class BasePage : System.Windows.Controls.Page, System.ComponentModel.INotifyPropertyChanged {
        
        // Using a DependencyProperty as the backing store for PageActionHeader.
        public static readonly DependencyProperty PageActionHeaderProperty =
            DependencyProperty.Register("PageActionHeader", typeof(string), typeof(BasePage));
        
        /// <summary>
        /// Initializes a new instance of the BasePage class.
        /// </summary>
        public BasePage() {
            Loaded += OnLoaded;
            Unloaded += OnUnLoaded;

            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Local);
            KeepAlive = true;
        }
        
        public string PageActionHeader {
            get {
                return ((string)(GetValue(PageActionHeaderProperty)));
            }
            set {
                SetValue(PageActionHeaderProperty, value);
            }
        }
        
        public System.Windows.Controls.Page NextPage {
            get;
            set;
        }
        
        public bool IsCompleted {
            get {
                Model.PageModel model = DataContext as Model.PageModel;
                return (model != null && model.IsComplete);
            }
        }
        
        /// <summary>
        /// NextPage Executed - Routed Event Handler
        /// </summary>
        /// <param name="target">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        internal virtual void NextPageExecuted(object target, ExecutedRoutedEventArgs e) {
            if (NextPage != null) {
                (DataContext as Model.PageModel).IsComplete = true;
                FirePropertyChanged("IsCompleted");
                if (NavigationService != null) {
                    NavigationService.Navigate(NextPage);
                }
            }
        }
        
        /// <summary>
        /// NextPage Query for Can Execute - Routed Event Handler
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        internal virtual void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = (NextPage != null);
        }
        
        internal virtual void OnNavigated() {
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// OnLoaded Event Handler for this Page
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        private void OnLoaded(object sender, RoutedEventArgs e) {
            FirePropertyChanged("IsLoaded");
        }
        
        /// <summary>
        /// OnUnLoaded Event Handler for this Page
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        private void OnUnLoaded(object sender, RoutedEventArgs e) {
            FirePropertyChanged("IsLoaded");
        }
        
        protected void FirePropertyChanged(string propertyName) {
            if ((PropertyChanged != null)) {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        protected Model.CollectedData UserData {
            get {
                return (DataContext as Model.PageModel).UserData;
            }
        }
    }
}

namespace LicenseWizard {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Navigation;
    using System.Windows.Shapes;
    using System.Windows.Shell;
    
    
    /// <summary>
    /// ConfigureLicensePage
    /// </summary>
    public class ConfigureLicensePage : LicenseWizard.BasePage, System.Windows.Markup.IComponentConnector {
        
        private System.Windows.Media.Brush _textForegroundBrush = null;
        
        private string _errorMessage = null;

        internal LicenseWizard.ConfigureLicensePage _this;
        
        internal System.Windows.Controls.TextBlock PART_DESCRIPTION;
        
        internal System.Windows.Controls.ItemsControl PRODUCT_LIST;
        
        internal System.Windows.Controls.RadioButton SERVER_CHOICE;
        
        internal System.Windows.Controls.TextBox LICENSE_SERVER;
        
        internal System.Windows.Controls.TextBox LICENSE_PORT;
        
        internal System.Windows.Controls.RadioButton FILE_CHOICE;
        
        internal System.Windows.Controls.TextBox LICENSE_FILE;
        
        internal System.Windows.Controls.RadioButton SOURCE_CHOICE;
        
        internal System.Windows.Controls.TextBox LICENSE_SOURCE;
        
        private bool _contentLoaded;
        
        public ConfigureLicensePage() {
            this.InitializeComponent();
            _textForegroundBrush = LICENSE_SERVER.Foreground;
        }
        
        /// <summary>
        /// Error - This property is data bound - from the XAML to the code behind
        /// </summary>
        public string Error {
            get {
                return this._errorMessage;
            }
            set {
                this._errorMessage = value;
                FirePropertyChanged("Error");
            }
        }
        
        /// <summary>
        /// NextPage Executed - Routed Event Handler
        /// </summary>
        /// <param name="target">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e) {
            Valbeza.License.LicenseUriType licenseType = Valbeza.License.LicenseUriType.Undefined;
            string licenseValue = null;

            Error = null;
            if (SERVER_CHOICE.IsChecked.Value) {
                licenseType = Valbeza.License.LicenseUriType.Server;
                licenseValue = LICENSE_PORT.Text + "@" + LICENSE_SERVER.Text;
            }
            else if (FILE_CHOICE.IsChecked.Value) {
                licenseType = Valbeza.License.LicenseUriType.License_File;
                licenseValue = LICENSE_FILE.Text;
            }
            else if (SOURCE_CHOICE.IsChecked.Value) {
                licenseType = Valbeza.License.LicenseUriType.Source;
                licenseValue = LICENSE_SOURCE.Text;
            }

            System.Collections.Generic.IEnumerable<Model.ProductInfo> selectedProducts = UserData.InstalledProducts.Where(productInfo => productInfo.IsLicenseRequested);
            foreach (Model.ProductInfo prod in selectedProducts) {
                try {
                    Model.ProductSpy.InstallLicense(prod, licenseType, licenseValue, UserData);
                }
                catch (Exception ex) {
                    Error = string.Format(Resources["error.cannot.install.license"] as string, prod.FullName, ex.Message);
                }
            }

            UserData.InstalledProducts = Model.ProductSpy.InstalledProducts;
            if (Error == null) {
                base.NextPageExecuted(target, e);
            }
        }
        
        /// <summary>
        /// NextPage Query for Can Execute - Routed Event Handler
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        internal override void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            base.NextPageCanExecute(sender, e);
            int selectedCount = UserData.InstalledProducts.Count(product => product.IsLicenseRequested);

            e.CanExecute = e.CanExecute && selectedCount > 0;
            e.CanExecute = e.CanExecute && ValidateInput();
        }
        
        private bool ValidateInput() {
            if (SERVER_CHOICE != null) {
                if (SERVER_CHOICE.IsChecked.Value) {
                    if (LICENSE_SERVER.Text == null || LICENSE_SERVER.Text.Trim().Length < 1) {
                        return false;
                    }
                    else if (LICENSE_PORT.Text == null || LICENSE_PORT.Text.Trim().Length < 4) {
                        return false;
                    }
                    else {
                        return true;
                    }
                }
            }
            if (FILE_CHOICE != null) {
                if (FILE_CHOICE.IsChecked.Value) {
                    if (LICENSE_FILE.Text == null || !System.IO.File.Exists(LICENSE_FILE.Text)) {
                        return false;
                    }
                    else {
                        return true;
                    }
                }
            }
            if (SOURCE_CHOICE != null) {
                if (SOURCE_CHOICE.IsChecked.Value) {
                    if (LICENSE_SOURCE.Text == null || LICENSE_SOURCE.Text.Trim().Length < 1) {
                        return false;
                    }
                    else {
                        return true;
                    }
                }
            }
            return false;
        }
        
        internal override void OnNavigated() {
        }
        
        /// <summary>
        /// Browse Button Handler
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        private void BrowseButtonClicked(object sender, RoutedEventArgs e) {
            string initialDir;

            try {
                initialDir = System.IO.Path.GetDirectoryName(LICENSE_FILE.Text);
                if (!System.IO.Directory.Exists(initialDir)) {
                    initialDir = Model.ProductSpy.LicenseDirectory;
                }
            }
            catch (Exception) {
                initialDir = Model.ProductSpy.LicenseDirectory;
            }

            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog() { Title = Resources["BrowseForLicense"] as string, Filter = (Resources["LicenseFilesFilter"] as string) + " (*.*)|*.*", InitialDirectory = initialDir };
            if (dialog.ShowDialog() == true) {
                LICENSE_FILE.Text = dialog.FileName;
                FILE_CHOICE.IsChecked = true;
            }
        }
        
        private void ServerChoiceChecked(object sender, RoutedEventArgs e) {
            if (LICENSE_SERVER != null) {
                if (SERVER_CHOICE.IsChecked.Value) {
                    LICENSE_SERVER.Focus();
                    LICENSE_SERVER.Foreground = _textForegroundBrush;
                    LICENSE_PORT.Foreground = _textForegroundBrush;
                    LICENSE_FILE.Foreground = Brushes.LightGray;
                    LICENSE_SOURCE.Foreground = Brushes.LightGray;
                }
            }
        }
        
        private void FileChoiceChecked(object sender, RoutedEventArgs e) {
            if (LICENSE_FILE != null) {
                if (FILE_CHOICE.IsChecked.Value) {
                    LICENSE_FILE.Focus();
                    LICENSE_SERVER.Foreground = Brushes.LightGray;
                    LICENSE_PORT.Foreground = Brushes.LightGray;
                    LICENSE_FILE.Foreground = _textForegroundBrush;
                    LICENSE_SOURCE.Foreground = Brushes.LightGray;
                }
            }
        }
        
        private void SourceChoiceChecked(object sender, RoutedEventArgs e) {
            if (LICENSE_SOURCE != null) {
                if (SOURCE_CHOICE.IsChecked.Value) {
                    LICENSE_SOURCE.Focus();
                    LICENSE_SERVER.Foreground = Brushes.LightGray;
                    LICENSE_PORT.Foreground = Brushes.LightGray;
                    LICENSE_FILE.Foreground = Brushes.LightGray;
                    LICENSE_SOURCE.Foreground = _textForegroundBrush;
                }
            }
        }

        private void LicenseServerGotFocus(object sender, RoutedEventArgs e) {
            if (SERVER_CHOICE != null) {
                SERVER_CHOICE.IsChecked = true;
            }
        }

        private void LicensePortGotFocus(object sender, RoutedEventArgs e) {
            if (SERVER_CHOICE != null) {
                SERVER_CHOICE.IsChecked = true;
            }
            LICENSE_PORT.SelectAll();
        }

        private void LicenseFileGotFocus(object sender, RoutedEventArgs e) {
            if (FILE_CHOICE != null) {
                FILE_CHOICE.IsChecked = true;
            }
        }

        private void LicenseSourceGotFocus(object sender, RoutedEventArgs e) {
            if (SOURCE_CHOICE != null) {
                SOURCE_CHOICE.IsChecked = true;
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.6.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocator = new System.Uri("/LicenseWizard;component/configurelicensepage.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\ConfigureLicensePage.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocator);
            
            #line default
            #line hidden
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.6.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.6.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this._this = ((LicenseWizard.ConfigureLicensePage)(target));
            return;
            case 2:
            this.PART_DESCRIPTION = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.PRODUCT_LIST = ((System.Windows.Controls.ItemsControl)(target));
            return;
            case 4:
            this.SERVER_CHOICE = ((System.Windows.Controls.RadioButton)(target));

            #line 55 "..\..\ConfigureLicensePage.xaml"
            this.SERVER_CHOICE.Checked += this.ServerChoiceChecked;

            #line default
            #line hidden
            return;
            case 5:
            this.LICENSE_SERVER = ((System.Windows.Controls.TextBox)(target));

            #line 59 "..\..\ConfigureLicensePage.xaml"
            this.LICENSE_SERVER.GotFocus += this.LicenseServerGotFocus;

            #line default
            #line hidden
            return;
            case 6:
            this.LICENSE_PORT = ((System.Windows.Controls.TextBox)(target));

            #line 61 "..\..\ConfigureLicensePage.xaml"
            this.LICENSE_PORT.GotFocus += this.LicensePortGotFocus;

            #line default
            #line hidden
            return;
            case 7:
            this.FILE_CHOICE = ((System.Windows.Controls.RadioButton)(target));

            #line 63 "..\..\ConfigureLicensePage.xaml"
            this.FILE_CHOICE.Checked += this.FileChoiceChecked;

            #line default
            #line hidden
            return;
            case 8:
            this.LICENSE_FILE = ((System.Windows.Controls.TextBox)(target));

            #line 66 "..\..\ConfigureLicensePage.xaml"
            this.LICENSE_FILE.GotFocus += this.LicenseFileGotFocus;

            #line default
            #line hidden
            return;
            case 9:

            #line 69 "..\..\ConfigureLicensePage.xaml"
            ((System.Windows.Controls.Button)(target)).Click += this.BrowseButtonClicked;

            #line default
            #line hidden
            return;
            case 10:
            this.SOURCE_CHOICE = ((System.Windows.Controls.RadioButton)(target));

            #line 70 "..\..\ConfigureLicensePage.xaml"
            this.SOURCE_CHOICE.Checked += this.SourceChoiceChecked;

            #line default
            #line hidden
            return;
            case 11:
            this.LICENSE_SOURCE = ((System.Windows.Controls.TextBox)(target));

            #line 74 "..\..\ConfigureLicensePage.xaml"
            this.LICENSE_SOURCE.GotFocus += this.LicenseSourceGotFocus;

            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}
