using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// Entry interface of the automation API: the running application, its worksheets and the
    /// opening of files.
    /// </summary>
    [Guid("B8309798-F88F-4223-A778-BC6602C4C4FE")]
    [ComVisible(true)]
    public interface IMathcadPrimeApplication
    {
        bool Visible { get; set; }

        void Activate();

        void Quit(SaveOption saveOptionArg);

        IMathcadPrimeWorksheet ActiveWorksheet { get; }

        IMathcadPrimeWorksheet Open(string documentPathArg);
    }

    /// <summary>
    /// Adds the first event sink.
    /// </summary>
    [Guid("B30A4FCB-B130-4BF9-8741-8557A7B8E5EC")]
    [ComVisible(true)]
    public interface IMathcadPrimeApplication2 : IMathcadPrimeApplication
    {
        int InitializeEvents(IMathcadPrimeEvents eventsArg);
    }

    /// <summary>
    /// Adds the worksheets collection, the second event sink with its subscriptions and opening
    /// with read-only options.
    /// </summary>
    [Guid("B8FBBC10-E23B-4A8B-B813-2302D4540EC5")]
    [ComVisible(true)]
    public interface IMathcadPrimeApplication3 : IMathcadPrimeApplication2
    {
        IMathcadPrimeWorksheets Worksheets { get; }

        void CloseAll(SaveOption saveOptionArg);

        string GetVersion();

        int InitializeEvents2(IMathcadPrimeEvents2 eventsArg, bool subscribeAllArg);

        int SubscribeEvent(MathcadPrimeEvents primeEventArg);

        int UnsubscribeEvent(MathcadPrimeEvents primeEventArg);

        IMathcadPrimeWorksheetReadonlyOptions CreateWorksheetReadonlyOptions();

        IMathcadPrimeWorksheet3 OpenEx(string documentPathArg, IMathcadPrimeWorksheetReadonlyOptions optionsArg);

        void UpdateInputs();
    }

    /// <summary>
    /// First event sink a client hands to InitializeEvents.
    /// </summary>
    [ComVisible(true)]
    public interface IMathcadPrimeEvents
    {
        void OnSelect(IMathcadPrimeInputs inputsArg, IMathcadPrimeOutputs outputsArg);

        void OnSave(string documentNameArg);

        void OnExit();
    }

    /// <summary>
    /// Second event sink a client hands to InitializeEvents2; each call is sent only for the
    /// MathcadPrimeEvents the client subscribed to.
    /// </summary>
    [ComVisible(true)]
    public interface IMathcadPrimeEvents2
    {
        void OnWorksheetSaved(string documentNameArg);

        void OnWorksheetClosed(string documentPathArg, string documentNameArg);

        void OnWorksheetModified(string documentPathArg, string documentNameArg, bool isModifiedArg);

        void OnWorksheetRenamed(string previousFullNameArg, string currentFullNameArg, string previousNameArg, string currentNameArg);

        void OnWorksheetStatesGenerated(string documentPathArg, string documentNameArg, WorksheetOperations operationArg, IMathcadPrimeInputsOutputsStates statesArg, IMathcadPrimeInputsOutputsConflicts conflictsArg);

        void OnWorksheetStatesGenerating(string documentPathArg, string documentNameArg, WorksheetOperations operationArg, IMathcadPrimeInputsOutputsStates statesArg, IMathcadPrimeInputsOutputsConflicts conflictsArg);

        void OnWorksheetRequestToUpdateInputs(string documentPathArg, string documentNameArg, IMathcadPrimeValuesSetter setterArg);

        void OnWorksheetInputsOutputsSelected(string documentPathArg, string documentNameArg, IMathcadPrimeInputs inputsArg, IMathcadPrimeOutputs outputsArg);

        void OnExit();

        /// <summary>
        /// Called every few seconds while the client is subscribed to the ping event; a failing
        /// call tells the application that the client is gone.
        /// </summary>
        void Ping();
    }
}
