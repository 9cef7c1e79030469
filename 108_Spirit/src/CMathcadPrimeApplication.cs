/*
 * Exposes the application to COM automation clients: public members forward window, document and
 * event work to MathcadPrimeComServerManager.Instance, handing each window-touching Do* helper to
 * InvokeDelegate at DispatcherPriority.Send and returning its result. Clients register callback
 * sinks through InitializeEvents or InitializeEvents2. The first such call hooks the PrimeApp and
 * PrimeWindow events once. Each hooked handler then passes the notification to the version-1 sink
 * unconditionally, and to the version-2 sink only for event kinds held in _subscribedEvents2.
 * Opened or active documents are returned wrapped in new CMathcadPrimeWorksheet objects carrying
 * the same UI interactive flag, and ReleaseComEvents undoes the event registration. Most public
 * members swallow exceptions and report failure as null, false or the return code 1 instead of
 * throwing to the COM caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using System.Reflection;
using System.Runtime.CompilerServices;
using Valbeza;
using Valbeza.MathcadPrime.Automation;
using MathcadPrimeAutomation = Valbeza.MathcadPrime.Automation;

//////////////////////////////////////////////////////////////////////////////
// WARNING!
// This class is an entry point for MathcadPrime ActiveX API and
// instance of this class does not have back task reference.
// Please, do not call interface members inside from interface method
// implementation i.e. EX: do not call property Worksheets[] here into.
// Instead, make that call from the interface members after checking the task
// for element returned by that method is finished and destroed;

namespace Spirit
{
    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so clients see only the
    /// implemented automation interfaces, with IMathcadPrimeApplication2 as the default.
    /// ComSourceInterfaces advertises IMathcadPrimeEvents2 as the outgoing interface, while the
    /// notifications in this class are delivered through the sink objects passed to
    /// InitializeEvents and InitializeEvents2.
    /// </summary>
    [Guid("154A0B84-C7E6-4EB5-8B76-4C32ECE3099D")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(MathcadPrimeAutomation.IMathcadPrimeApplication2))]
    [ComSourceInterfaces(typeof(MathcadPrimeAutomation.IMathcadPrimeEvents2))]
    [ComVisible(true)]
    public class CMathcadPrimeApplication : IReleasableRealSubject, MathcadPrimeAutomation.IMathcadPrimeApplication, MathcadPrimeAutomation.IMathcadPrimeApplication2, MathcadPrimeAutomation.IMathcadPrimeApplication3
    {
        /// <summary>
        /// Cached collection wrapper, created on the first read of Worksheets and returned
        /// unchanged afterwards.
        /// </summary>
        private MathcadPrimeAutomation.IMathcadPrimeWorksheets _worksheets;

        /// <summary>
        /// Guards the PrimeApp and PrimeWindow hookup so repeated InitializeEvents or
        /// InitializeEvents2 calls do not attach the handlers twice, which would deliver each
        /// notification twice; it is only changed inside the delegates run by InvokeDelegate.
        /// </summary>
        private bool _isSubscribedApplicationEvents;

        /// <summary>
        /// Version-1 callback sink set by InitializeEvents; it receives OnSelect, OnSave and OnExit
        /// for every matching application event, with no per-event filtering.
        /// </summary>
        private IMathcadPrimeEvents _events;

        /// <summary>
        /// Version-2 callback sink set by InitializeEvents2; it only receives the event kinds
        /// listed in _subscribedEvents2.
        /// </summary>
        private IMathcadPrimeEvents2 _events2;

        /// <summary>
        /// Filter of MathcadPrimeEvents values the version-2 sink asked for; entries stay unique
        /// because each Add is preceded by a Contains check, and ReleaseComEvents empties it.
        /// </summary>
        private readonly ICollection<MathcadPrimeEvents> _subscribedEvents2;

        /// <summary>
        /// Forwarded to DisableMessageBoxManager and EnableMessageBoxManager around opening
        /// documents, and to every CMathcadPrimeWorksheet and CMathcadPrimeWorksheets this class
        /// creates.
        /// </summary>
        private readonly bool _isUiInteractiveModeDisabled;

        private bool IsEventsInitialized => _events != null;

        private bool IsEventsInitialized2 => _events2 != null;

        /// <summary>
        /// Hooks application exit and the PrimeWindow document events to the private On* handlers
        /// below; both InitializeEvents methods call this before storing their sink.
        /// </summary>
        private void SubscribesApplicationEvents()
        {
            if (_isSubscribedApplicationEvents)
            {
                return;
            }

            // All nine subscriptions run in one delegate passed to InvokeDelegate; an exception in
            // any of them is swallowed and leaves the flag false.
            Delegate0 eventsSubscription = delegate()
            {
                try
                {
                    MathcadPrimeComServerManager.Instance.PrimeApp.Exit += OnMathcadPrimeExit;

                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentSaved += OnDocumentSaved;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsSelected += OnDocumentIOSelected;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentClosed += OnDocumentClosed;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentModified += OnDocumentModified;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentRenamed += OnDocumentRenamed;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratedWhenSave += OnDocumentInputsOutputsStatesGeneratedWhenSave;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratingBeforeSave += OnDocumentInputsOutputsStatesGeneratingBeforeSave;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.RequestToUpdateInputs += OnRequestToUpdateInputs;

                    // Set last, so the flag only turns true once every subscription above has
                    // completed.
                    _isSubscribedApplicationEvents = true;
                }
                catch
                {
                }
            };

            MathcadPrimeComServerManager.Instance.InvokeDelegate(eventsSubscription, DispatcherPriority.Send);
        }

        /// <summary>
        /// Mirror of SubscribesApplicationEvents: removes the same nine handlers through
        /// InvokeDelegate and clears the flag, so a later InitializeEvents call hooks them again;
        /// does nothing when nothing is hooked.
        /// </summary>
        private void UnsubscribesApplicationEvents()
        {
            if (!_isSubscribedApplicationEvents)
            {
                return;
            }

            Delegate0 eventsUnsubscription = delegate()
            {
                try
                {
                    MathcadPrimeComServerManager.Instance.PrimeApp.Exit -= OnMathcadPrimeExit;

                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentSaved -= OnDocumentSaved;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsSelected -= OnDocumentIOSelected;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentClosed -= OnDocumentClosed;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentModified -= OnDocumentModified;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentRenamed -= OnDocumentRenamed;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratedWhenSave -= OnDocumentInputsOutputsStatesGeneratedWhenSave;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratingBeforeSave -= OnDocumentInputsOutputsStatesGeneratingBeforeSave;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.RequestToUpdateInputs -= OnRequestToUpdateInputs;

                    _isSubscribedApplicationEvents = false;
                }
                catch
                {
                }
            };

            MathcadPrimeComServerManager.Instance.InvokeDelegate(eventsUnsubscription, DispatcherPriority.Send);
        }

        /// <summary>
        /// Exit is reported to both sinks, version 1 first; each Fire method checks its own sink,
        /// so either may be absent.
        /// </summary>
        private void OnMathcadPrimeExit(object sender, ExitEventArgs e)
        {
            FireOnExitEvent();
            FireOnExitEvent2();
        }

        /// <summary>
        /// Saves are reported by the document's FilePath; a null document produces no notification
        /// at all.
        /// </summary>
        private void OnDocumentSaved(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument)
        {
            if (engineeringDocument != null)
            {
                FireOnWorksheetSavedEvent(engineeringDocument.FilePath);
                FireOnWorksheetSavedEvent2(engineeringDocument.FilePath);
            }
        }

        /// <summary>
        /// The version-1 OnSelect gets only the input and output name lists, while the version-2
        /// call also carries the document's path and name.
        /// </summary>
        private void OnDocumentIOSelected(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, List<string> inputsList, List<string> outputsList)
        {
            FireOnWorksheetInputsOutputsSelectedEvent(inputsList, outputsList);
            FireOnWorksheetInputsOutputsSelectedEvent2(engineeringDocument, inputsList, outputsList);
        }

        /// <summary>
        /// Closing and renaming exist only in the version-2 interface, so only the version-2 sink
        /// hears about them.
        /// </summary>
        private void OnDocumentClosed(string documentFullName, string documentName)
        {
            FireOnWorksheetClosedEvent2(documentFullName, documentName);
        }

        private void OnDocumentModified(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument)
        {
            FireOnWorksheetModifiedEvent2(engineeringDocument);
        }

        private void OnDocumentRenamed(string previousFullName, string currentFullName, string previousDocName, string currentDocName)
        {
            FireOnWorksheetRenamedEvent2(previousFullName, currentFullName, previousDocName, currentDocName);
        }

        /// <summary>
        /// Both save-state handlers tag the states with WorksheetOperations.Save; this one maps to
        /// WorksheetStatesGenerated, the before-save handler below to WorksheetStatesGenerating.
        /// </summary>
        private void OnDocumentInputsOutputsStatesGeneratedWhenSave(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, Valbeza.Controls.Core.IORegions.IInputOutputItemsStates inputsOutputsStates, Valbeza.Controls.IO.IInputOutputItemsConflicts conflicts)
        {
            FireOnWorksheetStatesGeneratedEvent2(engineeringDocument, WorksheetOperations.Save, inputsOutputsStates, conflicts);
        }

        private void OnDocumentInputsOutputsStatesGeneratingBeforeSave(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, Valbeza.Controls.Core.IORegions.IInputOutputItemsStates inputsOutputsStates, Valbeza.Controls.IO.IInputOutputItemsConflicts conflicts)
        {
            FireOnWorksheetStatesGeneratingEvent2(engineeringDocument, WorksheetOperations.Save, inputsOutputsStates, conflicts);
        }

        private void OnRequestToUpdateInputs(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, Valbeza.Controls.Core.IORegions.IValuesSetter setter)
        {
            FireOnRequestToUpdateInputsEvent2(engineeringDocument, setter);
        }

        // Default constructor CMathcadPrimeApplication()
        // is needed for the successful COM object creation
        public CMathcadPrimeApplication()
        {
            _subscribedEvents2 = new List<MathcadPrimeEvents>();
            // COM activation passes no arguments, so instances created that way always treat UI
            // interactive mode as disabled.
            _isUiInteractiveModeDisabled = true;
        }

        /// <summary>
        /// Lets in-process code choose the UI interactive mode; otherwise it sets up the same empty
        /// event filter as the public constructor.
        /// </summary>
        internal CMathcadPrimeApplication(bool isUiInteractiveModeDisabled)
        {
            _subscribedEvents2 = new List<MathcadPrimeEvents>();
            _isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
        }


        #region IReleasableSubject Members
        /// <summary>
        /// Releases both sinks, unhooks application events and empties the event filter, in that
        /// order; each sink release sits in its own try so a failure on the first does not skip the
        /// second.
        /// </summary>
        public void ReleaseComEvents()
        {
            // release event object if exist
            try
            {
                if (IsEventsInitialized)
                {
                    // FinalReleaseComObject applies only to runtime callable wrappers and throws
                    // for a plain managed object, hence the check; for a real COM sink it drops
                    // the wrapper's reference count to zero so the client's object is released now
                    // rather than at garbage collection.
                    if (Marshal.IsComObject(_events))
                    {
                        Marshal.FinalReleaseComObject(_events);
                    }
                    // Clearing the field makes IsEventsInitialized false, so the version-1 Fire
                    // methods stop calling the sink.
                    _events = null;
                }
            }
            catch
            {
                #region specific exception handling
                #endregion
            }

            // release event object if exist
            try
            {
                if (IsEventsInitialized2)
                {
                    if (Marshal.IsComObject(_events2))
                    {
                        Marshal.FinalReleaseComObject(_events2);
                    }
                    _events2 = null;
                }
            }
            catch
            {
                #region specific exception handling
                #endregion
            }

            // Unhooking here means a later InitializeEvents or InitializeEvents2 call subscribes
            // the handlers afresh.
            UnsubscribesApplicationEvents();

            // Without clearing, a version-2 sink registered later with subscribeAllArg false would
            // inherit the previous client's event selection.
            _subscribedEvents2?.Clear();
        }
        #endregion

        #region IMathcadPrimeApplication Members

        /// <summary>
        /// Reads and writes the main window's visibility through InvokeDelegate; read failures
        /// report false and write failures are ignored.
        /// </summary>
        public bool Visible
        {
            get
            {
                try
                {
                    DelegateFunction0<bool> getValDelegate = DoGetVisible;
                    // InvokeDelegate returns object, so the result is unboxed to bool; a null
                    // result would throw inside the try and fall through to false.
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(getValDelegate, DispatcherPriority.Send);
                }
                catch
                {
                    #region specific exception handling
                    #endregion
                }

                return false;
            }

            set
            {
                try
                {
                    // The lambda captures value so the work fits the parameterless Delegate0 type
                    // InvokeDelegate accepts.
                    Delegate0 setSpiritWindowPositionDelegate = () => DoSetVisible(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(setSpiritWindowPositionDelegate, DispatcherPriority.Send);
                }
                catch
                {
                    #region specific exception handling
                    // Blank catch is needed for disabling performance warnings
                    #endregion
                }
            }
        }

        private bool DoGetVisible()
        {
            try
            {
                return MathcadPrimeComServerManager.Instance.PrimeWindow.IsVisible;
            }
            catch
            {
                #region specific exception handling
                #endregion
            }

            return false;
        }

        /// <summary>
        /// True calls Show and false calls Hide; exceptions are swallowed here and again by the
        /// Visible setter.
        /// </summary>
        private void DoSetVisible(bool visibleMode)
        {
            try
            {
                if (visibleMode)
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Show();
                }
                else
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Hide();
                }
            }
            catch
            {
                #region specific exception handling
                #endregion
            }
        }

        /// <summary>
        /// Brings the main window to the foreground through DoActivate; failures are swallowed and
        /// the caller gets no result.
        /// </summary>
        public void Activate()
        {
            try
            {
                Delegate0 activateSpiritWindowDelegate = DoActivate;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(activateSpiritWindowDelegate, DispatcherPriority.Send);
            }
            catch
            {
                #region specific exception handling
                #endregion
            }
        }

        private void DoActivate()
        {
            try
            {
                // A minimized window is restored to Normal first, because Activate alone would
                // leave it minimized.
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.WindowState == WindowState.Minimized)
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.WindowState = WindowState.Normal;
                }

                MathcadPrimeComServerManager.Instance.PrimeWindow.Activate();
                // Setting Topmost on and straight off lifts the window above other windows without
                // leaving it pinned there; a window already topmost is left alone so that setting
                // is kept.
                if (!MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost)
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost = true;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost = false;
                }
            }
            catch
            {
                #region specific exception handling
                #endregion
            }
        }

        /// <summary>
        /// Runs DoTryToCloseMathcadPrime through InvokeDelegate, so the window closes only under
        /// the condition checked there; failures are swallowed.
        /// </summary>
        public void Quit(MathcadPrimeAutomation.SaveOption saveOptionArg)
        {
            try
            {
                Delegate0 tryCloseMathcadPrimeDelegate = DoTryToCloseMathcadPrime;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(tryCloseMathcadPrimeDelegate, DispatcherPriority.Send);
            }
            catch
            {
                #region specific exception handling
                #endregion
            }
        }

        private void DoTryToCloseMathcadPrime()
        {
            // Closes only when no open document has a file path or unsaved changes, so an empty
            // list or only clean untitled documents qualify. Example: one clean untitled document
            // and one document saved to disk means Any finds a match and the window stays open.
            if (!MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Any(engineeringDocument => !string.IsNullOrEmpty(engineeringDocument.FilePath) || engineeringDocument.IsDirty))
            {
                MathcadPrimeComServerManager.Instance.PrimeWindow.Close();
            }
        }

        /// <summary>
        /// Each read builds a fresh CMathcadPrimeWorksheet for the active document, so two reads
        /// give two distinct wrappers; null means no active document or a failure.
        /// </summary>
        public MathcadPrimeAutomation.IMathcadPrimeWorksheet ActiveWorksheet
        {
            get
            {
                try
                {
                    DelegateFunction0<MathcadPrimeAutomation.IMathcadPrimeWorksheet> dlgEngDoc = DoGetActiveWorksheet;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(dlgEngDoc, DispatcherPriority.Send) as MathcadPrimeAutomation.IMathcadPrimeWorksheet;
                }
                catch
                {
                    #region specific exception handling
                    #endregion
                }

                return null;
            }
        }

        private MathcadPrimeAutomation.IMathcadPrimeWorksheet DoGetActiveWorksheet()
        {
            try
            {
                Valbeza.Controls.Core.IEngineeringDocument activeDocument = MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument;
                if (activeDocument != null)
                {
                    return new CMathcadPrimeWorksheet(activeDocument, _isUiInteractiveModeDisabled);
                }
            }
            catch
            {
                #region specific exception handling
                #endregion
            }
            return null;
        }

        /// <summary>
        /// Opens the file at documentPathArg, or creates a new document when the path is null or
        /// empty, and returns a worksheet wrapper; null when a dialog is already open or the open
        /// fails.
        /// </summary>
        public MathcadPrimeAutomation.IMathcadPrimeWorksheet Open(string documentPathArg)
        {
            try
            {
                // While a dialog is open no open is attempted; the user sees an error popup on the
                // main window instead and the caller gets null.
                if (!MathcadPrimeComServerManager.Instance.GetDialogManager().IsDialogOpen)
                {
                    DelegateFunction0<MathcadPrimeAutomation.IMathcadPrimeWorksheet> dlgEngDoc = () => DoOpen(documentPathArg, null);
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(dlgEngDoc, DispatcherPriority.Send) as MathcadPrimeAutomation.IMathcadPrimeWorksheet;
                }
                else
                {
                    DelegateFunction0<string> showPopupError = () => ShowPopupError(documentPathArg, null);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(showPopupError, DispatcherPriority.Send);
                }
            }
            catch (Exception ex)
            {
                // Exceptions here also raise a debug assertion through DebugTools before null is
                // returned.
                DebugTools.FailAssertion(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Returns string only so it fits DelegateFunction0&lt;string&gt;; the result is null on
        /// every path and Open discards it.
        /// </summary>
        private string ShowPopupError(string documentPath, Valbeza.MathcadPrime.Automation.IMathcadPrimeWorksheetReadonlyOptions readonlyOptions)
        {
            try
            {
                AppCommands.ShowSaveAsError.Execute(true, MathcadPrimeComServerManager.Instance.PrimeWindow);
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Runs on the delegate path chosen by Open and OpenEx: issues the new or open command,
        /// then locates the resulting document and wraps it; any failure yields null.
        /// </summary>
        private MathcadPrimeAutomation.IMathcadPrimeWorksheet DoOpen(string documentPath, Valbeza.MathcadPrime.Automation.IMathcadPrimeWorksheetReadonlyOptions readonlyOptions)
        {
            try
            {
                // Message boxes are switched off according to the UI interactive flag for the
                // duration of the open; the finally block switches them back on, so early returns
                // and exceptions cannot leave them off.
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(_isUiInteractiveModeDisabled);
                // Read-only options must implement IConvertableToDocumentReadonlyOptions; an
                // object that does not fails the cast, and the empty catch turns that into a null
                // result. Null options select the plain command forms below.
                Valbeza.Controls.Core.DocumentReadonlyOptions options = readonlyOptions != null ? ((IConvertableToDocumentReadonlyOptions)readonlyOptions).ConvertToDocumentReadonlyOptions() : null;

                // An empty or null path runs NewEngineeringDocument, otherwise
                // OpenEngineeringDocument; with options, the new-document command receives the
                // options object and the open command an OpenEngineeringDocumentParameter bundling
                // options and path.
                if (string.IsNullOrEmpty(documentPath))
                {
                    if (options == null)
                    {
                        AppCommands.NewEngineeringDocument.Execute(true, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                    else
                    {
                        AppCommands.NewEngineeringDocument.Execute(options, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                }
                else
                {
                    if (options == null)
                    {
                        AppCommands.OpenEngineeringDocument.Execute(documentPath, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                    else
                    {
                        AppCommands.OpenEngineeringDocument.Execute(new OpenEngineeringDocumentParameter() { ReadonlyOptions = options, FilePath = documentPath }, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                }

                // The commands return nothing, so the result is found afterwards by searching open
                // documents for the requested path; for an empty path this finds a document whose
                // FilePath is null.
                Valbeza.Controls.Core.IEngineeringDocument openedDocument = GetOpenedDocument(documentPath);

                // collaboration: probably opening the originalFileName led to opening another document. In this case try to find the opened document by originalFileName
                if (openedDocument == null)
                {
                    // Add-ons may map the requested path to another file name; that name is
                    // searched only when it is non-empty and differs from the request ignoring
                    // case, since an equal name was already searched.
                    string resolvedFileName = SpiritMainWindow.Addons.CallAddonsToGetResolvedFileNameForOpen(documentPath);

                    if (!string.IsNullOrEmpty(resolvedFileName) && !resolvedFileName.Equals(documentPath, StringComparison.OrdinalIgnoreCase))
                    {
                        openedDocument = GetOpenedDocument(resolvedFileName);
                    }
                }

                // Null here means neither the requested nor the resolved name matched, and null is
                // returned.
                if (openedDocument != null)
                {
                    return new CMathcadPrimeWorksheet(openedDocument, _isUiInteractiveModeDisabled);
                }
            }
            catch
            {
            }
            finally
            {
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(_isUiInteractiveModeDisabled);
            }

            return null;
        }

        /// <summary>
        /// Finds the open document whose FilePath equals documentFullName using ordinal,
        /// case-insensitive comparison; returns null when none matches.
        /// </summary>
        private Valbeza.Controls.Core.IEngineeringDocument GetOpenedDocument(string documentFullName)
        {
            Valbeza.Controls.Core.IEngineeringDocument openedDoc = null;

            IList<Valbeza.Controls.Core.IEngineeringDocument> openDocumentsList = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList;
            // Scanning from the last index down makes the highest-index match win when several
            // documents qualify.
            for (int i = openDocumentsList.Count - 1; i > -1; i--)
            {
                Valbeza.Controls.Core.IEngineeringDocument document = openDocumentsList[i];

                // && binds tighter than ||: a null or empty name matches a document whose FilePath
                // is null, otherwise FilePath must be non-null and equal. Example: name "D:\calc1"
                // matches FilePath "d:\CALC1"; name null matches only documents with a null
                // FilePath.
                if (string.IsNullOrEmpty(documentFullName) && document.FilePath == null ||
                    document.FilePath != null && document.FilePath.Equals(documentFullName, StringComparison.OrdinalIgnoreCase))
                {
                    openedDoc = document;
                    break;
                }
            }

            return openedDoc;
        }

        #endregion

        #region IMathcadPrimeApplication2 Members

        /// <summary>
        /// Registers the version-1 sink and returns 0 when it is non-null, 1 otherwise. Application
        /// events are hooked before the sink is stored, even when eventsArg is null; passing null
        /// replaces any stored sink with null and returns 1.
        /// </summary>
        public int InitializeEvents(MathcadPrimeAutomation.IMathcadPrimeEvents eventsArg)
        {
            try
            {
                SubscribesApplicationEvents();

                _events = eventsArg;
                if (IsEventsInitialized)
                {
                    return 0;
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }

            return 1;
        }

        /// <summary>
        /// Wraps the name lists in fresh Inputs and Outputs automation objects for each call and
        /// hands them to the version-1 sink's OnSelect.
        /// </summary>
        private void FireOnWorksheetInputsOutputsSelectedEvent(List<string> inputsList, List<string> outputsList)
        {
            try
            {
                if (IsEventsInitialized)
                {
                    // Inputs and Outputs
                    IMathcadPrimeInputs inputs = new Inputs(new AutomationSpiritInputs(inputsList));
                    IMathcadPrimeOutputs outputs = new Outputs(new AutomationSpiritOutputs(outputsList));

                    _events.OnSelect(inputs, outputs);
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        /// <summary>
        /// documentName receives the document's FilePath from OnDocumentSaved.
        /// </summary>
        private void FireOnWorksheetSavedEvent(string documentName)
        {
            try
            {
                if (IsEventsInitialized)
                {
                    _events.OnSave(documentName);
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        private void FireOnExitEvent()
        {
            try
            {
                if (IsEventsInitialized)
                {
                    _events.OnExit();
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        #endregion

        #region IMathcadPrimeApplication3 Members

        /// <summary>
        /// GetWorksheets
        /// </summary>
        public MathcadPrimeAutomation.IMathcadPrimeWorksheets Worksheets
        {
            get
            {
                try
                {
                    // ??= builds the CMathcadPrimeWorksheets wrapper only on the first read; later
                    // reads return the same object. Unlike most members this runs directly, not
                    // through InvokeDelegate.
                    _worksheets ??= new CMathcadPrimeWorksheets(_isUiInteractiveModeDisabled);

                    return _worksheets;
                }
                catch
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Hands DoCloseAll to InvokeDelegate with the caller's save option; errors are swallowed.
        /// </summary>
        public void CloseAll(MathcadPrimeAutomation.SaveOption saveOptionArg)
        {
            try
            {
                Delegate0 closeAll = () => DoCloseAll(saveOptionArg);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(closeAll, DispatcherPriority.Send);
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        private void DoCloseAll(SaveOption saveOption)
        {
            try
            {
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null)
                {
                    // The loop runs at most as many times as documents were open at the start,
                    // closing whichever document is active each pass. Example: three open
                    // documents give up to three passes.
                    for (int i = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Count; i > 0; --i)
                    {
                        // Each pass wraps the current active document in a new
                        // CMathcadPrimeWorksheet and closes it through that wrapper with the same
                        // save option; a null active document makes the pass do nothing.
                        Valbeza.Controls.Core.IEngineeringDocument activeEngineeringDocument = MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument;
                        if (activeEngineeringDocument != null)
                        {
                            IMathcadPrimeWorksheet2 worksheet = new CMathcadPrimeWorksheet(activeEngineeringDocument, _isUiInteractiveModeDisabled);
                            worksheet.Close(saveOption);
                            // A document still listed after Close was not closed, so the loop
                            // stops rather than trying the same document again.
                            if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Contains(activeEngineeringDocument))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        /// <summary>
        /// Reports XmlWorksheetData.CurrentAppVersion as text, or null if reading it fails.
        /// </summary>
        public string GetVersion()
        {
            try
            {
                return Valbeza.Xml.XmlWorksheetData.CurrentAppVersion.ToString();
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }

            return null;
        }

        /// <summary>
        /// Registers the version-2 sink and returns 0 when it is non-null, 1 otherwise, hooking
        /// application events first. With subscribeAllArg true every MathcadPrimeEvents value joins
        /// the filter; with false the filter is left as it is, so kinds must be added through
        /// SubscribeEvent.
        /// </summary>
        public int InitializeEvents2(IMathcadPrimeEvents2 eventsArg, bool subscribeAllArg)
        {
            try
            {
                SubscribesApplicationEvents();

                _events2 = eventsArg;

                if (IsEventsInitialized2)
                {
                    if (subscribeAllArg)
                    {
                        // The Contains check keeps each value once even when InitializeEvents2 is
                        // called repeatedly.
                        foreach (MathcadPrimeEvents eventIndex in Enum.GetValues(typeof(MathcadPrimeEvents)))
                        {
                            if (!_subscribedEvents2.Contains(eventIndex))
                            {
                                _subscribedEvents2.Add(eventIndex);
                            }
                        }
                    }

                    return 0;
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }

            return 1;
        }

        /// <summary>
        /// Adds one event kind to the version-2 filter and needs a registered version-2 sink.
        /// Enum.IsDefined rejects numbers that name no MathcadPrimeEvents member, which a COM
        /// client can pass. Returns 0 on success, including when the kind was already present, and
        /// 1 otherwise.
        /// </summary>
        public int SubscribeEvent(MathcadPrimeEvents primeEventArg)
        {
            try
            {
                if (IsEventsInitialized2 && Enum.IsDefined(typeof(MathcadPrimeEvents), primeEventArg))
                {
                    if (!_subscribedEvents2.Contains(primeEventArg))
                    {
                        _subscribedEvents2.Add(primeEventArg);
                    }

                    return 0;
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }

            return 1;
        }

        /// <summary>
        /// Removes one event kind; returns 0 even if it was not subscribed, and 1 when no version-2
        /// sink is registered or the value is undefined.
        /// </summary>
        public int UnsubscribeEvent(MathcadPrimeEvents primeEventArg)
        {
            try
            {
                if (IsEventsInitialized2 && Enum.IsDefined(typeof(MathcadPrimeEvents), primeEventArg))
                {
                    if (_subscribedEvents2.Contains(primeEventArg))
                    {
                        _subscribedEvents2.Remove(primeEventArg);
                    }

                    return 0;
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }

            return 1;
        }

        /// <summary>
        /// Each version-2 Fire method checks both that the sink exists and that its own event kind
        /// is in _subscribedEvents2 before calling the sink.
        /// </summary>
        private void FireOnWorksheetSavedEvent2(string documentName)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.WorksheetSaved))
                {
                    _events2.OnWorksheetSaved(documentName);
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        private void FireOnWorksheetClosedEvent2(string documentPath, string documentName)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.WorksheetClosed))
                {
                    _events2.OnWorksheetClosed(documentPath, documentName);
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        /// <summary>
        /// Modification is reported with the document's FilePath, DocumentName and IsDirty; a null
        /// document is ignored before any other check.
        /// </summary>
        private void FireOnWorksheetModifiedEvent2(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument)
        {
            try
            {
                if (engineeringDocument == null)
                {
                    return;
                }

                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.WorksheetModified))
                {
                    _events2.OnWorksheetModified(engineeringDocument.FilePath, engineeringDocument.DocumentName, engineeringDocument.IsDirty);
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        private void FireOnWorksheetRenamedEvent2(string previousFullName, string currentFullName, string previousDocName, string currentDocName)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.WorksheetRenamed))
                {
                    _events2.OnWorksheetRenamed(previousFullName, currentFullName, previousDocName, currentDocName);
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        /// <summary>
        /// Wraps the state and conflict objects in InputsOutputsStates and InputsOutputsConflicts
        /// automation objects for each call. A null engineeringDocument throws on FilePath and is
        /// absorbed by the catch, so no notification is sent.
        /// </summary>
        private void FireOnWorksheetStatesGeneratedEvent2(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, WorksheetOperations operation, Valbeza.Controls.Core.IORegions.IInputOutputItemsStates inputsOutputsStates, Valbeza.Controls.IO.IInputOutputItemsConflicts conflicts)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.WorksheetStatesGenerated))
                {
                    _events2.OnWorksheetStatesGenerated(engineeringDocument.FilePath, engineeringDocument.DocumentName,
                        operation,
                        new InputsOutputsStates(new AutomationSpiritInputsOutputsStates(inputsOutputsStates)),
                        new InputsOutputsConflicts(new AutomationSpiritInputsOutputsConflicts(conflicts)));
                }
            }
            catch
            {
                // Blank catch is needed for disabling performance warnings
            }
        }

        /// <summary>
        /// Same shape as the generated-state method, but gated on WorksheetStatesGenerating,
        /// calling OnWorksheetStatesGenerating, and raised from the before-save handler.
        /// </summary>
        private void FireOnWorksheetStatesGeneratingEvent2(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, WorksheetOperations operation, Valbeza.Controls.Core.IORegions.IInputOutputItemsStates inputsOutputsStates, Valbeza.Controls.IO.IInputOutputItemsConflicts conflicts)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.WorksheetStatesGenerating))
                {
                    _events2.OnWorksheetStatesGenerating(engineeringDocument.FilePath, engineeringDocument.DocumentName,
                        operation,
                        new InputsOutputsStates(new AutomationSpiritInputsOutputsStates(inputsOutputsStates)),
                        new InputsOutputsConflicts(new AutomationSpiritInputsOutputsConflicts(conflicts)));
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        /// <summary>
        /// The setter is wrapped in AutomationSpiritValuesSetter and ValuesSetter so the version-2
        /// sink receives an automation type; a null document ends in the catch.
        /// </summary>
        private void FireOnRequestToUpdateInputsEvent2(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, Valbeza.Controls.Core.IORegions.IValuesSetter setter)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.WorksheetRequestToUpdateInputs))
                {
                    _events2.OnWorksheetRequestToUpdateInputs(engineeringDocument.FilePath, engineeringDocument.DocumentName,
                        new ValuesSetter(new AutomationSpiritValuesSetter(setter)));
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        /// <summary>
        /// This version needs the document for its path and name, so a null document stops it
        /// early, while the version-1 OnSelect path still fires without one.
        /// </summary>
        private void FireOnWorksheetInputsOutputsSelectedEvent2(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, List<string> inputsList, List<string> outputsList)
        {
            try
            {
                if (engineeringDocument == null)
                {
                    return;
                }

                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.WorksheetInputsOutputsSelected))
                {
                    IMathcadPrimeInputs inputs = new Inputs(new AutomationSpiritInputs(inputsList));
                    IMathcadPrimeOutputs outputs = new Outputs(new AutomationSpiritOutputs(outputsList));

                    _events2.OnWorksheetInputsOutputsSelected(engineeringDocument.FilePath, engineeringDocument.DocumentName, inputs, outputs);
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }

        /// <summary>
        /// Called right after FireOnExitEvent, so a client holding both sinks with OnExit
        /// subscribed receives OnExit twice, once per sink.
        /// </summary>
        private void FireOnExitEvent2()
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnExit))
                {
                    _events2.OnExit();
                }
            }
            catch
            {
                #region specific exception handling
                // Blank catch is needed for disabling performance warnings
                #endregion
            }
        }
        #endregion

        #region IMathcadPrimeApplication3 Members
        /// <summary>
        /// Returns a new options object on each call, for the client to pass to OpenEx.
        /// </summary>
        public IMathcadPrimeWorksheetReadonlyOptions CreateWorksheetReadonlyOptions()
        {
            try
            {
                return new CMathcadPrimeWorksheetReadonlyOptions();
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Like Open, but passes the read-only options to DoOpen and makes no open-dialog check.
        /// The result is cast with as to IMathcadPrimeWorksheet3, so a result that does not
        /// implement it comes back as null.
        /// </summary>
        public IMathcadPrimeWorksheet3 OpenEx(string documentPathArg, IMathcadPrimeWorksheetReadonlyOptions optionsArg)
        {
            try
            {
                DelegateFunction0<MathcadPrimeAutomation.IMathcadPrimeWorksheet> dlgEngDoc = () => DoOpen(documentPathArg, optionsArg);
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(dlgEngDoc, DispatcherPriority.Send) as MathcadPrimeAutomation.IMathcadPrimeWorksheet3;
            }
            catch
            {
            }

            return null;
        }
        #endregion
    }
}
