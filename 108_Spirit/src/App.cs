using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.IO;
using Valbeza.Services;
using Valbeza.ThirdParty;
using Valbeza.Wpf;
using Spirit.MessageBoxes;

namespace Spirit
{
    /// <summary>
    /// The program's start. The command line (<see cref="PrimeCommandLineArguments"/>) names the
    /// files to open, the culture, and whether the program runs as a COM server (-e, -o, -n, -p)
    /// instead of for a user.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// The first file named on the command line; the main window opens it into its first
        /// document when loaded. Null when none was given.
        /// </summary>
        public static string OpenFileName { get; private set; }

        private readonly PrimeCommandLineArguments _arguments;

        private App(PrimeCommandLineArguments arguments)
        {
            _arguments = arguments;
            // The print-in-progress question is asked until the user ticks "don't ask again".
            Properties["ShowPrintInProgressDialog"] = true;
            Properties["CancelPrintInProgress"] = false;
            // The program's strings, which the windows find as resources.
            Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/MathcadPrime;component/ApplicationResources.xaml")
            });
        }

        [STAThread]
        public static int Main(string[] args)
        {
            var arguments = new PrimeCommandLineArguments();
            string errorMessage = "";
            // Each parser error is appended on its own line; on failure they are shown together
            // and the program ends.
            if (!Parser.ParseArgumentsWithUsage(args, arguments, error => { errorMessage += error + Environment.NewLine; }))
            {
                MessageBox.Show(errorMessage);
                return 0;
            }

            SetupCultureInfo(arguments.Culture);
            LanguageUtils.SetChartAppL10N();
            OpenFileName = arguments.SourcePaths?.FirstOrDefault();

            return new App(arguments).Run();
        }

        /// <summary>
        /// True when the command line asks for one of the COM server modes.
        /// </summary>
        internal static bool IsComServer(PrimeCommandLineArguments arguments)
        {
            return arguments.Embedding || arguments.EmbeddingObsolete || arguments.EmbeddingEngNote || arguments.EmbeddingEngNotePlus;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            RegisterServices();

            var isComServer = IsComServer(_arguments);
            var window = new SpiritMainWindow(isComServer, true);
            MainWindow = window;
            // The licence is asked for once the window has created the licence manager; the
            // licence source decides, and the window reacts to what it answers.
            Valbeza.License.LicenseManager.Instance.InitLicense();

            if (isComServer)
            {
                // The window stays hidden until a client shows it (IMathcadPrimeApplication.Visible).
                MathcadPrimeComServerManager.Instance.Initialize(true, _arguments.EmbeddingObsolete, _arguments.EmbeddingEngNote, _arguments.EmbeddingEngNotePlus);
                MathcadPrimeComServerManager.Instance.SetComServerReady();
                return;
            }

            // The first file is opened by the window when it is loaded; the others after it.
            window.Loaded += (sender, args) =>
            {
                foreach (var path in _arguments.SourcePaths?.Skip(1) ?? Enumerable.Empty<string>())
                {
                    AppCommands.OpenEngineeringDocument.Execute(path, window);
                }
            };
            window.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            Valbeza.License.LicenseManager.Instance?.ReleaseLicense(true);
            base.OnExit(e);
        }

        /// <summary>
        /// The services the window and the worksheet controls get from the registry.
        /// </summary>
        private static void RegisterServices()
        {
            AppServiceRegistry.AddService<IMessageBoxManager>(new MessageBoxManager(), true);
            AppServiceRegistry.AddService<IDialogManager>(new DialogManager(), true);
            AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider(), true);
            AppServiceRegistry.AddService<IApplicationLogger>(new ApplicationLogger(), true);
            AppServiceRegistry.AddService<IExceptionLogger>(new ExceptionLogger(), true);
            AppServiceRegistry.AddService<IPrimeExceptionLogger>(new PrimeExceptionLogger(), true);
            AppServiceRegistry.AddService<IFrameworkElementFacade>(new FrameworkElementFacade(), true);
            AppServiceRegistry.AddService<IApplicationBehaviorOptions>(new ApplicationBehaviorOptions
            {
                CollectInputOutputStatesTimeout = 60000
            }, true);
            AppServiceRegistry.AddService<IHashAlgorithmProvider>(new HashAlgorithmProvider(), true);
            AppServiceRegistry.AddService<IResourceProviderService>(new ResourceProviderService(), true);
        }

        /// <summary>
        /// Null or empty keeps the current culture; an unknown name is reported and the current
        /// culture kept.
        /// </summary>
        private static void SetupCultureInfo(string culture)
        {
            if (string.IsNullOrEmpty(culture))
            {
                return;
            }

            try
            {
                var cultureInfo = new CultureInfo(culture);
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
            catch (CultureNotFoundException)
            {
                MessageBox.Show("Unsupported culture string. Using default value.");
            }
        }
    }
}
