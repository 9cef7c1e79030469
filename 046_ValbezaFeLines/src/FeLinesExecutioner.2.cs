/*
 * Runs Ruby code through one IronRuby engine and a shared script scope, so variables set by one
 * call are seen by later ones. When the getter supplies a dispatcher, code is posted to that
 * thread and waited on with a timeout, and then that thread is waited on until it is idle;
 * otherwise the code runs on the calling thread. Script errors are reported through the response
 * handler and returned, not thrown. Consecutive timeouts are counted, and at three they latch an
 * abort flag that turns all later code calls into no-ops.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using IronRuby;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Hosting.Providers;
using Microsoft.Scripting.Runtime;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
	public class FeLinesExecutioner : IFeLinesExecutioner
	{
		private readonly ScriptEngine _ironRubyEngine;
		private ScriptScope _scriptScope;
		private readonly LanguageContext _languageContext;
		private readonly IResponseHandler _responseHandler;
		/// <summary>
		/// Counts consecutive failed waits. A call whose invoke and idle waits both succeed resets
		/// it to zero, and the no-dispatcher path leaves it unchanged.
		/// </summary>
		private int _timeoutsCount;
		private const int _timeoutsCountToAbort = 3;
		/// <summary>
		/// Invoked on every ClientDispatcher read, so the dispatcher can change or appear after
		/// construction. A null result makes code run on the caller's thread.
		/// </summary>
		public Func<Dispatcher> ClientDispatcherGetter { private get; set; }

		private Dispatcher ClientDispatcher
		{
			get { return ClientDispatcherGetter.Invoke(); }
		}

		/// <summary>
		/// Once true, this stays true for the object's life, and ProcessCode then returns null
		/// without running anything.
		/// </summary>
		public bool AbortedOnTimeoutsCount { get; private set; }

		public bool NoTimeout { set; get; }

		public FeLinesExecutioner(Func<Dispatcher> clientDispatcherGetter, IResponseHandler responseHandler)
		{
			_responseHandler = responseHandler;
			_ironRubyEngine = Ruby.CreateEngine();
			InitializeScriptScope();
			_languageContext = HostingHelpers.GetLanguageContext(_ironRubyEngine);
			ClientDispatcherGetter = clientDispatcherGetter;
		}

		public void IncludeFile(string filePath)
		{
			_ironRubyEngine.RequireFile(filePath);
		}

		public void DefineGlobalVariable(string variableName, object value)
		{
			// Example: name "app" stores the value as scope variable global_app, then runs "$app =
			// global_app" so scripts can read it as the global $app. This goes through
			// ProcessCode, so it is dispatched, and skipped after an abort, like any other code.
			string text = "global_" + variableName;
			_scriptScope.SetVariable(text, value);
			ProcessCode($"${variableName} = {text}");
		}

		public bool IsCodeValid(string code)
		{
			// Returns false only when the snippet is unfinished (an incomplete token or
			// statement). Complete code and syntactically broken code both return true, so a
			// caller can stop collecting lines and let execution report the error.
			SourceUnit sourceUnit = _languageContext.CreateSnippet(code, SourceCodeKind.InteractiveCode);
			return SourceCodePropertiesUtils.IsCompleteOrInvalid(
				sourceUnit.GetCodeProperties(_languageContext.GetCompilerOptions(new Scope())), false);
		}

		public object ProcessCode(string code)
		{
			// -1 is the marker for no line number; error messages then omit the "(Line n)" part.
			return ProcessCode(code, -1);
		}

		public object ProcessCode(string code, int currentLineNumber)
		{
			if (AbortedOnTimeoutsCount)
			{
				return null;
			}

			string lineNumberInfo = string.Empty;
			if (currentLineNumber != -1)
			{
				lineNumberInfo = $" (Line {currentLineNumber})";
			}

			// Each catch reports a message suited to the exception type and returns the exception
			// itself as the result, so script failures never propagate to the caller. The specific
			// types must stay ahead of the general Exception clause.
			DelegateFunction1<object, string> action = delegate(string codeToExecute)
			{
				try
				{
					var r = _ironRubyEngine.Execute(code, _scriptScope);
					return r;
				}
				catch (MissingMethodException x)
				{
					_responseHandler.ShowError($"Method Missing{lineNumberInfo}: {x.Message}");
					return x;
				}
				catch (SyntaxErrorException x)
				{
					_responseHandler.ShowError($"Syntax Error{lineNumberInfo}: {x.Message}");
					return x;
				}
				catch (ArgumentException x)
				{
					_responseHandler.ShowError(
						$"Invalid Argument{lineNumberInfo}: {code}\n{x.Message}:{x.Data}");
					return x;
				}
				catch (NotImplementedException x)
				{
					_responseHandler.ShowError(
						$"Method or Property not implemented{lineNumberInfo}: {x.TargetSite.DeclaringType}.{x.TargetSite.Name}");
					return x;
				}
				catch (Exception x)
				{
					_responseHandler.ShowError(
						$"An exception of type {x.GetType()} was thrown{lineNumberInfo}: {x.Message}");
					if (x.InnerException != null)
					{
						_responseHandler.ShowError(x.InnerException.Message);
					}

					_responseHandler.ShowError($"When executing the following code{lineNumberInfo}:\n{code}");
					return x;
				}
			};
			object returnValue;
			if (ClientDispatcher != null)
			{
				// -1 ms is an infinite wait; otherwise the limit is ten minutes. The invoke wait
				// and the idle wait each get the full timeout, so one call can block for up to
				// twenty minutes.
				TimeSpan timeout = NoTimeout
					? TimeSpan.FromMilliseconds(-1.0)
					: new TimeSpan(0, 10, 0);
				DispatcherOperation dispatcherOperation = ClientDispatcher.BeginInvoke(DispatcherPriority.Normal, action, code);
				// Any status other than Completed means the wait timed out or the operation was
				// aborted, and the idle wait is then skipped.
				if (dispatcherOperation.Wait(timeout) != DispatcherOperationStatus.Completed)
				{
					OnInvokeTimeout("Invoke code timed out or failed: " + code);
				}
				else if (!WpfUtils.WaitForIdle(ClientDispatcher.Thread, timeout))
				{
					OnInvokeTimeout("Wait for idle timed out or failed: " + code);
				}
				else
				{
					// Only a fully successful call clears the count, so only consecutive failures
					// add up.
					_timeoutsCount = 0;
				}

				// Read even after a failed wait, when the operation may not have produced a value
				// yet.
				returnValue = dispatcherOperation.Result;
			}
			else
			{
				// Runs synchronously on the calling thread with no timeout.
				returnValue = action.Invoke(code);
			}

			// Example: three calls in a row that time out bring the count to 3 and set the abort
			// flag. A success in between resets the count and avoids it.
			if (_timeoutsCount >= 3)
			{
				AbortedOnTimeoutsCount = true;
			}

			return returnValue;
		}

		/// <summary>
		/// The client thread is suspended only if it is Running, because capturing another thread's
		/// stack trace needs that thread suspended. In any other state the capture can throw, and
		/// the catch reports it. The finally resumes only a thread this method suspended.
		/// </summary>
		private void OnInvokeTimeout(string message)
		{
			_timeoutsCount++;
			_responseHandler.ShowError($"BuildException: {message}");
			bool flag = false;
			try
			{
				if (ClientDispatcher.Thread.ThreadState == System.Threading.ThreadState.Running)
				{
					ClientDispatcher.Thread.Suspend();
					flag = true;
				}

				// The logger's return value is shown as the log file name, together with this
				// machine's host name.
				string text = AppServiceRegistry.GetService<IApplicationLogger>()
					.WriteToLog("InvokeTimeout", message + "\n" + new StackTrace(ClientDispatcher.Thread, true));
				_responseHandler.ShowInfo(
					$"Log on machine \\\\{Dns.GetHostName()}, file name \"{text}\"");
			}
			catch (Exception ex)
			{
				_responseHandler.ShowError($"BuildException: Exception when attempted to log stack trace: {ex.Message}");
			}
			finally
			{
				if (flag)
				{
					ClientDispatcher.Thread.Resume();
				}
			}
		}

		/// <summary>
		/// Replaces the scope. Variables held by the previous scope, including the global_ copies
		/// made by DefineGlobalVariable, are no longer reachable through it.
		/// </summary>
		public void InitializeScriptScope()
		{
			_scriptScope = _ironRubyEngine.CreateScope();
		}
	}
}
