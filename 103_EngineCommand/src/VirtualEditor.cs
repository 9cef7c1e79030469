using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Web.UI;
using Engine;
using Engine.Misc;

namespace Engine.Command
{
    /// <summary>
    /// The abstract class is meant to be implemented for the session, fragment, or document tracks.  It is owned by the
    /// command handler.
    /// </summary>
    public abstract class VirtualEditor
    {
        /// <summary>
        /// The abstract method should prepare the implementing class so it's ready to receive commands (for example,
        /// if you need to call a static method once on the first creation of an VirtualEditor-based class).  It's safe to
        /// call multiple times, so you may want to design your code to be invoked by the property CurrentDocument.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// The abstract method should create a document.  Return whether the creation request was valid.
        /// </summary>
        /// <returns>whether the creation request was valid</returns>
        public abstract bool CreateDocument();

        /// <summary>
        /// The abstract method should create a named document.  The non-parameterized version should create a
        /// document with a name that's implementation-specific guaranteed not to be empty and, presumably one
        /// also not conflicting with an existing file.  Return whether the creation request was valid.
        /// </summary>
        /// <param name="name">name of the new track or fragment so we don't need to make one up</param>
        /// <returns>whether the creation request was valid</returns>
        public abstract bool CreateDocument(string name);

        /// <summary>
        /// The abstract method should select the named document, typically if the name is different than the
        /// current selected one.  Return whether the selection request was valid.  For example, if the name
        /// is valid empty string, that means to select a blank track.
        /// </summary>
        /// <param name="name">name of the new track or fragment to select; non-null but possibly empty</param>
        /// <returns>whether the selection request was valid</returns>
        public abstract bool SelectDocument(string name);

        /// <summary>
        /// The abstract method should discard the named document, typically if the name is empty.  Return whether
        /// the document was actually discarded.
        /// </summary>
        /// <param name="name">name of the new track or fragment to discard; not empty</param>
        /// <returns>whether the file to discard exists (regardless of whether it did discard it)</returns>
        public abstract bool DiscardDocument(string name);

        /// <summary>
        /// The abstract method should discard all discardable documents. Return whether
        /// any document was actually discarded.
        /// </summary>
        /// <returns>whether any file was discarded</returns>
        public abstract bool DiscardAllDocuments();

        /// <summary>
        /// The abstract method should return the specified document, or null if there's no document of that name.
        /// </summary>
        /// <param name="name">name of the document to return</param>
        /// <returns>the named document or null if the document name doesn't exist</returns>
        public abstract VirtualDocument GetDocument(String name);

        /// <summary>
        /// The abstract method should return a collection of all the names of documents known by the subclass.
        /// If no documents exist in a subclass, return an empty collection.
        /// </summary>
        /// <returns>collection of all document names</returns>
        public abstract ICollection<String> GetDocumentNames();

        /// <summary>
        /// The abstract method should return a collection of all the documents known by the subclass.
        /// If no documents exist in a subclass, return an empty collection.
        /// </summary>
        /// <returns>collection of all documents</returns>
        public abstract ICollection<VirtualDocument> GetDocuments();

        /// <summary>
        /// The default desired alert level is the initial state for the option AlertLevel.
        /// </summary>
        public static AlertLevelName DefaultAlertLevel
        {
            get { return s_DefaultAlertLevel; }
            set { s_DefaultAlertLevel = value; }
        }

        /// <summary>
        /// The default desired AutoAdvanceAtEnd mode is the initial state for the option AutoAdvanceAtEnd.
        /// </summary>
        public static bool DefaultAutoAdvanceAtEnd
        {
            get { return s_DefaultAutoAdvanceAtEnd; }
            set { s_DefaultAutoAdvanceAtEnd = value; }
        }

        /// <summary>
        /// The default desired AutoEvalMode mode is the initial state for the option AutoEvalMode.
        /// </summary>
        public static bool DefaultAutoEvalMode
        {
            get { return s_DefaultAutoEvalMode; }
            set { s_DefaultAutoEvalMode = value; }
        }

        /// <summary>
        /// The default desired BaseDir mode is the initial state for the option BaseDir.
        /// </summary>
        public static string DefaultBaseDir
        {
            get { return s_DefaultBaseDir; }
            set { s_DefaultBaseDir = value; }
        }

        /// <summary>
        /// The default desired CheckUnboxedMode is the initial state for the option CheckUnboxedMode.
        /// </summary>
        public static bool DefaultCheckUnboxedMode
        {
            get { return s_DefaultCheckUnboxedMode; }
            set { s_DefaultCheckUnboxedMode = value; }
        }

        /// <summary>
        /// The default desired debug mode is the initial state for the option DebugMode.
        /// </summary>
        public static bool DefaultDebugMode
        {
            get { return s_DefaultDebugMode; }
            set { s_DefaultDebugMode = value; }
        }

        /// <summary>
        /// The default desired DefaultWait is the initial state for the option DefaultWait.
        /// </summary>
        public static int DefaultDefaultWait
        {
            get { return s_DefaultDefaultWait; }
            set { s_DefaultDefaultWait = value; }
        }

        /// <summary>
        /// The default desired DisplayMode is the initial state for the option DisplayMode.
        /// </summary>
        public static DisplayModeName DefaultDisplayMode
        {
            get { return s_DefaultDisplayMode; }
            set { s_DefaultDisplayMode = value; }
        }
                       
        /// <summary>
        /// The default desired EditingMode is the initial state for the option EditingMode.
        /// </summary>
        public static EditingModeName DefaultEditingMode
        {
            get { return s_DefaultEditingMode; }
            set { s_DefaultEditingMode = value; }
        }

        /// <summary>
        /// The default desired FuzzMode is the initial state for the option FuzzMode.
        /// </summary>
        public static double DefaultFuzzMode
        {
            get { return s_DefaultFuzzMode; }
            set { s_DefaultFuzzMode = value; }
        }

        /// <summary>
        /// The default desired InputMode is the initial state for the option InputMode.
        /// </summary>
        public static InputModeName DefaultInputMode
        {
            get { return s_DefaultInputMode; }
            set { s_DefaultInputMode = value; }
        }
        
        /// <summary>
        /// The default desired level is the initial state for the property Level.
        /// </summary>
        public static DocumentStatusName DefaultLevel
        {
            get { return s_DefaultLevel; }
            set { s_DefaultLevel = value; }
        }
        
        /// <summary>
        /// The default desired NearMode is the initial state for the option NearMode.
        /// </summary>
        public static double DefaultNearMode
        {
            get { return s_DefaultNearMode; }
            set { s_DefaultNearMode = value; }
        }
        
        /// <summary>
        /// The default desired OutPath is the initial state for the option OutPath.
        /// </summary>
        public static string DefaultOutPath
        {
            get { return s_DefaultOutPath; }
            set { s_DefaultOutPath = value; }
        }
        
        /// <summary>
        /// The default desired Recursive mode is the initial state for the option Recursive.
        /// </summary>
        public static bool DefaultRecursive
        {
            get { return s_DefaultRecursive; }
            set { s_DefaultRecursive = value; }
        }

        /// <summary>
        /// The default desired ShowAssertPredicate mode is the initial state for the option ShowAssertPredicate.
        /// </summary>
        public static string DefaultShowAssertPredicate
        {
            get { return s_DefaultShowAssertPredicate; }
            set { s_DefaultShowAssertPredicate = value; }
        }

        /// <summary>
        /// The default desired ShowLineNumbers is the initial state for the option ShowLineNumbers.
        /// </summary>
        public static bool DefaultShowLineNumbers
        {
            get { return s_DefaultShowLineNumbers; }
            set { s_DefaultShowLineNumbers = value; }
        }

        /// <summary>
        /// The default desired ShowMatrixMode is the initial state for the option ShowMatrixMode.
        /// </summary>
        public static ShowMatrixModeName DefaultShowMatrixMode
        {
            get { return s_DefaultShowMatrixMode; }
            set { s_DefaultShowMatrixMode = value; }
        }
        
        /// <summary>
        /// The default desired ShowScalarMode is the initial state for the option ShowScalarMode.
        /// </summary>
        public static ShowScalarModeName DefaultShowScalarMode
        {
            get { return s_DefaultShowScalarMode; }
            set { s_DefaultShowScalarMode = value; }
        }

        /// <summary>
        /// The default desired MatrixDirection mode is the initial state for the option MatrixDirection.
        /// </summary>
        public static MatrixDirectionName DefaultMatrixDirection
        {
            get { return s_DefaultMatrixDirection; }
            set { s_DefaultMatrixDirection = value; }
        }
        
        /// <summary>
        /// The default desired TraceCallbacks is the initial state for the option TraceCallbacks.
        /// </summary>
        public static bool DefaultTraceCallbacks
        {
            get { return s_DefaultTraceCallbacks; }
            set { s_DefaultTraceCallbacks = value; }
        }

        /// <summary>
        /// The default desired verbosity is the initial state for the option Verbose.
        /// </summary>
        public static bool DefaultVerbose
        {
            get { return s_DefaultVerbose; }
            set { s_DefaultVerbose = value; }
        }

        /// <summary>
        /// The default desired timeout mode is the initial state for the option TimeoutMode.
        /// </summary>
        public static TimeoutModeName DefaultTimeoutMode
        {
            get { return s_DefaultTimeoutMode; }
            set { s_DefaultTimeoutMode = value; }
        }

        /// <summary>
        /// The protected method should restore preferences the implementing track may have changed, such as desired
        /// evaluation modes.
        /// </summary>
        protected void ResetPreferences()
        {
            // This copies the static defaults at call time; later changes to the defaults do not
            // affect an editor already built.
            m_AlertLevel = s_DefaultAlertLevel;
            m_AutoAdvanceAtEnd = s_DefaultAutoAdvanceAtEnd;
            m_AutoEvalMode = s_DefaultAutoEvalMode;
            m_BaseDir = s_DefaultBaseDir;
            m_CheckUnboxedMode = s_DefaultCheckUnboxedMode;
            m_DebugMode = s_DefaultDebugMode;
            m_DefaultWait = s_DefaultDefaultWait;
            m_DisplayMode = s_DefaultDisplayMode;
            m_EditingMode = s_DefaultEditingMode;
            m_FuzzMode = s_DefaultFuzzMode;
            m_InputMode = s_DefaultInputMode;
            m_Level = s_DefaultLevel;
            m_NearMode = s_DefaultNearMode;
            m_OutPath = s_DefaultOutPath;
            m_Recursive = s_DefaultRecursive;
            m_ShowAssertPredicate = s_DefaultShowAssertPredicate;
            m_ShowMatrixMode = s_DefaultShowMatrixMode;
            m_ShowScalarMode = s_DefaultShowScalarMode;
            m_MatrixDirection = s_DefaultMatrixDirection;
            m_TraceCallbacks = s_DefaultTraceCallbacks;
            m_Verbose = (s_DefaultVerbose);
        }

        private bool m_Recursive;
        /// <summary>
        /// The property Recursive indicates whether all direct children and children of children smoking regions
        /// should be smoked.  It's actually both an action option and an evaluation option.
        /// </summary>
        public bool Recursive
        {
            get { return m_Recursive; }
            set { m_Recursive = value; }
        }

        /// <summary>
        /// The protected file stream into whcih to log HTML messages when verbose action is taken (e.g., show the
        /// results of smoke).  It may be null.  It is never set until LogFile.set is called (and only if a
        /// real filename is provided). 
        /// </summary>
        protected StreamWriter m_HtmlStream;

        /// <summary>
        /// The protected file name for logfiles when it's non-null.
        /// </summary>
        protected String m_LogFile;

        /// <summary>
        /// The protected HTML writer for writing into m_HtmlFile.  It may be null.  It is never set until LogFile.set
        /// is called (and only if a real filename is provided.
        /// </summary>
        protected HtmlTextWriter m_HtmlWriter;

        /// <summary>
        /// The protected current document returned by the property CurrentDocument.
        /// </summary>
        protected VirtualDocument m_CurrentDocument;

        /// <summary>
        /// The property DebugMode returns or sets whether to dump internal state of critical objects.
        /// </summary>
        public bool DebugMode
        {
            get { return m_DebugMode; }
            set { m_DebugMode = value;  }
        }

        /// <summary>
        /// The property OutPath returns or sets where intermediate files, if any, ought to be placed.
        /// </summary>
        public String OutPath
        {
            get { return m_OutPath; }
            set { m_OutPath = value; }
        }

        /// <summary>
        /// The default desired alert level is the initial state for the option AlertLevel.
        /// </summary>
        protected AlertLevelName m_AlertLevel = s_DefaultAlertLevel;

        /// <summary>
        /// The default desired AutoAdvanceAtEnd mode is the initial state for the option AutoAdvanceAtEnd.
        /// </summary>
        protected bool m_AutoAdvanceAtEnd = s_DefaultAutoAdvanceAtEnd;

        /// <summary>
        /// The default desired AutoEvalMode is the initial state for the option AutoEvalMode.
        /// </summary>
        protected bool m_AutoEvalMode = s_DefaultAutoEvalMode;

        /// <summary>
        /// The default desired BaseDir mode is the initial state for the option BaseDir.
        /// </summary>
        protected string m_BaseDir = s_DefaultBaseDir;

        /// <summary>
        /// The default desired CheckUnboxedMode is the initial state for the option CheckUnboxedMode.
        /// </summary>
        protected bool m_CheckUnboxedMode = s_DefaultCheckUnboxedMode;

        /// <summary>
        /// The default desired debug mode is the initial state for the option DebugMode.
        /// </summary>
        protected bool m_DebugMode = s_DefaultDebugMode;

        /// <summary>
        /// The default wait used in the TCP/IP protocol.
        /// </summary>
        protected int m_DefaultWait = s_DefaultDefaultWait;

        /// <summary>
        /// The default desired displaymode is the initial state for the option DisplayMode.
        /// </summary>
        protected DisplayModeName m_DisplayMode = s_DefaultDisplayMode;

        /// <summary>
        /// The default desired EditingMode is the initial state for the option EditingMode.
        /// </summary>
        protected EditingModeName m_EditingMode = s_DefaultEditingMode;

        /// <summary>
        /// The default desired FuzzMode is the initial state for the option FuzzMode.
        /// </summary>
        protected double m_FuzzMode = s_DefaultFuzzMode;

        /// <summary>
        /// The default desired InputMode is the initial state for the option InputMode.
        /// </summary>
        protected InputModeName m_InputMode = s_DefaultInputMode;

        /// <summary>
        /// The default desired level is the initial state for the property Level.
        /// </summary>
        protected DocumentStatusName m_Level = s_DefaultLevel;

        /// <summary>
        /// The default desired MatrixDirection is the initial state for the option MatrixDirection.
        /// </summary>
        protected MatrixDirectionName m_MatrixDirection = s_DefaultMatrixDirection;

        /// <summary>
        /// The default desired NearMode is the initial state for the option NearMode.
        /// </summary>
        protected double m_NearMode = s_DefaultNearMode;

        /// <summary>
        /// The default desired OutPath is the initial state for the option OutPath.
        /// </summary>
        protected string m_OutPath = s_DefaultOutPath;

        /// <summary>
        /// The default desired ShowAssertPredicate mode is the initial state for the option ShowAssertPredicate.
        /// </summary>
        protected string m_ShowAssertPredicate = s_DefaultShowAssertPredicate;

        /// <summary>
        /// The property ShowExecutionTime returns whether to show how long it took for the 
        /// current smoke test to finish, since the last smoke reset.
        /// </summary>
        protected bool m_ShowExecutionTime = s_DefaultShowExecutionTime;

        /// <summary>
        /// The default desired ShowLineNumbers is the initial state for the option ShowLineNumbers.
        /// </summary>
        protected bool m_ShowLineNumbers = s_DefaultShowLineNumbers;

        /// <summary>
        /// The default desired ShowMatrixMode is the initial state for the option ShowMatrixMode.
        /// </summary>
        protected ShowMatrixModeName m_ShowMatrixMode = s_DefaultShowMatrixMode;
        
        /// <summary>
        /// The default desired ShowScalarMode is the initial state for the option ShowScalarMode.
        /// </summary>
        protected ShowScalarModeName m_ShowScalarMode = s_DefaultShowScalarMode;

        /// <summary>
        /// The default desired SpeedCalibrated is the initial state for the option SpeedCalibrated.
        /// </summary>
        protected bool m_SpeedCalibrated = s_DefaultSpeedCalibrated;

        /// <summary>
        /// The default desired SpeedCalibration is the initial state for the option SpeedCalibration.
        /// </summary>
        protected double m_SpeedCalibration = s_DefaultSpeedCalibration;

        /// <summary>
        /// The default desired timeout mode is the initial state for the option TimeoutMode.
        /// </summary>
        protected TimeoutModeName m_TimeoutMode = s_DefaultTimeoutMode;

        /// <summary>
        /// The default desired TraceCallbacks is the initial state for the option TraceCallbacks.
        /// </summary>
        protected bool m_TraceCallbacks = s_DefaultTraceCallbacks;

        /// <summary>
        /// The default desired verbosity is the initial state for the option Verbose.
        /// </summary>
        protected bool m_Verbose = s_DefaultVerbose;

        /// <summary>
        /// The writer into which we can send anything like verbose errors.
        /// </summary>
        protected TextWriter m_InfoWriter = Console.Out;

        /// <summary>
        /// The protected array of HTML elements we've started, but not finished.  For simplicity, the first
        /// entry is the innermost HTML element currently opened.
        /// </summary>
        Stack<string> m_HtmlPendingElements = new Stack<string>();
        /// <summary>
        /// Initialize a new instance of VirtualEditor without HTML output to a log file.
        /// </summary>
        public VirtualEditor()
        {
            ResetPreferences();
        }
        /// <summary>
        /// Initialize a new instance of VirtualEditor with HTML output to a log file.
        /// </summary>
        /// <param name="html_filename">the filename to overwrite with or null for no log file</param>
        public VirtualEditor(string html_filename) : this()
        {
            // A null name still runs the close path so the instance is left with no log state at
            // all.
            if (html_filename == null)
            { CloseLogFile(); return; }

            OpenLogFile(html_filename);
        }
        /// <summary>
        /// Release resources used by the working set
        /// </summary>
        ~VirtualEditor()
        {
            // The finalizer writes the closing tags and saves the XML; if the editor is never
            // collected before exit these may not be written.
            CloseLogFile();
        }
        /// <summary>
        /// The private method CloseLogFile shuts down HTML output at the end of a smoke run, if there was HTML output.
        /// It has no effect if there was no HTML output.
        /// </summary>
        private void CloseLogFile()
        {
            // Close a dangling HTML stream

            if (m_HtmlWriter != null)
            {
                // The closing body and html tags must be written while the writer is still open,
                // so this runs before Close.
                EndLogFile();

                m_HtmlWriter.Close();
                m_HtmlWriter = null;
            }

            // Close a dangling log file stream

            if (m_HtmlStream != null)
            {
                m_HtmlStream.Close();
                m_HtmlStream = null;
            }

            // Close a dangling XML document

            if (m_XmlDocument != null)
            {
                // The XML companion is only written here, at close; nothing reaches disk while the
                // log is open.
                m_XmlDocument.Save(SupportingFilename(m_LogFile, ".xml"));
                m_XmlDocument = null;
            }

            // Clearing the name last keeps it available for the XML save above.
            m_LogFile = null;
        }

        /// <summary>
        /// The private method OpenLogFile shuts down one HTML file and turns on output to a logfile with the
        /// specified filename.
        /// </summary>
        /// <param name="filename">the filename to use or null to turn off HTML output</param>
        private void OpenLogFile(String filename)
        {
            // Closing first finishes any previous HTML body and saves its XML companion, so
            // switching logs never leaves a file half written.
            CloseLogFile();

            if (filename == null)
            {
                return;
            }

            // With no OutPath the log goes beside the given name with ".html" appended, e.g.
            // "C:\\t\\a" becomes "C:\\t\\a.html".
            m_HtmlStream = new StreamWriter(SupportingFilename(filename, ".html"));
            m_HtmlWriter = new HtmlTextWriter(m_HtmlStream);

            m_XmlDocument = new XmlDocument();
            StringBuilder buffer = new StringBuilder("<");
            buffer.Append(s_xmlTest).Append(' ').Append(s_xmlVerbose).Append("=\"");
            buffer.Append(Verbose ? s_xmlYes : s_xmlNo).Append("\"/>");
            // The root element carries the verbosity in force when the log was opened; later
            // changes to Verbose are not reflected in it.
            m_XmlDocument.LoadXml(buffer.ToString());
            // The name must be stored before AssureCSSFile and StartLogFile, because both derive
            // the stylesheet path from m_LogFile.
            m_LogFile = filename; // Keep name around for supporting files CSS, too 
            AssureCSSFile();

            StartLogFile();
        }

        /// <summary>
        /// The public property LogFile returns the current name of the HTML log file or null if there is none
        /// </summary>
        public String LogFile
        {
            get { return m_LogFile; }
            set { OpenLogFile(value); }
        }

        /// <summary>
        /// Return a human-readable version number that identifies which engine is running.
        /// </summary>
        /// <returns>human-readable version of the engine</returns>
        public String GetEngineVersion()
        {
            // Goes through CurrentDocument, so Initialize runs first and a null current document
            // throws here.
            return CurrentDocument.GetEngineVersion();
        }

        /// <summary>
        /// The public property AlertLevel returns or sets the desired alert level for all commands.
        /// </summary>
        public AlertLevelName AlertLevel
        {
            get { return m_AlertLevel; }
            set { m_AlertLevel = value; }
        }

        /// <summary>
        /// The public property AutoAdvanceAtEnd returns or sets the desired AutoAdvanceAtEnd for all commands.
        /// </summary>
        public bool AutoAdvanceAtEnd
        {
            get { return m_AutoAdvanceAtEnd;  }
            set { m_AutoAdvanceAtEnd = value; }
        }

        /// <summary>
        /// The public property AutoEvalMode returns or sets the desired AutoEvalMode for all commands.
        /// </summary>
        public bool AutoEvalMode
        {
            get { return m_AutoEvalMode;  }
            set { m_AutoEvalMode = value; }
        }

        /// <summary>
        /// The public property TimeoutMode returns or sets what to do if backgrounded requests gat stuck and don't
        /// come back.
        /// </summary>
        public TimeoutModeName TimeoutMode
        {
            get { return m_TimeoutMode; }
            set { m_TimeoutMode = value; }
        }

        /// <summary>
        /// The public property CheckUnboxedMode gets or sets whether MathConnex checking is performed when
        /// a tube is unboxed.
        /// </summary>
        public bool CheckUnboxedMode
        {
            get {return m_CheckUnboxedMode; }
            set {m_CheckUnboxedMode = value; }
        }

        /// <summary>
        /// The public property CurrentDocument returns the current document.
        /// </summary>
        public VirtualDocument CurrentDocument
        {
            get
            {
                // Initialize runs on every access, so implementations must tolerate repeated
                // calls.
                Initialize();
                return m_CurrentDocument;
            }
        }

        /// <summary>
        /// The public property DisplayMode returns or sets the desired display mode for all commands.
        /// </summary>
        public DisplayModeName DisplayMode
        {
            get { return m_DisplayMode; }
            set { m_DisplayMode = value; }
        }

        /// <summary>
        /// The public property EditingMode returns or sets the desired editing mode for commands whose semantics
        /// depend on such a concept.
        /// </summary>
        public EditingModeName EditingMode
        {
            get { return m_EditingMode; }
            set { m_EditingMode = value; }
        }

        /// <summary>
        /// The public property FuzzMode returns or sets the desired fuzz mode for all commands.
        /// </summary>
        public double FuzzMode
        {
            get { return m_FuzzMode; }
            set { m_FuzzMode = value; }
        }

        /// <summary>
        /// The public property HtmlWriter returns or sets the HTML output writer, which can be null if there is none.
        /// </summary>
        public HtmlTextWriter HtmlWriter
        {
            get { return m_HtmlWriter;  }
            set { m_HtmlWriter = value; }
        }

        /// <summary>
        /// The public property InfoWriter returns or sets the verbose output writer.
        /// </summary>
        public TextWriter InfoWriter
        {
            get { return m_InfoWriter;  }
            set { m_InfoWriter = value; }
        }

        /// <summary>
        /// The public property InputMode returns or sets the desired input mode for the constructor.
        /// </summary>
        public InputModeName InputMode
        {
            get { return m_InputMode; }
            set { m_InputMode = value; }
        }

        /// <summary>
        /// The public property MatrixDirection returns or sets the desired matrix direction mode for all commands.
        /// </summary>
        public MatrixDirectionName MatrixDirection
        {
            get { return m_MatrixDirection; }
            set { m_MatrixDirection = value; }
        }

        /// <summary>
        /// The public property NearMode returns or sets the desired near mode for all commands.
        /// </summary>
        public double NearMode
        {
            get { return m_NearMode; }
            set { m_NearMode = value; }
        }

        /// <summary>
        /// The public property ShowAssertPredicate returns or sets the desired assertion predicate name string,
        /// e.g., "near" of "||".  This is the only value part of the assertion key that utilities can set.
        /// </summary>
        public string ShowAssertPredicate
        {
            get { return m_ShowAssertPredicate; }
            set { m_ShowAssertPredicate = value; }
        }

        /// <summary>
        /// The public property ShowLineNumbers means whether to show line numbers.
        /// </summary>
        public bool ShowLineNumbers
        {
            get { return m_ShowLineNumbers; }
            set { m_ShowLineNumbers = value; }
        }

        /// <summary>
        /// The public property ShowMatrixMode returns or sets the desired matrix show mode for all commands.
        /// </summary>
        public ShowMatrixModeName ShowMatrixMode
        {
            get { return m_ShowMatrixMode; }
            set { m_ShowMatrixMode = value; }
        }

        /// <summary>
        /// The public property ShowExecutionTime returns or sets whetehr to show how long execution of a unit script
        /// file took.
        /// </summary>
        public bool ShowExecutionTime
        {
            get { return m_ShowExecutionTime; }
            set { m_ShowExecutionTime = value;  }
        }
        
        /// <summary>
        /// The public property ShowScalarMode returns or sets the desired scalar show mode for all commands.
        /// </summary>
        public ShowScalarModeName ShowScalarMode
        {
            get { return m_ShowScalarMode; }
            set { m_ShowScalarMode = value;  }
        }

        /// <summary>
        /// The public property SpeedCalibrated returns or sets whether the speed has been calibrated.  It's often
        /// nice to set the calibration and assume it's calibrated, but in cases where we've deemed the speed to
        /// be too fast to reliably time, we might want to set the speed calibration and then unset this option.
        /// </summary>
        public bool SpeedCalibrated
        {
            get { return m_SpeedCalibrated; }
            set { m_SpeedCalibrated = value; }
        }

        /// <summary>
        /// The public property SpeedCalibration returns or sets the number of ticks per second of the system,
        /// regardless of whether that number is considered reliable.  The property SpeedCalibrated should be
        /// is the authoritative indicator of calibration.
        /// </summary>
        public double SpeedCalibration
        {
            // While uncalibrated this yields NaN rather than a stale number, so callers can test
            // for it.
            get { return m_SpeedCalibrated ? m_SpeedCalibration : Double.NaN; }
            // Setting a value marks the speed calibrated; clear SpeedCalibrated afterwards to keep
            // the value but treat it as unreliable.
            set { m_SpeedCalibration = value; m_SpeedCalibrated = true; }
        }

        /// <summary>
        /// The public property tracecallbacks returns or sets whether or not we should trace calls to MathEngine.DLLs.
        /// </summary>
        public bool TraceCallbacks
        {
            get { return m_TraceCallbacks; }
            set { m_TraceCallbacks = value; }
        }

        /// <summary>
        /// The public property Verbose returns or sets the verbosity of reporting.
        /// </summary>
        public bool Verbose
        {
            get { return m_Verbose; }
            set { m_Verbose = value; }
        }

        /// <summary>
        /// The public XML document into which we can record information about the current test.
        /// </summary>
        public XmlDocument m_XmlDocument;

        /// <summary>
        /// The private method EndPendingElements closes all outstanding HTML elements.
        /// </summary>
        private void EndPendingElements()
        {
            // The stack pops innermost first, so end tags come out in valid nesting order.
            while (m_HtmlPendingElements.Count > 0)
            {
                m_HtmlWriter.WriteEndTag(m_HtmlPendingElements.Pop());
            }
        }

        /// <summary>
        /// The private function CurrentHtmlState returns null if there are no outstanding elements to close or the top one.
        /// </summary>
        /// <returns>null of the outstanding HTML element</returns>
        private String CurrentHtmlState()
        {
            if (m_HtmlPendingElements.Count == 0)
                return null;

            // Returns null instead of throwing when nothing is open, which AtHtmlState relies on.
            return m_HtmlPendingElements.Peek();
        }
        

        /// <summary>
        /// The private function AtHtmlState returns whether the current value of the HTML stack is the same as the
        /// parameter or false of the parameter is null and the stack is empty.
        /// </summary>
        /// <param name="str">null of the outstanding HTML element</param>
        private bool AtHtmlState(String str)
        {
            String top_element = CurrentHtmlState();

            if (top_element == null)
                return (str == null);

            return top_element.Equals(str);
        }

        private AlertLevelName m_Last_PRE_Alert_Level;
        /// <summary>
        /// The private method ShowHtmlText shows the text plus a linefeed.
        /// </summary>
        /// <paran name="text">text to show to log file</param>
        private void ShowHtmlText(String text)
        {
            // A new pre block is opened when none is current or when the alert level changed,
            // because the block's class is fixed when it starts.
            if (!AtHtmlState("pre") || m_Last_PRE_Alert_Level != m_AlertLevel)
            {
                m_Last_PRE_Alert_Level = m_AlertLevel;
                EndPendingElements();
                StartHtmlElement("pre", new Pair<String, String>("class", AlertClass()));
                // The line break after the opening pre tag is dropped by HTML renderers, so the
                // text still starts on the first visible line.
                m_HtmlWriter.WriteLine();
            }

            // The WriteEncodedText function handles encoding things like '<'/&lt; and '>'/&gt;
            // without the need for a CDATA element.

            m_HtmlWriter.WriteEncodedText(text);
            // A bare newline is used inside pre so the line breaks are preserved exactly as
            // rendered text.
            m_HtmlWriter.Write("\n");
        }

        /// <summary>
        /// The public method ShowHeading takes specifies a heading level and text shows text as a heading.
        /// A blank line is start after any true text.
        /// </summary>
        /// <param name="n">(valid for 2 to 6) the html header level number</param>
        /// <param name="text">the text to show</param>
        public void ShowHeading(int n, String text)
        {
            m_InfoWriter.WriteLine("// {0}", text);

            if (m_HtmlWriter != null)
            {
                EndPendingElements();
                m_HtmlWriter.WriteLine();
                // The level number goes straight into the tag name, e.g. 3 gives h3; the
                // stylesheet only styles h1 to h6.
                ShowHtmlElement(String.Format("h{0}", n), text);
            }
        }

        /// <summary>
        /// The public method ShowLabeledText shows a label paired with text on the same row.  The label is in
        /// bold and the text is below it.
        /// </summary>
        /// <param name="label">the label to present before the text (shown in bold)</param>
        /// <param name="text">the text content of the line</param>
        public void ShowLabeledText(String label, String text)
        {
            m_InfoWriter.WriteLine("{0}: {1}", label, text);

            if (m_HtmlWriter != null)
            {
                // Consecutive labeled lines share one table; any other output closes it through
                // EndPendingElements.
                if (!AtHtmlState("table"))
                {
                    EndPendingElements();
                    StartHtmlElement("table");
                    m_HtmlWriter.WriteLine();
                }

                StartHtmlElement("tr", new Pair<String,String>("class", "labeled"));
                m_HtmlWriter.WriteLine();
                StartHtmlElement("td", new Pair<String, String>("class", AlertClass()));
                m_HtmlWriter.WriteEncodedText(label);
                m_HtmlWriter.WriteEncodedText(": ");
                EndHtmlElement("td");
                StartHtmlElement("td", new Pair<String, String>("class", AlertClass()));
                m_HtmlWriter.WriteEncodedText(text);
                EndHtmlElement("td");
                EndHtmlElement("tr");
                m_HtmlWriter.WriteLine();
            }
        }

        /// <summary>
        /// The private method ShowHtmlElement shows an empty region element with no attributes containing the
        /// specified content.  The font is specified by the size (h1 &lt; h2 &lt; h3 &lt; h4), but a p(aragraph)
        /// element is preferred in lieu of h4 for fine levels.
        /// </summary>
        /// <param name="tag">the class name for the element to create and close</param>
        /// <param name="str">the string content of the element</param>
        private void ShowHtmlElement(String tag, String str)
        {
            ShowHtmlElement(tag, (Pair<String, String>[])null, str);
        }

        /// <summary>
        /// The private method ShowHtmlElement shows an empty region element with one attributes containing the
        /// specified content.  The font is specified by the size (h1 &lt; h2 &lt; h3 &lt; h4), but a p element
        /// is preferred in lieu of h4 for fine levels.
        /// </summary>
        /// <param name="tag">the class name for the element to create and close</param>
        /// <param name="attr0">the attribute of one parameter</param>
        /// element.  If null, there is no content.
        /// <param name="str">the string content of the element</param>
        private void ShowHtmlElement(String tag, Pair<String, String> attr0, String str)
        {
            Pair<String, String>[] attrs = { attr0 };
            ShowHtmlElement(tag, attrs, str);
        }

        /// <summary>
        /// The private method ShowHtmlElement shows an empty region element with two attributes containing the
        /// specified content.  The font is specified by the size (h1 &lt; h2 &lt; h3 &lt; h4), but a p element
        /// is preferred in lieu of h4 for fine levels.
        /// </summary>
        /// <param name="tag">the class name for the element to create and close</param>
        /// <param name="attr0">the attribute of one parameter</param>
        /// element.  If null, there is no content.
        /// <param name="attr1">the attribute of another parameter</param>
        /// element.  If null, there is no content.
        /// <param name="str">the string content of the element</param>
        private void ShowHtmlElement(String tag, Pair<String, String> attr0, Pair<String, String> attr1, String str)
        {
            Pair<String, String>[] attrs = { attr0, attr1 };
            ShowHtmlElement(tag, attrs, str);
        }

        /// <summary>
        /// The private method ShowHtmlElement shows the identified element embedded inside a parent element with two attributes.
        /// </summary>
        /// <param name="tag">the class name for the element to create and close</param>
        /// List containing attributes
        /// <param name="attrs">list of attributes and values</param>
        /// <param name="str">the string content of the element</param>
        private void ShowHtmlElement(String tag, Pair<String, String>[] attrs, String str)
        {
            StartHtmlElement(tag, attrs);
            m_HtmlWriter.WriteEncodedText(str);
            EndHtmlElement(tag);
        }

        /// <summary>
        /// The private method StartHtmlElement shows an empty region element with no attributes containing the specified content.
        /// </summary>
        /// <param name="tag">the class name for the element to create</param>
        private void StartHtmlElement(String tag)
        {
            StartHtmlElement(tag, (Pair<String, String>[])null);
        }

        /// <summary>
        /// The private method StartHtmlElement shows one element with no content containing with single attribute.
        /// </summary>
        /// <param name="tag">the class name for the element to create</param>
        /// <param name="attr0">the attribute of one parameter</param>
        private void StartHtmlElement(String tag, Pair<String, String> attr0)
        {
            Pair<String, String>[] attrs = { attr0 };
            StartHtmlElement(tag, attrs);
        }

        /// <summary>
        /// The private method ShowHtmlElement shows one attributes element with no content containing the specified content.
        /// </summary>
        /// <param name="tag">the class name for the element to create</param>
        /// <param name="attr0">the attribute of one parameter</param>
        /// <param name="attr1">the attribute of another parameter</param>
        private void StartHtmlElement(String tag, Pair<String, String> attr0, Pair<String, String> attr1)
        {
            Pair<String, String>[] attrs = { attr0, attr1 };
            StartHtmlElement(tag, attrs);
        }

        /// <summary>
        /// The private method StartHtmlElement shows an nested element with no content.
        /// </summary>
        /// <param name="tag">the class name for the element to create</param>
        /// List containing attributes
        /// <param name="attrs">list of attributes and values</param>
        private void StartHtmlElement(String tag, Pair<String, String>[] attrs)
        {
            m_HtmlWriter.WriteBeginTag(tag);

            if (attrs != null)
            {
                foreach (Pair<String, String> pair in attrs)
                {
                    m_HtmlWriter.WriteAttribute(pair.First, pair.Second);
                }
            }

            m_HtmlWriter.Write('>');
            // Every started element is recorded so EndPendingElements can close it later in
            // innermost-first order.
            m_HtmlPendingElements.Push(tag);
        }

        /// <summary>
        /// The private method EndHtmlElement closed the most inner HTML element that was started
        /// </summary>
        /// <param name="tag">the class name for the element to create and close</param>
        private void EndHtmlElement(String tag)
        {
            // A mismatched close throws rather than write unbalanced HTML; with an empty stack the
            // tag is written and Pop will throw.
            if (m_HtmlPendingElements.Count > 0)
            {
                string expected_tag = m_HtmlPendingElements.Peek();
                if (!expected_tag.Equals(tag))
                {
                    throw new Exception(string.Format("Mismatched HTML: <{0}>...</{1}>", expected_tag, tag));
                }
            }
            m_HtmlWriter.WriteEndTag(tag);
            m_HtmlPendingElements.Pop();
        }

        /// <summary>
        /// The property EndLogFile closes the log files the end the &lt;html&gt;&lt;body&gt;...&lt;/body&gt;&lt;/html&gt; blocks
        /// </summary>
        private void EndLogFile()
        {
            EndPendingElements();

            m_HtmlWriter.WriteLine();
            // html.body
            m_HtmlWriter.WriteEndTag("body");
            m_HtmlWriter.WriteLine();
            // html
            m_HtmlWriter.WriteEndTag("html");
            m_HtmlWriter.WriteLine();
        }

        /// <summary>
        /// The private method StartLogFile starts a log file with appropriate supporting files (e.g., CSS) and
        /// begins the &lt;html&gt;&lt;body&gt; block
        /// </summary>
        private void StartLogFile()
        {
            m_HtmlWriter.WriteFullBeginTag("html");
            m_HtmlWriter.WriteFullBeginTag("head");
            m_HtmlWriter.WriteBeginTag("link");
            // The stylesheet link uses the same derived path as AssureCSSFile so the page finds
            // the file it wrote.
            m_HtmlWriter.WriteAttribute("href", SupportingFilename(m_LogFile, ".css"));
            m_HtmlWriter.WriteAttribute("rel", "stylesheet");
            m_HtmlWriter.WriteAttribute("type", "text/css");
            m_HtmlWriter.Write(" ");
            m_HtmlWriter.WriteLine(" />");
            m_HtmlWriter.WriteFullBeginTag("title");
            // The title shows local time taken when the log was opened.
            DateTime start_time = DateTime.UtcNow.ToLocalTime();
            m_HtmlWriter.WriteEncodedText(String.Format("Log file created {0} {1}", start_time.ToShortDateString(), start_time.ToShortTimeString()));
            m_HtmlWriter.WriteEndTag("title");
            m_HtmlWriter.WriteLine();
            m_HtmlWriter.WriteEndTag("head");
            m_HtmlWriter.WriteLine();
            m_HtmlWriter.WriteFullBeginTag("body");
            m_HtmlWriter.WriteLine();
        }
        
        /// <summary>
        /// The private method returns creates an up-to-date path to the specified supporting html file.
        /// The idea is that the log file may be in a directory, but the supporting html file is in the
        /// same directory, or a subdirectory.
        /// </summary>
        /// <param name="raw_filename">the path to a supporting file or track (if no OutPath is specified)</param>
        /// <param name="suffix">the more-or-less unique suffix of a supporting css or xml file</param>
        private String SupportingFilename(String raw_filename, String suffix)
        {
            // Force the filename to match the style

            string filename = raw_filename.Replace('/', '\\');
            // Both paths are normalized to backslashes so the prefix comparisons below match
            // regardless of which separator callers used.
            String prefix = BaseDir.Replace('/', '\\');

            System.String support_filename;

            // When OutPath is set, the file's directory relative to BaseDir is recreated under
            // OutPath, e.g. BaseDir "C:\\d\\", file "C:\\d\\x\\f" gives directory OutPath\\x\\.
            if (m_OutPath != null)
            {
                // Assure the containing directory exists.  This may take create extra directories.

                System.String filename_dir = Path.GetDirectoryName(filename) + "\\";

                // The file must lie under BaseDir; otherwise the relative part cannot be taken and
                // this throws.
                if (!filename_dir.StartsWith(prefix))
                {
                    throw new Exception(
                        String.Format("Internal error: SupportingFilename failed(1).\n raw_filename=\"{0}\"\n prefix=\"{1}\"\n suffix=\"{2}\"\n filename_dir=\"{3}\"\n",
                        raw_filename, prefix, suffix, filename_dir));
                }

                // Everything after the BaseDir prefix is kept, so BaseDir should end with a
                // separator to avoid a leading backslash in the relative part.
                System.String relative_filename_dir = filename_dir.Substring(prefix.Length);

                System.IO.Directory.CreateDirectory(Path.Combine(m_OutPath, relative_filename_dir));
            }


            if (m_OutPath == null)
            {
                support_filename = filename + suffix;
            }
            else
            {
                if (!filename.StartsWith(prefix))
                {
                    throw new Exception(
                        String.Format("Internal error: SupportingFilename failed(2).\n raw_filename=\"{0}\"\n prefix=\"{1}\"\n suffix=\"{2}\"\n filename=\"{3}\"\n",
                        raw_filename, prefix, suffix, filename));
                }

                // Example: BaseDir "C:\\d\\", file "C:\\d\\x\\f", suffix ".css" gives OutPath
                // combined with "x\\f.css".
                System.String relative_filename = filename.Substring(prefix.Length);
                support_filename = Path.Combine(m_OutPath, relative_filename + suffix);
            }

            return support_filename;
        }

        /// <summary>
        /// The private method AssureCSSFile outputs new CSS file for logging purposes if none exists.
        /// </summary>
        void AssureCSSFile()
        {
            System.String css_filename = SupportingFilename(m_LogFile, ".css");
            // An existing stylesheet is left untouched, so edits to it survive later runs and
            // changes to DefaultCSS do not overwrite it.
            if (!System.IO.File.Exists(css_filename))
            {
                using (StreamWriter f = new StreamWriter(css_filename))
                {
                    f.WriteLine(DefaultCSS);
                }
            }
        }


        public void ShowInfo(String str)
        {
            // Only verbose mode shows info; Announce and ShowError use the same output without
            // this check.
            if (m_Verbose)
            {
                ShowLine(str);
            }
        }

        /// <summary>
        /// The public method ShowInfo must always include a linefeed.  It is intended to convey information to the
        /// user, as when the user asks for more information than the specifiec action normally causes to be displayed
        /// (verbose).  Obviously verbose shouldn't be used to entity a rigorous interface that scripts or batch
        /// files may rely upon.  mpl/chat commands (other than talk) also use this function.
        /// </summary>
        /// <param name="fmt">the format string</param>
        /// <param name="objects">the objects to show, possibly zero</param>
        public void ShowInfo(String fmt, params Object[] objects)
        {
            ShowInfo(String.Format(fmt, objects));
        }

        /// <summary>
        /// The public method Announce must always include a linefeed.  It is intended to convey information to the
        /// user, as when the user asks for more information than the specifiec action normally causes to be displayed
        /// (verbose).  Obviously verbose shouldn't be used to entity a rigorous interface that scripts or batch
        /// files may rely upon.  As opposed to ShowInfo, Announce is always enabled regardless of whether verbose
        /// is enabled.
        /// </summary>
        /// <param name="fmt">the text to show</param>
        public void Announce(String fmt)
        {
            ShowLine(fmt);
        }

        /// <summary>
        /// The public method Announce must always include a linefeed.  It is intended to convey information to the
        /// user, as when the user asks for more information than the specifiec action normally causes to be displayed
        /// (verbose).  Obviously verbose shouldn't be used to entity a rigorous interface that scripts or batch
        /// files may rely upon.  As opposed to ShowInfo, Announce is always enabled regardless of whether verbose
        /// is enabled.
        /// </summary>
        /// <param name="fmt">the format string</param>
        /// <param name="objects">the objects to show, possibly zero</param>
        public void Announce(String fmt, params Object[] objects)
        {
            ShowLine(String.Format(fmt, objects));
        }

        /// <summary>
        /// The private method ShowLine shows the text plus a linefeed.
        /// </summary>
        /// <paran name="text">text to show</param>
        private void ShowLine(String text)
        {
            m_InfoWriter.WriteLine(text);

            if (m_HtmlWriter != null)
            {
                ShowHtmlText(text);
            }
        }

        /// <summary>
        /// The private method ShowLine shows the text plus a linefeed.
        /// </summary>
        /// <paran name="fmt">the format string to show</param>
        /// <paran name="objects">the objects to format into the output stream</param>
        private void ShowLine(String fmt, params Object[] objects)
        {
            ShowLine(String.Format(fmt, objects));
        }

        /// <summary>
        /// The private method AlertClass returns the name of the CSS class for the current alert level.
        /// </summary>
        /// <returns>the CSS class name</returns>
        private String AlertClass()
        {
            // Each case must have a matching class in the stylesheet; AlertMediumHigh there has no
            // level here.
            switch (m_AlertLevel)
            {
                case AlertLevelName.High: return "AlertHigh";
                case AlertLevelName.Medium: return "AlertMedium";
                case AlertLevelName.Low: return "AlertLow";
                case AlertLevelName.None: return "AlertNone";
                default: return "AlertUnknown";
            }
        }

        /// <summary>
        /// The public method ShowError shows text and it never masked.
        /// </summary>
        /// <paran name="str">the string to show</param>
        public void ShowError(String str)
        {
            ShowLine(str);
        }

        /// <summary>
        /// The public method ShowError formats an error message always shows it.
        /// </summary>
        /// <param name="fmt">the format string</param>
        /// <param name="obj0">the first replaceable object</param>
        public void ShowError(String fmt, Object obj0)
        {
            ShowError(String.Format(fmt, obj0));
        }

        /// <summary>
        /// The public method ShowError formats an error message always shows it.
        /// </summary>
        /// <param name="fmt">the format string</param>
        /// <param name="obj0">the first replaceable object</param>
        /// <param name="obj1">the second replaceable object</param>
        public void ShowError(String fmt, Object obj0, Object obj1)
        {
            ShowError(String.Format(fmt, obj0, obj1));
        }

        /// <summary>
        /// The public method ShowError formats an error message always shows it.
        /// </summary>
        /// <param name="fmt">the format string</param>
        /// <param name="obj0">the first replaceable object</param>
        /// <param name="obj1">the second replaceable object</param>
        /// <param name="obj2">the third replaceable object</param>
        public void ShowError(String fmt, Object obj0, Object obj1, Object obj2)
        {
            ShowError(String.Format(fmt, obj0, obj1, obj2));
        }

        /// <summary>
        /// The public method ShowStringInteractively shows a string interactively but never to HTML.  It's useful 
        /// for things like waiting...; no linefeed is ever written for this method.
        /// </summary>
        /// <param name="str">the string to write</param>
        public void ShowStringInteractively(String str)
        {
            // Writes to the console directly, bypassing InfoWriter and the HTML log.
            Console.Write(str);
        }

        /// <summary>
        /// The public method ShowLineInteractively shows a string interactively.
        /// </summary>
        /// <param name="str">the string to write</param>
        public void ShowLineInteractively(String str)
        {
            // Also bypasses InfoWriter and HTML, so redirecting InfoWriter does not capture these
            // lines.
            Console.WriteLine(str);
        }

        /// <summary>
        /// The public method ShowLineInteractively shows a string interactively.
        /// </summary>
        /// <param name="fmt">the format string</param>
        /// <param name="obj0">the first replaceable object</param>
        public void ShowLineInteractively(String fmt, Object obj0)
        {
            ShowLineInteractively(String.Format(fmt, obj0));
        }

        public void ShowLineInteractively(String fmt, Object obj0, Object obj1)
        {
            ShowLineInteractively(String.Format(fmt, obj0, obj1));
        }

        public void ShowLineInteractively(String fmt, Object obj0, Object obj1, Object obj2)
        {
            ShowLineInteractively(String.Format(fmt, obj0, obj1, obj2));
        }

        /// <summary>
        /// Converts an object to its equivalent string representation taking into account whether it is a labels
        /// mapping.  If it's not a labels mapping, we return the string representation of it; however, if it is
        /// a labels mapping, we do not provide a simplified XML version or a string version, but resort to a
        /// standard XML version always.
        /// </summary>
        /// <param name="obj">the object for which to produce a string representation</param>
        public String ToLabelsMappingString(object obj)
        {
            return CommandUtils.ToLabelsMappingString(obj);
        }

        /// <summary>
        /// Converts an object to its equivalent string representation taking into account how much time calibration 
        /// is being used and in which case, we display the calibrated execution time beforehand.
        /// </summary>
        /// <param name="obj">the object for which to produce a string representation</param>
        public String ToExecutionTimeString(object obj, double calibration)
        {
            return CommandUtils.ToExecutionTimeString(obj, calibration);
        }

        /// <summary>
        /// Converts an object to its equivalent string representation taking into account all the parameter of the
        /// engine that affect display.
        /// </summary>
        /// <param name="obj">the object for which to produce a string representation</param>
        public String ToDisplayString(object obj)
        {
            return CommandUtils.ToDisplayString(obj, m_DisplayMode);
        }

        /// <summary>
        /// Converts an object to its equivalent string representation taking into account all the parameter of the
        /// engine that affect display.
        /// </summary>
        /// <param name="obj">the object for which to produce a string representation</param>
        /// <param name="mode">the formatting mode (string or XML)</param>
        public String ToDisplayString(object obj, DisplayModeName mode)
        {
            return CommandUtils.ToDisplayString(obj, mode);
        }

        private static String s_DefaultCSS = @"
h1,h2,h3,h4,h5,h6 { font-family: Arial,Helvetica,Sans-Serif; padding: 5pt; }
h1 { text-align: center; font-size: 24pt; }
h2 { text-align: left; color: white; background-color: black; }
h3 { text-align: left; border: solid black 1pt; color: black; background-color: white; }
h4,h5,h6 { text-align: left; }
.AlertHigh       { background-color: #cc5555; color: #ffffff; }
.AlertMediumHigh { background-color: #cc7000; color: #ffffff; }
.AlertMedium     { background-color: #ffff88; color: #000000; }
.AlertLow        { background-color: #ddffdd; color: #000000; }
.AlertNone       { background-color: #ffffff; color: #000000; }
.AlertUnknown { background-color: #888888; color: #000000; }
tr.labeled td { font-size: 14pt; }
body { font-size: 12pt; }
";

        /// <summary>
        /// The default CSS file.
        /// </summary>
        public static string DefaultCSS
        {
            get { return s_DefaultCSS; }
            set { s_DefaultCSS = value; }
        }

        /// <summary>
        /// The public property Level returns or sets the level to apply to commands.
        /// </summary>
        public DocumentStatusName Level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }

        /// <summary>
        /// The public property BaseDir returns or sets the root directory of all documents.
        /// </summary>
        public string BaseDir
        {
            get { return m_BaseDir; }
            set { m_BaseDir = value; }
        }

        /// <summary>
        /// The public property DefaultWait returns or sets the default wait time used the TCP/IP requests.
        /// </summary>
        public int DefaultWait
        {
            get { return m_DefaultWait; }
            set { m_DefaultWait = value; }
        }

        /// <summary>
        /// The public static read-only property s_xmlComment is used to begin processing of a comment element.
        /// </summary>
        public static readonly String s_xmlComment = "comment";


        /// <summary>
        /// The public static read-only property s_xmlKind signifies the type attribute for &lt;history&gt; and
        /// &lt;historyitem&gt; elements.
        /// </summary>
        public static readonly String s_xmlKind = "kind";

        /// <summary>
        /// The public static read-only property s_xmlNormal signifies an attribute signifying expectation that a
        /// test should succeed.
        /// </summary>
        public static readonly String s_xmlNormal = "normal";

        /// <summary>
        /// The public static read-only property s_xmlSection is used to begin processing of a section element.
        /// </summary>
        public static readonly String s_xmlSection = "section";

        /// <summary>
        /// The public static read-only property s_xmlTitle is used to begin processing of a section or file
        /// element.
        /// </summary>
        public static readonly String s_xmlTitle = "title";

        /// <summary>
        /// The public static read-only property s_xmlTest is used to begin an MathSmoke test XML document
        /// by naming the top level of the XML file.
        /// </summary>
        public static readonly String s_xmlTest = "test";

        /// <summary>
        /// The public static read-only property s_xmlVerbose indicates what verbosity setting was set when the
        /// XML was created.
        /// </summary>
        public static readonly String s_xmlVerbose = "verbose";

        /// <summary>
        /// The public static read-only property s_xmlYes is used a enumerated value to represent true for logical question.
        /// </summary>
        public static readonly String s_xmlYes = "yes";

        /// <summary>
        /// The public static read-only property s_xmlNo is used a enumerated value to represent false for logical question.
        /// </summary>
        public static readonly String s_xmlNo = "no";

        /// <summary>
        /// The public static read-only property s_xmlCommand is used to represent a command to set.
        /// </summary>
        public static readonly String s_xmlCommand = "command";

        /// <summary>
        /// The public static read-only property s_xmlRequest is used to indicate batch or user.
        /// </summary>
        public static readonly String s_xmlRequest = "request";

        /// <summary>
        /// The public static read-only property s_xmlMode is used to represent a mode to set.
        /// </summary>
        public static readonly String s_xmlMode = "mode";

        /// <summary>
        /// The public static read-only property s_xmlProperties is used to represent a collection of properties,
        /// for example in the &lt;show&gt; command.
        /// </summary>
        public static readonly String s_xmlProperties = "properties";

        /// <summary>
        /// The public static read-only property s_xmlProperty is used to represent a single property during series, for
        /// example in the &lt;show&gt; command.
        /// </summary>
        public static readonly String s_xmlProperty = "property";

        /// <summary>
        /// The public static read-only property s_xmlName is used to represent the name of a property, for example
        /// in the &lt;show&gt; command.
        /// </summary>
        public static readonly String s_xmlName = "name";

        /// <summary>
        /// The public static read-only property s_xmlValue is used to represent the value of a property, for example
        /// in the &lt;show&gt; command.
        /// </summary>
        public static readonly String s_xmlValue = "value";

        /// <summary>
        /// The public static read-only property s_xmlInput is used to express a expression string the end-user entered.
        /// </summary>
        public static readonly String s_xmlInput = "input";

        /// <summary>
        /// The public static read-only property s_xmlSticky is used to express a sticky modes, like debugmode.
        /// </summary>
        public static readonly String s_xmlSticky = "sticky";

        /// <summary>
        /// The public static read-only property s_xmlImplicit is used to express implicit modes, like debugmode.
        /// of an element in the &lt;show&gt; command.
        /// </summary>
        public static readonly String s_xmlImplicit = "implicit";

        /// <summary>
        /// The public static read-only property s_xmlError is used to express the text of an error, for example in
        /// in the &lt;show&gt; command.
        /// </summary>        
        public static readonly String s_xmlError = "error";

        private static AlertLevelName s_DefaultAlertLevel = AlertLevelName.None;
        private static bool s_DefaultAutoAdvanceAtEnd = true;
        private static bool s_DefaultAutoEvalMode = true;
        private static string s_DefaultBaseDir = "";
        private static bool s_DefaultCheckUnboxedMode = true;
        private static bool s_DefaultDebugMode = false;
        /// <summary>
        /// Used as the TCP/IP wait, 30000.
        /// </summary>
        private static int s_DefaultDefaultWait = 30000;
        private static DisplayModeName s_DefaultDisplayMode = DisplayModeName.SimplifiedXML;
        private static EditingModeName s_DefaultEditingMode = EditingModeName.Replace;
        private static double s_DefaultFuzzMode = 1e-12;
        private static InputModeName s_DefaultInputMode = InputModeName.RL;
        /// <summary>
        /// Combined flags, so the default level matches either of the two statuses.
        /// </summary>
        private static DocumentStatusName s_DefaultLevel = DocumentStatusName.pendingacceptance | DocumentStatusName.criticalaccepted;
        private static MatrixDirectionName s_DefaultMatrixDirection = MatrixDirectionName.ColumnMajor;
        private static double s_DefaultNearMode = 1e-12;
        private static string s_DefaultOutPath = null;
        private static bool s_DefaultRecursive = false;
        private static string s_DefaultShowAssertPredicate = "=";
        private static bool s_DefaultShowExecutionTime = false;
        private static bool s_DefaultShowLineNumbers = true;
        private static ShowMatrixModeName s_DefaultShowMatrixMode = ShowMatrixModeName.Multiple;
        private static ShowScalarModeName s_DefaultShowScalarMode = ShowScalarModeName.Multiple;
        private static bool s_DefaultSpeedCalibrated = false;
        /// <summary>
        /// Paired with SpeedCalibrated false, so SpeedCalibration reads NaN until a value is set.
        /// </summary>
        private static double s_DefaultSpeedCalibration = 0d;
        private static bool s_DefaultTraceCallbacks = false;
        private static bool s_DefaultVerbose = false;
        private static TimeoutModeName s_DefaultTimeoutMode = TimeoutModeName.Error;
    }
}
