/*
 * Exposes a COM automation application object over the window held by
 * MathcadPrimeComServerManager. It can show, hide and activate that window, quit it, open and
 * close worksheets, and forward window events to client sink objects. Public members wrap their
 * work in a delegate passed to MathcadPrimeComServerManager.Instance.InvokeDelegate at Normal
 * dispatcher priority, and they swallow exceptions, returning null, false or status code 1 on
 * failure. Window events come in through the On... handlers and go out to two sinks: _events gets
 * every event once it is set, while _events2 gets only the kinds listed in _subscribedEvents2.
 * InitializeEvents or InitializeEvents2 must run first, because they attach the window handlers.
 * ReleaseComEvents undoes that, releases both sinks and stops the ping timer, which detects a
 * vanished _events2 client and shuts the window down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza;
using Valbeza.Controls.Worksheet;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;
using Valbeza.Xml;
using System.Runtime.InteropServices;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using System.Threading;
using System.Timers;
using System.Windows.Threading;
using Timer = System.Timers.Timer;
using System.Reflection;
using Valbeza.Controls.IO;

namespace Spirit.AutomationServiceEngNotePlus
{
	using IING = Valbeza.MathcadPrime.EngNotebookPlus.Automation;
	/// <summary>
	/// Implements the releasable-subject contract and three generations of the application
	/// interface, so the same instance serves both the older _events sink and the newer, filtered
	/// _events2 sink.
	/// </summary>
	public class CMathcadPrimeApplication : IING.IReleasableRealSubject, IING.IMathcadPrimeApplication, IING.IMathcadPrimeApplication2, IING.IMathcadPrimeApplication3
	{
		#region Members

        /// <summary>
        /// Lazily created by the Worksheets getter and then reused, so every caller of Worksheets
        /// gets the same collection object.
        /// </summary>
        private IING.IMathcadPrimeWorksheets _worksheets;
        /// <summary>
        /// Set only inside the subscription delegate, and only after every window handler has been
        /// attached; cleared by UnsubscribesApplicationEvents. It stops InitializeEvents and
        /// InitializeEvents2 from attaching the handlers twice when both are called.
        /// </summary>
        private bool _isSubscribedApplicationEvents;

        /// <summary>
        /// Sink for the first interface generation; OnSelect, OnSave and OnExit go to it whenever
        /// it is non-null, with no per-event filter.
        /// </summary>
        private IING.IMathcadPrimeEvents _events;
        /// <summary>
        /// Sink for the third interface generation; events reach it only if their kind is in
        /// _subscribedEvents2, and it is also the target of the periodic Ping.
        /// </summary>
        private IING.IMathcadPrimeEvents2 _events2;
        /// <summary>
        /// Event kinds the _events2 client has asked for. Every Add is preceded by a Contains
        /// check, so each kind appears at most once and one Remove fully unsubscribes it.
        /// </summary>
        private readonly ICollection<IING.MathcadPrimeEvents> _subscribedEvents2;

        /// <summary>
        /// Passed on to every worksheet wrapper, to CMathcadPrimeWorksheets and to the message box
        /// manager calls in DoOpen; the public constructor sets it to true.
        /// </summary>
        private readonly bool _isUiInteractiveModeDisabled;


        #endregion

        #region Properties

        /// <summary>
        /// True once InitializeEvents has stored a non-null sink; ReleaseComEvents sets it back to
        /// false by nulling _events.
        /// </summary>
        private bool IsEventsInitialized
        {
            get { return _events != null; }
        }

        /// <summary>
        /// True once InitializeEvents2 has stored a non-null sink; checked by every Fire...2
        /// method, SubscribeEvent, UnsubscribeEvent and the ping handler.
        /// </summary>
        private bool IsEventsInitialized2
        {
            get { return _events2 != null; }
        }

        #endregion


        #region SubscribesApplicationEvents

        /// <summary>
        /// Attaches this object's handlers to the application Exit event and to eight PrimeWindow
        /// events; any one handler then fans out to both sinks.
        /// </summary>
        private void SubscribesApplicationEvents()
        {
            // Early exit keeps handlers from being attached twice, which would make each event
            // reach the sinks twice.
            if (_isSubscribedApplicationEvents)
                return;

            // All attach calls run inside one delegate handed to InvokeDelegate. Any exception is
            // swallowed, and the flag assignment at the end is skipped in that case.
            Delegate0 del = delegate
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

                         _isSubscribedApplicationEvents = true;
                     }
                     catch { }
                 };
            MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Mirror of SubscribesApplicationEvents: detaches the same nine handlers through
        /// InvokeDelegate and clears the flag only if every detach call succeeds.
        /// </summary>
        private void UnsubscribesApplicationEvents()
        {
            // Nothing to detach if the subscription never completed.
            if (!_isSubscribedApplicationEvents)
                return;

            Delegate0 del = delegate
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
                     catch { }
                 };
            MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Exit is reported to both sinks; each Fire method checks on its own whether its sink is
        /// set and, for _events2, subscribed.
        /// </summary>
        private void OnMathcadPrimeExit(object sender, ExitEventArgs e)
        {
            
			FireOnExitEvent();
            FireOnExitEvent2();
        }

        /// <summary>
        /// A null document produces no save notification for either sink; otherwise both receive
        /// the document's FilePath.
        /// </summary>
        private void OnDocumentSaved(IEngineeringDocument engineeringDocument)
        {
            if (engineeringDocument != null)
            {
				FireOnWorksheetSavedEvent(engineeringDocument.FilePath);
				FireOnWorksheetSavedEvent2(engineeringDocument.FilePath);
            }
        }

        /// <summary>
        /// The older sink gets only the input and output name lists; the newer one also gets the
        /// document's path and name.
        /// </summary>
        private void OnDocumentIOSelected(IEngineeringDocument engineeringDocument, List<string> inputsList, List<string> outputsList)
        {
			FireOnWorksheetInputsOutputsSelectedEvent(inputsList, outputsList);
			FireOnWorksheetInputsOutputsSelectedEvent2(engineeringDocument, inputsList, outputsList);
        }

        /// <summary>
        /// Close, modify and rename exist only in the newer event set, so only _events2 is told.
        /// </summary>
        private void OnDocumentClosed(string documentFullName, string documentName)
        {
            FireOnWorksheetClosedEvent2(documentFullName, documentName);
        }

        private void OnDocumentModified(IEngineeringDocument engineeringDocument)
        {
            FireOnWorksheetModifiedEvent2(engineeringDocument);
        }

        private void OnDocumentRenamed(string previousFullName, string currentFullName, string previousDocName, string currentDocName)
        {
            FireOnWorksheetRenamedEvent2(previousFullName, currentFullName, previousDocName, currentDocName);
        }

        /// <summary>
        /// Both states handlers tag the callback with WorksheetOperations.Save, since these window
        /// events are raised only around saving.
        /// </summary>
        private void OnDocumentInputsOutputsStatesGeneratedWhenSave(IEngineeringDocument engineeringDocument, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
        {
            FireOnWorksheetStatesGeneratedEvent2(engineeringDocument, WorksheetOperations.Save, inputsOutputsStates, conflicts);
        }

        private void OnDocumentInputsOutputsStatesGeneratingBeforeSave(IEngineeringDocument engineeringDocument, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
        {
            FireOnWorksheetStatesGeneratingEvent2(engineeringDocument, WorksheetOperations.Save, inputsOutputsStates, conflicts);
        }

        /// <summary>
        /// The setter is wrapped before reaching the client, so the client can push input values
        /// back into the document during this callback.
        /// </summary>
        private void OnRequestToUpdateInputs(IEngineeringDocument engineeringDocument, IValuesSetter setter)
        {
            FireOnRequestToUpdateInputsEvent2(engineeringDocument, setter);
        }

        #endregion

        #region OnPingHandler

        /// <summary>
        /// Static int so Interlocked.Exchange can flip it from 0 to 1 exactly once; nothing here
        /// resets it, so the shutdown in OnPingClient runs at most once for the lifetime of the
        /// type.
        /// </summary>
        private static int _isClosing;
        /// <summary>
        /// Static flag that skips a tick while a previous ping is still in progress;
        /// System.Timers.Timer raises Elapsed on pool threads, so ticks can overlap.
        /// </summary>
        private static bool _isPinging;

        /// <summary>
        /// Created by SubscribeEvent(MathcadPingEvent) with a 5000 ms interval, so the client is
        /// pinged about every five seconds.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Checked on each tick; clearing it silences pings even if the timer still fires.
        /// </summary>
        private bool _isSubscribedPing;

        /// <summary>
        /// Timer tick: pings the _events2 client and, if the call throws, treats the client as gone
        /// and closes the window.
        /// </summary>
        private void OnPingClient(object sender, ElapsedEventArgs e)
        {
            // Skips the tick while another ping is still in progress.
            if (_isPinging)
                return;

            // Skips the tick while CallsCounter is above zero, so no ping is sent while that
            // counter reports work in progress.
            if (MathcadPrimeComServerManager.Instance.CallsCounter > 0)
                return;

            try
            {
                if (IsEventsInitialized2 && _isSubscribedPing)
                {
                    // The ping runs through InvokeDelegate like every other call on the window.
                    // _isPinging is set inside the delegate and cleared in its finally block.
                    Delegate0 del = delegate
                        {
                            try
                            {
                                _isPinging = true;
                                _events2.Ping();
                            }
                            catch
                            {
                                // The first failing ping wins the exchange: it stops and disposes
                                // the timer, then quits without saving. If Quit throws,
                                // ClosePrimeWindow is used instead; Quit throws when the close
                                // path reports false.
                                if (Interlocked.Exchange(ref _isClosing, 1) == 0)
                                {
                                    if (_timer != null)
                                    {
                                        _timer.Stop();
                                        _timer.Elapsed -= OnPingClient;
                                        _timer.Dispose();
                                    }

                                    try
                                    {
                                        Quit(SaveOption.IgnoreChanges);
                                    }
                                    catch
                                    {
                                        MathcadPrimeComServerManager.Instance.ClosePrimeWindow();
                                    }
                                }
                            }
                            finally
                            {
                                _isPinging = false;
                            }

                        };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
                }
            }
            catch
            {
            }
        }

        #endregion



        // Public Constructors
        public CMathcadPrimeApplication()
        {
            // Public construction always disables interactive UI, so worksheets and message boxes
            // are handled in non-interactive mode.
            _subscribedEvents2 = new List<MathcadPrimeEvents>();
            _isUiInteractiveModeDisabled = true;
        }

        /// <summary>
        /// Internal overload that lets the creator choose the interactive mode passed on to
        /// worksheets and message box handling.
        /// </summary>
        internal CMathcadPrimeApplication(bool isUiInteractiveModeDisabled)
        {
            _subscribedEvents2 = new List<MathcadPrimeEvents>();

            _isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
        }


        // Public Methodes
        #region ReleaseComEvents

        public void ReleaseComEvents()
        {
            #region Set events object to null

            // Each teardown step sits in its own try block, so a failure in one still lets the
            // following ones run. FinalReleaseComObject is called only when the sink is a runtime
            // callable wrapper.
            try
            {
                if (IsEventsInitialized)
                {
                    if (Marshal.IsComObject(_events))
                        Marshal.FinalReleaseComObject(_events);
                    _events = null;
                }
            }
            catch { }

            // For the newer sink, the ping timer is stopped and detached before the sink is
            // released, so no tick can ping a released object.
            try
            {
                if (IsEventsInitialized2)
                {
                    #region Ping timer

                    try
                    {
                        if (_timer != null)
                        {
                            _timer.Stop();
                            _timer.Elapsed -= OnPingClient;
                            _timer.Dispose();
                        }
                    }
                    catch { }

                    _isSubscribedPing = false;

                    #endregion

                    try
                    {
                        if (Marshal.IsComObject(_events2))
                            Marshal.FinalReleaseComObject(_events2);
                    }
                    catch { }

                    _events2 = null;
                }
            }
            catch { }

            #endregion

            // Window handlers are detached after both sinks are nulled; events arriving in between
            // find IsEventsInitialized false and are dropped.
            UnsubscribesApplicationEvents();

            // Clearing the subscriptions means a later InitializeEvents2 starts from an empty set
            // unless subscribeAllArg is true.
            _subscribedEvents2?.Clear();
        }

        #endregion


        #region Visible

        /// <summary>
        /// Reads and writes PrimeWindow visibility through InvokeDelegate; any failure reads as
        /// false or is ignored on set, so false does not prove the window is hidden.
        /// </summary>
        public bool Visible
		{
			get
			{
                try
                {
                    DelegateFunction0<bool> del = DoGetVisible;
                    // InvokeDelegate returns object, so the getter's bool result is unboxed here;
                    // a null return would throw and fall through to false.
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
                }
                catch { }

                return false;
			}
			set
			{
                try
                {
                    Delegate0 del = delegate { DoSetVisible(value); };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
                }
                catch { }
			}
        }

        private bool DoGetVisible()
        {
            try
            {
                return MathcadPrimeComServerManager.Instance.PrimeWindow.IsVisible;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// true calls Show and false calls Hide on PrimeWindow; exceptions are swallowed.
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
            catch { }
        }

        #endregion

        #region Activate

        /// <summary>
        /// Brings the window to the front through InvokeDelegate; failures are swallowed.
        /// </summary>
        public void Activate()
        {
            try
            {
                Delegate0 del = DoActivate;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
            }
            catch { }
        }

        private void DoActivate()
		{
            try
            {
                // A minimized window is restored to Normal before activation.
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.WindowState == WindowState.Minimized)
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.WindowState = WindowState.Normal;
                }

                MathcadPrimeComServerManager.Instance.PrimeWindow.Activate();

                // It's not enough to just call Activate since under Win7 (Win8 too untested) the
                // window doesn't appear on top. Check out MS 'bug' report:
                //   https://connect.microsoft.com/VisualStudio/feedback/details/633229/wpf-cant-bring-application-to-front-on-windows-7-with-often-visible-main-window#details
                if (!MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost)
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost = true;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost = false;
                }
            }
            catch { }
        }

        #endregion

        #region Quit

        /// <summary>
        /// Tries to close the window through DoTryToCloseMathcadPrime. If that returns false or
        /// anything throws, a COM exception is raised from a fixed HRESULT, so COM callers see the
        /// quit fail.
        /// </summary>
        public void Quit(SaveOption saveOptionArg)
        {
            var isClosed = false;

            try
            {
                DelegateFunction0<bool> del = delegate { return DoTryToCloseMathcadPrime(saveOptionArg); };
                isClosed = (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
            }
            catch { }

            if (!isClosed)
                Marshal.ThrowExceptionForHR(-2147467259);
        }

        /// <summary>
        /// Closes documents and then the window, returning false only when a prompt leaves
        /// documents open.
        /// </summary>
        private bool DoTryToCloseMathcadPrime(SaveOption saveOption)
        {
            // Documents with no path that are not dirty do not trigger DoCloseAll; only
            // saved-to-disk or modified documents do. Example: one untitled, unchanged document
            // skips straight to closing the window.
            if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Any(engineeringDocument => !string.IsNullOrEmpty(engineeringDocument.FilePath) || engineeringDocument.IsDirty))
            {
                DoCloseAll(saveOption);
            }

            // With PromptToSaveChanges, the user may cancel a save prompt. If any document with a
            // path or changes is still open, the quit is abandoned and the window stays up.
            if (saveOption == SaveOption.PromptToSaveChanges)
            {
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Any(engineeringDocument => !string.IsNullOrEmpty(engineeringDocument.FilePath) || engineeringDocument.IsDirty))
                {
                    return false;
                }
            }

            // Reached for every other save option even if documents remain, and after a prompt
            // that closed them all.
            MathcadPrimeComServerManager.Instance.PrimeWindow.Close();
            return true;
        }

        #endregion


        #region ActiveWorksheet

        /// <summary>
        /// Returns a new wrapper over the active document on each read, or null when no document is
        /// active or the call fails.
        /// </summary>
        public IING.IMathcadPrimeWorksheet ActiveWorksheet
        {
            get
            {
                try
                {
                    DelegateFunction0<IING.IMathcadPrimeWorksheet> del = DoGetActiveWorksheet;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal) as IING.IMathcadPrimeWorksheet;
                }
                catch { }

                return null;
            }
        }

        private IING.IMathcadPrimeWorksheet DoGetActiveWorksheet()
		{
            try
            {
                var doc = MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument;

                if (doc != null)
                    return new CMathcadPrimeWorksheet(doc, _isUiInteractiveModeDisabled, false);
            }
			catch
			{
			}

            return null;
		}

        #endregion

        #region OpenDocument

        /// <summary>
        /// Opens a worksheet, or creates a new one when the path is null or empty. While a dialog
        /// is open on the window, it shows an error instead and returns null.
        /// </summary>
        public IING.IMathcadPrimeWorksheet Open(string documentPathArg)
        {
            try
            {
                if (!MathcadPrimeComServerManager.Instance.GetDialogManager().IsDialogOpen)
                {
                    DelegateFunction0<IING.IMathcadPrimeWorksheet> del = delegate
                    {
                        return DoOpen(documentPathArg, null);
                    };

                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal) as IING.IMathcadPrimeWorksheet;
                }
                else
                {
                    // The error path still returns a string so it fits the
                    // DelegateFunction0<string> shape; its value is ignored.
                    DelegateFunction0<string> del = delegate
                    {
                        return ShowPopupError(documentPathArg, null);
                    };

                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Runs the ShowSaveAsError command on PrimeWindow and always returns null; readonlyOptions
        /// and documentPath are not used.
        /// </summary>
        private string ShowPopupError(string documentPath, IING.IMathcadPrimeWorksheetReadonlyOptions readonlyOptions)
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
        /// Opens or creates a document through AppCommands, then finds it in the open list to wrap
        /// it. Returns null if it cannot be found or any step throws.
        /// </summary>
        private IING.IMathcadPrimeWorksheet DoOpen(string documentPath, IING.IMathcadPrimeWorksheetReadonlyOptions readonlyOptions)
        {
            try
            {
                // Message box handling is switched according to _isUiInteractiveModeDisabled for
                // the command calls, and the finally block restores it whether the open succeeds
                // or throws.
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(_isUiInteractiveModeDisabled);

                // The options object must implement IConvertableToDocumentReadonlyOptions;
                // otherwise the cast throws and DoOpen returns null.
                DocumentReadonlyOptions documentReadonlyOptions = (readonlyOptions == null) ? null : ((IConvertableToDocumentReadonlyOptions)readonlyOptions).ConvertToDocumentReadonlyOptions();
                // An empty path creates a new document; with options the command receives them in
                // place of true.
                if (string.IsNullOrEmpty(documentPath))
                {
                    if (documentReadonlyOptions == null)
                    {
                        AppCommands.NewEngineeringDocument.Execute(true, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                    else
                    {
                        AppCommands.NewEngineeringDocument.Execute(documentReadonlyOptions, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                }
                else
                {
                    if (documentReadonlyOptions == null)
                    {
                        AppCommands.OpenEngineeringDocument.Execute(documentPath, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                    else
                    {
                        // Opening with readonly options bundles path and options into one command
                        // parameter.
                        var openEngineeringDocumentParameter = new OpenEngineeringDocumentParameter
                        {
                            ReadonlyOptions = documentReadonlyOptions,
                            FilePath = documentPath
                        };

                        AppCommands.OpenEngineeringDocument.Execute(openEngineeringDocumentParameter, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                }
                // For an empty path, GetOpenedDocument returns the newest document with a null
                // FilePath, which is the new document just created.
                var doc = GetOpenedDocument(documentPath);
                if (doc == null)
                {
                    // If no open document matches the path, the addons may map it to another file
                    // name; that name is searched only when it is non-empty and differs from the
                    // path ignoring case.
                    var resolvedPath = SpiritMainWindow.Addons.CallAddonsToGetResolvedFileNameForOpen(documentPath);
                    if (!string.IsNullOrEmpty(resolvedPath) && !resolvedPath.Equals(documentPath, StringComparison.OrdinalIgnoreCase))
                    {
                        doc = GetOpenedDocument(resolvedPath);
                    }
                }

                if (doc != null)
                    return new CMathcadPrimeWorksheet(doc, _isUiInteractiveModeDisabled, true);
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
        /// Searches the open list from its end, so when several documents match, the one added last
        /// wins.
        /// </summary>
        private IEngineeringDocument GetOpenedDocument(string documentFullName)
        {
            IEngineeringDocument doc = null;
            var docs = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList;
            for (var iterator = docs.Count - 1; iterator > -1; iterator--)
            {
                var currentdoc = docs[iterator];
                // An empty name matches only documents with a null FilePath, and other names match
                // FilePath ignoring case. Example: with [C:\a.mcdx, untitled1, untitled2], an
                // empty name returns untitled2, and c:\A.MCDX returns the first entry.
                if ((string.IsNullOrEmpty(documentFullName) && currentdoc.FilePath == null) ||
                    (currentdoc.FilePath != null && currentdoc.FilePath.Equals(documentFullName, StringComparison.OrdinalIgnoreCase)))
                {
                    doc = currentdoc;
                    break;
                }
            }
            return doc;
        }

        #endregion

        #region Events

        #region IMathcadPrimeApplication

        #region InitializeEvents

        /// <summary>
        /// Stores the older sink and attaches window handlers. Returns 0 when the sink is non-null
        /// and 1 when it is null or an exception occurs. The handlers are attached even for a null
        /// sink.
        /// </summary>
        public int InitializeEvents(IMathcadPrimeEvents eventsArg)
        {
            try
            {
                SubscribesApplicationEvents();
                _events = eventsArg;
                if (IsEventsInitialized)
                    return 0;
            }
            catch
            {
            }

            return 1;
        }

        #endregion

        #region OnWorksheetInputsOutputsSelected

        /// <summary>
        /// Wraps the plain name lists in Inputs and Outputs objects before the OnSelect callback; a
        /// throwing client is ignored.
        /// </summary>
        private void FireOnWorksheetInputsOutputsSelectedEvent(List<string> inputsList, List<string> outputsList)
        {
            try
            {
                if (IsEventsInitialized)
                {
                    var inputsSet = new Inputs(new AutomationSpiritInputs(inputsList));
                    var outputsSet = new Outputs(new AutomationSpiritOutputs(outputsList));

                    _events.OnSelect(inputsSet, outputsSet);
                }
            }
            catch { }
        }

        #endregion

        #region OnWorksheetSaved

        private void FireOnWorksheetSavedEvent(string documentName)
        {
            try
            {
                if (IsEventsInitialized)
                    _events.OnSave(documentName);
            }
            catch { }
        }

        #endregion

        #region OnExit

        /// <summary>
        /// Exceptions from the client's OnExit are swallowed so the second sink still gets its exit
        /// call.
        /// </summary>
        private void FireOnExitEvent()
        {
            try
            {
                if (IsEventsInitialized)
                    _events.OnExit();
            }
            catch { }
        }

        #endregion

        #endregion

        #region IMathcadPrimeApplication2

        #region Worksheets

        /// <summary>
        /// Builds CMathcadPrimeWorksheets on first read with the instance's interactive mode, then
        /// keeps returning that same object.
        /// </summary>
        public IING.IMathcadPrimeWorksheets Worksheets
        {
            get
            {
                try
                {
                    return _worksheets ?? (_worksheets = new CMathcadPrimeWorksheets(_isUiInteractiveModeDisabled));
                }
                catch
                {
                }

                return null;
            }
        }

        #endregion

        #region CloseAll

        /// <summary>
        /// Closes all documents through InvokeDelegate. It returns nothing and swallows failures,
        /// so callers cannot tell whether every document closed.
        /// </summary>
        public void CloseAll(SaveOption saveOptionArg)
        {
            try
            {
                Delegate0 del = delegate { DoCloseAll(saveOptionArg); };
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
            }
            catch { }
        }

        /// <summary>
        /// Repeatedly closes whichever document is active, at most as many times as there were
        /// documents at the start.
        /// </summary>
        private void DoCloseAll(SaveOption saveOption)
        {
            try
            {
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null)
                {
                    // The count is read once for the loop start. Example: with 3 open documents,
                    // up to 3 active documents are closed, and each close makes another document
                    // active.
                    for (var i = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Count; i > 0; i--)
                    {
                        var doc = MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument;
                        if (doc != null)
                        {
                            new CMathcadPrimeWorksheet(doc, _isUiInteractiveModeDisabled, false).Close(saveOption);

                            // If the document is still open after Close, closing it was declined
                            // or failed, so the loop stops instead of retrying the same document.
                            if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Contains(doc))
                                break;
                        }
                    }
                }
            }
            catch { }
        }

        #endregion

        #region GetVersion

        /// <summary>
        /// Returns the text of XmlWorksheetData.CurrentAppVersion, or null if reading it throws.
        /// </summary>
        public string GetVersion()
        {
            try
            {
                return XmlWorksheetData.CurrentAppVersion.ToString();
            }
            catch { }
            
            return null;
        }

        #endregion

        #endregion

        #region IMathcadPrimeApplication3

        #region IMathcadPrimeApplication3(Events)

        #region InitializeEvents

        /// <summary>
        /// Stores the newer sink and attaches window handlers; returns 0 on a non-null sink and 1
        /// otherwise. With subscribeAllArg, every event kind except MathcadPingEvent is enabled.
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
                        foreach (MathcadPrimeEvents primeEvent in Enum.GetValues(typeof(MathcadPrimeEvents)))
                        {
                            // The ping is left out of the subscribe-all set because enabling it
                            // must also start the timer, which only SubscribeEvent does.
                            if (primeEvent != MathcadPrimeEvents.MathcadPingEvent && !_subscribedEvents2.Contains(primeEvent))
                                _subscribedEvents2.Add(primeEvent);
                        }
                    }

                    return 0;
                }
            }
            catch
            {
            }

            return 1;
        }

        #endregion

        #region SubscribeEvent

        /// <summary>
        /// Enables one event kind for the newer sink. Returns 1 if no sink is set or the value is
        /// not a defined enum member, such as a cast integer outside the enum.
        /// </summary>
        public int SubscribeEvent(MathcadPrimeEvents primeEventArg)
        {
            try
            {
                if (IsEventsInitialized2 && Enum.IsDefined(typeof(MathcadPrimeEvents), primeEventArg))
                {
                    if (!_subscribedEvents2.Contains(primeEventArg))
                        _subscribedEvents2.Add(primeEventArg);

                    if (primeEventArg == MathcadPrimeEvents.MathcadPingEvent)
                    {
                        try
                        {
                            // Enabling the ping creates and starts a new 5000 ms timer whose ticks
                            // go to OnPingClient.
                            _timer = new Timer(5000);
                            _timer.Elapsed += OnPingClient;
                            _isSubscribedPing = true;
                            _timer.Start();
                        }
                        catch
                        {
                        }
                    }

                    return 0;
                }
            }
            catch
            {
            }

            return 1;
        }

        #endregion

        #region UnsubscribeEvent

        /// <summary>
        /// Disables one event kind; removing a kind that was never added still returns 0.
        /// </summary>
        public int UnsubscribeEvent(MathcadPrimeEvents primeEventArg)
        {
            try
            {
                if (IsEventsInitialized2 && Enum.IsDefined(typeof(MathcadPrimeEvents), primeEventArg))
                {
                    if (_subscribedEvents2.Contains(primeEventArg))
                        _subscribedEvents2.Remove(primeEventArg);

                    // Disabling the ping stops, detaches and disposes the timer. _timer keeps its
                    // reference, and _isSubscribedPing false makes any late tick do nothing.
                    if (primeEventArg == MathcadPrimeEvents.MathcadPingEvent)
                    {
                        try
                        {
                            if (_timer != null)
                            {
                                _timer.Stop();
                                _timer.Elapsed -= OnPingClient;
                                _timer.Dispose();
                            }
                        }
                        catch
                        {
                        }

                        _isSubscribedPing = false;
                    }

                    return 0;
                }

            }
            catch
            {
            }

            return 1;
        }

        #endregion

        #region OnWorksheetSaved

        /// <summary>
        /// Each Fire...2 method sends only if the newer sink is set and its event kind is in
        /// _subscribedEvents2; client exceptions are swallowed.
        /// </summary>
        private void FireOnWorksheetSavedEvent2(string documentName)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.MathcadSaveEvent))
                    _events2.OnWorksheetSaved(documentName);
            }
            catch { }
        }

        #endregion

        #region OnWorksheetClosed

        private void FireOnWorksheetClosedEvent2(string documentPath, string documentName)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.MathcadCloseEvent))
                    _events2.OnWorksheetClosed(documentPath, documentName);
            }
            catch { }
        }

        #endregion

        #region OnWorksheetModified

        private void FireOnWorksheetModifiedEvent2(IEngineeringDocument engineeringDocument)
        {
            try
            {
                // A null document is dropped before the subscription check.
                if (engineeringDocument == null)
                    return;

                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.MathcadModifyEvent))
                {
                    // Sends the dirty flag along with path and name, so the client can tell a
                    // change from a revert to clean.
                    _events2.OnWorksheetModified(engineeringDocument.FilePath, engineeringDocument.DocumentName, engineeringDocument.IsDirty);
                }
            }
            catch { }
        }

        #endregion

        #region OnWorksheetRenamed

        private void FireOnWorksheetRenamedEvent2(string previousFullName, string currentFullName, string previousDocName, string currentDocName)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.MathcadRenameEvent))
                    _events2.OnWorksheetRenamed(previousFullName, currentFullName, previousDocName, currentDocName);
            }
            catch { }
        }

        #endregion

        #region OnWorksheetStatesGenerated

        private void FireOnWorksheetStatesGeneratedEvent2(IEngineeringDocument engineeringDocument, WorksheetOperations operation, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
        {
            try
            {
                // If engineeringDocument is null, reading FilePath throws and the catch drops the
                // callback.
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.MathcadStatesGeneratedEvent))
                {
                    // States and conflicts are each wrapped twice, first in an AutomationSpirit
                    // adapter and then in the COM-facing type, before reaching the client.
                    _events2.OnWorksheetStatesGenerated(engineeringDocument.FilePath, engineeringDocument.DocumentName, operation, new InputsOutputsStates(new AutomationSpiritInputsOutputsStates(inputsOutputsStates)), new InputsOutputsConflicts(new AutomationSpiritInputsOutputsConflicts(conflicts)));
                }
            }
            catch { }
        }

        #endregion

        #region OnWorksheetStatesGenerating

        private void FireOnWorksheetStatesGeneratingEvent2(IEngineeringDocument engineeringDocument, WorksheetOperations operation, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
        {
            try
            {
                // Raised before saving, while the generated variant is raised after; both carry
                // the same wrapped states and conflicts.
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.MathcadStatesGeneratingEvent))
                {
                    _events2.OnWorksheetStatesGenerating(engineeringDocument.FilePath, engineeringDocument.DocumentName, operation, new InputsOutputsStates(new AutomationSpiritInputsOutputsStates(inputsOutputsStates)), new InputsOutputsConflicts(new AutomationSpiritInputsOutputsConflicts(conflicts)));
                }
            }
            catch { }
        }

        #endregion

        #region OnWorksheetRequestToUpdateInputs

        private void FireOnRequestToUpdateInputsEvent2(IEngineeringDocument engineeringDocument, IValuesSetter setter)
        {
            try
            {
                // The wrapped setter lets the client write input values back while handling this
                // callback.
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.MathcadRequestToUpdateInputsEvent))
                    _events2.OnWorksheetRequestToUpdateInputs(engineeringDocument.FilePath, engineeringDocument.DocumentName, new ValuesSetter(new AutomationSpiritValuesSetter(setter)));
            }
            catch { }
        }

        #endregion

        #region OnWorksheetInputsOutputsSelected

        private void FireOnWorksheetInputsOutputsSelectedEvent2(IEngineeringDocument engineeringDocument, List<string> inputsList, List<string> outputsList)
        {
            try
            {
                // A null document is dropped before the select event is wrapped and sent.
                if (engineeringDocument == null)
                    return;

                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.MathcadSelectEvent))
                {
                    var inputsSet = new Inputs(new AutomationSpiritInputs(inputsList));
                    var outputsSet = new Outputs(new AutomationSpiritOutputs(outputsList));

                    _events2.OnWorksheetInputsOutputsSelected(engineeringDocument.FilePath, engineeringDocument.DocumentName, inputsSet, outputsSet);
                }
            }
            catch { }
        }

        #endregion

        #region OnExit

        private void FireOnExitEvent2()
        {
            try
            {
                // Only a client that subscribed to MathcadExitEvent hears the exit through this
                // sink; the older sink is told separately.
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.MathcadExitEvent))
                    _events2.OnExit();
            }
            catch { }
        }

        #endregion

        #endregion


        #region CreateWorksheetReadonlyOptions

        /// <summary>
        /// Returns a fresh options object that callers fill in and pass to OpenEx; DoOpen accepts
        /// it because it implements the conversion to DocumentReadonlyOptions.
        /// </summary>
        public IING.IMathcadPrimeWorksheetReadonlyOptions CreateWorksheetReadonlyOptions()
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

        #endregion

        #region Open

        /// <summary>
        /// Same open path as Open but with readonly options and without the open-dialog check. The
        /// result is cast with as, so it is null if the wrapper does not implement
        /// IMathcadPrimeWorksheet3.
        /// </summary>
        public IING.IMathcadPrimeWorksheet3 OpenEx(string documentPathArg, IING.IMathcadPrimeWorksheetReadonlyOptions optionsArg)
        {
            try
            {
                DelegateFunction0<IING.IMathcadPrimeWorksheet> del = delegate
                {
                    return DoOpen(documentPathArg, optionsArg);
                };

                return MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal) as IING.IMathcadPrimeWorksheet3;
            }
            catch
            {
            }

            return null;
        }
        #endregion

        #region UpdateInputs
        /// <summary>
        /// Asks PrimeWindow to run UpdateInputsEngNote, passing the window itself as the argument;
        /// failures are swallowed.
        /// </summary>
        public void UpdateInputs()
        {
            try
            {
                Delegate0 del = delegate
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.UpdateInputsEngNote(MathcadPrimeComServerManager.Instance.PrimeWindow);
                };
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Normal);
            }
            catch { }
        }
        #endregion
        #endregion

        #endregion
    }
}
