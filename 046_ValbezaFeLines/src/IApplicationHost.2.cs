/*
 * Contract for the application hosted under test. It exposes the UI dispatcher and culture,
 * switches for fast mode and time measurement, and factories for the control and application API
 * objects. It also declares events for unhandled exceptions and messages, plus calls for test
 * preparation, culture switching, memory reporting and shutdown.
 */
using System;
using System.Globalization;
using System.Windows.Threading;
using Valbeza.SpiritAutomation;

namespace Valbeza.FeLines
{
	public interface IApplicationHost
	{
		string SerializeImageOfControlUnderTest { get; }

		bool MeasuringTime { set; get; }

		Dispatcher UiDispatcher { get; }

		bool FastMode { set; }

		event Action<DispatcherUnhandledExceptionEventArgs> UnhandledDispatcherExceptionHandler;

		event Action<Exception> UnhandledAppExceptionHandler;

		event Action<string, Exception> ShowMessage;

		CultureInfo CurrentCulture { get; set; }

		EquationControlApi NewEquationControlApi();

		SpiritApplicationApi NewSpiritApplicationApi();

		SpecTableControlApi NewSpecTableControlApi();

		WorksheetControlApi NewWorksheetControlApi();

		WorksheetConverterControlApi NewWorksheetConverterApi();

		void Shutdown();

		void PrepareForTesting();

		void SwitchCurrentCulture(CultureInfo cultureInfo);

		void ReportMemoryUsage(string operation);
	}
}
