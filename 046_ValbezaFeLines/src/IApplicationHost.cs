/*
 * Defines what the runner needs from the hosted application: factories for automation API objects,
 * shutdown and test preparation, culture switching, the UI dispatcher, events for unhandled
 * exceptions and messages, an image of the control under test, and memory reporting.
 */
using System;
using System.Globalization;
using System.Windows.Threading;
using Valbeza.SpiritAutomation;

namespace Valbeza.FeLines
{
    public interface IApplicationHost
    {
        EquationControlApi NewEquationControlApi();
        SpiritApplicationApi NewSpiritApplicationApi();
        SpecTableControlApi NewSpecTableControlApi();
        WorksheetControlApi NewWorksheetControlApi();
        WorksheetConverterControlApi NewWorksheetConverterApi();

        void Shutdown();

        void PrepareForTesting();

        void SwitchCurrentCulture(CultureInfo cultureInfo);

        Dispatcher UiDispatcher { get; }
      
        bool FastMode { set; }

        event Action<DispatcherUnhandledExceptionEventArgs> UnhandledDispatcherExceptionHandler;

        event Action<Exception> UnhandledAppExceptionHandler;

        event Action<string, Exception> ShowMessage;

        CultureInfo CurrentCulture { get; set; }

        string SerializeImageOfControlUnderTest { get; }

        void ReportMemoryUsage(string operation);
    }
}
