namespace Mathcad.Components
{
	using System;
	using System.Reflection;
	using System.Threading;
	using System.Runtime.InteropServices;
	using Microsoft.Win32;
	using Microsoft.VisualStudio.OLE.Interop;
	using VSINTERFACESLib;
	using Mathcad.Automation;
	using Mpl.Run;

	/// <summary>
	/// Visual component object.
	/// </summary>
	[
		Guid("768BA623-0A1A-11E0-887C-11F8E2A8C36C"),
		ComVisible(true), ProgId("Mathcad.McxComponent")
	]
	public class McxComponent : IMcxComponent, IVSItemContainerExec
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="McxComponent" /> class.
		/// </summary>
		public McxComponent()
		{
		}

		// implementation of IMcxComponent
		/// <summary>
		/// Gets or sets the component's origin.
		/// </summary>
		public object Origin
		{
			get {
				return Utilities.GetProperty(executive, "Origin");
			}
			set {
				Utilities.SetProperty(executive, "Origin", value);
			}
		}

		/// <summary>
		/// Gets or sets the component's current directory.
		/// </summary>
		public object CWD
		{
			get {
				return Utilities.GetProperty(executive, "CWD");
			}
			set {
				Utilities.SetProperty(executive, "CWD", value);
			}
		}

		/// <summary>
		/// Gets the component's executive.
		/// </summary>
		public IVSObjectExec2 Executive
		{
			get { return executive; }
		}

		/// <summary>
		/// Gets the exception associated with the last thrown error.
		/// </summary>
		public Exception LastError
		{
			get { return lastError; }
		}

		// implementation of IVSItemContainerExec
		/// <summary>
		/// Sets the component's executive, releasing the current one when null is passed.
		/// </summary>
		/// <param name="any">Executive.</param>
		public void Initialize(object any)
		{
			// Passing null releases every reference to the current executive; a non-null value
			// replaces it without releasing the old one.
			if (any == null && executive != null)
				Utilities.ReleaseAll(executive);
			executive = (IVSObjectExec2)any;
		}

		/// <summary>
		/// Simulates a Mathcad evaluation of Mathcad operator <b>error()</b>.
		/// </summary>
		/// <param name="bSet">Optional.  If true or omitted, indicates an evaluation error condition.</param>
		public void McError(bool bSet)
		{	// fake processing a Mathcad error for a single test
			// With no executive attached the error signal is dropped.
			if (executive != null)
				executive.Error(bSet? 1:0);
		}

		/// <summary>
		/// Simulates an evaluation of the underlying component.
		/// </summary>
		/// <param name="inputs">Input array</param>
		/// <param name="reserved">Reserved for future use.  Set to null.</param>
		/// <returns>An array object.</returns>
		public object[] Eval(object[] inputs, object reserved)
		{	// evaluate the component
			// The flag is tested and set under the lock, so a re-entrant Eval (for example, from
			// DoEvents below) returns null instead of nesting.
			lock (this) {
				if (running)
					return null;
				running = true;
			}
			lastError = null;
			try {
				// fit outer scaling profile
				UnitAction action = ShouldScale()?
					reserved==null? UnitAction.Normalize: UnitAction.Simplify :
				                    UnitAction.None;

				// determine the number of ports on the component
				uint nInputs = 0, nOutputs = 0;
				executive.GetNumPorts(ref nInputs, ref nOutputs);
				// The original count is kept so the port count can be restored if FixInputs widens
				// it.
				uint nOriginal = nInputs;

				// alternate args to old callers
				bool restore = FixInputs(ref inputs, ref nInputs, ref nOutputs);
				// This finally restores the port count even when evaluation throws.
				try {
					/* use the inputs array until we use real component queue-based I/O (slower) */
					McxInput[] minputs = new McxInput[nInputs];
					GC.KeepAlive(minputs);
					CreateInputQueue(nInputs, ref minputs, inputs, action);

					McxOutput[] moutputs = new McxOutput[nOutputs];
					GC.KeepAlive(moutputs);
					CreateOutputQueue(nOutputs, ref moutputs, action);

					// start the component
					key = 1;
					// key starts at 1; the Stepped callback sets it to 0, which ends the wait loop
					// below.
					executive.StateChange(VSAPPSTATE.VSAPPSTATE_RUN);
					try {
						executive.Step(ref key);
						// Spins until Stepped clears key; without multithreading, messages are
						// pumped so the callback can arrive on this thread.
						while (key > 0) {
							if (MultiThreaded)
								Thread.Sleep(0);
							else
								System.Windows.Forms.Application.DoEvents();
						}
					} finally {
						// The component is always returned to the suspended state, even when
						// stepping throws.
						Interlocked.Decrement(ref key);
						executive.StateChange(VSAPPSTATE.VSAPPSTATE_SUSPENDED);
					}

					// return outputs as objarray
					if (nOutputs == 0)
						return null;
					object[] outputs = new Object[nOutputs];
					for (uint i = 0; i < nOutputs; i++) {
						// Every output must convert to a non-null value, or the whole evaluation
						// fails.
						outputs[i] = VSValueFactory.Instance.VSDataToAutomation(moutputs[i].Data);
						if (outputs[i] == null)
							throw new Exception("null pointer");
					}
					return outputs;
				}
				finally {
					if (restore)
						executive.SetNumPorts(nOriginal, nOutputs, false);
				}
			}
			catch (Exception except) {
				// An error reported earlier through Error() takes precedence over the exception
				// caught here.
				if (this.lastError == null)
					this.lastError = except;
				throw lastError;
			}
			finally {
				// The running flag is cleared on every path, so a failed evaluation does not block
				// later ones.
				running = false;
			}
		}

		/// <summary>
		/// Informs a Visual Component that this step has been executed, as one of multiple steps per execution.
		/// </summary>
		/// <param name="lpVSObject">Pointer to a VSObject interface describing the calling object.</param>
		/// <param name="lpKey">Pointer to integer storage containing a step key. On entry, the value of key may be 0, or greater than 0, to signal more steps demand. On exit, the callee sets key to zero to finalize a multistep, or non-zero to signal additional steps.</param>
		public void Stepped(IVSObject lpVSObject, ref int lpKey)
		{
			// Any completed step finishes the evaluation; further steps are never requested.
			key = lpKey = 0;
		}

		/// <summary>
		/// Returns the current application state.
		/// </summary>
		/// <param name="lpVSObject">Pointer to a VSObject interface describing the calling object.</param>
		/// <param name="pState">Pointer to storage containing the VSAPPSTATE state.</param>
		public void GetAppState(IVSObject lpVSObject, ref VSAPPSTATE pState)
		{
			pState = VSAPPSTATE.VSAPPSTATE_RUN;
		}

		/// <summary>
		/// Sets a process error condition or code and text message.
		/// </summary>
		/// <remarks>
		/// Execution of a component may be suspended on input demands. In such cases, errors
		/// are reported out of step from other messaging through this interface. The executive should provide
		/// context scoping for identifying a Visual Component’s actions. Individual Visual Components should not
		/// register for additional event sinking or private interface access unless justified. Message Queues offer
		/// a generalized and scalable mechanism to collect those and similar actions as needed.
		/// Implementations of IVSObjectExec exist to provide context and set a flag showing the Visual Component
		/// has thrown an error. Upon the next request for access, an implementation of IVSItemContainer returns the
		/// error code STG_E_ABNORMALAPIEXIT for all requests. IVSObjectExec2 provides the additional methods
		/// Error and ErrorEx to allow a Visual Component to signal the executive encountered an error. ErrorEx
		/// passes in a plain language error description the application can use to inform users. This removes the
		/// burden on application developers to determine the numeric error codes for abnormal API exits in each
		/// release of the compute engine. The implementation of Error and ErrorEx may simultaneously set a visual
		/// mark on an application, for example, changing the color of a component.
		/// </remarks>
		/// <param name="lpVSObject">Pointer to a VSObject interface describing the calling object.</param>
		/// <param name="pcszError">Null-terminated string containing the error text message.</param>
		public void Error(IVSObject lpVSObject, string pcszError)
		{
			this.McError(true);
			// The stored exception is what Eval rethrows, so the component's message reaches the
			// caller.
			lastError = new AppException(pcszError);
		}

		/// <summary>
		/// Sets the current application state.
		/// </summary>
		/// <param name="lpVSObject">Pointer to a VSObject interface describing the calling object.</param>
		/// <param name="vsState">VSAPPSTATE to set.</param>
		public void SetAppState(IVSObject lpVSObject, VSAPPSTATE vsState)
		{
		}

		// private help

		/// <summary>
		/// Determines whether scaling is needed.
		/// </summary>
		/// <returns>True if scaling is needed, false otherwise.</returns>
		private bool ShouldScale()
		{
			IOleObject oleObject = executive as IOleObject;
			if (oleObject == null)
				return false;
			Guid clsid;
			oleObject.GetUserClassID(out clsid);
			string progid = Utilities.ProgIDFromCLSID(ref clsid);
			// Matching is by prefix, so "Mathcad.Excel.Component.1" matches the
			// "Mathcad.Excel.Component" entry.
			if (Array.Find(PROGIDS, (s => progid.StartsWith(s))) != null)
				return true;
			return false;
		}

		/// <summary>
		/// Fixes legacy input behavior not done by VBA components.
		/// </summary>
		/// <param name="inputs">Input array</param>
		/// <param name="nInputs">Number of component inputs</param>
		/// <param name="nOutputs">Number of outputs inputs</param>
		/// <returns>True if we need to fix legacy, false otherwise.</returns>
		private bool FixInputs(ref object[] inputs, ref uint nInputs, ref uint nOutputs)
		{	// alternate args to old callers
			// Matching counts need no change.
			if (inputs.Length == nInputs)
				return false;
			// One 1x3 matrix given to a three-input component is split into its three row-0
			// elements.
			if (nInputs > 1 && inputs.Length == 1) {
				IMatrixValue input = inputs[0] as IMatrixValue;
				if (input != null && input.Cols == nInputs) {
					inputs = new object[nInputs];
					for (var i = 0; i < nInputs; i++)
						inputs[i] = input.GetElement(0, i);
					return false;
				}
			}
			// A one-input component given four arguments is widened to four ports; true tells Eval
			// to restore one port afterwards.
			if (nInputs == 1 && inputs.Length > 1) {
				nInputs = (uint)inputs.Length;
				executive.SetNumPorts(nInputs, nOutputs, false);
				return true;
			}
			throw new Exception("Wrong number of Arguments");
		}

		/// <summary>
		/// Create input queues.
		/// </summary>
		/// <param name="nInputs">Number of inputs</param>
		/// <param name="minputs">Pointer to McxInputs object</param>
		/// <param name="inputs">Array of object inputs</param>
		/// <param name="action">Unit action flag</param>
		private void CreateInputQueue(uint nInputs, ref McxInput[] minputs, object[] inputs, UnitAction action)
		{
			for (uint i = 0; i < nInputs; i++) {
				minputs[i] = new McxInput(action);
				// copy the data
				minputs[i].Data = VSValueFactory.Instance.AutomationToVSData(inputs[i]) as VSDataValue;
				executive.SetInput(i, minputs[i]);
			}
		}

		/// <summary>
		/// Create output queues.
		/// </summary>
		/// <param name="nOutputs">Number of outputs</param>
		/// <param name="moutputs">Pointer to McxOutputs object</param>
		/// <param name="action">Unit action flag</param>
		private void CreateOutputQueue(uint nOutputs, ref McxOutput[] moutputs, UnitAction action)
		{
			for (uint i = 0; i < nOutputs; i++) {
				moutputs[i] = new McxOutput(action);
				executive.SetOutput(i, moutputs[i]);
			}
		}

		/// <summary>
		/// Gets the app's threads per document setting from the registry.
		/// </summary>
		private static int ThreadsPerDocument
		{
			get {
				try {
					RegistryKey findKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Selnozo\Mathcad 15\Default\AppSettings");
					if (findKey == null)
						findKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Selnozo\Mathcad 15\AppSettings");
					// A missing key or non-integer value falls through to the catch and yields 1.
					object num = findKey.GetValue("ThreadsPerDoc");
					if (num == null)
						return 1;
					return (int)num;
				}
				catch (Exception) {
					return 1;
				}
			}
		}

		// Report and define data members
		private static readonly string[] PROGIDS = new String[] {
			// identifiers for desktop components that do handle integrated unit systems
			"Mathcad.Matlab.Component",
			"Mathcad.ScriptedObject.Component",
			"Mathcad.Buddy.Component",
			"Mathcad.User.Component",
			"Mathcad.Picture.Component",
			"Mathcad.SPlus.Component",
			"Mathcad.SPlusGraph.Component",
			"Mathcad.Axum2D.Component",
			"Mathcad.Axum3D.Component",
			"Mathcad.InputTable.Component",
			"Mathcad.OutputTable.Component",
			"Mathcad.FileRead.Component",
			"Mathcad.FileWrite.Component",
			"Mathcad.DataImport.Component",
			"Mathcad.Excel.Component",
			"Mathcad.ODBCRead.Component",
			"Mathcad.Web.Control",
			"Mathcad.3DPlot.Component",
};

		/// <summary>
		/// Read once per process; with the default of 1 this is true unless the setting is 0 or
		/// below.
		/// </summary>
		private static readonly bool MultiThreaded = (ThreadsPerDocument > 0);

		private bool running;
		private IVSObjectExec2 executive; // our component's executive
		private Exception lastError; // last error message
		private int key; // stepping key
	}
}
