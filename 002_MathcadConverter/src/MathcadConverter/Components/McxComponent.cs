using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Mpl.Run;
using VSINTERFACESLib;
using Microsoft.Win32;

namespace MathcadConverter.Components
{
	/// <summary>
	/// This class represents a .NET component that implements IVSItemContainerExec interface.
	/// The class also implements standard Excel Component methods:
	/// Initialize(), Eval(), McError().
	/// </summary>
	[ComVisible(true), ProgId("MathcadConverter.McxComponent")]
	[Guid("B7C51920-7BF4-4F0C-8BF2-AC855C4634C3")]
	public class McxComponent : IMcxComponent, IVSItemContainerExec
	{
		/// <summary>
		/// Guards against re-entrant Eval, which Application.DoEvents in the wait loop can cause.
		/// </summary>
		private bool running = false;
		private IVSObjectExec2 executive;
		private Exception lastError;
		/// <summary>
		/// Positive while a step is pending; Stepped resets it to zero to end the wait loop.
		/// </summary>
		private int key = 0;
		/// <summary>
		/// The registry is read once per process; any positive ThreadsPerDoc selects the sleeping
		/// wait instead of pumping messages.
		/// </summary>
		private static readonly bool MultiThreaded = ThreadsPerDocument > 0;

		// get configure store
		private static int ThreadsPerDocument
		{
			get
			{
				try
				{
					// The machine-wide key comes first; the per-user key is the fallback. If
					// neither exists, the resulting exception yields 1.
					RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey(
						"SOFTWARE\\VALBEZA\\Mathcad Converter\\Mathcad Converter 7.0.0.0\\Default\\AppSettings");
					if (softwareKey == null)
					{
						softwareKey = Registry.CurrentUser.OpenSubKey(
							"SOFTWARE\\VALBEZA\\Mathcad Converter\\Mathcad Converter 7.0.0.0\\AppSettings");
					}
					// A value that is not a DWORD fails the cast and also falls back to 1.
					object threadsPerDoc = softwareKey.GetValue("ThreadsPerDoc");
					if (threadsPerDoc == null)
						return 1;
					else
						return (int)threadsPerDoc;
				}
				catch (Exception)
				{
					return 1;
				}
			}
		}

		#region McxComponent member properties

		public object Origin
		{
			get { return Exports.GetProperty(executive, "Origin"); }
			set { Exports.SetProperty(executive, "Origin", value); }
		}

		public object CWD
		{
			get { return Exports.GetProperty(executive, "CWD"); }
			set { Exports.SetProperty(executive, "CWD", value); }
		}

		public IVSObjectExec2 Executive
		{
			get { return this.executive; }
		}

		public Exception LastError
		{
			get { return lastError; }
		}

		#endregion 

		// helper function, introduced to parry wourkaround in excel regarding matrix input port
		bool FixInputs(ref object[] inputs, ref uint nInputs, ref uint nOutputs)
		{
			// inputs are OK
			if (inputs.Length == nInputs)
				return false;

			// Case one: one matrix argument whose column count equals the port count is spread
			// across the ports from row 0; for example, a 1x3 matrix feeds 3 ports.
			if (nInputs > 1 && inputs.Length == 1)
			{
				IMatrixValue mat = inputs[0] as IMatrixValue;

				if (mat != null && mat.Cols == nInputs)
				{
					inputs = new object[nInputs];
					for (int i = 0; i < nInputs; i++)
						inputs[i] = mat.GetElement(0, i);
					return false;
				}
			}
			else if (nInputs == 1 && inputs.Length > 1)
			{
				// Case two: a single-port executive is widened to fit all arguments; returning
				// true makes Eval restore the original count.
				nInputs = (uint)inputs.Length;
				executive.SetNumPorts(nInputs, nOutputs, false);
				return true;
			}

			// Any other mismatch, such as 2 arguments for 3 ports, is rejected.
			throw new Exception("Wrong number of Arguments");
		}

		// populates the entire input queue
		void CreateInputQueue(uint nInputs, ref McxInput[] minputs, object[] inputs, Lorrevex.UnitSystem unitSystem)
		{
			for (uint i = 0; i < nInputs; ++i)
			{
				minputs[i] = new McxInput();
				// A value that is not an engine Value converts to null, leaving that port not
				// ready.
				minputs[i].Data = VSValueFactory.AutomationToVSData(inputs[i], unitSystem);

				executive.SetInput(i, minputs[i]);
			}
		}

		// populates the entire output queue
		void CreateOutputQueue(uint nOutputs, ref McxOutput[] moutputs)
		{
			for (uint i = 0; i < nOutputs; ++i)
			{
				moutputs[i] = new McxOutput();
				executive.SetOutput(i, moutputs[i]);
			}
		}

		#region IMcxComponent member methods

		// sets/releases the IVSExecutive interface pointer
		public void Initialize(object any)
		{
			// A null argument with an existing executive fully releases it; the reference is then
			// set to null.
			if (any == null && executive != null)
			{
				Exports.ReleaseAll(executive);
			}

			executive = (IVSObjectExec2)any;
		}

		public void McError(bool bSet)
		{
			if (executive != null)
				executive.Error(bSet ? 1 : 0);
		}

		// evaluates the component and constructs a return value
		public object[] Eval(object[] inputs, object unitSystem)
		{
			// Only the check and set of running is locked; a concurrent caller gets null instead
			// of an error.
			lock (this)
			{
				if (running)
				{
					return null;
				}
				else
					running = true;
			}
			// Error() callbacks raised while stepping store their message here, and that error
			// takes priority over whatever exception follows.
			lastError = null;

			try
			{
				// get desired #inputs
				uint nInputs = 0, nOutputs = 0;
				executive.GetNumPorts(ref nInputs, ref nOutputs);
				uint originalInputs = nInputs;

				// adjust inputs if necessary
				bool changedInputs = FixInputs(ref inputs, ref nInputs, ref nOutputs);

				try
				{
					// create input & output queues
					McxInput[] minputs = new McxInput[nInputs];
					// These KeepAlive calls sit before the queues are filled, so they do not
					// extend the arrays' lifetime; the executive holds the port objects itself.
					GC.KeepAlive(minputs);
					CreateInputQueue(nInputs, ref minputs, inputs, unitSystem as Lorrevex.UnitSystem);
					McxOutput[] moutputs = new McxOutput[nOutputs];
					GC.KeepAlive(moutputs);
					CreateOutputQueue(nOutputs, ref moutputs);

					// begin evaluation
					key = 1;
					// The executive must be in the default state before Step; the finally block
					// always returns it to P_NONE.
					executive.StateChange(VSAPPSTATE.P_DEFAULT);

					try
					{
						executive.Step(ref key);

						// using key ensures that compy reenters correctly w/ KeyPressed (Stepped method returns right away);
						// app.DoEvents is time-expensive
						while (key > 0)
						{
							// Single-threaded hosts must pump messages so Stepped can be delivered
							// on this thread; otherwise the loop would never end.
							if (MultiThreaded) Thread.Sleep(0);
							else Application.DoEvents();
						}
					}
					finally
					{
						// After a normal finish key goes from 0 to -1; after an exception it drops
						// by one.
						Interlocked.Decrement(ref key);
						executive.StateChange(VSAPPSTATE.P_NONE);
					}

					// if everything gone ok, create return value
					if (nOutputs == 0) return null;
					object[] outputs = new object[nOutputs];

					for (uint i = 0; i < nOutputs; ++i)
					{
						outputs[i] = VSValueFactory.VSDataToAutomation(moutputs[i].Data, unitSystem as Lorrevex.UnitSystem);
						// An output port that was never sent a value converts to null and fails
						// the whole evaluation.
						if (outputs[i] == null)
							throw new Exception("null pointer");
					}

					return outputs;
				}
				finally
				{
					// inputs changed - revert                    
					if (changedInputs)
						executive.SetNumPorts(originalInputs, nOutputs, false);
				}
			}
			catch (Exception thrown)
			{
				// An error reported through Error() replaces the generic exception that followed
				// it.
				if (lastError == null)
					lastError = thrown;
				throw lastError;
			}
			finally
			{
				// Cleared on every exit of the evaluation that set it. The concurrent-call early
				// return sits before the try, so it leaves the flag to the evaluation in progress.
				running = false;
			}
		}

		#endregion

		#region IVSItemContainerExec methods

		public void Stepped(IVSObject lpVSObject, ref int lpKey)
		{
			// Ends the busy wait in Eval by setting the shared key to zero.
			key = lpKey = 0;
		}

		public void GetAppState(IVSObject lpVSObject, ref VSAPPSTATE pState)
		{
			pState = VSAPPSTATE.P_DEFAULT;
		}

		public void Error(IVSObject lpVSObject, string pcszError)
		{
			McError(true);
			// Stored so that Eval rethrows this message instead of a generic failure.
			lastError = new AppException(pcszError);
		}

		public void SetAppState(IVSObject lpVSObject, VSAPPSTATE vsState)
		{
		}

		#endregion
	}
}
