using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.XPath;

using Engine.Command;
using Engine.Misc;

namespace Engine.Test
{
	public
	class TestScript
	{
		/// <summary>
		/// Does this test script represent an assertion group?
		/// </summary>
		///
		public class AssertionGroup
		{
			/// <summary>
			/// What mode of aggregation does this group use?
			/// </summary>
			///
			private Engine.Command.AssertionGroupType m_AggregationMode = Engine.Command.AssertionGroupType.Any;

			/// <summary>
			/// The number of times have we tried to asserted a predicate.
			/// </summary>
			///
			private int m_AssertAttempts;

			/// <summary>
			/// The number of times have we successfully asserted a predicate.
			/// </summary>
			///
			private int m_AssertSuccesses;

			/// <summary>
			/// What is the hard-coded description of this assertion group?
			/// </summary>
			///
			private string m_Description;

			/// <summary>
			/// A queue for failure messages.
			/// </summary>
			///
			private Queue<string> m_MessageQueue = new Queue<string>();
			/// <summary>
			/// This is replaced wholesale by the constructor argument, which may be null.
			/// ReconsiderCommandSubset copies it into the script, where the Length check would then
			/// throw.
			/// </summary>
			private string[] m_CommandSubset = new string[] { };

			/// <summary>
			/// What are the allowed commands to use for this assertion group?
			/// </summary>
			///
			public string[] CommandSubset
			{
				get
				{
					return m_CommandSubset;
				}
			}

			/// <summary>
			/// Assuming we're collecting assertions, this is the constructor we use.
			/// </summary>
			///
			public AssertionGroup(Engine.Command.AssertionGroupType mode, string description, string[] commandSubset)
			{
				m_AggregationMode = mode;
				m_AssertAttempts = 0;
				m_AssertSuccesses = 0;
				m_Description = description;
				m_MessageQueue.Clear();
				m_CommandSubset = commandSubset;
			}

			/// <summary>
			/// Notice a failed assertion.
			/// </summary>
			///
			/// <param name="s">
			/// Our description of the failure.
			/// </param>
			///
			public void NoticeFailure(string s)
			{
				m_MessageQueue.Enqueue(s);
				m_AssertAttempts++;
			}

			/// <summary>
			/// Notice a successful assertion.
			/// </summary>
			///
			public void NoticeSuccess()
			{
				m_AssertAttempts++;
				m_AssertSuccesses++;
			}

			/// <summary>
			/// Process a batch of collected assertions.
			/// </summary>
			///
			/// <returns>
			/// Any failure messages obtained during processing of the
			/// subassertions.
			/// </returns>
			///
			public string ProcessAssertions()
			{
				// We're assuming we really are a multiassert.
				//
				bool pass;
				// Each mode counts only successes. For example, with 3 attempts and 1 success,
				// One and Any pass, while All and None fail. All passes vacuously
				// with 0 attempts, and so does None.
				switch (m_AggregationMode)
				{
				case Engine.Command.AssertionGroupType.None:
					pass = (m_AssertSuccesses == 0);
					break;
				case Engine.Command.AssertionGroupType.One:
					pass = (m_AssertSuccesses == 1);
					break;
				case Engine.Command.AssertionGroupType.Any:
					pass = (m_AssertSuccesses > 0);
					break;
				case Engine.Command.AssertionGroupType.All:
					pass = (m_AssertSuccesses == m_AssertAttempts);
					break;
				default:
					throw new Exception("Unknown mode.");
				}

				StringBuilder b = new StringBuilder("Multiple Assert: ");

				// The caller obtains the description from the hard-coded
				// attribute or the soft-coded description.
				//
				if (!pass && m_Description == null)
				{
					b.AppendFormat(
						"Expected {0} of {1} subassertions to succeed, but {2} did.",
						m_AggregationMode.ToString().ToLower(),
						m_AssertAttempts,
						m_AssertSuccesses
					);
				}
				else
				{
					b.Append(m_Description);
				}

				foreach (string s in m_MessageQueue)
				{
					b.AppendLine();
					b.Append(StringUtils.PrefixLines(s, "  "));
				}

				// A passing group returns an empty string, and EndAssertionGroup relies on that
				// emptiness to tell pass from failure.
				if (pass)
				{
					return "";
				}

				return b.ToString();
			}
		} // end nested class AssertionGroup

		//----------------------------------------------------------------------
		// Data which may be accessed outside the TestScript class.
		//----------------------------------------------------------------------

		private bool m_Aborted;

		private int m_AssertionsFailed;

		private int m_AssertionsTested;

		private int m_CommandCharPos;

		private int m_CommandsFailed;

		private int m_CommandsAttempted;

		private string m_DisabledKind;

		private DocumentStatusName m_DocumentStatus;

		private string m_FileName;

		private string m_FileContents;

		private bool m_Interactive;

		private bool m_Hurried;

		private VirtualEditor m_Supervisor;

		private string m_SectionName;

		private bool m_SectionNameShown;

		private bool m_SimulateMcengtestBug;

		private bool m_StickyNotesDone;

		private bool m_StickyNotesSaved;

		public bool SimulateMcengtestBug
		{
			get
			{
				return m_SimulateMcengtestBug;
			}

			set
			{
				m_SimulateMcengtestBug = value;
			}
		}

		private bool AssertionGroupIsActive
		{
			get
			{
				return m_ActiveAssertionGroups.Count > 0;
			}
		}

		private AssertionGroup ActiveAssertionGroup
		{
			get
			{
				if (m_ActiveAssertionGroups.Count > 0)
				{
					return m_ActiveAssertionGroups.Peek();
				}

				return null;
			}
		}

		/// <summary>
		/// Begin to collect a set of assertions.
		/// </summary>
		///
		/// <param name="mode">
		/// Whether we're stopping at the first failure, the first success, or
		/// never stopping.
		/// </param>
		///
		/// <param name="description">
		/// Our soft-coded description of what we're trying to do with these
		/// assertions.
		/// </param>
		///
		public void StartAssertionGroup(
			Engine.Command.AssertionGroupType mode,
			string description,
			string[] commandSubset)
		{
			m_ActiveAssertionGroups.Push(new AssertionGroup(
				mode,
				description,
				commandSubset
			));

			ReconsiderCommandSubset();
		}

		/// <summary>
		/// End to collect a set of assertions.
		/// </summary>
		///
		/// <exception cref="Exception">
		/// Thrown if we're not, in fact, inside a multiassert at all.  That
		/// would usually signify a mismatched pair (i.e., a failure of the
		/// syntax-checker).
		/// </exception>
		///
		public void EndAssertionGroup()
		{
			if (!AssertionGroupIsActive)
			{
				throw new Exception("Not inside a multi-assert!");
			}

			// Results are computed before the pop, and the subset is restored afterwards. The
			// group's verdict is then reported to the enclosing group, if there is one, or else
			// counted at top level.
			string msg;
			msg = ActiveAssertionGroup.ProcessAssertions();
			m_ActiveAssertionGroups.Pop();
			ReconsiderCommandSubset();

			if (msg.Length == 0)
			{
				AssertionSucceeded();
			}
			else
			{
				// Since we're trying to summarize the results of a number of
				// multiple assertions in a coherent fashion, we need to pass
				// along a textual description of our own status, even though
				// we don't know what the underlying tests were supposed to do,
				// etc.

				// The caller obtains the description from the hard-coded
				// attribute or from the soft-coded description.
				//
				AssertionFailed(false, msg);
			}
		}

		/// <summary>
		/// Note that we just asserted something successfully.
		/// </summary>
		///
		public void AssertionSucceeded()
		{
			if (AssertionGroupIsActive)
			{
				ActiveAssertionGroup.NoticeSuccess();
			}
			else
			{
				// Top-level successes raise only the tested count. Failures are counted
				// separately, by the caller that catches AssertionFailure.
				m_AssertionsTested++;
			}
		}

		/// <summary>
		/// Note that we just failed to assert something successfully,
		/// and optionally break into the debugger.
		/// </summary>
		///
		/// <param name="bBreak">
		/// Whether we should break into the debugger.
		/// </param>
		///
		/// <param name="bExplicit">
		/// Whether the test explicitly requested this response.
		/// </param>
		///
		/// <param name="description">
		/// Our soft-coded description of the failure.
		/// </param>
		///
		public void AssertionFailed(bool bBreak, bool bExplicit, string description)
		{
			// Inside a group, failures are only recorded and never thrown, so later subassertions
			// still run. At top level, the failure is counted as tested and is raised as an
			// AssertionFailure.
			if (AssertionGroupIsActive)
			{
				ActiveAssertionGroup.NoticeFailure(description);
			}
			else
			{
				m_AssertionsTested++;
				AssertionFailure failure = new AssertionFailure(description);
				failure.Explicit = bExplicit;

				if (bBreak)
				{
					System.Diagnostics.Debugger.Break();
				}

				throw failure;
			}
		}

		public void AssertionFailed(bool bBreak, string description)
		{
			AssertionFailed(bBreak, true, description);
		}

		public void ReconsiderCommandSubset()
		{
			if (AssertionGroupIsActive)
			{
				m_CommandSubset = ActiveAssertionGroup.CommandSubset;
			}
			else
			{
				m_CommandSubset = s_NoCommandSubset;
			}
		}

		private static string[] s_NoCommandSubset = new string[0];
		private string[] m_CommandSubset = s_NoCommandSubset;

		//----------------------------------------------------------------------
		// Data which might be accessed by other software components.
		//----------------------------------------------------------------------

		/// <summary>
		/// Should the test script commands use our supervisor's default?
		/// </summary>
		///
		private bool m_AutoReset = true;

		private Queue<string> m_CommandsToSave = new Queue<string>();

		private string m_CommentChars = "/;";

		private string m_DisabledReason = "";

		private List<string> m_DisabledTags = new List<string>();

		private DocumentStatusName m_Level = VirtualEditor.DefaultLevel;

		private Queue<string> m_NotesQueue = new Queue<string>();
		private string m_NotesChars = "#";

		private Queue<string> m_SavedCommands = new Queue<string>();

		private Queue<string> m_StickyNotes = new Queue<string>();

		private bool m_StickyNotesBroken = true;

		private Stack<AssertionGroup> m_ActiveAssertionGroups = new Stack<AssertionGroup>();

		public bool Verbose
		{
			get
			{
				return m_Supervisor.Verbose;
			}

			set
			{
				// Verbosity can be changed only in a console session. Script runs throw instead.
				if (!m_Interactive)
				{
					throw new Exception("Can only set verbosity interactively.");
				}

				m_Supervisor.Verbose = value;
			}
		}

		public DocumentStatusName Level
		{
			get
			{
				return m_Level;
			}

			set
			{
				m_Level = value;
			}
		}

		/// <summary>
		/// Return the document statuses in which the current command is active.
		/// </summary>
		///
		public DocumentStatusName DocumentStatus
		{
			set
			{
				m_DocumentStatus = value;
			}

			get
			{
				return m_DocumentStatus;
			}
		}

		/// <summary>
		/// Return whether the current command is optional to the current level.
		/// </summary>
		///
		public bool Optional
		{
			get
			{
				return !Required;
			}
		}

		/// <summary>
		/// Return whether the current command is required in the current level.
		/// </summary>
		///
		public bool Required
		{
			get
			{
				return RequiredBy(Level);
			}
		}

		/// <summary>
		/// Return whether the current command is required by the given level.
		/// </summary>
		///
		public bool RequiredBy(DocumentStatusName level)
		{
			// DocumentStatusName is used as bit flags. A command is required when any of its
			// status bits overlaps the given level.
			return ((DocumentStatus & level) != 0);
		}

		// Data derived from the underlying VirtualEditor.

		public bool AutoEvalMode
		{
			get
			{
				return m_Supervisor.AutoEvalMode;
			}

			set
			{
				m_Supervisor.AutoEvalMode = value;
			}
		}

		public TimeoutModeName TimeoutMode
		{
			get
			{
				return m_Supervisor.TimeoutMode;
			}

			set
			{
				m_Supervisor.TimeoutMode = value;
			}
		}

		public bool Aborted
		{
			get
			{
				return m_Aborted;
			}

			set
			{
				m_Aborted = value;
			}
		}

		public bool AutoReset
		{
			get
			{
				return m_AutoReset;
			}

			set
			{
				m_AutoReset = value;
			}
		}

		public int AssertionsTested
		{
			get
			{
				return m_AssertionsTested;
			}

			set
			{
				m_AssertionsTested = value;
			}
		}

		public int AssertionsFailed
		{
			get
			{
				return m_AssertionsFailed;
			}

			set
			{
				m_AssertionsFailed = value;
			}
		}

		/// <summary>
		/// How many assertions are we supposed to have succeeded?
		/// </summary>
		///
		/// <remarks>
		/// Note: This could be negative if some tests failed before the
		/// corresponding successful assertion commands were reached.
		/// </remarks>
		///
		public int AssertionsPassed
		{
			get
			{
				return m_AssertionsTested - m_AssertionsFailed;
			}
		}

		public bool CheckUnboxedMode
		{
			get
			{
				return m_Supervisor.CheckUnboxedMode;
			}

			set
			{
				m_Supervisor.CheckUnboxedMode = value;
			}
		}

		public int CommandsExecuted
		{
			get
			{
				return m_CommandsAttempted;
			}
		}

		public int CommandsFailed
		{
			get
			{
				return m_CommandsFailed;
			}
		}

		/// <summary>
		/// How many commands are we supposed to have succeeded?
		/// </summary>
		///
		/// <remarks>
		/// Note: This could be negative if some tests failed before the
		/// corresponding commands were reached.
		/// </remarks>
		///
		public int CommandsSucceeded
		{
			get
			{
				return m_CommandsAttempted - m_CommandsFailed;
			}
		}

		public bool Passed
		{
			get
			{
				return (CommandsFailed == 0 && AssertionsFailed == 0);
			}
		}

		public bool Failed
		{
			get
			{
				return !Passed;
			}
		}

		public int Failures
		{
			get
			{
				return m_CommandsFailed + m_AssertionsFailed;
			}
		}

		public VirtualDocument CurrentDocument
		{
			get
			{
				return m_Supervisor.CurrentDocument;
			}
		}

		public string DisabledKind
		{
			get
			{
				return m_DisabledKind;
			}

			set
			{
				m_DisabledKind = value;
			}
		}

		public string DisabledReason
		{
			get
			{
				return m_DisabledReason;
			}

			set
			{
				m_DisabledReason = value;
			}
		}

		public List<string> DisabledTags
		{
			get
			{
				return m_DisabledTags;
			}

			set
			{
				m_DisabledTags = value;
			}
		}

		public bool Disabled
		{
			get
			{
				// Any non-empty reason means the command is disabled. Null also counts as
				// disabled, because null differs from "".
				return (m_DisabledReason != "");
			}
		}

		public string FileName
		{
			get
			{
				return m_FileName;
			}

			set
			{
				m_FileName = value;
			}
		}

		public bool Hurried
		{
			get
			{
				return m_Hurried;
			}

			set
			{
				m_Hurried = value;
			}
		}

		public DisplayModeName DisplayMode
		{
			get
			{
				return m_Supervisor.DisplayMode;
			}

			set
			{
				m_Supervisor.DisplayMode = value;
			}
		}

		public double FuzzMode
		{
			get
			{
				return m_Supervisor.FuzzMode;
			}

			set
			{
				m_Supervisor.FuzzMode = value;
			}
		}

		public double NearMode
		{
			get
			{
				return m_Supervisor.NearMode;
			}

			set
			{
				m_Supervisor.NearMode = value;
			}
		}

		public string ShowAssertPredicate
		{
			get
			{
				return m_Supervisor.ShowAssertPredicate;
			}

			set
			{
				m_Supervisor.ShowAssertPredicate = value;
			}
		}

		public bool ShowLineNumbers
		{
			get
			{
				return m_Supervisor.ShowLineNumbers;
			}

			set
			{
				m_Supervisor.ShowLineNumbers = value;
			}
		}

		public ShowMatrixModeName ShowMatrixMode
		{
			get
			{
				return m_Supervisor.ShowMatrixMode;
			}

			set
			{
				m_Supervisor.ShowMatrixMode = value;
			}
		}

		public bool ShowExecutionTime
		{
			get
			{
				return m_Supervisor.ShowExecutionTime;
			}

			set
			{
				m_Supervisor.ShowExecutionTime = value;
			}
		}

		public ShowScalarModeName ShowScalarMode
		{
			get
			{
				return m_Supervisor.ShowScalarMode;
			}

			set
			{
				m_Supervisor.ShowScalarMode = value;
			}
		}

		public MatrixDirectionName MatrixDirection
		{
			get
			{
				return m_Supervisor.MatrixDirection;
			}

			set
			{
				m_Supervisor.MatrixDirection = value;
			}
		}

		public bool SpeedCalibrated
		{
			get
			{
				return m_Supervisor.SpeedCalibrated;
			}

			set
			{
				m_Supervisor.SpeedCalibrated = value;
			}
		}

		public double SpeedCalibration
		{
			get
			{
				return m_Supervisor.SpeedCalibration;
			}

			set
			{
				m_Supervisor.SpeedCalibration = value;
			}
		}

		public InputModeName InputMode
		{
			get
			{
				return m_Supervisor.InputMode;
			}

			set
			{
				m_Supervisor.InputMode = value;
			}
		}

		public int DefaultWait
		{
			get
			{
				return m_Supervisor.DefaultWait;
			}

			set
			{
				m_Supervisor.DefaultWait = value;
			}
		}

		/// <summary>
		/// Are we running input from the console rather than from an
		/// expect-file?
		/// </summary>
		///
		public bool Interactive
		{
			get
			{
				return m_Interactive;
			}
			set
			{
				m_Interactive = value;
			}
		}

		public string SectionName
		{
			/// <summary>
			/// Return the current section name.
			/// </summary>
			///
			get
			{
				return m_SectionName;
			}

			/// <summary>
			/// Reset the current section name.
			/// </summary>
			///
			set
			{
				// Save the section name locally.
				//
				m_SectionName = value;
				// A new section name is shown at most once. In quiet mode, showing it is deferred
				// until the first error in that section.
				m_SectionNameShown = false;

				// Note that the notes from the previous section were shown.
				//
				m_StickyNotesDone = true;

				if (m_Supervisor.Verbose)
				{
					// Show the section name immediately.
					//
					ShowSectionName();
				}
				else
				{
					// Otherwise, wait until an error occurs.
				}
			}
		}

		public VirtualEditor Supervisor
		{
			get
			{
				return m_Supervisor;
			}
		}

		public CommandKernel Kernel
		{
			get
			{
				return m_Supervisor as CommandKernel;
			}
		}

		/// <summary>
		/// Return an attempt at a basic test script object.
		/// </summary>
		///
		public static TestScript TryCreateMinimal()
		{
			return TryCreateMinimal(new CommandKernel());
		}

		/// <summary>
		/// Return an attempt at a basic test script object.
		/// </summary>
		///
		public static TestScript TryCreateMinimal(CommandKernel kernel)
		{
			return new TestScript(kernel);
		}

		/// <summary>
		/// Attempt try to obtain an interactive test script object.
		/// </summary>
		///
		/// <param name="error_message">Error explanation.</param>
		///
		/// <returns>null, if no interactive object can be made.</returns>
		///
		public static TestScript TryCreateInteractively(out string error_message, CommandKernel kernel)
		{
			// A null result means failure, and error_message then explains why. Debug mode
			// includes the full exception text.
			TestScript t = null;		// non-null  == "success"

			error_message = "No error.";

			try
			{
				t = new TestScript(kernel);
			}
			catch (Exception e)
			{
				error_message = String.Format(
					"Interactively: Failed to create interactive script.\nReason:\n{0}",
					(kernel.DebugMode) ? e.ToString() : e.Message
				);
			}

			return t;
		}

		/// <summary>
		/// Attempt try to obtain a test script object from a file.
		/// </summary>
		///
		/// <param name="error_message">Error explanation.</param>
		///
		/// <returns>null, if no object can be made.</returns>
		///
		public static TestScript TryCreateFromFile(
			out string error_message,
			CommandKernel kernel,
			string filename)
		{
			TestScript t = null;		// non-null  == "success"

			error_message = "No error.";

			try
			{
				t = new TestScript(kernel, filename);
			}
			catch (Exception e)
			{
				error_message = String.Format(
					"{0}: Failed to parse file.\nReason:\n{1}",
					filename,
					(kernel.DebugMode) ? e.ToString() : e.Message
				);
			}

			return t;
		}

		/// <summary>
		/// Attempt try to obtain a test script object from a string.
		/// </summary>
		///
		/// <param name="error_message">Error explanation.</param>
		///
		/// <returns>null, if no object can be made.</returns>
		///
		public static TestScript TryCreateFromVirtualFile(
			out string error_message,
			string text,
			string name)
		{
			return TryCreateFromVirtualFile(
				out error_message,
				new CommandKernel(),
				text,
				name
			);
		}

		/// <summary>
		/// Attempt try to obtain a test script object from a string.
		/// </summary>
		///
		/// <param name="error_message">Error explanation.</param>
		///
		/// <returns>null, if no object can be made.</returns>
		///
		public static TestScript TryCreateFromVirtualFile(
			out string error_message,
			CommandKernel kernel,
			string text,
			string name)
		{
			TestScript t = null;		// non-null  == "success"

			error_message = "No error.";

			try
			{
				t = new TestScript(kernel, name, text);
			}
			catch (Exception e)
			{
				error_message = String.Format(
					"{0}: Failed to parse script commands.\nReason:\n{1}",
					name,
					(kernel.DebugMode) ? e.ToString() : e.Message
				);
			}

			return t;
		}

		/// <summary>
		/// Instantiate from a virtual editor and a file.
		/// </summary>
		///
		/// <param name="kernel">
		/// The command supervisor to use.
		/// </param>
		///
		/// <param name="filename">
		/// Where to get the commands.
		/// </param>
		///
		public TestScript(CommandKernel kernel, string filename) : this(kernel, filename, null)
		{
		}

		/// <summary>
		/// Instantiate from a virtual editor, a filename, and some text.
		/// </summary>
		///
		/// <param name="kernel">
		/// The command supervisor to use.
		/// </param>
		///
		/// <param name="filename">
		/// Where to get the commands.
		/// </param>
		///
		/// <param name="text">
		/// Pre-fetched contents of the given filename.  Use null to
		/// have this information from the file.
		/// </param>
		///
		public TestScript(CommandKernel kernel, string filename, string text) : this(kernel)
		{
			m_FileName = filename;

			if (text == null)
			{
				// With no pre-fetched text, the file is read and expanded. A read error
				// propagates, which the TryCreate methods turn into an error message.
				text = FileUtils.ExpandUnicode(FileUtils.ReadExpanded(m_FileName));
			}

			m_FileContents = text;
			m_Interactive = false;

			m_DocumentStatus = DocumentStatusName.none;
		}

		/// <summary>
		/// Instantiate from a command supervisor, expecting subsequent
		/// interactive interaction by the user at the command line.
		/// </summary>
		///
		/// <param name="kernel">
		/// The command supervisor to use.
		/// </param>
		///
		public TestScript(CommandKernel kernel)
		{
			m_Supervisor = kernel;
			m_Level = kernel.Level;
			m_Interactive = true;
		}

		public void Unload(bool bUnloadSupervisor)
		{
			if (bUnloadSupervisor && Kernel != null)
			{
				Kernel.Unload();
			}

			// The script is unusable afterwards: every supervisor-backed member will fail on the
			// null reference.
			m_Supervisor = null;
		}

		public void Unload()
		{
			m_Supervisor = null;
		}

		/// <summary>
		/// Reset the command script and the document it controls
		/// to a "clean slate" state.
		/// </summary>
		///
		public void Reset()
		{
			m_AssertionsTested = 0;
			m_AssertionsFailed = 0;
			m_CommandsFailed = 0;
			m_CommandsAttempted = 0;

			m_Aborted = false;

			m_SavedCommands.Clear();

			// Clear all the worksheet variables.

			m_Supervisor.CurrentDocument.DeleteAllRequests();

			// Set this thing to a known CWD.

			string cwd = System.IO.Directory.GetCurrentDirectory();

			if (m_FileName != null)
			{
				// A relative script path is resolved against the current directory. If
				// GetDirectoryName gives an empty string, the directory is left unchanged.
				cwd = System.IO.Path.Combine(cwd, System.IO.Path.GetDirectoryName(m_FileName));
			}
			// Backslashes are doubled before the directory is stored as an engine string variable.
			cwd = cwd.Replace("\\", "\\\\");
			m_Supervisor.CurrentDocument.SetVariable("mc_CWD", cwd);

			// Permit row/column mismatches in certain ambiguous array concatenations.
			//
			m_Supervisor.CurrentDocument.SetOption("strict_comparisons", false);
		}

		/// <summary>
		/// Enqueue a request for future processing with the
		/// command kernel.
		/// </summary>
		///
		/// <param name="pair">
		/// What to enqueue.
		/// </param>
		///
		public void EnqueueRequest(CommandPair pair)
		{
			Kernel.EnqueueRequest(pair);
		}

		/// <summary>
		/// Empty a queue of command pairs into the kernel's request queue.
		/// </summary>
		///
		/// <param name="pairs">
		/// What to enqueue.
		/// </param>
		///
		public void EnqueueRequests(Queue<CommandPair> pairs)
		{
			while (pairs.Count > 0)
			{
				Kernel.EnqueueRequest(pairs.Dequeue());
			}
		}

		/// <summary>
		/// Got down the list of requests we've previously enqueued with
		/// the kernel, stopping when we encounter include an exit request.
		/// </summary>
		///
		public void ProcessRequests()
		{
			Kernel.ProcessRequests();
		}

		public bool Save(string filename)
		{
			try
			{
				// Any I/O error is reported only as false. An existing file is overwritten.
				using (StreamWriter strm = new StreamWriter(filename))
				{
					foreach (string cmd in m_SavedCommands)
					{
						strm.WriteLine(cmd);
					}
				}

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static Queue<string> GetCommand(string s, ref int cursor)
		{
			return LispUtils.scanExpressionLine(s, ref cursor);
		}

		private void ExecuteInteractively()
		{
			// Stash the current verbosity setting so we can restore it after
			// code outside our object plays with it, in case that behavior
			// should matter to the world.
			//
			bool v = m_Supervisor.Verbose;

			try
			{
				m_Supervisor.Verbose = true;
				Console.WriteLine(s_AssemblyDescription);
				Console.WriteLine("Type 'help' for documentation.");

				// Only a DoneException, from an exit command or the end of console input, leaves
				// this loop. The verbosity stashed on entry is restored however the method exits.
				while (true)
				{
					string s = GetSomeInputLines();
					ExecuteLines(s);
				}
			}
			catch (DoneException)
			{
				return;
			}
			finally
			{
				m_Supervisor.Verbose = v;
			}
		}

		public int Execute()
		{
			// Counters, saved commands and worksheet variables are reset before every run unless
			// auto reset is off. Execute returns the total of failed commands plus failed
			// assertions.
			if (m_AutoReset)
			{
				Reset();
			}

			if (m_Interactive)
			{
				ExecuteInteractively();
			}
			else
			{
				ExecuteLines(m_FileContents);
			}

			return Failures;
		}

		private bool FindCommandStart(string lines, ref int pos)
		{
			while (LispUtils.findExpressionStart(lines, ref pos))
			{
				char ch = lines[pos];

				if (m_CommentChars.IndexOf(ch) >= 0)
				{
					LispUtils.skipLine(lines, ref pos);
				}
				else if (m_NotesChars.IndexOf(ch) >= 0)
				{
					// The run of repeated note characters is measured here: "## text" is sticky
					// and kept across commands until the section changes, while "# text" is
					// ephemeral and cleared after the next command. One space after the marker is
					// also skipped.
					char n = lines[pos];
					int h = pos + 1;
					bool bSticky = false;

					for ( ; h < lines.Length; h++)
					{
						if (!lines[h].Equals(n))
						{
							break;
						}

						bSticky = true;
					}

					if (h < lines.Length)
					{
						if (lines[h].Equals(' '))
						{
							h++;
						}
					}

					pos = h;
					LispUtils.skipLine(lines, ref pos);

					// The note text ends at the first CR or LF after its start. When none follows,
					// IndexOfAny returns -1, which is less than h, so the end falls back to where
					// skipLine left the cursor.
					int t = lines.IndexOfAny(s_EndsOfLine, h);

					if (t < h)
					{
						t = pos;
					}

					string s = lines.Substring(h, t - h);

					if (bSticky)
					{
						// A fresh block of sticky notes replaces the previous block. The flag is
						// set true after every command, so sticky lines that directly follow one
						// another accumulate, while sticky lines separated by a command start a
						// new set.
						if (m_StickyNotesBroken)
						{
							m_StickyNotes.Clear();
							m_StickyNotesBroken = false;
						}

						m_StickyNotes.Enqueue(s);
					}
					else
					{
						m_NotesQueue.Enqueue(s);
					}
				}
				else
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Try to execute all of the commands in the first command
		/// in the given string.
		/// </summary>
		///
		public void ExecuteLines(string lines)
		{
			int pos = 0;
			m_CommandCharPos = 0;

			while (FindCommandStart(lines, ref pos))
			{
				m_CommandCharPos = pos;

				// At the end of this expression line, we'll have the
				// pathname argument, and the numerical arguments
				// if they were present.
				//
				bool error_in_preamble = false;

				LispUtils.LinePartition sourceArguments = null;
				string firstWord = null;
				Queue<string> sourceStrings = null;

				try
				{
					sourceArguments = LispUtils.partitionExpressionLine(lines, ref pos, true);

					if (sourceArguments == null)
					{
						// There are no more commands; we are done.
						//
						return;
					}

					if (sourceArguments.Count == 0)
					{
						return;
					}

					firstWord = sourceArguments.PeekSegment();

					// Inside an assertion group that names a command subset, any other command is
					// rejected before it runs. An empty subset means that any command is allowed.
					if (m_CommandSubset.Length > 0)
					{
						if (!StringUtils.ContainsString(firstWord, m_CommandSubset))
						{
							throw new Exception(String.Format(
								"Found {0} where {1} was expected.",
								firstWord,
								String.Join(" or ", m_CommandSubset)
							));
						}
					}

					if (!m_Interactive)
					{
						// Section and document commands are not echoed or logged as commands in
						// the XML log. Only the remaining script commands get a command element.
						if (
							   firstWord != "section"
							&& firstWord != "document")
						{
							// Xml copy of commands in script file.
							//

							string commandInfo = sourceArguments.JoinedText();
							m_Supervisor.ShowInfo(commandInfo);

							if (m_Supervisor.m_XmlDocument != null)
							{
								XPathNavigator nav = m_Supervisor.m_XmlDocument.CreateNavigator();
								nav.MoveToRoot();
								nav.MoveToFollowing(VirtualEditor.s_xmlTest, "");

								// An XML section element is created on demand, so a script with no
								// section command still has a parent for its command elements. The
								// cursor then moves to the last section, and the new command is
								// appended to it.
								if (!nav.MoveToFollowing(VirtualEditor.s_xmlSection, ""))
								{
									nav.AppendChildElement("", VirtualEditor.s_xmlSection, "", "");
								}

								while (nav.MoveToFollowing(VirtualEditor.s_xmlSection, "")) ;

								nav.AppendChildElement(
									"",
									VirtualEditor.s_xmlCommand,
									"",
									""
								);

								while (nav.MoveToFollowing(VirtualEditor.s_xmlCommand, "") == true) ;

								nav.CreateAttribute("", VirtualEditor.s_xmlInput, "", commandInfo);

								StringBuilder sb = new StringBuilder();

								if (m_StickyNotes.Count > 0)
								{
									foreach (string s in m_StickyNotes)
									{
										if (sb.Length > 0)
										{
											sb.Append('\n');
										}

										sb.Append(s);
									}

									nav.AppendChildElement("", VirtualEditor.s_xmlComment, "", sb.ToString());
									nav.MoveToChild(VirtualEditor.s_xmlComment, "");

									nav.CreateAttribute(
										"",
										VirtualEditor.s_xmlKind,
										"",
										VirtualEditor.s_xmlSticky
									);

									nav.CreateAttribute(
										"",
										VirtualEditor.s_xmlImplicit,
										"",
										m_StickyNotesBroken ? VirtualEditor.s_xmlYes : VirtualEditor.s_xmlNo
									);

									// Returns to the command element so the ephemeral notes
									// comment is added as a sibling of the sticky comment, not
									// inside it.
									nav.MoveToParent();
								}

								if (m_NotesQueue.Count > 0)
								{
									sb.Length = 0;

									foreach (string s in m_NotesQueue)
									{
										if (sb.Length > 0)
										{
											sb.Append('\n');
										}

										sb.Append(s);
									}

									nav.AppendChildElement("", VirtualEditor.s_xmlComment, "", sb.ToString());
									nav.MoveToChild(VirtualEditor.s_xmlComment, "");
									while (nav.MoveToFollowing(VirtualEditor.s_xmlComment, "")) ;
									nav.CreateAttribute("", VirtualEditor.s_xmlKind, "", VirtualEditor.s_xmlNormal);
								}
							}
						}
					}

					// A command counts as attempted only once it has passed the subset check and
					// been logged. Failures before this point still raise CommandsFailed, which is
					// why CommandsSucceeded can go negative.
					m_CommandsAttempted++;

					sourceArguments.TakeSegment();
					sourceStrings = sourceArguments.Segments();
					Dbg("segments.Count = {0}, pos = {1}", sourceStrings.Count, pos);

					if (CommandUtils.IsExitRequest(firstWord))
					{
						Done();
					}

					if (s_Debug)
					{
						int count = 0;
						Dbg("Command = {0}", firstWord);

						foreach (string s in sourceStrings)
						{
							Dbg(" Arg {0} = {1}", count++, s);
						}
					}
				}
				catch (DoneException eDone)
				{
					// Don't let the user accidentally shut down the login.
					//
					if (m_Interactive)
					{
						throw eDone;
					}
					else
					{
						throw new Exception("Exit command attempted from within a script.");
					}
				}
				catch (Exception e)
				{
					m_CommandsFailed++;
					NoticeError(CurrentLineNumber, "Error (during pre-processing): {0}", e);
					error_in_preamble = true;
				}

				// Enter this try-block if we got the "preamble", that is, if there
				// were no other questions asked about the main command, like whether
				// it could run on this system and where its filenames would come from,
				// if applicable.
				//
				if (!error_in_preamble)
				{
					try
					{
						string sSuspectToken;

						string[] arguments = ToCommandArguments(sourceStrings);
						EngineCommand test = new EngineCommand(
							this,
							firstWord,
							arguments,
							sourceArguments
						);

						firstWord = test.CanonicalizeCommand(firstWord);

						// The command's own text is queued first, and the command may add to the
						// queue or clear it while it runs. Notes are written to the saved output
						// only when something is left to save.
						m_CommandsToSave.Clear();

						// The segment we took was the command itself.
						//
						string l_commandLine = sourceArguments.JoinedTextFrom(0);
						string cmdOutput = String.Format(
							"{0} {1}",
							firstWord,
							l_commandLine
						);

						m_CommandsToSave.Enqueue(cmdOutput);

						// When unboxed checking is on, a command line with a suspicious literal is
						// refused as a request failure, before it can run.
						if (
							m_Supervisor.CheckUnboxedMode &&
							EngineUtils.IsSuspiciousLiteral(cmdOutput, out sSuspectToken))
						{
							throw new RequestFailure(sSuspectToken);
						}

						test.ExecuteCommand();

						if (m_CommandsToSave.Count > 0)
						{
							char ncc = m_NotesChars[0];

							// Sticky notes are written to the saved file at most once, with a
							// doubled note character so they read back as sticky. Ephemeral notes
							// are written with a single character and are consumed as they are
							// written.
							if (m_StickyNotes.Count > 0 && !m_StickyNotesSaved)
							{
								foreach (string s in m_StickyNotes)
								{
									m_SavedCommands.Enqueue(String.Format(
										"{0}{0} {1}",
										ncc,
										s
									));
								}

								m_StickyNotesSaved = true;
							}

							if (m_NotesQueue.Count > 0)
							{
								while (m_NotesQueue.Count > 0)
								{
									m_SavedCommands.Enqueue(String.Format(
										"{0} {1}",
										ncc,
										m_NotesQueue.Dequeue()
									));
								}
							}
						}

						foreach (string cmd in m_CommandsToSave)
						{
							m_SavedCommands.Enqueue(cmd);
						}
					}
					catch (NotRequiredException e)
					{
						// This exception is expressly handled by the
						// CommandKernel.
						//
						throw e;
					}
					catch (DisabledException e)
					{
						// This exception is expressly handled by the
						// CommandKernel.
						//
						throw e;
					}
					catch (AssertionFailure e)
					{
						m_AssertionsFailed++;
						NoticeError(CurrentLineNumber, "Error: {0}", e);

						// Showing hints is best effort: any error while announcing them is
						// discarded, so the original assertion failure stays the one that is
						// reported.
						try
						{
							if (e.HintsWaiting == true)
							{
								StringBuilder sb = new StringBuilder();

								sb.AppendLine(" Debugging Info:");

								foreach (string hint in e.Hints)
								{
									sb.AppendFormat("  - {0}\n", hint);
								}

								Supervisor.Announce(sb.ToString());
								e.HintsSeen = true;
							}
						}
						catch (Exception)
						{
							; // Ignore all errors.
						}
					}
					catch (RequestFailure e)
					{
						m_CommandsFailed++;
						NoticeError(CurrentLineNumber, "Error: {0}", e);
					}
					catch (Exception e)
					{
						m_CommandsFailed++;
						NoticeError(CurrentLineNumber, "Unexpected Error: {0}", e);
					}
				}

				// Remove the ephemeral notes.
				//
				m_NotesQueue.Clear();
				// Marks the sticky block as finished, so the next sticky note line starts a new
				// block instead of appending. The same flag is written to the log as the implicit
				// attribute of the sticky comment.
				m_StickyNotesBroken = true;

				// Sticky notes outlive a single command and are dropped only once the section name
				// has changed. This lets an error later in the same section still show the notes
				// that were in force.
				if (m_StickyNotesDone)
				{
					m_StickyNotes.Clear();
					m_StickyNotesDone = false;
				}

				// A pre-processing error ends the whole string. The parse position may not be on a
				// clean command boundary after a failed partition, so continuing could misread the
				// rest.
				if (error_in_preamble)
				{
					return;
				}
			} // end loop thru multiple command exprs in same expression line

			// Turn symbolic computing off for the script.
			//
			if (!Interactive & CommandKernel.ResetSymbolicAssumptionsAfterScript)
			{
				CurrentDocument.StartRequest(
					"(eval (symeval (symbolic () (reset_symbolic_assumptions))))"
				);
				CurrentDocument.WaitUpToDateWithTimeout(1000);
			}
		}

		public int CurrentLineNumber
		{
			get
			{
				// Zero means no line number. It is also returned for console input, which has no
				// file text to count in.
				if (!ShowLineNumbers)
				{
					return 0;
				}

				// m_FileContents is passed by reference only to satisfy the signature. It is never
				// modified.
				return m_Interactive ? 0 : ToLineNumber(ref m_FileContents, m_CommandCharPos);
			}
		}

		private int ToLineNumber(ref string lines, int charPos)
		{
			// The clamped value is never used. The loop indexes up to charPos directly, so charPos
			// must not exceed the text length.
			int  charCursor     = Math.Max(0, Math.Min(lines.Length, charPos));
			int  row_cursor     = 0;

			for ( int col_cursor = 0; col_cursor < charPos; col_cursor++ )
			{
				char   c    = lines[col_cursor];

				switch ( c )
				{
				case '\n':
					row_cursor += 1;
					break;
				// CR, LF and the CR LF pair each count as one line break. For example, "a\r\nb\nc"
				// at the position of 'c' gives line 3.
				case '\r':
					row_cursor += 1;

					if ( (col_cursor + 1) < charPos && lines[ col_cursor + 1 ] == '\n' )
					{
						col_cursor += 1;
					}
					break;
				}
			}

			// Convert from zero-based to one-based numbering.
			//
			row_cursor += 1;

			return row_cursor;
		}

		private string[] ToCommandArguments(Queue<string> strings)
		{
			string[] its_strings = new string[strings.Count];

			int count = 0;
			foreach (string str in strings)
			{
				string unquoted = StringUtils.StringUnquote(str);
				Dbg("Command arg {0} = {1}", count, unquoted);
				its_strings[count++] = unquoted;
			}

			return its_strings;
		}

		public void ClearCommandsToSave()
		{
			m_CommandsToSave.Clear();
		}

		public void QueueToSave(string command)
		{
			if (m_Interactive)
			{
				string contracted = FileUtils.ContractUnicode(command);
				m_Supervisor.ShowLineInteractively(contracted);
				m_CommandsToSave.Enqueue(contracted);
			}
		}

		/// <summary>
		/// Return the given string, but with the value of the Unicode one converted to a "\u0061" substring etc.
		/// </summary>
		///
		public string ToLabelsMappingString(object obj)
		{
			return m_Supervisor.ToLabelsMappingString(obj);
		}

		/// <summary>
		/// Derive an execution time as a friendly string.
		/// </summary>
		///
		public string ToExecutionTimeString(
			object obj,
			double calibration)
		{
			return m_Supervisor.ToExecutionTimeString(obj, calibration);
		}

		/// <summary>
		/// Derive a display string for the given object using the
		/// current matrix display mode.
		/// </summary>
		///
		public string ToDisplayString(object obj)
		{
			return m_Supervisor.ToDisplayString(obj);
		}

		/// <summary>
		/// Derive a display string for the given object using the given
		/// matrix display mode.
		/// </summary>
		///
		public string ToDisplayString(object obj, DisplayModeName mode)
		{
			return m_Supervisor.ToDisplayString(obj, mode);
		}

		private void ShowSectionName()
		{
			if (!m_SectionNameShown && m_SectionName != null)
			{
				// The section name is passed through String.Format as the format string, so braces
				// in a section name would be read as format items.
				m_Supervisor.ShowHeading(3, String.Format(m_SectionName));
				m_SectionNameShown = true;
			}
		}

		private void ShowStickyNotes()
		{
			if (m_StickyNotes.Count > 0)
			{
				foreach (string s in m_StickyNotes)
				{
					m_Supervisor.ShowError("{0}{0} {1}", m_NotesChars[0], s);
				}
			}
		}

		private void ShowEphemeralNotes()
		{
			if (m_NotesQueue.Count > 0)
			{
				while (m_NotesQueue.Count > 0)
				{
					m_Supervisor.ShowError("{0} {1}", m_NotesChars[0], m_NotesQueue.Dequeue());
				}
			}
		}

		/// <summary>
		/// Safe mode is forced while the section and notes are shown. Unsafe mode is set for the
		/// error line itself, and the caller's alert level is restored at the end.
		/// </summary>
		private void NoticeError(int line_number, string str)
		{
			// We may be in non-verbose mode when this happens, so force safety.
			//
			AlertLevelName old_level = m_Supervisor.AlertLevel;
			m_Supervisor.AlertLevel = AlertLevelName.None;

			// The "section" may or may not have already been shown and/or the
			// sticky "notes" may or may not have already been shown (if we are in
			// interactive mode).
			//
			if (!m_Supervisor.Verbose)
			{
				ShowSectionName();
				ShowStickyNotes();
			}

			ShowEphemeralNotes();

			// Hack in an alert, too.
			//
			m_Supervisor.AlertLevel = AlertLevelName.High;
			m_Supervisor.ShowError(str);

			if (m_Supervisor.m_XmlDocument != null)
			{
				XPathNavigator nav = m_Supervisor.m_XmlDocument.CreateNavigator();
				bool bFound = false;

				// The error is appended under the last command element in the log. When there is
				// none, it goes under the document's first child instead.
				while (nav.MoveToFollowing(VirtualEditor.s_xmlCommand, ""))
				{
					bFound = true;
				}

				if (!bFound)
				{
					nav.MoveToFirstChild();
				}

				nav.AppendChildElement("", VirtualEditor.s_xmlError, "", str);
			}

			if (m_Supervisor.ShowLineNumbers && line_number > 0)
			{
				m_Supervisor.Announce(" Line number = {0}", line_number);
			}

			m_Supervisor.AlertLevel = old_level;
		}

		private void NoticeError(string fmt)
		{
			NoticeError(0, fmt);
		}

		private void NoticeError(string fmt, params object[] objs)
		{
			NoticeError(string.Format(fmt, objs));
		}

		private void NoticeError(int line_number, string fmt, params object[] objs)
		{
			NoticeError(line_number, string.Format(fmt, objs));
		}

		private void Done()
		{
			throw new DoneException();
		}

		/// <summary>
		/// Get some input from user via the console.
		/// </summary>
		///
		/// <returns>
		/// The input, a string with standard Windows newlines.
		/// </returns>
		///
		private string GetSomeInputLines()
		{
			m_Supervisor.ShowStringInteractively(">");

			StringBuilder lines = new StringBuilder();

			string firstLine = Console.ReadLine();

			if (firstLine == null)
			{
				Done();
			}

			lines.Append(firstLine);

			// An empty line returns at once, so it is never passed to preprocessing.
			if (lines.Length == 0)
			{
				return "";
			}

			// A trailing backslash continues the input on the next console line. The backslash is
			// removed and the next line is joined without a newline.
			while (lines.Length > 0 && lines[lines.Length - 1].Equals('\\'))
			{
				// Remove escape character.
				//
				lines.Remove(lines.Length - 1, 1);

				// Append next input.
				//
				lines.Append(Console.ReadLine());
			}

			// Do some additional preprocessing, like detecting metacommands.
			//
			return DoPreprocessing(FileUtils.ExpandUnicode(lines.ToString()));
		}

		/// <summary>
		/// Translate commands from line interpreter to file interpreter.
		/// </summary>
		///
		/// <remarks>
		/// Line commands are those issued in interactive mode, like the
		/// "#include" ones.  File commands are those issued from a test script
		/// structure, and could include fancy annotations for the benefit of
		/// testers.
		/// </remarks>
		///
		private string DoPreprocessing(string text)
		{
			if (text.StartsWith("#"))
			{
				// This is how we simulate a metamacro.
				//
				try
				{
					int index = text.IndexOfAny(StringUtils.Whitespace);

					if (index < 0)
					{
						index = text.Length;
					}

					string directive = text.Substring(0, index);

					string include = "#include";

					if (directive == include)
					{
						string rest = text.Substring(index).Trim();

						if (rest.Length == 0)
						{
							throw new Exception("Missing filename.");
						}

						return FileUtils.ReadExpanded(StringUtils.StringUnquote(rest));
					}
				}
				catch (Exception e)
				{
					m_Supervisor.ShowError("Sorry: {0}", e.Message);
					return "";
				}
			}

			return text;
		}

		//----------------------------------------------------------------------

		/// <summary>
		/// Note what assembly we're a part of, and miscellaneous other
		/// stuff like its name and description.
		/// </summary>
		///
		public static string AssemblyCopyright
		{
			get
			{
				return s_AssemblyCopyright;
			}
		}

		private static string s_AssemblyCopyright = null;

		public static string AssemblyDescription
		{
			get
			{
				return s_AssemblyDescription;
			}
		}

		private static string s_AssemblyDescription = null;

		// Mutable global: whether to show debug messages.
		//
		private static bool s_Debug = false;

		static TestScript()
		{
			object[] attributes;

			attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(false);

			foreach (object attr in attributes)
			{
				if (attr is AssemblyCopyrightAttribute)
				{
					s_AssemblyCopyright = ((AssemblyCopyrightAttribute)attr).Copyright;
				}
				else if (attr is AssemblyDescriptionAttribute)
				{
					s_AssemblyDescription = ((AssemblyDescriptionAttribute)attr).Description;
				}
			}
		}

		/// <summary>
		/// Whether to show debug messages.
		/// </summary>
		///
		public static bool Debug
		{
			get
			{
				return s_Debug;
			}
			set
			{
				s_Debug = value;
			}
		}

		private static void Dbg(string str)
		{
			if (s_Debug)
			{
				Console.WriteLine(str);
			}
		}

		private static void Dbg(string fmt, object obj0)
		{
			Dbg(String.Format(fmt, obj0));
		}

		private static void Dbg(string fmt, object obj0, object obj1)
		{
			Dbg(String.Format(fmt, obj0, obj1));
		}

		private static void Dbg(string fmt, object obj0, object obj1, object obj2)
		{
			Dbg(String.Format(fmt, obj0, obj1, obj2));
		}

		//
		//----------------------------------------------------------------------

		private static char[] s_EndsOfLine = new char[] { '\r', '\n' };
	} // end class TestScript
} // end namespace Engine.Test
