/*
 * Runs Ruby code through one IronRuby engine against a replaceable script scope and reports every
 * failure to an IResponseHandler instead of throwing. The constructor creates the engine and the
 * first scope, then takes the language context that IsCodeValid uses to tell complete snippets
 * from unfinished ones. ProcessCode wraps execution in a delegate that turns exceptions into
 * messages and returns the exception object as the result. When the dispatcher getter yields a
 * dispatcher, the delegate runs on that dispatcher's thread under a ten-minute wait; otherwise it
 * runs on the caller's thread. If the wait fails, OnInvokeTimeout suspends the dispatcher thread
 * so its stack trace can be logged, then resumes it.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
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
        /// <summary>
        /// Single engine for the object's lifetime; included files, global variables and executed
        /// code all run on it.
        /// </summary>
        private readonly ScriptEngine _ironRubyEngine;
        /// <summary>
        /// Not readonly because InitializeScriptScope replaces it; every Execute call uses
        /// whichever scope is current.
        /// </summary>
        private ScriptScope _scriptScope;
        /// <summary>
        /// Taken from the engine once and used by IsCodeValid to build snippets and compiler
        /// options.
        /// </summary>
        private readonly LanguageContext _languageContext;
        private readonly IResponseHandler _responseHandler;

        /// <summary>
        /// Calls the getter on every access, so a dispatcher supplied or swapped after construction
        /// is used by the next ProcessCode.
        /// </summary>
        private Dispatcher ClientDispatcher
        {
            get
            {
                return ClientDispatcherGetter();
            }
        }

        /// <summary>
        /// The public setter lets the dispatcher source be replaced later; only this class reads
        /// it.
        /// </summary>
        public Func<Dispatcher> ClientDispatcherGetter { private get; set; }

        public FeLinesExecutioner(Func<Dispatcher> clientDispatcherGetter, IResponseHandler responseHandler)
        {
            _responseHandler = responseHandler;
            _ironRubyEngine = Ruby.CreateEngine();
            // Must follow engine creation, since it asks _ironRubyEngine for a scope.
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
            // Example: variableName "app" stores value as scope variable "global_app", then runs
            // "$app = global_app" through ProcessCode, so the assignment gets the same dispatcher
            // and error handling as any script; the helper variable stays in the scope until the
            // scope is replaced.
            string tempVariableName = "global_" + variableName;
            _scriptScope.SetVariable(tempVariableName, value);
            ProcessCode(string.Format("${0} = {1}", variableName, tempVariableName));
        }

        public bool IsCodeValid(string code)
        {
            // create a snippet for the given code
            SourceUnit source = _languageContext.CreateSnippet(code, SourceCodeKind.InteractiveCode);

            // ask the LanguageContext to get the compiler options, if any
            // pass that the COptions to the SourceUnit to get the status
            ScriptCodeParseResult props = source.GetCodeProperties(_languageContext.GetCompilerOptions(new Scope()));

            // True when the snippet parses completely or can never parse; false when it is an
            // unfinished statement, such as "def f" still missing "end", so a reader can keep
            // collecting lines.
            return props.IsCompleteOrInvalid(false);
        }

        public object ProcessCode(string code)
        {
            // -1 means no line number, so error messages get no " (Line n)" suffix.
            return ProcessCode(code, -1);
        }

        public object ProcessCode(string code, int currentLineNumber)
        {
            string lineNumberInfo = string.Empty;
            if (currentLineNumber != -1)
            {
                lineNumberInfo = string.Format(" (Line {0})", currentLineNumber);
            }

            object res;
            // Each error is reported to the response handler and the caught exception is returned
            // as the result, so callers get a value rather than a throw; the string parameter is
            // ignored in favour of the captured code.
            var dFunc = new DelegateFunction1<object, string>((param0) =>
                                                               {
                                                                   try
                                                                   {
                                                                       try
                                                                       {
                                                                           return _ironRubyEngine.Execute(code, _scriptScope);
                                                                       }
                                                                       catch (COMException ce)
                                                                       {
                                                                           // A COMException is reported and the code runs once
                                                                           // more; a second failure escapes this inner try and
                                                                           // is handled by the outer catches.
                                                                           _responseHandler.WriteLine(string.Format("COMException occurred{0}: {1}",
                                                                                                                    lineNumberInfo,
                                                                                                                    ce.Message));
                                                                           // Call again once; if it fails again the exception is handled below.
                                                                           return _ironRubyEngine.Execute(code, _scriptScope);
                                                                       }
                                                                   }
                                                                   catch (MissingMethodException mme)
                                                                   {
                                                                       _responseHandler.ShowError(string.Format("Method Missing{0}: {1}", lineNumberInfo, mme.Message));
                                                                       return mme;
                                                                   }
                                                                   catch (SyntaxErrorException se)
                                                                   {
                                                                       _responseHandler.ShowError(string.Format("Syntax Error{0}: {1}", lineNumberInfo, se.Message));
                                                                       return se;
                                                                   }
                                                                   catch (ArgumentException ae)
                                                                   {
                                                                       _responseHandler.ShowError(string.Format("Invalid Argument{0}: {1}\n{2}:{3}",
                                                                                                                lineNumberInfo, code, ae.Message, ae.Data));
                                                                       return ae;
                                                                   }
                                                                   catch (NotImplementedException ni)
                                                                   {
                                                                       // Reports the declaring type and method from
                                                                       // TargetSite rather than the exception message.
                                                                       _responseHandler.ShowError(string.Format("Method or Property not implemented{0}: {1}.{2}",
                                                                                                                lineNumberInfo, ni.TargetSite.DeclaringType, ni.TargetSite.Name));
                                                                       return ni;
                                                                   }
                                                                   catch (Exception ex)
                                                                   {
                                                                       _responseHandler.ShowError(string.Format("An Exception occurred{0}: {1}", lineNumberInfo, ex.Message));
                                                                       // The inner exception's message is shown as a second
                                                                       // error line when present.
                                                                       if (ex.InnerException != null)
                                                                       {
                                                                           _responseHandler.ShowError(ex.InnerException.Message);
                                                                       }
                                                                       // Echoes the failing code so the message can be
                                                                       // matched to its input.
                                                                       _responseHandler.ShowError(string.Format("When executing the following code{0}:\n{1}", lineNumberInfo, code));
                                                                       return ex;
                                                                   }
                                                               });
            // Read once so the invoke and both waits below use the same dispatcher.
            Dispatcher dispatcher = ClientDispatcher;
            if (dispatcher != null)
            {
                // Ten minutes bounds the wait for the code to finish; its TotalSeconds, 600, is
                // also passed to the idle wait.
                var timeSpan = new TimeSpan(0, 10, 0);

                // Queues the delegate on the dispatcher's thread at normal priority with code as
                // its argument; this thread then blocks on Wait.
                DispatcherOperation operation = dispatcher.BeginInvoke(DispatcherPriority.Normal, dFunc, code);

                // Any status other than Completed, such as a timeout, is reported through
                // OnInvokeTimeout instead of throwing.
                if (operation.Wait(timeSpan) != DispatcherOperationStatus.Completed)
                {
                    OnInvokeTimeout("Invoke code timed out or failed: " + code);
                }
                else if (!(dispatcher.Thread.WaitForIdle((int)timeSpan.TotalSeconds)))
                {
                    // Reached only after the code completed, when the dispatcher thread then fails
                    // to go idle in time.
                    OnInvokeTimeout("Wait for idle timed out or failed: " + code);
                }
                // Read whichever branch ran above, so a timeout report does not stop a value from
                // being returned.
                res = operation.Result;
            }
            else
            {
                // No dispatcher: the delegate runs synchronously on the calling thread with the
                // same error handling.
                res = dFunc(code);
            }

            return res;
        }

        private void OnInvokeTimeout(string message)
        {
            // Reported first, so the failure is visible even if the logging below fails.
            _responseHandler.ShowError("BuildException: " + message);

            bool threadSuspended = false;
            Dispatcher dispatcher = null;
            try
            {
                dispatcher = ClientDispatcher;
                // Only a thread in the Running state is suspended before its stack is captured; a
                // thread in any other state is logged as found.
                if (dispatcher.Thread.ThreadState == System.Threading.ThreadState.Running)
                {
                    dispatcher.Thread.Suspend();
                    threadSuspended = true;
                }

                IApplicationLogger logger = AppServiceRegistry.GetService<IApplicationLogger>();

                // Captures the dispatcher thread's stack with file information and logs it with
                // the message; the logger returns the file name shown next.
                string logFileName = logger.WriteToLog("InvokeTimeout", message + "\n" + new StackTrace(dispatcher.Thread, true));
                // Shows the machine name and the returned log file name together.
                _responseHandler.ShowInfo(string.Format(@"Log on machine \\{0}, file name ""{1}""", Environment.MachineName, logFileName));
            }
            catch (Exception e)
            {
                // Any failure while suspending or logging is reported rather than thrown.
                _responseHandler.ShowError("BuildException: Exception when attempted to log stack trace: " + e.Message);
            }
            finally
            {
                // Resumes only a thread this method suspended, leaving a thread in any other state
                // as it was.
                if (threadSuspended)
                {
                    dispatcher.Thread.Resume();
                }
            }
        }

        public void InitializeScriptScope()
        {
            // Replaces the scope; variables set on the old one, including DefineGlobalVariable's
            // helpers, are no longer visible to later code.
            _scriptScope = _ironRubyEngine.CreateScope();
        }
    }
}
