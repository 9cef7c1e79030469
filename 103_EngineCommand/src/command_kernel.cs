/*
 * Runs a text command loop that takes requests from a queue or the console and evaluates each
 * through the current document, holding the region and exception types that go with it. Static
 * defaults are copied into each kernel's fields when it is built, and Initialize makes sure there
 * is a current document before any request starts. ProcessRequests goes through NextRequest, then
 * ProcessRequest, then GetResult (StartRequest followed by CurrentDocument.GetValue), and finally
 * PrintResult. Documents live in a list that SelectDocument reorders so the most recently chosen
 * one sits last. Regions register with their document, and Unload tears down children and closes
 * wait handles.
 */
using Engine.Command;
using Engine.Misc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Engine.Command
{
    /// <summary>
    /// Holds process-wide defaults and settings in static fields and per-kernel state in instance
    /// fields. It keeps the list of registered documents and picks the current one, which the base
    /// editor type exposes through m_CurrentDocument.
    /// </summary>
    public class CommandKernel : VirtualEditor
    {
        #region default parameters

        private static string s_DefaultAppData = "";
        private static string s_DefaultAssemblyPath = AppDomain.CurrentDomain.BaseDirectory;
        private static bool s_DefaultBatchMode = true;
        /// <summary>
        /// One queue object serves as the default. Every kernel built without assigning
        /// CommandQueue holds this same queue, so requests enqueued through one such kernel are
        /// seen by the others.
        /// </summary>
        private static Queue<CommandPair> s_DefaultCommandQueue = new Queue<CommandPair>();
        private static bool s_DefaultPrefixSuccess = false;
        /// <summary>
        /// Documents listed here are copied into each new kernel's own list when it is constructed.
        /// Adding to this list afterwards does not affect kernels that already exist.
        /// </summary>
        private static List<VirtualDocument> s_DefaultRegisteredDocuments = new List<VirtualDocument>();

        public static string DefaultAppData
        {
            get { return s_DefaultAppData; }
            set { s_DefaultAppData = value; }
        }

        public static string DefaultAssemblyPath
        {
            get { return s_DefaultAssemblyPath; }
            set { s_DefaultAssemblyPath = value; }
        }

        public static bool DefaultBatchMode
        {
            get { return s_DefaultBatchMode; }
            set { s_DefaultBatchMode = value; }
        }

        public static Queue<CommandPair> DefaultCommandQueue
        {
            get { return s_DefaultCommandQueue; }
            set { s_DefaultCommandQueue = value; }
        }

        public static bool DefaultPrefixSuccess
        {
            get { return s_DefaultPrefixSuccess; }
            set { s_DefaultPrefixSuccess = value; }
        }

        public static List<VirtualDocument> DefaultRegisteredDocuments
        {
            get { return s_DefaultRegisteredDocuments; }
            set { s_DefaultRegisteredDocuments = value; }
        }

        #endregion

        #region static constants

        private static string s_CommandName 
            = "Engine";

        /// <summary>
        /// This is worked out once, when the type is initialized: "Engine" plus "&gt; " gives
        /// "Engine&gt; ". Assigning CommandName later leaves the prompt as it was unless
        /// CommandPrompt is set too.
        /// </summary>
        private static string s_CommandPrompt
            = s_CommandName + "> ";

        private static string s_Greeting
            = ">> Enter request language at the prompt, or 'quit' to quit.";

        private static string s_FailurePrefix = "Failure: ";
        private static string s_SuccessPrefix = "Success: ";
        /// <summary>
        /// Set by the static constructor to the shared length of the two prefixes. Both "Failure: "
        /// and "Success: " are 9 characters, so the width is 9.
        /// </summary>
        private static int s_ResultPrefixWidth;

        public static int ResultPrefixWidth
        {
            get { return s_ResultPrefixWidth; }
        }

        #endregion

        #region static varying values

        public static string CommandName
        {
            get { return s_CommandName; }
            set { s_CommandName = value; }
        }

        public static string CommandPrompt
        {
            get { return s_CommandPrompt; }
            set { s_CommandPrompt = value; }
        }

        private static IgnorableActionName s_DisabledScriptAction = IgnorableActionName.Hurry;
        

        public static IgnorableActionName DisabledScriptAction
        {
            get { return s_DisabledScriptAction; }
            set { s_DisabledScriptAction = value; }
        }

        private static bool s_DisableUserEfisByDefault = false;

        public static bool DisableUserEfisByDefault
        { 
            get { return s_DisableUserEfisByDefault; }
            set { s_DisableUserEfisByDefault = value; }
        }
        
        private static HashSet<string> s_EnabledTags = new HashSet<string>();

        public static HashSet<string> EnabledTags
        {
            get { return s_EnabledTags; }
            set { s_EnabledTags = value; }
        }
        
        /// <summary>
        /// Captured when the type is first initialized, not when a kernel is created, so every
        /// kernel reports the same time unless ExecutionTime is assigned.
        /// </summary>
        private static DateTime s_ExecutionTime = DateTime.Now;
        private static string s_ExecutionUID = "";

        public static DateTime ExecutionTime
        {
            get { return s_ExecutionTime; }
            set { s_ExecutionTime = value; }
        }

        public static string ExecutionTimeString
        {
            get {
                // The "F" format is the full date and long time pattern of the current culture, so
                // the text differs from one locale to another.
                return string.Format("{0:F}", s_ExecutionTime);
            }
        }

        public static string ExecutionUID
        {
            get { return s_ExecutionUID; }
            set { s_ExecutionUID = value; }
        }

        /// <summary>
        /// This compares OptionalScriptAction, not DisabledScriptAction, with Hurry. With the
        /// defaults (Optional) it is false.
        /// </summary>
        public static bool Hurrying
        {
            get { return s_OptionalScriptAction == IgnorableActionName.Hurry; }
        }

        private static IgnorableActionName s_OptionalScriptAction = IgnorableActionName.Optional;

        public static IgnorableActionName OptionalScriptAction
        {
            get { return s_OptionalScriptAction; }
            set { s_OptionalScriptAction = value; }
        }

        private static string s_OverviewName = null;

        public static string OverviewName
        {
            get {
                // The fallback is built on every read, so it follows CommandName. With the default
                // "Engine" it is "Engine.overview.html".
                return s_OverviewName ?? 
                    CommandName + ".overview.html";
            }
            set { s_OverviewName = value; }
        }

        public static string OverviewPath
        {
            get {
                // The setter stores the bare root and the getter appends ExecutionUID. Setting
                // "out" with UID "run1" reads back as "out" joined to "run1". With an empty UID
                // the root comes back unchanged.
                return Path.Combine(s_OverviewPath, s_ExecutionUID);                 
            }
            set { s_OverviewPath = value; }
        }

        private static string s_OverviewPath = "";
        
        public static bool OverviewSubdirs
        {
            get { return s_OverviewSubdirs; }
            set { s_OverviewSubdirs = value; }
        }

        private static bool s_OverviewSubdirs = false;

        public static bool ResetSymbolicAssumptionsAfterScript
        {
            get { return s_ResetSymbolicAssumptionsAfterScript; }
            set { s_ResetSymbolicAssumptionsAfterScript = value; }
        }

        private static bool s_ResetSymbolicAssumptionsAfterScript = true;

        public static bool WriteOverview
        {
            get { return s_WriteOverview; }
            set { s_WriteOverview = value; }
        }
        
        private static bool s_WriteOverview = true;

        private static string s_CopyRoot = "";

        public static string CopyRoot
        {
            get { return s_CopyRoot; }
            set { s_CopyRoot = value; }
        }

        private static string s_SourceRoot = "";

        public static string SourceRoot
        {
            get { return s_SourceRoot; }
            set { s_SourceRoot = value; }
        }

        private static string s_SymbolicEngine;

        public static string SymbolicEngine
        {
            get
            {
                return s_SymbolicEngine;
            }
            set
            {
                s_SymbolicEngine = value;
            }
        }

        #endregion

        #region instance varying values

        /// <summary>
        /// Each instance field below takes its static default when the kernel is constructed.
        /// Changing a Default* property later affects only kernels created afterwards.
        /// </summary>
        private string m_AppData = s_DefaultAppData;

        public string AppData
        {
            get { return m_AppData; }
            set { m_AppData = value; }
        }
        
        private string m_AssemblyPath = s_DefaultAssemblyPath;

        public string AssemblyPath
        {
            get { return m_AssemblyPath; }
            set { m_AssemblyPath = value; }
        }

        private bool m_BatchMode = s_DefaultBatchMode;

        public bool BatchMode
        {
            get { return m_BatchMode; }
            set { m_BatchMode = value; }
        }

        /// <summary>
        /// Only the reference is copied, so this is the shared default queue unless replaced.
        /// Unload clears it for every kernel that shares it.
        /// </summary>
        private Queue<CommandPair> m_CommandQueue = s_DefaultCommandQueue;

        public Queue<CommandPair> CommandQueue
        {
            get { return m_CommandQueue; }
            set { m_CommandQueue = value; }
        }

        /// <summary>
        /// Guards Initialize so it does its work once until Unload clears the flag.
        /// </summary>
        private bool m_Initialized = false;
        private bool m_PrefixSuccess = s_DefaultPrefixSuccess;

        public bool PrefixSuccess
        {
            get { return m_PrefixSuccess; }
            set { m_PrefixSuccess = value; }
        }

        /// <summary>
        /// Every kernel starts with its own copy of the default document list, so creating,
        /// selecting and discarding documents in one kernel leave other kernels untouched.
        /// </summary>
        private List<VirtualDocument> m_RegisteredDocuments = new List<VirtualDocument>(s_DefaultRegisteredDocuments);
        #endregion

        #region initialization

        public CommandKernel()
            : base()
        {
        }

        /// <summary>
        /// Width-based formatting depends on both prefixes having equal length. If they differ, the
        /// exception fails type initialization and the type cannot be used.
        /// </summary>
        static CommandKernel()
        {
            if (s_FailurePrefix.Length != s_SuccessPrefix.Length)
                throw new Exception("Bad prefix choices.");
            s_ResultPrefixWidth = s_FailurePrefix.Length;
        }

        /// <summary>
        /// StartRequest and ProcessRequests both call this, so it must be repeatable. The flag is
        /// set before CreateDocument, so a nested call returns at once. The greeting is printed
        /// only in interactive, verbose mode.
        /// </summary>
        public override void Initialize()
        {
            if (m_Initialized)
                return;
            m_Initialized = true;
            // A first document is created only if none is current. It is made current, so later
            // requests have a target.
            if (m_CurrentDocument == null)
                CreateDocument();// create an initial document
            if (!m_BatchMode && m_Verbose)
            {
                System.Console.WriteLine(s_Greeting);
                System.Console.WriteLine("");
            }
        }

        /// <summary>
        /// Order matters. The current document is dropped first, then every registered document is
        /// unloaded, and only then are the list and queue emptied. Clearing the flag lets the next
        /// Initialize create a fresh first document. An open log is closed before the preferences
        /// (OutPath among them) are reset.
        /// </summary>
        public void Unload()
        {
            m_CurrentDocument = null;
            foreach(VirtualDocument document in m_RegisteredDocuments)
                document.Unload();
            m_RegisteredDocuments.Clear();
            m_CommandQueue.Clear();
            m_Initialized = false;
            LogFile = null;
            ResetPreferences();
        }

        #endregion

        #region task queue

        /// <summary>
        /// Records the kernel's input mode as it is at enqueue time, not at the time the request is
        /// run.
        /// </summary>
        public void EnqueueRequest(string s)
        {
            EnqueueRequest(s, m_InputMode);
        }
        
        public void EnqueueRequest(CommandPair pair)
        {
            m_CommandQueue.Enqueue(pair);
        }

        public void EnqueueRequest(string s, InputModeName mode)
        {
            m_CommandQueue.Enqueue(new CommandPair(s, mode));
        }

        #endregion

        #region public methods

        // read/eval/print loop
        public void ProcessRequests()
        {            
            // Ensures a current document exists before the first request is evaluated.
            Initialize();            
            try
            {
                // The loop ends in one of two ways. One is an exact, case-sensitive "q", "quit",
                // "(quit)" or the end of console input. The other is a DoneException from Done
                // when a batch run has emptied its queue.
                while (true)
                {
                    InputModeName mode;
                    string request = NextRequest(out mode);
                    if (request == null || request.Equals("q") || request.Equals("quit") || request.Equals("(quit)"))
                        return;
                    ProcessRequest(request, mode);
                }
            }
            catch (DoneException de)
            {
                string s0 = de.ToString();
                // (just exit)
            }
        }

        /// <summary>
        /// Throwing is the way NextRequest ends a batch run: it unwinds straight out of the loop in
        /// ProcessRequests.
        /// </summary>
        private void Done()
        {
            throw new DoneException();
        }

        public void ProcessRequest(string request, InputModeName mode)
        {
            // In Command mode "start" starts the document's workers and the name of an editing
            // mode (insert, replace, ...) sets it for the requests that follow.
            if (mode == InputModeName.Command)
            {
                // "start" is matched exactly and case-sensitively. It starts the current
                // document's workers and nothing is evaluated.
                if (request.Equals("start")) { CurrentDocument.StartWorkers(); return; }
                // Editing mode names are matched ignoring case, so "INSERT" and "insert" pick the
                // same value. The request itself is then not evaluated.
                foreach (string name in Enum.GetNames(typeof(EditingModeName)))
                    if (name.Equals(request, StringComparison.OrdinalIgnoreCase)) { m_EditingMode = (EditingModeName)Enum.Parse(typeof(EditingModeName), name); return; }
            }
            // Console output is the default way results are shown here.
            IDictionary r = GetResult(request, mode);
            ProcessResult(r);
        }

        public System.Collections.IDictionary GetResult(string request, InputModeName input_mode)
        {
            // The handle returned by the document identifies the started request. GetValue then
            // uses it to fetch the result dictionary that PrintResult expects.
            int n = StartRequest(request, input_mode);
            return CurrentDocument.GetValue(n);
        }

        private string NextRequest(out InputModeName mode)
        {
            // Console lines take the kernel's current input mode, while queued requests carry
            // their own.
            mode = m_InputMode;            
            // Queued requests always come before console input.
            if (m_CommandQueue.Count > 0) // there are pending requests
            {
                CommandPair pair = m_CommandQueue.Dequeue();
                mode = pair.InputMode;
                string c = pair.Request;
                // In verbose mode the prompt and request are echoed, so a batch transcript looks
                // like typed input.
                if (m_Verbose)
                {
                    System.Console.Write(CommandPrompt);
                    System.Console.WriteLine(FileUtils.ContractUnicode(c));
                }
                return c; // we have a pending request                
            }
            else // there are no pending requests to be performed
            {
                // A batch run stops as soon as the queue is empty. Done throws, so the console is
                // never read in batch mode.
                if (m_BatchMode)
                    Done(); // done                
            }
            if(m_Verbose)
                System.Console.Write(CommandPrompt);
            // Returns null at the end of input, which ProcessRequests treats as quit.
            return System.Console.ReadLine(); // we didn't have a pending request
        }

        // enqueues a request with the engine module
        public int StartRequest(string raw_request)
        {
            // Each overload fills any mode it lacks with the kernel's current input or editing
            // mode.
            return StartRequest(raw_request, m_InputMode, m_EditingMode);
        }

        // enqueues a request with the engine module
        public int StartRequest(string raw_request, EditingModeName editing_mode)
        {
            return StartRequest(raw_request, m_InputMode, editing_mode);
        }

        // enqueues a request with the engine module
        public int StartRequest(string raw_request, InputModeName input_mode)
        {
            return StartRequest(raw_request, input_mode, m_EditingMode);
        }

        // enqueues a request with the engine module
        public int StartRequest(string raw_request, InputModeName input_mode, EditingModeName editing_mode)
        {
            // Calling Initialize here lets callers start requests without running ProcessRequests
            // first.
            Initialize();
            return m_CurrentDocument.StartRequest(raw_request, input_mode, editing_mode);
        }

        // get the result from the engine module
        public bool FinishRequestSafely(int n, out string result)
        {
            return FinishRequestSafely(n, out result, m_PrefixSuccess);
        }

        public bool FinishRequestSafely(int n, out string result, bool prefix_success)
        {
            // If FinishRequest throws, the catch below replaces this default, so a caller receives
            // it only if nothing more is written.
            result = "Failure: unknown error";
            try
            {
                // Success text is prefixed only when prefix_success is set. For example, true with
                // a document result of "42" gives "Success: 42". Failures are always prefixed.
                result = prefix_success ? s_SuccessPrefix : "";
                result += m_CurrentDocument.FinishRequest(n);
                return true;
            }
            catch (Exception e)
            {
                // Any exception becomes text and a false return instead of propagating. The full
                // exception text, including the stack trace, is included.
                result = s_FailurePrefix + e.ToString();
                return false;
            }
        }

        // safely evaluates a (blocking) request (starts and finishes as a unit)
        public bool EvaluateRequestSafely(string request, out string result)
        {
            return EvaluateRequestSafely(request, out result, m_EditingMode);
        }

        public bool EvaluateRequestSafely(string request, out string result, EditingModeName editing_mode)
        {            
            // Only FinishRequest sits inside the guarded block. An exception thrown while starting
            // the request is not caught here. The kernel's current input mode is always used.
            return FinishRequestSafely(
                StartRequest(request, m_InputMode, editing_mode), 
                out result, 
                m_PrefixSuccess
            );
        }
        
        // provides a default result handler for the client
        public void ProcessResult(IDictionary d)
        {
            PrintResult(d, System.Console.Out);
        }

        // provides a default implementation of a result printer for the client
        public string PrintResultToString(IDictionary d)
        {
            StringWriter writer = new StringWriter();
            PrintResult(d, writer);
            return writer.ToString();
        }

        // (result printer)
        public void PrintResult(IDictionary d, TextWriter writer)
        {
            // A null dictionary prints a fixed line instead of throwing.
            if (d == null)
            {
                writer.WriteLine("Null result");
                return;
            }
            // If "%errors" is present it wins and "%result" is not printed at all.
            if (d.Contains("%errors"))
            {
                PrintErrors((ICollection)d["%errors"], writer);
                return;
            }
            string text = ToDisplayString(d["%result"]);
            writer.WriteLine(text);
        }

        // (result printer)
        public string PrintErrorsToString(ICollection c)
        {
            StringWriter writer = new StringWriter();
            PrintErrors(c, writer);
            return writer.ToString();
        }

        public void PrintErrors(ICollection c, TextWriter writer)
        {
            // Writes one "Error: " line per element, in the collection's order. An empty
            // collection prints nothing.
            foreach (object o in c)
                writer.WriteLine("Error: {0}", o);
        }

        /// <summary>
        /// Names must be unique: a duplicate returns false and changes nothing. Workers are started
        /// before the document is registered. Each new document goes at the end of the list, the
        /// position of the current document.
        /// </summary>
        private bool MakeDocument(string name, bool make_current)
        {
            if(FindDocument(name))
                return false;
            VirtualDocument document = new VirtualDocument(name, this, m_AssemblyPath, m_AppData);
            document.StartWorkers();
            m_RegisteredDocuments.Add(document);
            if(make_current)
                m_CurrentDocument = document;
            return true;
        }

        /// <summary>
        /// Names are compared with string.Equals, which is ordinal and case-sensitive. The first
        /// match in list order is returned.
        /// </summary>
        private bool FindDocument(string name, ref VirtualDocument document)
        {
            foreach (VirtualDocument d in m_RegisteredDocuments)
                if (d.Name.Equals(name))
                {
                    document = d;
                    return true;
                }
            return false;
        }

        private bool FindDocument(string name)
        {
            VirtualDocument document = null;
            return FindDocument(name, ref document);
        }

        public override VirtualDocument GetDocument(string name)
        {
            VirtualDocument document = null;
            if (FindDocument(name, ref document))
                return document;
            return null;
        }

        public override ICollection<VirtualDocument> GetDocuments()
        {
            // Returns the live list, not a copy, so changes a caller makes alter this kernel's
            // registry.
            return m_RegisteredDocuments;
        }

        public override bool CreateDocument(string name)
        {
            return MakeDocument(name, true);
        }

        public override bool CreateDocument()
        {
            return MakeDocument(VirtualDocument.DefaultFilename, true);
        }

        public override bool SelectDocument(string name)
        {
            VirtualDocument document = null;
            if (!FindDocument(name, ref document))
                return false; // we couldn't find the document
            // The selected document moves to the end of the list, so the last entry is always the
            // most recently selected or created. For example, [A,B,C] with C current, selecting A
            // gives [B,C,A].
            if (!ReferenceEquals(m_CurrentDocument, document))
            { // then change our current document to the found document
                m_RegisteredDocuments.Remove(document);
                m_RegisteredDocuments.Add(document);
                m_CurrentDocument = document;
            }
            return true; // we our document is selected
        }

        /// <summary>
        /// The document is removed before it is unloaded. The current document becomes the last
        /// remaining entry: discarding A from [B,C,A] makes C current. When the current document is
        /// last, discarding another one leaves it current.
        /// </summary>
        public override bool DiscardDocument(string name)
        {
            VirtualDocument document = GetDocument(name);
            if (document == null)
                return false; // we couldn't find the document            
            m_RegisteredDocuments.Remove(document);
            document.Unload();
            int n = m_RegisteredDocuments.Count;
            // The list is never left empty: removing the only document creates a new current
            // document with a null name.
            if (n > 0)
                m_CurrentDocument = m_RegisteredDocuments[n - 1];
            else
                MakeDocument(null, true);
            return true; // our document has been discarded
        }

        /// <summary>
        /// Returns a snapshot array, which DiscardAllDocuments needs because it removes entries
        /// while looping over the names.
        /// </summary>
        public override ICollection<string> GetDocumentNames()
        {
            int n = m_RegisteredDocuments.Count;
            string[] names = new string[n];
            for (int i = 0; i < n; i++)
                names[i] = m_RegisteredDocuments[i].Name;
            return names;
        }

        public override bool DiscardAllDocuments()
        {
            bool ok = true;
            foreach(string name in GetDocumentNames())
                ok = ok && DiscardDocument(name);
            return ok;
        }

        #endregion

        #region path utilities
        private static void Fail(string msg)
        {
            throw new Exception(msg);
        }

        // removes the old root from an absolute filename
        public static string UnRootedFilename(string oldRoot, string filename)
        {
            // remove any funny buisness
            filename = Path.GetFullPath(filename);
            // attempt to remove the old prefix
            int len = oldRoot.Length;
            // An empty root leaves the full path unchanged. Example: root "C:\src" and
            // "C:\src\a\b.cs" give length 6; the separator at index 6 is skipped, leaving
            // "a\b.cs".
            if(len > 0 && filename.StartsWith(oldRoot))
            {
                // push past the directory separator
                if(filename.Length > len)
                    if(filename[len] == '\\' || filename[len] == '/')
                        ++len;
                // trim off the old root path
                filename = filename.Substring(len);
            }
            return filename;
        }
        
        // given an absolute filename, presumed to have the "old" root as a prefix, 
        // translates this file to one with the new root prefix
        public static string ReRootedFilename(string source, string newRoot, string filename)
        {
            // An empty source root returns the filename exactly as given, not even made absolute.
            // Otherwise, with source "C:\src", newRoot "D:\copy" and "C:\src\a.cs", the result is
            // "D:\copy\a.cs".
            if(source.Length > 0)
            {
                string relfile = UnRootedFilename(source, filename);
                // If relfile is still absolute because it did not fall under the source root,
                // Path.Combine returns relfile itself and ignores newRoot.
                return Path.Combine(newRoot, relfile);                
            }
            return filename;
        }

        public static string ToVirtualFilename(string filename)
        {
            // Without a copy root the name passes through untouched. Otherwise backslashes become
            // forward slashes, so "D:\copy\a.cs" becomes "D:/copy/a.cs".
            return CopyRoot == "" ? filename :
                ReRootedFilename(SourceRoot, CopyRoot, filename).Replace('\\', '/');
        }

        public static string ToCopyFilename(string filename)
        {
            // Unlike ToVirtualFilename, this neither checks CopyRoot nor converts separators.
            return ReRootedFilename(SourceRoot, CopyRoot, filename);
        }
        #endregion
    }




    /// <summary>
    /// Pairs a request string with the input mode it must be evaluated in. This lets queued
    /// requests keep the mode that was current when they were enqueued.
    /// </summary>
    public class CommandPair
    {
        private string m_Request;
        private InputModeName m_InputMode;

        public CommandPair(string request, InputModeName mode_name)
        {
            m_Request = request;
            m_InputMode = mode_name;
        }

        public string Request
        {
            get { return m_Request; }
            set { m_Request = value; }
        }

        public InputModeName InputMode
        {
            get { return m_InputMode; }
            set { m_InputMode = value; }
        }
    }
    public class NotRequiredException : System.Exception
    {
        public NotRequiredException() : base() { }
    }
    public class DisabledException : System.Exception
    {
        public DisabledException(string e) : base(e) { }
    }
    /// <summary>
    /// Thrown by Done to end ProcessRequests; its loop catches it along with subclasses.
    /// </summary>
    public class DoneException : System.Exception
    {
        public DoneException() : base() { }
    }
    public class DoneQuietlyException : DoneException
    {
        public DoneQuietlyException() : base() { }
    }
    public class RequestException : System.Exception
    {
        public RequestException() : base() { }
    }
    /// <summary>
    /// Keeps its own message text and returns it from ToString. The base constructors get no
    /// message, so Message keeps the default text.
    /// </summary>
    public class RequestFailure : RequestException
    {
        private string m_Msg = "";
        public RequestFailure(System.Exception e) : base() { m_Msg = e.ToString(); }
        public RequestFailure(string s) : base() { m_Msg = s; }
        public RequestFailure(string fmt, params object[] objects) : base() { m_Msg = string.Format(fmt, objects); }
        public RequestFailure(System.Collections.ICollection errors)
        {
            // Despite its name, this flag becomes true after the first error, so a newline is
            // written only between entries. For example, ["x","y"] gives "Error: x\nError: y", and
            // an empty collection gives "".
            bool bFirst = false;
            foreach (object o in errors)
            {
                if (bFirst)
                    m_Msg += "\n";
                m_Msg += "Error: ";
                m_Msg += o.ToString();
                bFirst = true;
            }
        }
        public override string ToString()
        {
            return m_Msg;
        }

        /// <summary>
        /// Each helper always throws and never returns. The overload that takes a collection is an
        /// instance method, unlike the others.
        /// </summary>
        public static void Throw(System.Exception e) { throw new RequestFailure(e); }
        public static void Throw(string s) { throw new RequestFailure(s); }
        public static void Throw(string fmt, params object[] objects) { throw new RequestFailure(fmt, objects); }
        public void Throw(System.Collections.ICollection errors) { throw new RequestFailure(errors); }
    }
    /// <summary>
    /// Adds a list of hints and a seen flag. HintsWaiting is true only when hints exist that have
    /// not been marked seen.
    /// </summary>
    public class AssertionFailure : RequestFailure
    {
        private System.Collections.Generic.List<string> m_Hints
            = new System.Collections.Generic.List<string>();
        public bool Explicit
        {
            get { return m_bExplicit; }
            set { m_bExplicit = value; }
        }

        /// <summary>
        /// Adding a hint marks the hints as unseen again, so HintsWaiting turns true.
        /// </summary>
        public void AddHint(string hint) { m_bHintsSeen = false; m_Hints.Add(hint); }

        public void AddHint(string fmt, params object[] objs)
        {
            AddHint(string.Format(fmt, objs));
        }

        /// <summary>
        /// Starts true, so a failure with no added hints reports nothing waiting. Assigning Hints
        /// directly does not change this flag.
        /// </summary>
        private bool m_bHintsSeen = true;

        public bool HintsSeen
        {
            get { return m_bHintsSeen; }
            set { m_bHintsSeen = value; }
        }

        public bool HintsWaiting
        {
            get { return !m_bHintsSeen && m_Hints.Count > 0; }
        }

        private bool m_bExplicit = true;
        public System.Collections.Generic.List<string> Hints
        {
            get { return m_Hints; }
            set { m_Hints = value; ; }
        }
        public AssertionFailure(System.Exception e) : base(e) { }
        public AssertionFailure(string s) : base(s) { }
        /// <summary>
        /// The single argument is wrapped in an array and formatted with fmt by the base
        /// constructor.
        /// </summary>
        public AssertionFailure(string fmt, object obj0) : base(fmt, new object[] { obj0 }) { }
        public AssertionFailure(System.Collections.ICollection errors) : base(errors) { }
    }
    public class NullResultException : RequestException
    {
        public NullResultException() : base() { }
    }

    // base class for both regions in and out of the iengine
    public abstract class GenericRegion : IRegion
    {
        #region regions
        protected System.Collections.Generic.List<IRegion> m_Children
            = new System.Collections.Generic.List<IRegion>();
        #endregion
        /// <summary>
        /// GetEngineHandle throws in this class, so without an override the catch gives the plain
        /// "&lt;Region&gt;".
        /// </summary>
        public override string ToString()
        {
            try
            {
                int handle = GetEngineHandle();
                return string.Format("<Region handle={0}>", handle);
            }
            catch (System.Exception) { }
            return "<Region>";
        }

        #region associated document
        protected IDocument m_Document;
        public virtual IDocument GetDocument()
        {
            return m_Document;
        }
        public virtual void SetDocument(IDocument document)
        {
            m_Document = document;
        }
        #endregion

        #region children
        public virtual System.Collections.Generic.List<IRegion> GetChildren()
        {
            return m_Children;
        }
        public virtual void SetChildren(System.Collections.Generic.List<IRegion> children)
        {
            m_Children = children;
        }
        public virtual int GetSize()
        {
            return m_Children.Count;
        }
        #endregion

        #region user alias
        protected string m_UserAlias = "anonymous";
        public virtual string GetUserAlias()
        {
            return m_UserAlias;
        }

        /// <summary>
        /// The alias is registered with the document before it is stored, so a document must
        /// already be set.
        /// </summary>
        public virtual void SetUserAlias(string alias)
        {
            m_Document.RegisterUserAlias(alias, this);
            m_UserAlias = alias;
        }
        #endregion

        #region task completion synchronization
        /// <summary>
        /// A manual-reset handle that starts unsignaled. Once set, it stays signaled until it is
        /// reset.
        /// </summary>
        protected System.Threading.EventWaitHandle m_WaitHandle
            = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

        public System.Threading.EventWaitHandle GetWaitHandle()
        {
            return m_WaitHandle;
        }

        public void SetWaitHandle(System.Threading.EventWaitHandle wait_handle)
        {
            m_WaitHandle = wait_handle;
        }
        #endregion

        #region the rest
        public virtual int GetEngineHandle()
        {
            throw new System.Exception("Operation not supported.");
        }
        public virtual void SetEngineHandle(int node_handle)
        {
            throw new System.Exception("Operation not supported.");
        }

        public virtual string GetOtherErrorMessage()
        {
            throw new System.Exception("Operation not supported.");
        }
        public virtual void SetOtherErrorMessage(string request)
        {
            throw new System.Exception("Operation not supported.");
        }
        /// <summary>
        /// This goes through the setter, so it throws unless a subclass overrides
        /// SetOtherErrorMessage.
        /// </summary>
        public virtual void ResetOtherErrorMessage()
        {
            SetOtherErrorMessage(null);
        }

        public virtual string GetRequest()
        {
            throw new System.Exception("Operation not supported.");
        }
        public virtual void SetRequest(string request)
        {
            throw new System.Exception("Operation not supported.");
        }

        public virtual IRegion GetParent()
        {
            return null;
        }
        public virtual void SetParent(IRegion parent)
        {
            throw new System.Exception("Operation not supported.");
        }

        /// <summary>
        /// Unloads children depth-first, drops the child list and closes the wait handle. After
        /// this, GetChildren returns null.
        /// </summary>
        public virtual void Unload()
        {
            if(m_Children != null)
            {
                foreach(IRegion child in m_Children)
                    child.Unload();
                m_Children = null;
            }
            m_WaitHandle.Close();
        }
        #endregion
    }

    // concrete class representing a C# instantiation of a mapping request
    public class VirtualRegion : GenericRegion
    {
        #region all
        private int m_EngineHandle;
        public override int GetEngineHandle()
        {
            return m_EngineHandle;
        }
        public override void SetEngineHandle(int node_handle)
        {
            m_EngineHandle = node_handle;
        }

        private string m_OtherErrorMessage;
        public override string GetOtherErrorMessage()
        {
            return m_OtherErrorMessage;
        }
        public override void SetOtherErrorMessage(string message)
        {
            m_OtherErrorMessage = message;
        }

        private string m_Request;
        public override string GetRequest()
        {
            return m_Request;
        }
        public override void SetRequest(string request)
        {
            m_Request = request;
        }

        private IRegion m_Parent;
        public override IRegion GetParent()
        {
            return m_Parent;
        }
        public override void SetParent(IRegion parent)
        {
            m_Parent = parent;
        }

        public VirtualRegion(int engineHandle, string request, IDocument document, IRegion parent)
        {
            m_EngineHandle = engineHandle;
            m_Request = request;
            m_Document = document;
            m_Parent = parent;// parent region handle
            // Registration happens inside the constructor, so document must not be null and every
            // new region is known to it at once.
            document.RegisterRegion(engineHandle, this);
        }

        public VirtualRegion(int engineHandle, string request, string other_error_message, IDocument document, IRegion parent)
        {
            m_EngineHandle = engineHandle;
            m_Request = request;
            m_OtherErrorMessage = other_error_message;
            m_Document = document;
            m_Parent = parent; // parent region handle
            document.RegisterRegion(engineHandle, this);
        }

       
        /// <summary>
        /// Unloads only if still attached, so a region already unloaded is not unregistered a
        /// second time.
        /// </summary>
        ~VirtualRegion()
        {
            if(m_Document != null)
                Unload();
        }

        public override void Unload()
        {
            // m_Document is cleared after unregistering, which is how both the finalizer and later
            // calls know the region is detached.
            if(m_Document != null)
            {
                m_Document.UnregisterRegion(this);
                m_Document = null;
            }
            m_Parent = null;
            base.Unload();
        }
        #endregion
    }

    // V-Rep distinguishes the toplevel region
    public class ToplevelRegion : GenericRegion
    {
        #region all
        public ToplevelRegion(IDocument document)
        {
            m_Document = document;
        }

        /// <summary>
        /// Unlike the base Unload, this closes each child's wait handle without unloading the child
        /// and leaves its own handle open. The child list is then dropped.
        /// </summary>
        public override void Unload()
        {
            foreach(IRegion child in m_Children)
                child.GetWaitHandle().Close();
            m_Children = null;
        }
        #endregion

    }
}
