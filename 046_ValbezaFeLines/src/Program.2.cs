/*
 * Console entry point. It installs a Ctrl/close handler, parses the command line, registers the
 * application services, then builds and runs a FeLinesRunner and exits with its status. Services
 * must be registered before the runner runs, because code such as the executioner's timeout
 * logging fetches the logger from the registry. Every path ends through Environment.Exit: code 0
 * on a parse failure, an empty batch, a close event or success; code 1 when failures are to be
 * reported or an exception escapes.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Plot3D.Tools;
using Valbeza.IO;
using Valbeza.Services;
using Valbeza.ThirdParty;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
	internal class Program
	{
		public class FelinesPInvoker
		{
			public enum CloseEventTypes
			{
				CTRL_C_EVENT,
				CTRL_BREAK_EVENT,
				CTRL_CLOSE_EVENT,
				/// <summary>
				/// These follow the Win32 values. 3 and 4 are unused, so logoff is 5 and shutdown
				/// follows as 6.
				/// </summary>
				CTRL_LOGOFF_EVENT = 5,
				CTRL_SHUTDOWN_EVENT
			}

			public delegate bool HandlerRoutine(CloseEventTypes CtrlType);

			/// <summary>
			/// Add set to true installs the handler; false removes it.
			/// </summary>
			[DllImport("Kernel32", EntryPoint = "SetConsoleCtrlHandler")]
			public static extern bool SetConsoleCtrlHandler(HandlerRoutine Handler, bool Add);
		}

		private static void Main(string[] args)
		{
			try
			{
				// Kept in a local so the same delegate instance is removed later. GC.KeepAlive
				// keeps it reachable until then, so the collector cannot free it while Windows
				// still holds it as the handler.
				FelinesPInvoker.HandlerRoutine felinesCloseHandler = FelinesCloseHandler;
				FelinesPInvoker.SetConsoleCtrlHandler(felinesCloseHandler, true);
				FeLinesArguments parser = new FeLinesArguments();
				if (!Parser.ParseArgumentsWithUsage(args, parser))
				{
					Environment.Exit(0);
				}

				// In batch mode with no source paths there is nothing to run, so the process exits
				// with 0 before any services are set up.
				if (parser.Batch && parser.SourcePaths.Length == 0)
				{
					Environment.Exit(0);
				}

				SetupServiceProviders();
				IFeLinesRunner runner = FeLinesRunner.CreateRunner(parser);
				if (!string.IsNullOrEmpty(parser.Culture))
				{
					runner.Culture = new CultureInfo(parser.Culture);
				}

				runner.ShouldSetUnstableOnAcceptanceFailure = parser.SetUnstableOnFailureAndReturnError;
				runner.Run();
				// A null AllAcceptanceTestsPassed counts as not failed. Only an explicit false,
				// with the switch set, gives 1.
				int errorCode = ((parser.SetUnstableOnFailureAndReturnError &&
				                  runner.AllAcceptanceTestsPassed == false)
					? 1
					: 0);
				FelinesPInvoker.SetConsoleCtrlHandler(felinesCloseHandler, false);
				GC.KeepAlive(felinesCloseHandler);
				ExitFelines(errorCode);
			}
			catch (Exception ex)
			{
				// Any escaping exception prints its text and stack trace and ends the process with
				// code 1.
				Console.WriteLine("{0}:{1}", ex, ex.Data);
				Console.WriteLine(ex.StackTrace);
				Environment.Exit(1);
			}
		}

		private static void SetupServiceProviders()
		{
			// One ResponseHandler instance serves as message box manager, dialog manager and
			// response handler, all writing to the console output.
			ResponseHandler serviceInstance = new ResponseHandler(Console.Out);
			AppServiceRegistry.AddService<IMessageBoxManager>(serviceInstance, true);
			AppServiceRegistry.AddService<IDialogManager>(serviceInstance, false);
			AppServiceRegistry.AddService<IResponseHandler>(serviceInstance, false);
			AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider(), true);
			AppServiceRegistry.AddService<IApplicationLogger>(new ApplicationLogger(), true);
			AppServiceRegistry.AddService<IExceptionLogger>(new ExceptionLogger(), true);
			AppServiceRegistry.AddService<IPrimeExceptionLogger>(new PrimeExceptionLogger(), true);
			AppServiceRegistry.AddService<IMouseFacade>(new MouseFacade(), true);
			AppServiceRegistry.AddService<ITrackingHelperFactory>(TrackingHelperFactory.Instance, true);
			AppServiceRegistry.AddService<IFrameworkElementFacade>(new FrameworkElementFacade(), true);
			AppServiceRegistry.AddService<IApplicationBehaviorOptions>(new ApplicationBehaviorOptions
			{
				CollectInputOutputStatesTimeout = 60000,
				DelayRecalculationInMsecAfterCloseExcel = global::Spirit.Properties.Settings.Default.DelayRecalculationInMsecAfterCloseExcel
			}, true);
			AppServiceRegistry.AddService<IRegionCollectionWithPropertyCreator>(
				new RegionCollectionWithPropertyCreator(), true);
			AppServiceRegistry.AddService<IHashAlgorithmProvider>(new HashAlgorithmProvider(), true);
			AppServiceRegistry.AddService<IResourceProviderService>(new global::Spirit.ResourceProviderService(), true);
		}

		private static void ExitFelines(int errorCode = 0)
		{
			WpfUtils.DoEvents();
			Environment.Exit(errorCode);
		}

		private static bool FelinesCloseHandler(FelinesPInvoker.CloseEventTypes CtrlType)
		{
			// Every listed event ends the process with exit code 0 through ExitFelines. Returning
			// true tells Windows the event was handled.
			switch (CtrlType)
			{
				case FelinesPInvoker.CloseEventTypes.CTRL_C_EVENT:
				case FelinesPInvoker.CloseEventTypes.CTRL_BREAK_EVENT:
				case FelinesPInvoker.CloseEventTypes.CTRL_CLOSE_EVENT:
				case FelinesPInvoker.CloseEventTypes.CTRL_SHUTDOWN_EVENT:
				case FelinesPInvoker.CloseEventTypes.CTRL_LOGOFF_EVENT:
					ExitFelines();
					break;
			}

			return true;
		}
	}
}
