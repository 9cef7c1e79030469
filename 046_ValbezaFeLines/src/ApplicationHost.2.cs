using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Valbeza.Calculation;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Plot3D.View;
using Valbeza.Controls.Worksheet;
using Valbeza.SpiritAutomation;
using Valbeza.Wpf;
using Spirit;
using Path = System.IO.Path;

namespace Valbeza.FeLines
{
    /// <summary>
    /// Application host is the testable WPF interface to Mathcad Prime.
    /// It properly initializes Mathcad Prime's engines and environment
    /// and provides an interface to FeLines for testing.
    /// </summary>
    public class ApplicationHost : IApplicationHost
    {
        #region public Fields
        public event Action<DispatcherUnhandledExceptionEventArgs> UnhandledDispatcherExceptionHandler = e => { };
        public event Action<Exception> UnhandledAppExceptionHandler = e => { };
        public event Action<string, Exception> ShowMessage = (e, f) => { };
        #endregion

        #region private Fields
        // this is here to guarantee that MonitorGC thread does not get GC'ed
        // when there are no other references to it. Otherwise it is possibile
        // that at the point the GC's after a FullGCComplete, the GC thread is gone,
        // and MCP fails with a message about AppDomain being unloaded.
        private static Thread _gcMonitorThread;
        // ReSharper disable once NotAccessedField.Local
        private static Application _app;
        private static bool _appResourcesLoaded;
        private static bool _worksheetResourcesLoaded;
        // ReSharper disable once InconsistentNaming
        private static readonly ManualResetEvent _uiAppCreated = new ManualResetEvent(false);

        private static object _apiUnderTest;
        private DelegateFunction0<Window> _createControlToBeTested;
        private SpiritApplicationApi _savedSpiritApplicationApi;
        private Spirit.SpiritMainWindow _savedSpiritMainWindow;
        private Window _savedConverterWindow;
        private WorksheetConverterControlApi _savedConverterApi;

        // Objects specifically pinned on the LOH as part of a large object heap compaction experiment.
        private readonly List<GCHandle> _pinnedHandles = new List<GCHandle>();
        private readonly object _pinnedHandleLock = new object();
        private bool _measuringTime;
        #endregion

        #region public Properties
        public bool FastMode { private get; set; }

        public CultureInfo CurrentCulture { get; set; }
        public Dispatcher UiDispatcher => _app?.Dispatcher;

        /// <summary>
        /// Make the underlying API under test accessible thru app host to allow
        /// the use of DynamicInvoke without explicitly casting to the desired type
        /// </summary>
        internal static object ApiUnderTest => _apiUnderTest;

        /// <summary>
        /// This creates an image of the control that is under test.
        /// The image is serialized into a base 64 string representation.
        /// This cannot be part of the client.
        /// The client cannot have dependancies on UIWidget
        /// </summary>
        public string SerializeImageOfControlUnderTest
        {
            get
            {
                FrameworkElement frameworkElement = null;
                // A SpiritApplicationApi is checked first and is cast to WorksheetControlApi, so
                // the active region of its worksheet is captured and not the whole main window.
                SpiritApplicationApi document = ApiUnderTest as SpiritApplicationApi;
                WorksheetControlApi worksheetControlApi = ApiUnderTest as WorksheetControlApi;
                if (document != null)
                {
                    // The cast depends on SpiritApplicationApi deriving from WorksheetControlApi.
                    // Otherwise it would throw at run time.
                    frameworkElement = document.GetUnwrappedActiveRegion();
                }
                else if (worksheetControlApi != null)
                {
                    frameworkElement = worksheetControlApi.GetUnwrappedActiveRegion();
                }
                else if (_app?.MainWindow != null)
                {
                    frameworkElement = _app.MainWindow.Content as FrameworkElement;
                }

                return frameworkElement == null ? string.Empty : SerializeImageOfFrameworkElement(frameworkElement);
            }
        }
        #endregion

        #region Public API

        /// <summary>
        /// This creates an equation control if ApiType = ApiType.EquationControlApi.
        /// </summary>
        public EquationControlApi NewEquationControlApi()
        {
            SetupApplicationForTesting(CreateEquationControl);
            return (EquationControlApi)ApiUnderTest;
        }

        /// <summary>
        /// This creates a SpiritApplication if ApiType = ApiType.SpiritApplicationApi.
        /// </summary>
        public SpiritApplicationApi NewSpiritApplicationApi()
        {
            SetupApplicationForTesting(CreateSpiritApplication);

            // These global settings are changed after the window exists and are never restored, so
            // they stay in effect for every later test in the process.
            RtfDocConstructor.IsRtfCopyEnabled = false;
            SnappableItemBaseHelper.IsClearImageEnabled = true;
            Controls.Properties.Settings.Default.MicrosoftPdfDriverName = string.Empty;
            MindTouch.IO.ChunkedMemoryStream.ChunkSize = 16 * 1024; // Large stream constructor increases default chunk size.
            return (SpiritApplicationApi)ApiUnderTest;
        }

        /// <summary>
        /// This creates a SpecTableControl if ApiType = ApiType.SpecTableControlApi.
        /// </summary>
        public SpecTableControlApi NewSpecTableControlApi()
        {
            SetupApplicationForTesting(CreateSpecTableControl);
            return (SpecTableControlApi)ApiUnderTest;
        }

        /// <summary>
        /// This creates a worksheet control API control if ApiType = ApiType.WorksheetControlApi.
        /// </summary>
        public WorksheetControlApi NewWorksheetControlApi()
        {
            SetupApplicationForTesting(CreateWorsheetControl);
            return (WorksheetControlApi)ApiUnderTest;
        }

        /// <summary>
        /// This creates a new worksheet converter control, if
        /// ApiType = ApiType.WorksheetConverterControlApi.
        /// </summary>
        public WorksheetConverterControlApi NewWorksheetConverterApi()
        {
            SetupApplicationForTesting(CreateWorksheetConverter);
            return (WorksheetConverterControlApi)ApiUnderTest;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Shutdown the current application and any supporting UI threads 
        /// (i.e. the supporting window that is the control under test).
        /// </summary>
        public void Shutdown()
        {
            if (_app != null)
            {
                // Kill the monitoring thread. Must Cancel switching off the notifications 
                // prior to killing the thread or you will get an exception.
                GC.CancelFullGCNotification();
                _gcMonitorThread.Abort();

                var dispatcher = _app.Dispatcher;

                dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(() =>
                {
                    var document = _apiUnderTest as SpiritApplicationApi;
                    if (document != null)
                    {
                        document.CloseWithoutSave();
                    }

                    if (_app.MainWindow != null)
                    {
                        _app.MainWindow.Close();
                    }

                    CalculationController.Dispose();
                    _app.Shutdown();
                }));
                // InvokeShutdown stops the UI thread's dispatcher loop. It runs only after the
                // synchronous Invoke above has closed the windows and shut down the application.
                dispatcher.InvokeShutdown();
            }
            // ReSharper disable once ExceptionNotDocumented
            ReportMemoryUsage("after shutdown");
        }
        #endregion

        #region Private Methods
        private void InitializeApplication()
        {
            // Create an app, we don't need to actually run it, but it gets some resources going.
            if (_app == null)
            {
                // LOH compaction at science milestone required a little bit of help to get to 0 LOH frag.
                GC.RegisterForFullGCNotification(1, 1);
                // Start a background polling thread that will allow the main thread to 
                // perform the GC just prior to the GCType.FullBlockingCollect.
                _gcMonitorThread = new Thread(MonitorGC) { IsBackground = true };
                _gcMonitorThread.Start();

                // WPF needs an STA thread. The calling thread blocks on _uiAppCreated until
                // SetupApplicationWindow has created the window under test, so the API under test
                // is set before this method returns.
                var appThread = new Thread(SetupApplicationWindow) { Name = "UI Thread" };
                appThread.SetApartmentState(ApartmentState.STA);
                // The event is reset before the thread starts, so a Set left over from an earlier
                // setup cannot let the wait pass before the new window exists.
                _uiAppCreated.Reset();
                appThread.Start();
                _uiAppCreated.WaitOne();
                ClearClipboard();
            }
            else // Cheap tests -- run app, then load page to be tested.
            {
                var dispatcher = _app.Dispatcher;
                // force the closing window off the queue, happening now.
                dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(SetupApplicationWindow));
            }
        }

        private void SetupApplicationForTesting(DelegateFunction0<Window> factory)
        {
            ReportMemoryUsage("before init");
            _createControlToBeTested = factory;
            InitializeApplication();
            ReportMemoryUsage("after init");
        }

        // Report memory usage in the passed operation.
        void IApplicationHost.ReportMemoryUsage(string operation)
        {
            ReportMemoryUsage(operation);
        }

        // Report memory usage in the passed operation.
        private MemoryUsage ReportMemoryUsage(string operation)
        {
            // service message that says memory info.
            var originalForeground = Console.ForegroundColor;
            try
            {
                Console.ForegroundColor = ConsoleColor.White;
                var result = new MemoryUsage();
                Console.WriteLine($"Memory in use {operation} : {result}");
                return result;
            }
            finally
            {
                Console.ForegroundColor = originalForeground;
            }
        }

        /// <summary>
        /// Whether we are currently trying to measure time.
        /// This causes several aspects of FeLines to behavior differently,
        /// for example highlighting elements instead of serializing images of them,
        /// and pin / unpin LOH objects.
        /// Set this only before running an operation you want to measure, then
        /// unset it. Highlighting will cause a refresh of the entire worksheet.
        /// Converting this value to a property to allow attaching
        /// to set/unset measuring time events.
        /// </summary>
        public bool MeasuringTime
        {
            get { lock (_pinnedHandleLock) return _measuringTime; }
            set
            {
                // Setting the value it already has returns before any collection, so repeated sets
                // never free handles or force a GC.
                if (value == MeasuringTime)
                {
                    return;
                }
                DebugTools.AttemptEnablingDebugVerifications(!value);
                DebugTools.LogData($"ApplicationHost.{nameof(MeasuringTime)}.set({value}): Enter: Memory usage: {new MemoryUsage()}");
                lock (_pinnedHandleLock)
                {
                    _measuringTime = value;
                    // Handles from an earlier measuring run are freed on every real change of
                    // state, so turning measuring off releases the pinned buffers and turning it
                    // on again starts from none.
                    _pinnedHandles.Each(h => h.Free());
                    _pinnedHandles.Clear();
                }
                // Compact LOH and make sure all dead objects are released, to begin experiment with clean heap.
                GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
                GC.Collect();
                if (value)
                {
                    // Fills the LOH minor holes so only a single compaction in heavy tests
                    // after the minor GC's have had a chance to release garbage.
                    LargeObjectHeapAllocAndPin();
                    // The first compaction was used up by the GC.Collect above, so it is requested
                    // again to compact around the newly pinned buffers.
                    GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
                    GC.Collect(); // gc and compact
                }
                DebugTools.LogData($"ApplicationHost.{nameof(MeasuringTime)}.set({value}): Exit: Memory usage: {new MemoryUsage()}");
            }
        }

        /// <summary>
        /// Perform an app host level experiment of LOH compaction on garbage.
        /// </summary>
        private void LargeObjectHeapAllocAndPin()
        {
            DebugTools.LogData($"ApplicationHost.Alloc: Enter: Memory usage: {new MemoryUsage()}");

            // Allocate two objects back-to-back that are larger than LOH minor threshold. Pin one, hold onto it,
            // let go of the other one. This roughly simulates a single object (or the "best case" group of same group
            // lifetime objects) that was allocated at the end of a minor GC region. Allocate enough of these to cause
            // at least one heap "suppression", and pin the last one in each suppression. We make them large to minimize
            // the number of handles required. This comes at the expense of under-testing the large number of objects
            // case that a smaller object size would have.
            var garbageHandles = new List<GCHandle>();
            200.Times(() =>
            {
                // Each buffer is 10 MB, far above the large object threshold, so all 200 go to the
                // large object heap. They are pinned at once so no collection can move them before
                // the survivors are chosen.
                garbageHandles.Add(GCHandle.Alloc(new byte[1024 * 1024 * 10], GCHandleType.Pinned));
            });
            lock (_pinnedHandleLock)
            {
                // Only every tenth buffer gets a second pinned handle, so 200 buffers leave 20
                // pinned (indexes 9, 19, ... 199), each 10 MB, which is 200 MB held on the large
                // object heap until MeasuringTime changes again.
                for (int i = 9; i < garbageHandles.Count; i += 10)
                {
                    _pinnedHandles.Add(GCHandle.Alloc(garbageHandles[i].Target, GCHandleType.Pinned));
                }
            }
            // Freeing the first round of handles leaves the 180 unpinned buffers as garbage
            // between the pinned ones, which is the layout the compaction after this call works
            // on.
            garbageHandles.Each(h => h.Free());

            DebugTools.LogData($"ApplicationHost.Alloc: Exit: Memory usage: {new MemoryUsage()}");
        }

        private void SetupApplicationWindow()
        {
            var appCreated = CreateNewApplication();

            try
            {
                CloseOldWindow();
            }
            catch (Exception e)
            {
                ShowMessage("An exception occurred when attempting to close the old window. This is usually a non-fatal error.", e);
            }

            if (_createControlToBeTested != null)
            {
                _app.MainWindow = _createControlToBeTested();
            }
            // The waiting caller is released before Run, because Run blocks this thread until
            // shutdown. Setting the event after Run would deadlock the first setup.
            _uiAppCreated.Set();
            _app.MainWindow?.Activate();

            // Only the call that created the application starts its message loop. Later setups
            // come in through Dispatcher.Invoke inside that same loop.
            if (appCreated)
            {
                RunNewApplication();

            }

        }

        [HandleProcessCorruptedStateExceptions] [SecurityCritical]
        private void OnUnhandledDispatcherException(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            UnhandledDispatcherExceptionHandler(args);
        }

        [HandleProcessCorruptedStateExceptions] [SecurityCritical]
        private void OnUnhandledCurrentDomainException(object sender, UnhandledExceptionEventArgs e)
        {
            UnhandledAppExceptionHandler(e.ExceptionObject as Exception);
        }

        private void RunNewApplication()
        {
            try
            {
                // OnExplicitShutdown keeps the application and its UI thread alive when the test
                // window closes, so later setups can reuse the same dispatcher.
                _app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                _app.Dispatcher.UnhandledException += OnUnhandledDispatcherException;
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledCurrentDomainException;
                _app.Run();
            }
            catch (Exception e)
            {
                // The text is joined with newlines, so the "{0}" stays literal in the first line
                // and is never formatted.
                string message = string.Join(Environment.NewLine, "Catastrophic badness in the ApplicationHost. An error occurred in the app that did not happen as a direct result of a FeLines command.{0}", e.Message, e.StackTrace, "Application has been shutdown and is no longer available for testing.");
                
                // ReSharper disable once LocalizableElement
                Console.WriteLine(message);
                // wrap with something that allows us to catch at the selenium level.
                var wrapperException = new Exception(message, e);
                UnhandledAppExceptionHandler(wrapperException);
            }
        }

        private void CloseOldWindow()
        {
            if (_app.MainWindow == null)
            {
                return;
            }
            var document = _apiUnderTest as SpiritApplicationApi;
            var converter = _apiUnderTest as WorksheetConverterControlApi;
            // Outside FastMode every old window is closed, and the application window closes
            // through its document without saving.
            if (!FastMode)
            {
                if (document != null)
                {
                    document.CloseWithoutSave();
                }
                else
                {
                    _app.MainWindow.Close();
                }
            }

            // Immediately free inputs and outputs if cheap tests
            else if (document == null)
            {
                if (converter == null)
                {
                    _app.MainWindow.Close();
                }
                else if (_createControlToBeTested != CreateWorksheetConverter)
                {
                    _app.MainWindow.Hide();
                }
            }
            else if (_createControlToBeTested != CreateSpiritApplication)
            {
                document.CloseWorksheetWithoutSave();
                _app.MainWindow.Hide();
            }
        }

        private bool CreateNewApplication()
        {
            // It is either a fresh app or a not-yet-activated app/window.
            var appCreated = _app == null;
            if (appCreated)
            {
                _app = new Application();
                _app.Startup += (e, f) =>
                {
                    try
                    {
                        // Saves a little under 9Mb commit space.
                        GC.SuppressFinalize(Activator.CreateInstance(typeof(System.Windows.Media.Imaging.BitmapImage).Assembly.GetType("System.Windows.Media.FactoryMaker"), true));
                    }
                    catch (Exception ex)
                    {
                        ShowMessage("Error when trying to suppress finalization of FactoryMaker", ex);
                    }
                };

                // Set startup culture if available.
                if (CurrentCulture != null)
                {
                    _app.Dispatcher.Thread.CurrentCulture = CurrentCulture;
                    _app.Dispatcher.Thread.CurrentUICulture = CurrentCulture;
                    CultureInfo.DefaultThreadCurrentCulture = CurrentCulture;
                    CultureInfo.DefaultThreadCurrentUICulture = CurrentCulture;
                }

                // Set Chart culture.
                LanguageUtils.SetChartAppL10N();
                // Not sure what this does.
                PrintTreeXpsDecorator.CanEnrichPrintingTree = true;
            }

            return appCreated;
        }

        private static Window CreateEquationControl()
        {
            var window = new Window();
            var equationControl = new EquationControl();

            // scale doesn't work at present..
            equationControl.LayoutTransform = new ScaleTransform(1.5, 1.5);
            window.Content = equationControl;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Title = "Equation Control Test Window";
            window.Show();

            equationControl.Focus();
            _apiUnderTest = new EquationControlApi(equationControl, null);
            return window;
        }

        private Window CreateSpiritApplication()
        {
            // In FastMode a saved application window is reused with a fresh worksheet. Resources
            // and license are not set up again.
            var window = ResurrectSavedMainWindow();
            if (window != null)
            {
                return window;
            }

            LoadAppResources();

            Spirit.SpiritMainWindow.IsFeLinesInstance = true;
            var w = new Spirit.SpiritMainWindow(false, false);
            w.InitializeComponent();

            //setup a mock license that works
            if (_savedConverterWindow == null)
            {
                Valbeza.License.LicenseManager.Instance.InitLicense();
            }
            w.Show();
            _apiUnderTest = new SpiritApplicationApi(w);

            if (FastMode)
            {
                _savedSpiritMainWindow = w;
                _savedSpiritApplicationApi = _apiUnderTest as SpiritApplicationApi;
            }
            // Closing clears the saved window, so after a real close the next request builds a new
            // main window and does not try to resurrect a disposed one.
            w.Closing += (sender, args) =>
            {
                _savedSpiritMainWindow = null;
                _savedSpiritApplicationApi?.EventListener.Dispose();
                _savedSpiritApplicationApi = null;
            };
            w.Closed += (sender, args) =>
            {
                if (_savedConverterWindow == null)
                {
                    Valbeza.License.LicenseManager.Instance.ReleaseLicense(true);
                }
            };
            return w;
        }

        private Window ResurrectSavedMainWindow()
        {
            if (_savedSpiritMainWindow == null)
            {
                return null;
            }
            try
            {
                _savedSpiritApplicationApi.EventListener.Reset();
                _savedSpiritApplicationApi.NewWorksheet();
            }
            catch (DevAssertionException e)
            {
                // ReSharper disable once ExceptionNotDocumented
                ShowMessage(
                    "An exception occurred when attempting to resurrect the saved window. This is usually a non-fatal error.",
                    e);
                return null;
            }
            _apiUnderTest = _savedSpiritApplicationApi;
            _savedSpiritMainWindow.Show();
            return _savedSpiritMainWindow;
        }

        private static Window CreateSpecTableControl()
        {
            var window = new Window();
            var specTableControl = new SpecTableControl();

            // scale doesn't work at present..
            specTableControl.LayoutTransform = new ScaleTransform(1.5, 1.5);
            window.Content = specTableControl;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Title = "SpecTable Control Test Window";
            window.Show();

            specTableControl.DelegateFocus();
            _apiUnderTest = new SpecTableControlApi(specTableControl);
            return window;
        }

        private static Window CreateWorsheetControl()
        {
            LoadWorksheetResources();

            // Need to set the startup location of the worksheet window
            // to avoid it opening in a strange location
            var window = new Window();
            Spirit.SpiritMainWindow.SetupMainWindowDimensions(window);
            var engineeringDocument = new EngineeringDocument(null) { IsEnabled = true };
            window.Background = engineeringDocument.TryFindResource("WorksheetBackgroundBrush") as System.Windows.Media.LinearGradientBrush;
            var scrollViewerGrid = new Spirit.Controls.ScrollViewerGrid(engineeringDocument);
            window.Content = scrollViewerGrid;
            window.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            window.VerticalContentAlignment = VerticalAlignment.Stretch;
            window.Title = "Worksheet Control Test Window";
            window.Show();

            engineeringDocument.ActivateWorksheet();

            _apiUnderTest = new WorksheetControlApi(engineeringDocument);
            window.Closing += (sender, args) =>
            {
                engineeringDocument.Dispose();
            };
            return window;
        }

        private Window CreateWorksheetConverter()
        {
            // To maximize throughput of 'FastMode' worksheet conversions, create one and recycle. Also
            // decreases memory consumption as the UI objects don't get GC'ed.
            if (_savedConverterWindow != null)
            {
                _savedConverterApi.RemoveAllWorksheets();
                _apiUnderTest = _savedConverterApi;
                _savedConverterWindow.Show();
                return _savedConverterWindow;
            }

            var window = new Window();
            var converter = new WorkSheetConverterControl.View.WorksheetConverterControl();
            Spirit.SpiritMainWindow.EnsureLicenseManagerInstance();
            //setup a mock license that works
            if (_savedSpiritMainWindow == null)
            {
                Valbeza.License.LicenseManager.Instance.InitLicense();
            }

            window.Closing += (sender, args) =>
            {
                converter.Dispose();
                _savedConverterWindow = null;
                _savedConverterApi = null;
            };
            window.Closed += (sender, args) =>
            {
                if (_savedSpiritMainWindow == null)
                {
                    Valbeza.License.LicenseManager.Instance.ReleaseLicense(true);
                }
            };
            window.Content = converter;
            window.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            window.VerticalContentAlignment = VerticalAlignment.Stretch;
            window.Title = "Worksheet Converter Control Test Window";
            window.Show();

            _apiUnderTest = new WorksheetConverterControlApi(converter);

            if (FastMode)
            {
                _savedConverterWindow = window;
                _savedConverterApi = _apiUnderTest as WorksheetConverterControlApi;
            }

            return window;
        }

        private static void LoadAppResources()
        {
            // The flag keeps dictionaries from being merged twice into the shared Application
            // resources across tests. The worksheet set keeps its own flag, so some files can be
            // merged again when both kinds are used.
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
            LoadAppResource("WorkAreaStyles/DockWindow.xaml");
            LoadAppResource("WorkAreaStyles/DockWindowGroup.xaml");
            _appResourcesLoaded = true;
        }

        private static void LoadAppResource(string path)
        {
            var newAppResource = new ResourceDictionary();
            // The pack URI resolves against the MathcadPrime assembly, so that assembly must be
            // loadable in the test process.
            newAppResource.Source =
                new Uri(string.Format("pack://application:,,,/MathcadPrime;component/{0}", path));
            _app.Resources.MergedDictionaries.Add(newAppResource);
        }

        private static void LoadWorksheetResources()
        {
            if (_worksheetResourcesLoaded)
            {
                return;
            }
            LoadAppResource("Themes/Colors.xaml");
            LoadAppResource("Themes/Times.xaml");
            LoadAppResource("RibbonStyles.xaml");
            LoadAppResource("RibbonStyles/ButtonDropDown.xaml");

            // ugh, breaks inequality editing
            LoadAppResource("WorkAreaStyles/WorksheetResourcesWithoutMainWindow.xaml");

            _worksheetResourcesLoaded = true;
        }

        private string SerializeImageOfFrameworkElement(FrameworkElement frameworkElement)
        {
            // Pending layout and render work is flushed so that the image shows the element's
            // current state.
            WpfUtils.DoEvents();
            using (var ms = new MindTouch.IO.ChunkedMemoryStream())
            {
                // NOTE: PGV serialization fails without this change(i.e. we used to send a white rectangle of the right size).
                // Investigate why such surface visuals need direct rendering access. This code also does not need to be here permanently.
                // We just need it to obtain comparable widget serialization (to image) results.
                var originalSetting = PlotGraphViewport3D.RenderingEnabled;
                try
                {
                    PlotGraphViewport3D.RenderingEnabled = false;
                    ImageUtils.SavePngFromElementUsingScreenDpi(frameworkElement, ms, SnapToRootVisualUtils.GetSnappableRootVisual(frameworkElement));
                }
                catch(Exception e)
                {
                    ShowMessage($"An exception occured trying to produce image of {frameworkElement.GetType().Name}.",e);
                    // A failed capture returns an empty string, the same result as having no
                    // element to capture.
                    return string.Empty;
                }
                finally
                {
                    PlotGraphViewport3D.RenderingEnabled = originalSetting;
                }
                // ToArray copies the whole stream, so a large image is held twice in memory while
                // it is being encoded.
                return Convert.ToBase64String(ms.ToArray());
            }
        }
        #endregion

        #region IApplicationHost Members
        public void PrepareForTesting()
        {
            // Prior to all tests, remove everything on the clipboard to prevent leftover data from 
            // being pasted into the subsequent tests.
            if (_app != null)
            {
                ClearClipboard();
            }
        }

        public void SwitchCurrentCulture(CultureInfo cultureInfo)
        {
            // Closing FeLines window as doing so on a running app that's expecting to run other Mcp code locks up.
            if (_app != null)
            {
                _app.Dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(() =>
                {
                    if (_app.MainWindow != null)
                    {
                        _app.MainWindow.Close();
                    }
                }));
            }
            
            CurrentCulture = cultureInfo;

            // Set Dispatcher/Window culture prior to restarting app for test.
            if (UiDispatcher != null)
            {
                UiDispatcher.Thread.CurrentCulture = cultureInfo;
                UiDispatcher.Thread.CurrentUICulture = cultureInfo;
            }

            // Set Default Threads Culture before creating a new window so culture is set appropriately.
            CultureInfo.DefaultThreadCurrentCulture = CurrentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = CurrentCulture;
            // Cope with  Chart App Local Resources -- don't know why.
            LanguageUtils.SetChartAppL10N();
        }

        private static void ClearClipboard()
        {
            // The clipboard is tied to an STA thread, so clearing it is marshalled to the UI
            // dispatcher.
            _app.Dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(Clipboard.Clear));
        }
        #endregion

        #region DoGCMonitoring
        private void MonitorGC()
        {
            try
            {
                while (true)
                {
                    MemoryUsage usage = null;
                    // An infinite wait ends only when a notification arrives, notifications are
                    // cancelled, or the thread is aborted. An abort ends the loop through the
                    // catch below.
                    var result = GC.WaitForFullGCApproach(Timeout.Infinite);
                    if (result == GCNotificationStatus.Succeeded)
                    {
                        usage = ReportMemoryUsage("after FullGCApproach");
                    }
                    DebugTools.LogData($"ApplicationHost.DoGCMonitoring: OnFullGCApproach({GCSettings.LargeObjectHeapCompactionMode}, {usage}): {result})");
                    // Wait until we should be back after the collect is complete
                    result = GC.WaitForFullGCComplete(Timeout.Infinite);
                    if (result == GCNotificationStatus.Succeeded)
                    {
                        ReportMemoryUsage("after FullGCComplete");    
                    }
                }
            }
            catch (Exception e)
            {
                DebugTools.LogData($"ApplicationHost.DoGCMonitoring: Error: {e}");
            }
        }

        private class MemoryUsage
        {
            public MemoryUsage()
            {
                // Passing false reads the current heap size without forcing a collection, so
                // measuring does not change the numbers being measured.
                ManagedBytes = GC.GetTotalMemory(false);
                // Windows Handles are things like GDI or user object handles aren't served by LOH.
                // These handles are avalable in the process Handles field if we ever care about them.
                TotalBytes = Process.GetCurrentProcess().PrivateMemorySize64;
            }

            public long ManagedBytes { get; }
            public long TotalBytes { get; }

            public override string ToString()
            {
                // Both values are in whole mebibytes and rounded down, for example 3,145,727 bytes
                // shows as 2 MB.
                return $"{ManagedBytes / 1048576L} MB managed, {TotalBytes / 1048576L} MB total";
            }
        }
        #endregion

    }
}
