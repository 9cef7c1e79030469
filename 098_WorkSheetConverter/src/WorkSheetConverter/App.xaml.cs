using System;
using System.Windows;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.IO;

using Valbeza.Services;
using Valbeza.IO;
using Valbeza;
using Valbeza.ThirdParty;
using System.Xml.Serialization;
using ProductInfo; //Enables use of Constants Class

namespace WorkSheetConverter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The worksheets named on the command line, as full paths; the main window lists them when
        /// it is built. Null when none was given.
        /// </summary>
        public static string[] SourcePaths { get; private set; }

        /// <summary>
        /// Runs before StartupUri creates the main window, so services, handlers and culture are in
        /// place when that window is constructed.
        /// </summary>
        private void ConverterStartup(object sender, StartupEventArgs e)
        {
            //Register custom file service
            AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider(), true);

            //Register exception logger
            ExceptionLogger converterLogger = new ExceptionLogger() { SubProduct = Constants.ConverterProductName, LogFolder = Path.GetTempPath() };
            // The handlers hooked below fetch this logger, so it is registered before they can
            // fire.
            AppServiceRegistry.AddService<IExceptionLogger>(converterLogger, true);

            // The AppDomain hook sees exceptions from any thread; the Dispatcher hook sees those
            // raised on the UI thread.
            AppDomain.CurrentDomain.UnhandledException += (exSender, args) => UnhandledExceptionHandler(args);
            Application.Current.Dispatcher.UnhandledException += UnhandledDispatcherExceptionHandler;

            string[] commandLineArguments = e.Args;

            PrimeConverterCommandLineArguments converterCommandLineArguments = new PrimeConverterCommandLineArguments();
            string errorMessage = "";
            // Each parser error is appended on its own line; on failure they are shown together
            // and the process exits with code 0.
            if (!Parser.ParseArgumentsWithUsage(commandLineArguments, converterCommandLineArguments, error => { errorMessage += error + Environment.NewLine; }))
            {
                MessageBox.Show(errorMessage);
                System.Environment.Exit(0);
            }

            // Cultures should be set in the command line argument. If invalid info comes through, fall back onto the previous default.
            SetupCultureInfo(converterCommandLineArguments.Culture);
            SourcePaths = converterCommandLineArguments.SourcePaths?.Select(Path.GetFullPath).ToArray();
        }

        /// <summary>
        /// Because this is a static event hook, logs uncaught exceptions from any thread and exits the application.
        /// </summary>
        /// <param name="args"></param>
        static void UnhandledExceptionHandler(UnhandledExceptionEventArgs args)
        {
            // ExceptionObject need not be an Exception; then nothing is logged but the process
            // still exits.
            Exception e = args.ExceptionObject as Exception;

            IExceptionLogger exceptionLogger = AppServiceRegistry.GetService<IExceptionLogger>();

            if (e != null && exceptionLogger != null)
            {
                // Override base library functionality and do not populate LogFolder
                exceptionLogger.LogFolder = null;
                exceptionLogger.LogException(e);
            }
            System.Environment.Exit(-1);
        }

        /// <summary>
        /// Handler for uncaught exceptions from the Dispatcher for this application.
        /// </summary>
        private void UnhandledDispatcherExceptionHandler(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            IExceptionLogger exceptionLogger = AppServiceRegistry.GetService<IExceptionLogger>();

            if (e.Exception != null && exceptionLogger != null)
            {
                // Override base library functionality and do not populate LogFolder
                exceptionLogger.LogFolder = null;
                exceptionLogger.LogException(e.Exception);
            }

            // Marked handled so the exception does not propagate further; Exit below still ends
            // the process with -1.
            e.Handled = true;

            System.Environment.Exit(-1);
        }

        private static void SetupCultureInfo(string culture)
        {
            // Null or empty keeps the current culture unchanged.
            if ( string.IsNullOrEmpty(culture) )
                return;

            try
            {
                // An unknown name throws here, so both culture assignments are skipped. Only the
                // current thread's cultures change.
                var cultureInfo = new CultureInfo(culture);
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
            catch (Exception)
            {
                MessageBox.Show("Unsupported culture string. Using default value.");
            }
        }
    }
}
