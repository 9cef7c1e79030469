/*
 * Entry point. It installs a console control handler, parses the command line into
 * FeLinesArguments, registers shared services, then has FeLinesRunner.CreateRunner build a runner
 * and runs it under the requested culture. After Run returns, the handler is removed and
 * ExitFelines ends the process with code 0. Any exception on this path is printed and the process
 * exits with code 1. Ctrl+C, console close, logoff and shutdown events also end the process with
 * code 0 through ExitFelines.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;
using IO = System.IO;

using Valbeza.Controls;
using Valbeza.Services;
using Valbeza.IO;
using Valbeza.Controls.Plots.Plot3D.Tools;
using Valbeza.Controls.Core;
using Valbeza.Wpf;
using Valbeza.ThirdParty;

namespace Valbeza.FeLines
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // The delegate is kept in a local and passed to GC.KeepAlive after Run. This stops
                // the garbage collector from reclaiming it while native code can still call it.
                FelinesPInvoker.HandlerRoutine consoleCtrlCheck = new FelinesPInvoker.HandlerRoutine(FelinesCloseHandler);
                FelinesPInvoker.SetConsoleCtrlHandler(consoleCtrlCheck, true);

                FeLinesArguments arguments = new FeLinesArguments();
                // A failed parse also exits with code 0, the same code as a normal finish.
                if (!Parser.ParseArgumentsWithUsage(args, arguments))
                {
                    Environment.Exit(0);
                }
                if (arguments.Batch && arguments.SourcePaths.Length == 0)
                {
                    Environment.Exit(0);
                }

                // Services must be registered before CreateRunner, so the runner and its parts can
                // look them up.
                SetupServiceProviders();

                IFeLinesRunner feLinesRunner = FeLinesRunner.CreateRunner(arguments);

                if (!string.IsNullOrEmpty(arguments.Culture))
                {
                    feLinesRunner.Culture = new CultureInfo(arguments.Culture);
                }

                feLinesRunner.Run();

                FelinesPInvoker.SetConsoleCtrlHandler(consoleCtrlCheck, false);
                GC.KeepAlive(consoleCtrlCheck);

                ExitFelines();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0}:{1}", e, e.Data);
                Console.WriteLine(e.StackTrace);
                Environment.Exit(1);
            }
        }

        public class FelinesPInvoker
        {
            /// <summary>
            /// These values are the event codes Windows passes to the handler, so they must keep
            /// these numbers.
            /// </summary>
            public enum CloseEventTypes
            {
                CTRL_C_EVENT = 0,
                CTRL_BREAK_EVENT = 1,
                CTRL_CLOSE_EVENT = 2,
                CTRL_LOGOFF_EVENT = 5,
                CTRL_SHUTDOWN_EVENT = 6
            }

            /// <summary>
            /// Returning true tells Windows the event was handled.
            /// </summary>
            public delegate bool HandlerRoutine(CloseEventTypes CtrlType);

            [DllImport("Kernel32", EntryPoint = "SetConsoleCtrlHandler")]
            public static extern bool SetConsoleCtrlHandler(HandlerRoutine Handler, bool Add);
        }

        static void SetupServiceProviders()
        {
            // One ResponseHandler writing to standard output serves as message box manager, dialog
            // manager and response handler, so all three kinds of output print to the console.
            ResponseHandler handler = new ResponseHandler(Console.Out);

            AppServiceRegistry.AddService<IMessageBoxManager>(handler);
            AppServiceRegistry.AddService<IDialogManager>(handler);
            AppServiceRegistry.AddService<IResponseHandler>(handler);
            AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider());

            AppServiceRegistry.AddService<IApplicationLogger>(new ApplicationLogger());
            AppServiceRegistry.AddService<IExceptionLogger>(new ExceptionLogger());

            AppServiceRegistry.AddService<IPrimeExceptionLogger>(new PrimeExceptionLogger());
            AppServiceRegistry.AddService<IMouseFacade>(new MouseFacade());

            AppServiceRegistry.AddService<ITrackingHelperFactory>(TrackingHelperFactory.Instance);
            AppServiceRegistry.AddService<IFrameworkElementFacade>(new FrameworkElementFacade());
            AppServiceRegistry.AddService<IApplicationBehaviorOptions>(new ApplicationBehaviorOptions { CollectInputOutputStatesTimeout = 60000 });
        }

        static void ExitFelines()
        {
            WpfUtils.DoEvents();
            // Environment.Exit does not return, so code after a call to ExitFelines never runs.
            Environment.Exit(0);
        }

        /// <summary>
        /// Every listed event ends the process through ExitFelines, so the return is reached only
        /// for codes outside the enum.
        /// </summary>
        private static bool FelinesCloseHandler(FelinesPInvoker.CloseEventTypes CtrlType)
        {
            switch (CtrlType)
            {
                case FelinesPInvoker.CloseEventTypes.CTRL_C_EVENT:
                case FelinesPInvoker.CloseEventTypes.CTRL_BREAK_EVENT:
                case FelinesPInvoker.CloseEventTypes.CTRL_CLOSE_EVENT:
                case FelinesPInvoker.CloseEventTypes.CTRL_LOGOFF_EVENT:
                case FelinesPInvoker.CloseEventTypes.CTRL_SHUTDOWN_EVENT:
                    ExitFelines();
                    break;
            }

            return true;
        }

    }
}
