/*
 * Hosts one WPF Application on its own STA thread so that test drivers can open one control
 * window, or the full main window, at a time and get back a matching API object. Each NewXxxApi
 * call stores a window factory. InitializeApplication then either starts the UI thread and blocks
 * until the window exists, or runs SetupApplicationWindow synchronously on the running dispatcher.
 * SetupApplicationWindow deals with the previous window, runs the factory, which sets the static
 * _apiUnderTest, and only then releases the waiting caller. In FastMode the main window and the
 * converter window are cached and reused between tests instead of being rebuilt.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using MindTouch.IO;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.SpiritAutomation;
using Valbeza.Wpf;
using Valbeza.Controls.Worksheet;
using Valbeza.Calculation;
using System.Runtime.Remoting;

namespace Valbeza.FeLines
{
    /// <summary>
    /// This class is a wrapper for running the Mathcad app for testing.
    /// </summary>
    public class ApplicationHost : IApplicationHost
    {
        /// <summary>
        /// Read only inside the host. When true, the main window and the converter window are
        /// cached by their factories, and CloseOldWindow hides or keeps them instead of closing
        /// them.
        /// </summary>
        public bool FastMode { private get; set; }
        #region Implementation of IApplicationHost

        /// <summary>
        /// All three events start with empty handlers, so they can be raised without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event Action<DispatcherUnhandledExceptionEventArgs> UnhandledDispatcherExceptionHandler = args => { };
        public event Action<Exception> UnhandledAppExceptionHandler = (e) => { };
        public event Action<String, Exception> ShowMessage = (s, e) => { };

        public Dispatcher UiDispatcher
        {
            get
            {
                // Stays null until the first NewXxxApi call has created the application.
                return (_app == null) ? null : _app.Dispatcher;
            }
        }

        /// <summary>
        /// Applied to the UI thread when the application is first created, or straight away by
        /// SwitchCurrentCulture.
        /// </summary>
        public CultureInfo CurrentCulture { get; set; }

        private static object ApiUnderTest
        {
            get
            {
                // Holds whatever the most recent factory, or ResurrectSavedMainWindow, stored. The
                // NewXxxApi methods cast it to the type their factory creates.
                return _apiUnderTest;
            }
        }

        // Returns the image of the control under test as a Base64-encoded PNG.
        public string SerializeImageOfControlUnderTest
        {
            get
            {
                // Renders the active region when a main-window or worksheet API is under test,
                // otherwise the whole main window content. If no element is found, the result is
                // an empty string.
                FrameworkElement fe = null;
                SpiritApplicationApi spiritApi = (ApiUnderTest as SpiritApplicationApi);
                WorksheetControlApi wsControlApi = (ApiUnderTest as WorksheetControlApi);
                if (spiritApi != null)
                {
                    fe = spiritApi.GetUnwrappedActiveRegion();
                }
                else if (wsControlApi != null)
                {
                    fe = wsControlApi.GetUnwrappedActiveRegion();
                }
                else if (_app != null && _app.MainWindow != null)
                {
                    fe = (_app.MainWindow.Content as FrameworkElement);
                }

                return (fe != null) ? SerializeImageOfFrameworkElement(fe) : string.Empty;
            }
        }

        public EquationControlApi NewEquationControlApi()
        {
            // SetupApplicationForTesting returns only after the factory has run on the UI thread,
            // either through WaitOne on first use or through a synchronous Dispatcher.Invoke
            // later. So the cast below sees the newly created API.
            SetupApplicationForTesting(CreateEquationControl);
            return (EquationControlApi) ApiUnderTest;
        }

        public SpiritApplicationApi NewSpiritApplicationApi()
        {
            SetupApplicationForTesting(CreateSpiritApplication);
            return (SpiritApplicationApi) ApiUnderTest;
        }

        public SpecTableControlApi NewSpecTableControlApi()
        {
            SetupApplicationForTesting(CreateSpecTableControl);
            return (SpecTableControlApi) ApiUnderTest;
        }

        public WorksheetControlApi NewWorksheetControlApi()
        {
            SetupApplicationForTesting(CreateWorsheetControl);
            return (WorksheetControlApi) ApiUnderTest;
        }

        public WorksheetConverterControlApi NewWorksheetConverterApi()
        {
            SetupApplicationForTesting(CreateWorksheetConverter);
            return (WorksheetConverterControlApi)ApiUnderTest;
        }

        public void Shutdown()
        {
            if (_app != null)
            {
                // Runs synchronously on the UI thread. Closing the windows and disposing the
                // calculation controller come before _app.Shutdown, which makes the _app.Run call
                // in RunNewApplication return.
                _app.Dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(() =>
                {
                    SpiritApplicationApi api = _apiUnderTest as SpiritApplicationApi;
                    if (api != null)
                    {
                        api.CloseWithoutSave();
                    }
                    if (_app.MainWindow != null)
                    {
                        _app.MainWindow.Close();
                    }
                    CalculationController.Dispose();
                    _app.Shutdown();
                }));
            }
        }

        #endregion

        #region Helper functions

        private void InitializeApplication()
        {
            if (_app == null)
            {
#pragma warning disable 612
                // WPF windows need a single-threaded apartment, so the UI gets a dedicated STA
                // thread. Its Run loop does not return until Shutdown, which is why the caller
                // waits on an event instead of joining the thread.
                var appThread = new Thread(SetupApplicationWindow);
#pragma warning restore 612
                appThread.SetApartmentState(ApartmentState.STA);
                // Reset comes before Start, so a Set left over from an earlier run cannot release
                // WaitOne before the new window exists.
                _uiAppCreated.Reset();
                appThread.Start();
                _uiAppCreated.WaitOne();
                // The clipboard is cleared here only at first startup. PrepareForTesting does it
                // for later tests.
                ClearClipboard();
            }
            else
            {
                // Once the loop is running, setup is marshalled onto it and Invoke blocks until it
                // finishes, so no event is needed.
                _app.Dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(SetupApplicationWindow));
            }
        }

        private void SetupApplicationForTesting(DelegateFunction0<Window> factory)
        {
            ReportMemoryUsage("before init");
            CreateControlToBeTested = factory;
            InitializeApplication();
            ReportMemoryUsage("after init");
        }

        public void ReportMemoryUsage(string operation)
        {
            var originalColor = Console.ForegroundColor;
            try
            {
                Console.ForegroundColor = ConsoleColor.White;
                // Both byte counts are divided by 2^20 to give MB. For example, 104857600 bytes
                // prints as 100, and the #.## format keeps at most two decimals.
                Console.WriteLine("Memory in use " + operation + " : {0:#.##} MB total, {1:#.##} MB managed", System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64 / Math.Pow(2, 20), GC.GetTotalMemory(false) / Math.Pow(2, 20));
            }
            finally 
            {
                // Restoring in finally puts the console colour back even if the write throws.
                Console.ForegroundColor = originalColor;
            }
        
        }

        private void SetupApplicationWindow()
        {
            // Must come before CloseOldWindow, which reads _app.MainWindow. The result records
            // whether this call must also start the dispatcher loop.
            bool newApplication = CreateNewApplication();

            try
            {
                // Runs after CreateControlToBeTested already holds the new factory, so FastMode
                // can compare it to decide whether the old window will be reused.
                CloseOldWindow();
            }
            catch (Exception ex)
            {
                // A failure here is only reported, and setup continues with the new window.
                ShowMessage("An exception occurred when attempting to close the old window. This is usually a non-fatal error.", ex);
            }

            if (CreateControlToBeTested != null)
            {
                _app.MainWindow = CreateControlToBeTested();
            }

            // Set happens before Run. On first startup this releases the waiting caller, while
            // this thread goes on into the dispatcher loop, which blocks until shutdown.
            _uiAppCreated.Set();
            if (_app.MainWindow != null)
            {
                _app.MainWindow.Activate();
            }

            if (newApplication)
            {
                // Only the call that created the Application runs its loop. Later calls arrive
                // through Invoke on the loop that is already running.
                RunNewApplication();
            }
        }

        private void RunNewApplication()
        {
            try
            {
                // With OnExplicitShutdown the app survives windows being closed between tests.
                // Only Shutdown ends it.
                _app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                // Dispatcher exceptions are forwarded to subscribers, and the args let them decide
                // whether the exception is handled.
                _app.Dispatcher.UnhandledException += (sender, args) => UnhandledDispatcherExceptionHandler(args);
                _app.Run();
            }
            catch (Exception e)
            {
                string exceptionText = string.Join(Environment.NewLine,
                    "Catastrophic badness in the ApplicationHost. An error occurred in the app that did not happen as a direct result of a FeLines command.{0}",
                    e.Message,
                    e.StackTrace,
                    "Application has been shutdown and is no longer available for testing.");
                Console.WriteLine(exceptionText);
                // The original exception is kept as the inner exception. Once this handler runs,
                // the UI thread ends and the host can no longer serve tests.
                var ex = new Exception(exceptionText, e);
                UnhandledAppExceptionHandler(ex);
            }
        }

        private void CloseOldWindow()
        {
            // Decision table. Without FastMode, the main window is closed through its API and any
            // other window is closed directly. With FastMode, the old window is kept as is when
            // the same cached kind is requested again, hidden when a different kind follows, and
            // closed when it was never cached.
            if (_app.MainWindow == null)
            {
                return;
            }
            SpiritApplicationApi spiritApi = (_apiUnderTest as SpiritApplicationApi);
            WorksheetConverterControlApi converterApi = (_apiUnderTest as WorksheetConverterControlApi);
            if (!FastMode)
            {
                if (spiritApi != null)
                {
                    spiritApi.CloseWithoutSave();
                }
                else
                {
                    _app.MainWindow.Close();
                }
                return;
            }
            if (spiritApi == null)
            {
                if (converterApi == null)
                {
                    _app.MainWindow.Close();
                    return;
                }
                // Delegate equality compares both target and method, so this is false only when
                // the new factory is this instance's CreateWorksheetConverter. In that case the
                // window stays shown and the factory clears it.
                if (CreateControlToBeTested != CreateWorksheetConverter)
                {
                    _app.MainWindow.Hide();
                    return;
                }
                //Otherwise do not close window
                return;
            }
            // When the main window follows itself, it is left open and ResurrectSavedMainWindow
            // resets it. Otherwise its worksheet is closed and the window is hidden for later
            // reuse.
            if (CreateControlToBeTested != CreateSpiritApplication)
            {
                spiritApi.CloseWorksheetWithoutSave();
                _app.MainWindow.Hide();
            }

            //We will not close the main window if calling another CreateSpiritApplication
        }

        private bool CreateNewApplication()
        {
            // _app is static, so every ApplicationHost instance shares one Application. WPF allows
            // only one per AppDomain.
            bool newApplication = _app == null;
            if (newApplication)
            {
                _app = new Application();
                if (CurrentCulture != null)
                {
                    // This runs on the new UI thread, so Dispatcher.Thread is the thread that will
                    // render every test window.
                    _app.Dispatcher.Thread.CurrentCulture = CurrentCulture;
                    _app.Dispatcher.Thread.CurrentUICulture = CurrentCulture;
                }
            }
            return newApplication;
        }

        private static Window CreateEquationControl()
        {
            var window = new Window();
            // The control is scaled by 1.5 in both directions. It is focused after Show so that
            // keyboard input reaches it.
            var control = new EquationControl
            {
                LayoutTransform = new ScaleTransform(1.5, 1.5)
            };

            window.Content = control;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Title = "Equation Control Test Window";
            window.Show();
            control.Focus();

            _apiUnderTest = new EquationControlApi(control);
            return window;
        }

        private Window CreateSpiritApplication()
        {
            // Returns the cached window in FastMode. When nothing is cached or reuse fails, this
            // returns null and a fresh window is built.
            Window prevWindow = ResurrectSavedMainWindow();
            if (prevWindow != null)
            {
                return prevWindow;
            }
            
            LoadAppResources();

            var window = new Spirit.SpiritMainWindow();
            // The setting is turned off and saved before InitializeComponent, so the window starts
            // with it disabled.
            Spirit.Properties.Settings.Default.EnableRssFeed = false;
            Spirit.Properties.Settings.Default.Save();
            window.InitializeComponent();
            window.Show();

            _apiUnderTest = new SpiritApplicationApi(window);

            if (FastMode)
            {
                _savedSpiritMainWindow = window;
                _savedSpiritApplicationApi = _apiUnderTest as SpiritApplicationApi;
            }
            // Attached in every mode. Closing clears the cache and disposes the cached listener,
            // so a closed window is never resurrected.
            window.Closing += (sender, args) =>
            {
                _savedSpiritMainWindow = null;
                var api = _savedSpiritApplicationApi;
                if (api != null)
                {
                    api.EventListener.Dispose();
                }
                _savedSpiritApplicationApi = null;
            };

            return window;
        }

        private Window ResurrectSavedMainWindow()
        {
            if (_savedSpiritMainWindow == null)
            {
                return null;
            }
            
            //Attempt to resurrect saved main window
            try
            {
                // The listener is reset and a new worksheet is opened so the reused window starts
                // like a fresh one. Only DevAssertionException is caught and turned into a fresh
                // build. Other exceptions propagate.
                _savedSpiritApplicationApi.EventListener.Reset();
                _savedSpiritApplicationApi.NewWorksheet();
            }
            catch (DevAssertionException e)
            {
                ShowMessage("An exception occurred when attempting to resurrect the saved window. This is usually a non-fatal error.", e);
                return null;
            }
            _apiUnderTest = _savedSpiritApplicationApi;
            _savedSpiritMainWindow.Show();
            return _savedSpiritMainWindow;
        }

        private static Window CreateSpecTableControl()
        {
            var window = new Window();
            var control = new SpecTableControl { LayoutTransform = new ScaleTransform(1.5, 1.5) };

            window.Content = control;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Title = "SpecTable Control Test Window";
            window.Show();
            control.DelegateFocus();

            _apiUnderTest = new SpecTableControlApi(control);
            return window;
        }

        private static Window CreateWorsheetControl()
        {
            // Loads its own smaller resource set, because this window has no main application
            // window around it.
            LoadWorksheetResources();

            Window window = new Window();
            var control = new EngineeringDocument(null);
            control.InitializeCalculationOptionsAndSystemVariables();
            control.IsEnabled = true;
            Color startingColor = System.Windows.Media.Color.FromArgb(0xff, 0x68, 0x6a, 0x6B);    // DarkGrey
            Color endingColor = System.Windows.Media.Color.FromArgb(0xff, 0x4E, 0x4F, 0x4F);      // Darker Grey
            // The start and end points are relative, from top centre (0.5, 0) to bottom centre
            // (0.5, 1), so the grey darkens downwards.
            LinearGradientBrush background = new LinearGradientBrush(startingColor, endingColor, new System.Windows.Point(0.5, 0), new System.Windows.Point(0.5, 1));
            ScrollViewer controlContainer = new ScrollViewer();
            controlContainer.Content = control;
            controlContainer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            controlContainer.HorizontalAlignment = HorizontalAlignment.Stretch;
            controlContainer.VerticalAlignment = VerticalAlignment.Top;

            window.Background = background;
            window.Content = controlContainer;
            window.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            window.VerticalContentAlignment = VerticalAlignment.Stretch;
            window.Title = "Worksheet Control Test Window";
            window.Show();
            control.Worksheet.Activate();

            _apiUnderTest = new WorksheetControlApi(control);

            // The worksheet control is disposed when its window closes, since this window is never
            // cached.
            window.Closing += (sender, args) => control.Dispose();

            return window;
        }

        private Window CreateWorksheetConverter()
        {
            if (_savedConverterWindow != null)
            {
                // Reuse empties the cached converter instead of building a new control.
                _savedConverterApi.RemoveAllWorksheets();
                _apiUnderTest = _savedConverterApi;
                _savedConverterWindow.Show();
                return _savedConverterWindow;
            }

            Window window = new Window();
            var control = new WorkSheetConverterControl.View.WorksheetConverterControl();
            // Closing disposes the control and clears the cache, so a closed window is never
            // handed out again.
            window.Closing += (sender, args) =>
            {
                control.Dispose();
                _savedConverterWindow = null;
                _savedConverterApi = null;
            };
            window.Content = control;
            window.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            window.VerticalContentAlignment = VerticalAlignment.Stretch;
            window.Title = "Worksheet Converter Control Test Window";

            window.Show();
            _apiUnderTest = new WorksheetConverterControlApi(control);
            if (FastMode)
            {
                _savedConverterWindow = window;
                _savedConverterApi = _apiUnderTest as WorksheetConverterControlApi;
            }
            return window;
        }
        private static void LoadAppResources()
        {
            // The static flag makes this run once per process. Dictionaries are merged in order,
            // and WPF searches merged dictionaries from last to first, so a later file wins on
            // duplicate keys.
            if (_appResourcesLoaded)
            {
                return;
            }

            LoadAppResource("ApplicationResources.xaml");
            LoadAppResource("Themes/Colors.xaml");
            LoadAppResource("Themes/Times.xaml");
            LoadAppResource("Themes/ScrollBars.xaml");
            LoadAppResource("Themes/StatusBars.xaml");
            LoadAppResource("RibbonStyles/ApplicationMenu.xaml");
            LoadAppResource("RibbonStyles/Qat.xaml");
            LoadAppResource("RibbonStyles/RibbonTab.xaml");
            LoadAppResource("RibbonStyles/ButtonDropDown.xaml");
            LoadAppResource("RibbonStyles/RibbonBar.xaml");
            LoadAppResource("RibbonStyles/QatCustomizeButton.xaml");
            LoadAppResource("RibbonStyles/Ribbon.xaml");
            LoadAppResource("RibbonStyles/RibbonBackgroundChrome.xaml");
            LoadAppResource("RibbonStyles/ButtonEx.xaml");
            LoadAppResource("RibbonStyles/GroupPanel.xaml");
            LoadAppResource("StatusBarStyles/TextBox.xaml");
            LoadAppResource("StatusBarStyles/Buttons.xaml");
            LoadAppResource("StatusBarStyles/Slider.xaml");
            LoadAppResource("RibbonStyles/DropDownSelectorItem.xaml");
            LoadAppResource("WorkAreaStyles/DockWindow.xaml");
            LoadAppResource("WorkAreaStyles/DockWindowGroup.xaml");
            LoadAppResource("RibbonStyles/CheckableMenuButton.xaml");
            LoadAppResource("RibbonStyles/ComboBox.xaml");
            LoadAppResource("WorkAreaStyles/DialogTextBox.xaml");
            LoadAppResource("WorkAreaStyles/DialogButton.xaml");
            LoadAppResource("RibbonStyles/WindowButtons.xaml");
            LoadAppResource("WorkAreaStyles/ExcelControlStyles.xaml");
            LoadAppResource("RibbonStyles/CollapsedRibbonBarControl.xaml");
            LoadAppResource("RibbonStyles/HelpButton.xaml");
            LoadAppResource("WorkAreaStyles/WorksheetResources.xaml");
            LoadAppResource("WorkAreaStyles/DialogWindowResources.xaml");
        
            _appResourcesLoaded = true;
        }

        private static void LoadAppResource(string path)
        {
            var resources = new ResourceDictionary();
            // The pack URI points at a XAML component inside the named assembly. Adding it to
            // _app.Resources makes its styles visible to every window in the application.
            resources.Source = new Uri(string.Format("pack://application:,,,/MathcadPrime;component/{0}", path));
            _app.Resources.MergedDictionaries.Add(resources);
        }

        private static void LoadWorksheetResources()
        {
            // This flag is separate from _appResourcesLoaded, so using both window kinds in one
            // process merges the shared theme files twice.
            if (_worksheetResourcesLoaded)
            {
                return;
            }

            //Themes
            LoadAppResource("Themes/Colors.xaml");
            LoadAppResource("Themes/Times.xaml");

            //Styles
            LoadAppResource("RibbonStyles.xaml");
            LoadAppResource("RibbonStyles/ButtonDropDown.xaml");
            LoadAppResource("WorkAreaStyles/WorksheetResourcesWithoutMainWindow.xaml");
            _worksheetResourcesLoaded = true;
        }
        private static string SerializeImageOfFrameworkElement(FrameworkElement frameworkElement)
        {
            // Pending layout and render work is processed first, so the capture shows the current
            // state of the element.
            WpfUtils.DoEvents();        // Update UI first

            using (var ms = new ChunkedMemoryStream())
            {
                try
                {
                    ImageUtils.SavePngFromElementUsingScreenDpi(frameworkElement, ms);
                }
                catch (Exception)
                {
                    // A capture failure gives the same empty string as having no element at all.
                    return string.Empty;
                }

                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Called by API before each app is started, since one app may reset Clipboard
        /// in a context where the app is no longer active.
        /// </summary>
        public void PrepareForTesting()
        {
            // With no app yet there is nothing to do, because InitializeApplication clears the
            // clipboard at first startup.
            if (_app != null)
            {
                ClearClipboard();
            }
        }

        public void SwitchCurrentCulture(CultureInfo cultureInfo)
        {
            if (_app != null)
            {
                // Closes the current main window synchronously on the UI thread before the culture
                // changes.
                _app.Dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(() =>
                {
                    if (_app.MainWindow != null)
                    {
                        _app.MainWindow.Close();
                    }
                }));
            }

            // Stored for the next application creation and also applied right away to the running
            // UI thread when there is one.
            CurrentCulture = cultureInfo;

            if (UiDispatcher != null)
            {
                UiDispatcher.Thread.CurrentCulture = cultureInfo;
                UiDispatcher.Thread.CurrentUICulture = cultureInfo;
            }
        }

        /// <summary>
        /// Clear contents of clipboard.
        /// </summary>
        private static void ClearClipboard()
        {
            // Clipboard access needs an STA thread, so the clear is marshalled onto the UI thread.
            _app.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Delegate0(Clipboard.Clear));
        }

        #endregion

        private static Application _app;
        /// <summary>
        /// Signalled by SetupApplicationWindow once the first window exists. InitializeApplication
        /// waits on it.
        /// </summary>
        private readonly static ManualResetEvent _uiAppCreated = new ManualResetEvent(false);

        /// <summary>
        /// Set before InitializeApplication and read on the UI thread. CloseOldWindow also compares
        /// it to spot reuse.
        /// </summary>
        private DelegateFunction0<Window> CreateControlToBeTested;
        
        private static bool _appResourcesLoaded;
        private static bool _worksheetResourcesLoaded;

        /// <summary>
        /// Static and shared, written by every factory and by the resurrect path. It is read back
        /// by the NewXxxApi methods, the image property and Shutdown.
        /// </summary>
        private static object _apiUnderTest;
        /// <summary>
        /// Together with _savedSpiritMainWindow, filled only in FastMode and cleared by the
        /// window's Closing handler.
        /// </summary>
        private SpiritApplicationApi _savedSpiritApplicationApi;
        
        private Spirit.SpiritMainWindow _savedSpiritMainWindow;
        /// <summary>
        /// The converter cache pair, filled only in FastMode and cleared when that window closes.
        /// </summary>
        private Window _savedConverterWindow;
        private WorksheetConverterControlApi _savedConverterApi;
    }
}
