/*
 * Exposes the desktop application behind an automation interface so that an external client can
 * open, activate, show, close and quit documents and receive notifications. Each public member
 * wraps its work in a delegate and runs it through
 * MathcadPrimeComServerManager.Instance.InvokeDelegate at Normal dispatcher priority, and the
 * private Do methods that do the work read the shared PrimeWindow. Nearly every step catches its
 * own exceptions, so callers see null, false or the code 1 instead of an error; Quit is the
 * exception, turning failure into an HRESULT. Notifications flow from host window events through
 * handlers to two client sinks: the first sink receives every event, the second only those listed
 * in _subscribedEvents2. A sink must be set with InitializeEvents or InitializeEvents2 before
 * events reach it, and ReleaseComEvents undoes all of this, including the ping timer that closes
 * the application when the client stops answering.
 */
namespace Spirit.AutomationServiceEngNote
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Timers;
	using System.Windows;
	using System.Windows.Interop;
	using Valbeza;
    using Valbeza.Controls.Core;
	using Valbeza.Controls.Core.IORegions;
	using Valbeza.Controls.IO;
	using Valbeza.MathcadPrime.EngNotebook.Automation;

	/// <summary>
	/// The implementation of 'MathcadPrimeApplication' class for 'IMathcadPrimeApplication' interface.
	/// </summary>
	public class CMathcadPrimeApplication : IReleasableRealSubject, IMathcadPrimeApplication, IMathcadPrimeApplication2, IMathcadPrimeApplication3
	{
		/// <summary>
		/// Quit passes this HRESULT to Marshal.ThrowExceptionForHR, so a failed close reaches a COM
		/// caller as a failed call.
		/// </summary>
		private const int E_FAIL = -2147467259;

		/// <summary>
		/// Creates a new CMathcadPrimeApplication instance.
		/// </summary>
		public CMathcadPrimeApplication()
		{
			this._subscribedEvents2 = new List<MathcadPrimeEvents>();
			// The public constructor always runs with interactive UI disabled; the flag is passed
			// on to every worksheet wrapper and to the message box manager in DoOpen.
			this._isUiInteractiveModeDisabled = true;
		}

		/// <summary>
		/// Creates a new CMathcadPrimeApplication instance.
		/// </summary>
		/// <param name="isUiInteractiveModeDisabled">Is some of the interactive UI elements disabled.</param>
		internal CMathcadPrimeApplication(bool isUiInteractiveModeDisabled)
		{
			this._subscribedEvents2 = new List<MathcadPrimeEvents>();
			// Lets internal callers choose the UI mode that is forwarded to worksheets and to the
			// message box manager.
			this._isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
		}

		/// <summary>
		/// Releases the COM event sinks and unsubscribes from application events.
		/// </summary>
		public void ReleaseComEvents()
		{
			// Each teardown step sits in its own try so that a failure releasing one sink does not
			// stop the timer, the second sink or the host event unsubscription.
			try
			{
				if (this.IsEventsInitialized)
				{
					// FinalReleaseComObject drops every runtime-callable-wrapper reference only
					// when the sink really is a COM object; a managed sink is simply dereferenced.
					if (Marshal.IsComObject(_events))
						Marshal.FinalReleaseComObject(_events);
					_events = null;
				}
			}
			catch
            {
			}
			try
			{
				if (this.IsEventsInitialized2)
				{
					try
					{
						// The timer is stopped before the second sink is released so that no new
						// ping targets a sink that is being torn down.
						if (this._timer != null)
						{
							this._timer.Stop();
							this._timer.Elapsed -= this.OnPingClient;
							this._timer.Dispose();
						}
					}
					catch
                    {
					}
					// Clearing this flag makes any Elapsed callback that is already running skip
					// the ping, since OnPingClient checks it before pinging.
					this._isSubscribedPing = false;
					try
					{
						if (Marshal.IsComObject(_events2))
							Marshal.FinalReleaseComObject(_events2);
					}
					catch
                    {
					}
					_events2 = null;
				}
			}
			catch
            {
			}
			// Detaches the host window and application handlers; this does nothing if they were
			// never attached.
			this.UnsubscribesApplicationEvents();
			// Empties the subscription list so that a later InitializeEvents2 call starts with no
			// subscriptions unless subscribeAll is requested.
			this._subscribedEvents2?.Clear();
		}

		#region IMathcadPrimeApplication

		/// <summary>
		/// Gets the currently active worksheet. Null is returned if no worksheets are open.
		/// </summary>
		public IMathcadPrimeWorksheet ActiveWorksheet
		{
			get
			{
				try
				{
					DelegateFunction0<IMathcadPrimeWorksheet> delegateMethod = DoGetActiveWorksheet;
                    // The lookup runs through the manager's InvokeDelegate; the `as` cast below
                    // yields null if the returned object is not a worksheet.
                    object returnObject = MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
					return returnObject as IMathcadPrimeWorksheet;
				}
				catch
				{
				}
				return null;
			}
		}

		/// <summary>
		/// Wraps the window's active document in a new worksheet object on each call; null when
		/// nothing is active or the lookup throws.
		/// </summary>
		private IMathcadPrimeWorksheet DoGetActiveWorksheet()
		{
			try
			{
				var engineeringDocument = MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument;
				if (engineeringDocument != null)
					return new CMathcadPrimeWorksheet(engineeringDocument, this._isUiInteractiveModeDisabled, false);
			}
			catch
			{
			}
			return null;
		}
        
		/// <summary>
		/// Closes the application.
		/// </summary>
		/// <param name="saveOptionArg">Save option for all worksheets.</param>
		public void Quit(SaveOption saveOptionArg)
		{
            // Starts false so that an exception, or a null result that makes the bool cast throw,
            // also ends in the E_FAIL exception below.
            bool res = false;
			try
			{
				DelegateFunction0<bool> delegateMethod = () => this.DoTryToCloseMathcadPrime(saveOptionArg);
                res = (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
			}
			catch
			{
			}
            // DoTryToCloseMathcadPrime returns false when documents stay open under psoDefault,
            // and that case is reported to the client as E_FAIL.
            if (!res)
                Marshal.ThrowExceptionForHR(E_FAIL);
		}
        
		/// <summary>
		/// Opens document. If empty path returns, then creates new document.
		/// </summary>
		/// <param name="documentPathArg">Full path to opening document.</param>
		public IMathcadPrimeWorksheet Open([In] string documentPathArg)
		{
			try
			{
				// While a host dialog is open, no document is opened; the host's save-as error
				// command runs instead and the client gets null.
				if (!MathcadPrimeComServerManager.Instance.GetDialogManager().IsDialogOpen)
				{
                    DelegateFunction0<IMathcadPrimeWorksheet> delegateMethod = () => this.DoOpen(documentPathArg, null);
                    object returnObject = MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
                    return returnObject as IMathcadPrimeWorksheet;
				}
				else
				{
					// Only the side effect matters here; the string result of ShowPopupError is
					// always null and is ignored.
					DelegateFunction0<string> delegateMethod = () => this.ShowPopupError(documentPathArg, null);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
                    return null;
				}
			}
			 catch (Exception ex) {
	            // Unexpected failures are reported through DebugTools.FailAssertion and the caller
	            // gets null.
	            DebugTools.FailAssertion(ex.Message);
	        }
			return null;
		}

		/// <summary>
		/// The parameters are unused; the method only executes the host's ShowSaveAsError command
		/// against the main window.
		/// </summary>
		private string ShowPopupError(string documentPath, IMathcadPrimeWorksheetReadonlyOptions readonlyOptions)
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

        private IMathcadPrimeWorksheet DoOpen(string documentPath, IMathcadPrimeWorksheetReadonlyOptions readonlyOptions)
		{
			try
			{
				// Host message boxes are suppressed while the document opens; the finally block
				// turns them back on even when opening throws.
				MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(this._isUiInteractiveModeDisabled);

                // Options must implement IConvertableToDocumentReadonlyOptions; any other
                // implementation throws on the cast, which the catch below turns into a null
                // result.
                DocumentReadonlyOptions options = readonlyOptions == null ? null : ((IConvertableToDocumentReadonlyOptions)readonlyOptions).ConvertToDocumentReadonlyOptions();

                // A null or empty path creates a new document, passing either the read-only
                // options or plain true as the command parameter.
                if (string.IsNullOrEmpty(documentPath))
                {
                    if (options == null)
                        AppCommands.NewEngineeringDocument.Execute(true, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    else
                        AppCommands.NewEngineeringDocument.Execute(options, MathcadPrimeComServerManager.Instance.PrimeWindow);
                }
                else if (options == null)
                {
                    AppCommands.OpenEngineeringDocument.Execute(documentPath, MathcadPrimeComServerManager.Instance.PrimeWindow);
                }
                else
                {
                    // With both a path and options, the two are bundled in one
                    // OpenEngineeringDocumentParameter for the open command.
                    AppCommands.OpenEngineeringDocument.Execute(
                        new OpenEngineeringDocumentParameter()
                        {
                            ReadonlyOptions = options,
                            FilePath = documentPath
                        },
                    MathcadPrimeComServerManager.Instance.PrimeWindow);
                }

                // The open command does not return the document, so it is found again by path; for
                // an empty path this finds the newest untitled document.
                var doc = this.GetOpenedDocument(documentPath);
                if (doc == null)
                {
                    // Add-ons may map the requested name to another file; the second lookup runs
                    // only when they return a non-empty name that differs ignoring case.
                    string newPath = SpiritMainWindow.Addons.CallAddonsToGetResolvedFileNameForOpen(documentPath);
                    if (!string.IsNullOrEmpty(newPath) && !newPath.Equals(documentPath, StringComparison.OrdinalIgnoreCase))
                        doc = this.GetOpenedDocument(newPath);
                }
                // Documents from this method are wrapped with true as the third argument, whereas
                // the active-worksheet and close paths pass false.
                if (doc != null)
                    return new CMathcadPrimeWorksheet(doc, this._isUiInteractiveModeDisabled, true);
            } 
			catch
			{
            }
			finally
			{
				MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(this._isUiInteractiveModeDisabled);
			}
			return null;
		}

		/// <summary>
		/// Returns the matching entry in the window's open documents, or null when none matches.
		/// </summary>
		private IEngineeringDocument GetOpenedDocument(string documentFullName)
		{
			IEngineeringDocument searchDocument = null;
            var openDocumentsList = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList;
			// Scanning from the end means the entry with the highest index wins; with two untitled
			// documents at indexes 0 and 3, index 3 is returned.
			for (int i = openDocumentsList!.Count - 1; i > -1; i--)
			{
				var engineeringDocument = openDocumentsList[i];
				// An empty name matches only documents whose FilePath is null; otherwise paths are
				// compared ordinal and case-insensitively, so C:\A.mcdx matches c:\a.MCDX.
				if ((string.IsNullOrEmpty(documentFullName) && engineeringDocument.FilePath == null) || (engineeringDocument.FilePath != null && engineeringDocument.FilePath.Equals(documentFullName, StringComparison.OrdinalIgnoreCase)))
				{
					searchDocument = engineeringDocument;
					break;
				}
			}
			return searchDocument;
		}

        /// <summary>
        /// Gets the application's visibility status.
        /// </summary>
        public bool Visible
		{
			get
			{
				try
				{
                    DelegateFunction0<bool> delegateMethod = this.DoGetVisible;
                    object returnObject = MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
					// A null or non-bool result makes this cast throw, so the getter reports
					// false.
					return (bool)returnObject;
				}
				catch
				{
				}
				return false;
			}
			set
			{
				try
				{
                    // The new value is captured in the lambda and applied on the dispatcher by
                    // DoSetVisible.
                    Delegate0 delegateMethod = () => this.DoSetVisible(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
				}
				catch
				{
				}
			}
		}
        
		private bool DoGetVisible()
	    {
            try	
			{
                // Reports the main window's IsVisible; failure reads as not visible.
                return MathcadPrimeComServerManager.Instance.PrimeWindow.IsVisible;
			}
			catch
			{
			}
			return false;
		}

		private void DoSetVisible(bool visibleMode)
	    {
            try
            {
                // Maps true to Show and false to Hide on the main window.
                if (visibleMode)
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Show();
                else
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Hide();
            }
            catch
			{
			}
		}

        /// <summary>
        /// Activates application.
        /// </summary>
        public void Activate()
        {
            try
			{
                Delegate0 delegateMethod = (DoActivate);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch
			{
			}
		}

        private void DoActivate()
        {
            try
            {
                // A minimized window is restored first so that activation brings it back on
                // screen.
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.WindowState == WindowState.Minimized)
                    MathcadPrimeComServerManager.Instance.PrimeWindow.WindowState = WindowState.Normal;
                MathcadPrimeComServerManager.Instance.PrimeWindow.Activate();
                // Setting Topmost on and immediately off raises the window above others without
                // leaving it always on top; a window that is already topmost is left alone.
                if (!MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost)
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost = true;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost = false;
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// Event kinds the second sink asked for; Contains checks before Add keep each kind at most
		/// once.
		/// </summary>
		private readonly ICollection<MathcadPrimeEvents> _subscribedEvents2;
        private readonly bool _isUiInteractiveModeDisabled;

		#endregion


		#region IMathcadPrimeApplication2

		private bool DoTryToCloseMathcadPrime(SaveOption saveOption)
        {
            // Documents count as worth closing only if they have a file path or unsaved changes;
            // an untouched untitled document does not trigger DoCloseAll.
            if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Any(engineeringDocument => (!string.IsNullOrEmpty(engineeringDocument.FilePath) || engineeringDocument.IsDirty)))
				this.DoCloseAll(saveOption);

			// Under psoDefault a document that has a path or is dirty and is still open after
			// DoCloseAll makes the quit fail; other save options close the window regardless.
			if ((saveOption == SaveOption.psoDefault) && MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Any(engineeringDocument => (!string.IsNullOrEmpty(engineeringDocument.FilePath) || engineeringDocument.IsDirty)))
				return false;

			MathcadPrimeComServerManager.Instance.PrimeWindow.Close();
			return true;
		}

		/// <summary>
		/// Gets the collection of worksheets.
		/// </summary>
		public IMathcadPrimeWorksheets Worksheets
		{
			get
			{
				try
				{
					// Created on first access and cached, so every later call returns the same
					// collection object.
					return this._worksheets ??= new CMathcadPrimeWorksheets(this._isUiInteractiveModeDisabled);
				}
				catch
				{
				}
				return null;
			}
		}
		private IMathcadPrimeWorksheets _worksheets;

        /// <summary>
        /// Closes all opend documents.
        /// </summary>
        /// <param name="saveOptionArg">Save option for all documents.</param>
        public void CloseAll(SaveOption saveOptionArg)
		{
			try
			{
                // The save option is captured and applied on the dispatcher by DoCloseAll.
                Delegate0 delegateMethod = () => this.DoCloseAll(saveOptionArg);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
			}
			catch
			{
			}
		}
        
		private void DoCloseAll(SaveOption saveOption)
		{
			try
			{
				if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null)
				{
					// Runs at most as many times as there were documents at the start, each pass
					// closing whatever document is active then.
					for (int i = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Count; i > 0; i--)
					{
						var engineeringDocument = MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument;
						// When no document is active the pass does nothing, but the counter still
						// counts down.
						if (engineeringDocument != null)
						{
							var mathcadPrimeWorksheet = new CMathcadPrimeWorksheet(engineeringDocument, this._isUiInteractiveModeDisabled, false);
							((IMathcadPrimeWorksheet2)mathcadPrimeWorksheet).Close(saveOption);
							// A document still listed after Close was not closed; stopping here
							// avoids closing the same document again. With three documents and the
							// second refusing to close, two remain.
							if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Contains(engineeringDocument))
								break;
						}
					}
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// Gets version.
        /// </summary>
        /// <returns>The version number.</returns>
        public string GetVersion()
	    {
            try
            {
                // Returns the version the XML worksheet layer reports as current, as text; null if
                // reading it fails.
                return Valbeza.Xml.XmlWorksheetData.CurrentAppVersion.ToString();
            }
            catch
            {
            }
            return null;
        }
		#endregion

		#region IMathcadPrimeApplication3

		/// <summary>
		/// Initialize events.
		/// </summary>
		/// <param name="eventsArg">Reference to events implementation.</param>
		/// <param name="subscribeAllArg">If True then init events and subscribe as well.</param>
		/// <returns>Error code. S_OK or E_FAIL.</returns>
		public int InitializeEvents2([In] IMathcadPrimeEvents2 eventsArg, [In] bool subscribeAllArg)
		{
			try 
			{
				// Host events are attached before the sink is stored; the attachment is kept even
				// when the sink turns out to be null.
				this.SubscribesApplicationEvents();
				// Passing null clears any earlier second sink, so the method then returns 1 and
				// later SubscribeEvent calls fail.
				this._events2 = eventsArg;
				if (this.IsEventsInitialized2)
				{
					if (subscribeAllArg)
					{
						// Subscribe-all adds every enum value except ping, because ping also
						// starts a timer and must be requested through SubscribeEvent.
						foreach (MathcadPrimeEvents mathcadEvent in Enum.GetValues(typeof(MathcadPrimeEvents)))
						{
							if (mathcadEvent != MathcadPrimeEvents.PRP_EVENT_PING && !this._subscribedEvents2.Contains(mathcadEvent))
								this._subscribedEvents2.Add(mathcadEvent);
						}
					}
					// 0 signals success; 1 below covers a null sink and any exception.
					return 0;
				}
			}
			catch 
			{
			}
			return 1;
		}

		/// <summary>
		/// Subscribe for event.
		/// </summary>
		/// <param name="primeEventArg">One of the MathcadPrimeEvents value.</param>
		/// <returns>Error code. S_OK or E_FAIL.</returns>
		public int SubscribeEvent([In] MathcadPrimeEvents primeEventArg)
		{
			try 
			{
				// Requires a second sink and a defined enum value; an undefined number such as one
				// cast from an out-of-range integer returns 1.
				if (this.IsEventsInitialized2 && Enum.IsDefined(typeof(MathcadPrimeEvents), primeEventArg))
				{
					if (!this._subscribedEvents2.Contains(primeEventArg))
						this._subscribedEvents2.Add(primeEventArg);
					if (primeEventArg == MathcadPrimeEvents.PRP_EVENT_PING)
					{
						try
						{
							// The client is pinged every 5000 ms, that is every five seconds, on a
							// timer thread.
							this._timer = new Timer(5000);
							this._timer.Elapsed += this.OnPingClient;
							// The flag is set before Start so the first Elapsed callback already
							// sees the subscription.
							this._isSubscribedPing = true;
							this._timer.Start();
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

		/// <summary>
		/// Unsubscribe event.
		/// </summary>
		/// <param name="primeEventArg">One of the MathcadPrimeEvents value.</param>
		/// <returns>Error code. S_OK or E_FAIL.</returns>
		public int UnsubscribeEvent([In] MathcadPrimeEvents primeEventArg)
		{
			try 
			{
				if (this.IsEventsInitialized2 && Enum.IsDefined(typeof(MathcadPrimeEvents), primeEventArg))
				{
					// Removing a kind that was never subscribed is not an error and still returns
					// 0.
					if (this._subscribedEvents2.Contains(primeEventArg))
						this._subscribedEvents2.Remove(primeEventArg);
					if (primeEventArg == MathcadPrimeEvents.PRP_EVENT_PING)
					{
						try
						{
							// Stopping and detaching the handler before Dispose keeps further
							// Elapsed calls from reaching OnPingClient.
							if (this._timer != null)
							{
								this._timer.Stop();
								this._timer.Elapsed -= this.OnPingClient;
								this._timer.Dispose();
							}
						}
						catch
						{
						}
						this._isSubscribedPing = false;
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

		/// <summary>
		/// Initialize events.
		/// </summary>
		/// <param name="eventsArg">Reference to events implementation.</param>
		/// <returns>Error code. S_OK or E_FAIL.</returns>
		public int InitializeEvents(IMathcadPrimeEvents eventsArg)
		{
			try
			{
				// Same host attachment as InitializeEvents2; this first-generation sink has no
				// subscription list and receives every supported event.
				this.SubscribesApplicationEvents();
				this._events = eventsArg;
				if (this.IsEventsInitialized)
					return 0;
			}
			catch
			{
			}
			return 1;
		}

		private void FireOnWorksheetInputsOutputsSelectedEvent(List<string> inputsList, List<string> outputsList)
		{
			try
			{
				if (this.IsEventsInitialized)
				{
					// The raw string lists are wrapped in adapter objects before being handed to
					// the client.
					IMathcadPrimeInputs inputs = new Inputs(new AutomationSpiritInputs(inputsList));
					IMathcadPrimeOutputs outputs = new Outputs(new AutomationSpiritOutputs(outputsList));
					this._events.OnSelect(inputs, outputs);
				}
			}
			catch
			{
			}
		}

		private void FireOnWorksheetSavedEvent(string documentName)
		{
			try
			{
				if (this.IsEventsInitialized)
					this._events.OnSave(documentName);
			}
			catch
			{
			}
		}

		private void FireOnExitEvent()
		{
			try
			{
				if (this.IsEventsInitialized)
					this._events.OnExit();
			}
			catch
			{
			}
		}
		/// <summary>
		/// A first-generation sink counts as initialized simply by being non-null.
		/// </summary>
		private bool IsEventsInitialized => this._events != null;
		private IMathcadPrimeEvents _events;

		/// <summary>
		/// The second-generation sink is likewise initialized when non-null; every Fire...2 method
		/// also requires its event kind in _subscribedEvents2.
		/// </summary>
		private bool IsEventsInitialized2 => this._events2 != null;
		private IMathcadPrimeEvents2 _events2;

		/// <summary>
		/// Sends the saved document's file path, taken from OnDocumentSaved, to the second sink
		/// when save events are subscribed.
		/// </summary>
		private void FireOnWorksheetSavedEvent2(string documentName)
		{
			try
			{
				if (this.IsEventsInitialized2)
				{
					if (this._subscribedEvents2.Contains(MathcadPrimeEvents.PRP_EVENT_WORKSHEET_SAVE))
						this._events2.OnWorksheetSaved(documentName);
				}
			}
			catch
			{
			}
		}

		private void FireOnWorksheetClosedEvent2(string documentPath, string documentName)
		{
			try
			{
				if (this.IsEventsInitialized2)
				{
					if (this._subscribedEvents2.Contains(MathcadPrimeEvents.PRP_EVENT_WORKSHEET_CLOSE))
						this._events2.OnWorksheetClosed(documentPath, documentName);
				}
			}
			catch
			{
			}
		}

		private void FireOnWorksheetModifiedEvent2(IEngineeringDocument engineeringDocument)
		{
			try
			{
				// A null document is ignored before any sink check, so no modified event is sent
				// for it.
				if (engineeringDocument == null)
					return;
				if (this.IsEventsInitialized2)
				{
					if (this._subscribedEvents2.Contains(MathcadPrimeEvents.PRP_EVENT_WORKSHEET_MODIFY))
						this._events2.OnWorksheetModified(engineeringDocument.FilePath, engineeringDocument.DocumentName, engineeringDocument.IsDirty);
				}
			}
			catch
			{
			}
		}

		private void FireOnWorksheetRenamedEvent2(string previousFullName, string currentFullName, string previousDocName, string currentDocName)
		{
			try
			{
				if (this.IsEventsInitialized2)
				{
					if (this._subscribedEvents2.Contains(MathcadPrimeEvents.PRP_EVENT_WORKSHEET_RENAME))
						this._events2.OnWorksheetRenamed(previousFullName, currentFullName, previousDocName, currentDocName);
				}
			}
			catch
			{
			}
		}
        
		/// <summary>
		/// The document is not null-checked here; a null document makes the property read throw and
		/// the catch drops the event.
		/// </summary>
		private void FireOnWorksheetStatesGeneratedEvent2(IEngineeringDocument engineeringDocument, WorksheetOperations operation, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
		{
			try
			{
				if (this.IsEventsInitialized2)
				{
					// States and conflicts are wrapped in two adapter layers before being passed
					// to the client.
					if (this._subscribedEvents2.Contains(MathcadPrimeEvents.PRP_EVENT_WORKSHEET_INPUTSOUTPUTSSTATES_GENERATED))
						this._events2.OnWorksheetStatesGenerated(
							engineeringDocument.FilePath,
							engineeringDocument.DocumentName,
							operation,
							new InputsOutputsStates(new AutomationSpiritInputsOutputsStates(inputsOutputsStates)),
							new InputsOutputsConflicts(new AutomationSpiritInputsOutputsConflicts(conflicts)));
				}
			}
			catch
			{
			}
		}

		private void FireOnWorksheetStatesGeneratingEvent2(IEngineeringDocument engineeringDocument, WorksheetOperations operation, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
		{
			try
			{
				if (this.IsEventsInitialized2)
				{
					// Fires before the save writes its states, whereas the Generated variant fires
					// afterwards; both report the Save operation.
					if (this._subscribedEvents2.Contains(MathcadPrimeEvents.PRP_EVENT_WORKSHEET_INPUTSOUTPUTSSTATES_GENERATING))
						this._events2.OnWorksheetStatesGenerating(
							engineeringDocument.FilePath,
							engineeringDocument.DocumentName,
							operation,
							new InputsOutputsStates(new AutomationSpiritInputsOutputsStates(inputsOutputsStates)),
							new InputsOutputsConflicts(new AutomationSpiritInputsOutputsConflicts(conflicts)));
				}
			}
			catch
			{
			}
		}

		private void FireOnRequestToUpdateInputsEvent2(IEngineeringDocument engineeringDocument, IValuesSetter setter)
        {
			try
			{
				if (this.IsEventsInitialized2)
				{
					// The setter is wrapped so the client can write input values back into the
					// document during this callback.
					if (this._subscribedEvents2.Contains(MathcadPrimeEvents.PRP_EVENT_WORKSHEET_REQUEST_TO_UPDATE_INPUTS))
						this._events2.OnWorksheetRequestToUpdateInputs(
							engineeringDocument.FilePath,
							engineeringDocument.DocumentName,
							new ValuesSetter(new AutomationSpiritValuesSetter(setter)));
				}
			}
			catch
			{
			}
		}

		private void FireOnWorksheetInputsOutputsSelectedEvent2(IEngineeringDocument engineeringDocument, List<string> inputsList, List<string> outputsList)
		{
			try
			{
				// Unlike the first-generation selection event, this variant drops notifications
				// that carry no document.
				if (engineeringDocument == null)
					return;
				if (this.IsEventsInitialized2)
				{
					if (this._subscribedEvents2.Contains(MathcadPrimeEvents.PRP_EVENT_WORKSHEET_INPUTSOUTPUTS_SELECTED))
					{
						IMathcadPrimeInputs inputs = new Inputs(new AutomationSpiritInputs(inputsList));
						IMathcadPrimeOutputs outputs = new Outputs(new AutomationSpiritOutputs(outputsList));
						this._events2.OnWorksheetInputsOutputsSelected(engineeringDocument.FilePath, engineeringDocument.DocumentName, inputs, outputs);
					}
				}
			}
			catch
			{
			}
		}

		private void FireOnExitEvent2()
		{
			try
			{
				if (this.IsEventsInitialized2)
				{
					if (this._subscribedEvents2.Contains(MathcadPrimeEvents.PRP_EVENT_EXIT))
						this._events2.OnExit();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Creates worksheet readonly options.
		/// </summary>
		/// <returns>Worksheet readonly options.</returns>
		public IMathcadPrimeWorksheetReadonlyOptions CreateWorksheetReadonlyOptions()
		{
			try
			{
				// Returns a fresh options object for OpenEx; null only if construction throws.
				return new CMathcadPrimeWorksheetReadonlyOptions();
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Opens worksheet using user options.
		/// </summary>
		/// <param name="documentPathArg">Document full path.</param>
		/// <param name="optionsArg">IMathcadPrimeWorksheetReadonlyOptions value.</param>
		public IMathcadPrimeWorksheet3 OpenEx(string documentPathArg, IMathcadPrimeWorksheetReadonlyOptions optionsArg)
		{
			try
			{
                // Unlike Open, this path has no open-dialog check and goes straight to DoOpen with
                // the options.
                DelegateFunction0<IMathcadPrimeWorksheet> delegateMethod = () => this.DoOpen(documentPathArg, optionsArg);
                object returnObject = MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
				// Returns null when the opened worksheet does not implement the third worksheet
				// interface.
				return returnObject as IMathcadPrimeWorksheet3;
			}
			catch
			{
			}
			return null;
		}
        public void UpdateInputs()
		{
            try
            {
                // The window is both the target and the argument of UpdateInputsEngNote.
                Delegate0 delegateMethod = () => MathcadPrimeComServerManager.Instance.PrimeWindow.UpdateInputsEngNote(MathcadPrimeComServerManager.Instance.PrimeWindow);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

		private void SubscribesApplicationEvents()
		{
			// The flag makes repeated initialization calls attach the handlers only once.
			if (this._isSubscribedApplicationEvents)
				return;
            Delegate0 delegateMethod = () =>
            {
                try
                {
                    MathcadPrimeComServerManager.Instance.PrimeApp.Exit += this.OnMathcadPrimeExit;

                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentSaved += this.OnDocumentSaved;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsSelected += this.OnDocumentIOSelected;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentClosed += this.OnDocumentClosed;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentModified += this.OnDocumentModified;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentRenamed += this.OnDocumentRenamed;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratedWhenSave += this.OnDocumentInputsOutputsStatesGeneratedWhenSave;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratingBeforeSave += this.OnDocumentInputsOutputsStatesGeneratingBeforeSave;
                    
                    MathcadPrimeComServerManager.Instance.PrimeWindow.RequestToUpdateInputs += this.OnRequestToUpdateInputs;
                    // The flag is set only after the last handler is attached, so a failure part
                    // way leaves it false.
                    this._isSubscribedApplicationEvents = true;
                }
                catch
                {
                }
            };
			MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
		}

		private void UnsubscribesApplicationEvents()
		{
			// Nothing to detach when the handlers were never attached.
			if (!this._isSubscribedApplicationEvents)
				return;
            Delegate0 delegateMethod = () =>
            {
                try
                {
                    MathcadPrimeComServerManager.Instance.PrimeApp.Exit -= this.OnMathcadPrimeExit;

                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentSaved -= this.OnDocumentSaved;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsSelected -= this.OnDocumentIOSelected;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentClosed -= this.OnDocumentClosed;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentModified -= this.OnDocumentModified;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentRenamed -= this.OnDocumentRenamed;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratedWhenSave -= this.OnDocumentInputsOutputsStatesGeneratedWhenSave;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratingBeforeSave -= this.OnDocumentInputsOutputsStatesGeneratingBeforeSave;
                    
                    MathcadPrimeComServerManager.Instance.PrimeWindow.RequestToUpdateInputs -= this.OnRequestToUpdateInputs;
                    // Cleared only after all handlers are detached without error.
                    this._isSubscribedApplicationEvents = false;
                }
                catch
                {
                }
            };
            MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
		}

		void OnMathcadPrimeExit(object sender, ExitEventArgs e)
		{
			// The first sink is notified before the second; each call swallows its own failures so
			// one sink cannot block the other.
			this.FireOnExitEvent();
			this.FireOnExitEvent2();
		}

		void OnDocumentSaved(IEngineeringDocument engineeringDocument)
        {
            // Both sinks receive the file path; a null document sends nothing.
            if (engineeringDocument != null)
            {
                this.FireOnWorksheetSavedEvent(engineeringDocument.FilePath);
                this.FireOnWorksheetSavedEvent2(engineeringDocument.FilePath);
            }
        }

		void OnDocumentIOSelected(IEngineeringDocument engineeringDocument, List<string> inputsList, List<string> outputsList)
		{
            // The first sink is notified even when the document is null; the second-generation
            // call checks for that.
            this.FireOnWorksheetInputsOutputsSelectedEvent(inputsList, outputsList);
			this.FireOnWorksheetInputsOutputsSelectedEvent2(engineeringDocument, inputsList, outputsList);
		}

		void OnDocumentClosed(string documentFullName, string documentName)
		{
			// Closing, modifying and renaming reach only the second sink.
			this.FireOnWorksheetClosedEvent2(documentFullName, documentName);
		}

		void OnDocumentModified(IEngineeringDocument engineeringDocument)
		{
			this.FireOnWorksheetModifiedEvent2(engineeringDocument);
		}

		void OnDocumentRenamed(string previousFullName, string currentFullName, string previousDocName, string currentDocName)
		{
			this.FireOnWorksheetRenamedEvent2(previousFullName, currentFullName, previousDocName, currentDocName);
		}

		void OnDocumentInputsOutputsStatesGeneratedWhenSave(IEngineeringDocument engineeringDocument, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
		{
			// Host save-time state events are reported to the client with the Save operation.
			this.FireOnWorksheetStatesGeneratedEvent2(engineeringDocument, WorksheetOperations.Save, inputsOutputsStates, conflicts);
		}

		void OnDocumentInputsOutputsStatesGeneratingBeforeSave(IEngineeringDocument engineeringDocument, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
		{
			this.FireOnWorksheetStatesGeneratingEvent2(engineeringDocument, WorksheetOperations.Save, inputsOutputsStates, conflicts);
		}

		void OnRequestToUpdateInputs(IEngineeringDocument engineeringDocument, IValuesSetter setter)
        {
			this.FireOnRequestToUpdateInputsEvent2(engineeringDocument, setter);
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so the ping itself is sent
		/// through the dispatcher below.
		/// </summary>
		void OnPingClient(object sender, ElapsedEventArgs e)
		{
			// Skips this tick while an earlier ping is still running, since the timer keeps firing
			// every five seconds.
			if (_isPinging)
				return;
			// No ping is sent while the manager's CallsCounter is above zero.
			if (MathcadPrimeComServerManager.Instance.CallsCounter > 0)
				return;
            try
            {
                if (this.IsEventsInitialized2 && this._isSubscribedPing)
                {
                    Delegate0 delegateMethod = () =>
                    {
                        try
                        {
                            // Set on the dispatcher thread and cleared in finally, so a slow
                            // client suppresses overlapping pings.
                            _isPinging = true;
                            this._events2.Ping();
                        }
                        catch
                        {
                            // A failed ping is taken to mean the client has gone; the interlocked
                            // exchange lets only the first failure, across all instances since the
                            // field is static, start the shutdown.
                            int oldValue = System.Threading.Interlocked.Exchange(ref _isClosing, 1);
                            if (oldValue == 0)
                            {
                                // The timer is torn down first so no further pings fire while the
                                // application quits.
                                if (this._timer != null)
                                {
                                    this._timer.Stop();
                                    this._timer.Elapsed -= this.OnPingClient;
                                    this._timer.Dispose();
                                }
                                try
                                {
                                    // Documents are discarded; if Quit throws, the manager closes
                                    // the main window directly instead.
                                    this.Quit(SaveOption.psoDiscard);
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
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(delegateMethod, System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
			catch
			{
            }
		}

		/// <summary>
		/// Guards SubscribesApplicationEvents and UnsubscribesApplicationEvents so host handlers
		/// are attached and detached once.
		/// </summary>
		private bool _isSubscribedApplicationEvents;
		/// <summary>
		/// Created by SubscribeEvent for ping and stopped by UnsubscribeEvent, ReleaseComEvents or
		/// a failed ping.
		/// </summary>
		private Timer _timer;
		/// <summary>
		/// Checked by OnPingClient before each ping; cleared whenever the timer is torn down.
		/// </summary>
		private bool _isSubscribedPing;

		// Interlocked flag so that only one failed ping closes the application.
		private static int _isClosing;
		// True while a ping of the client is in progress.
		private static bool _isPinging;
	}
}
