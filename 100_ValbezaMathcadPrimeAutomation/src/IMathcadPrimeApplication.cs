using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    /// <summary>
    /// Entry interface of the automation API: the running application, its worksheets and the
    /// opening of files.
    /// </summary>
    [Guid("A027C8B4-F77A-4b1e-BE41-8B76FC865F25")]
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
    [Guid("A297208B-C701-4a2a-85B9-FCEC8115F0C6")]
    [ComVisible(true)]
    public interface IMathcadPrimeApplication2 : IMathcadPrimeApplication
    {
        int InitializeEvents(IMathcadPrimeEvents eventsArg);
    }

    /// <summary>
    /// Adds the worksheets collection, the second event sink with its subscriptions and opening
    /// with read-only options.
    /// </summary>
    [Guid("A010504B-2FE6-402E-AD27-E24A8DE5C467")]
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
    }

    /// <summary>
    /// First event sink a client hands to InitializeEvents.
    /// </summary>
    [Guid("A170C6A4-3DEB-43a7-A5C4-9164EF85D1C2")]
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
    [Guid("A0ECA09F-83C8-4536-B841-A33D981FBAFA")]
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
    }
}
