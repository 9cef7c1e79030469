using System;
using System.IO;
using System.Text;

namespace Valbeza.FeLines
{
	/// <summary>
	/// This is the interactive console for Prime that understands Ruby syntax.
	/// </summary>
	public class InteractiveRunner : FeLinesRunner
	{
		/// <summary>
		/// Welcome message to be displayed when the user enters FeLines.
		/// </summary>
		public static readonly string WelcomeMessage = "\r\n" +
			"                                        _                        \r\n" +
			"                                        \\`*-.                    \r\n" +
			"                                         )  _`-.                 \r\n" +
			"                                        .  : `. .                \r\n" +
			"  Welcome to FeLines,                   : _   '  \\               \r\n" +
			"  the (new) interactive                 ; *` _.   `*-._          \r\n" +
			"  console for PrimΣ                     `-.-'          `-.       \r\n" +
			"                                         ;       `       `.     \r\n" +
			"                                         :.       .        \\    \r\n" +
			"                                          . \\  .   :   .-'   .   \r\n" +
			"                                          '  `+.;  ;  '      :   \r\n" +
			"                                          :  '  |    ;       ;-. \r\n" +
			"  Type Help if you need any.              ; '   : :`-:     _.`* ;\r\n" +
			"                                       .*' /  .*' ; .*`- +'  `*' \r\n" +
			"                                       `*-*   `*-*  `*-*' \r\n" +
			" \r\n";

		/// <summary>
		/// The message displayed after the Save command is issued.
		/// </summary>
		public const string FileSavedMessage = "File Saved.";

		/// <summary>
		/// The code entered so far, which can be saved to a file.
		/// </summary>
		private StringBuilder _bufferContents;

		/// <summary>
		/// If true, the console waits for a keypress after the first failed assertion.
		/// </summary>
		private bool _waitOnFirstFailure;

		/// <summary>
		/// True if the last assertion failed.
		/// </summary>
		private bool _lastAssertFailed;

		/// <summary>
		/// This is the FeLines console.
		/// </summary>
		/// <param name="args">FeLines command line arguments</param>
		/// <param name="factory">Responsible for controlling FeLines ruby lifecycle.</param>
		public InteractiveRunner(FeLinesArguments args, IFeLinesRunnerDependencyFactory factory) : base(args, factory)
		{
			// Prompt mode also turns off line numbers in messages, since typed input has no file
			// lines.
			_showPrompt = true;
			InitializeInteractiveRunner();
		}

		/// <summary>
		/// Initializes the interactive runner
		/// </summary>
		private void InitializeInteractiveRunner()
		{
			_bufferContents = new StringBuilder();
		}

		/// <summary>
		/// Executes the console input loop.
		/// </summary>
		public override void Run()
		{
			base.Run();
			// Create a customer test (without directory)
			CreateCustomerTest("");
			// Display welcome message
			ResponseHandler.Write(WelcomeMessage);
			// Now read from the console
			while (!_testExited && ProcessCode(_inputReader, false, false)) { }
			_appHost.Shutdown();
		}

		protected override void HandleAssertion(bool equality, int lineNumber)
		{
			base.HandleAssertion(equality, lineNumber);
			// Set after the base handler so the wait-on-failure check sees the result of the
			// latest assertion.
			_lastAssertFailed = !equality;
		}

		/// <summary>
		/// Gets the next code snippet from the reader, processes it,
		/// and echoes it to the output if required.
		/// </summary>
		/// <param name="reader">The TextReader where we should read the code.</param>
		/// <param name="echoToOutput">If true, we are echoing a file to the console
		/// so the result of each code snippet must be written to the output,
		/// otherwise this has no effect.</param>
		/// <param name="waitForKeypress">If true, we are stepping through a file,
		/// one line a time, so we must wait after writing to the console in order
		/// to allow the user to read it before we print the Ruby prompt for
		/// the next line.</param>
		/// <returns>True if we should not abort.</returns>
		private bool ProcessCode(TextReader reader, bool echoToOutput, bool waitForKeypress)
		{
			string codeSnippet = GetCodeSnippet(reader);
			if (codeSnippet == null)
			{
				return false;
			}
			IParseResult parseResult = _parser.Parse(codeSnippet);
			ConsoleCommands command = ConsoleCommands.Unknown;
			string argument = "";
			if (parseResult != null)
			{
				command = parseResult.GetConsoleCommand();
				argument = parseResult.Argument;
			}
			switch (command)
			{
				case ConsoleCommands.Quit:
				case ConsoleCommands.Exit:
					return false;
				case ConsoleCommands.Save:
					Save(argument);
					break;
				case ConsoleCommands.Load:
					Load(argument, false);
					break;
				case ConsoleCommands.Debug:
					Load(argument, true);
					break;
				case ConsoleCommands.AbortTest:
					CurrentTest.AbortTest("");
					break;
				case ConsoleCommands.Reset:
					// Reset empties the save buffer and starts a new test, which restarts the line
					// counter.
					_bufferContents.Length = 0;
					Console.Clear();
					CreateCustomerTest("");
					break;
				case ConsoleCommands.ListConstants:
					_feLines.ListConstantsAndEnums(argument);
					break;
				case ConsoleCommands.WaitOnFirstFailure:
					// No argument, or text other than true or false in any case, shows the usage
					// message.
					bool waitOnFirstFailure;
					if (bool.TryParse(argument, out waitOnFirstFailure))
					{
						_waitOnFirstFailure = waitOnFirstFailure;
					}
					else
					{
						ResponseHandler.ShowError("Usage: WaitOnFirstFailure [true|false]");
					}
					break;
				case ConsoleCommands.Unknown:
					if (echoToOutput && !string.IsNullOrEmpty(codeSnippet.Trim()))
					{
						ResponseHandler.Write(codeSnippet);
						if (waitForKeypress)
						{
							// In debug stepping, each statement waits for Enter on the console,
							// not on the loaded file.
							_inputReader.ReadLine();
						}
						else
						{
							ResponseHandler.WriteLine("");
						}
					}
					// the code snippet should be added to the test regardless of
					// whether the code snippet evaluates to "true" or not, otherwise
					// we could silently stop interacting with the app because an
					// assertion failed while the interactive console was in use.
					AddCodeSnippetToTest(codeSnippet);
					ProcessCode(codeSnippet);
					_bufferContents.Append(codeSnippet).Append(Environment.NewLine);
					// The pause happens once; the flag is cleared so later failures do not stop
					// again. It is skipped while stepping, which already waits.
					if (!waitForKeypress && _waitOnFirstFailure && _lastAssertFailed)
					{
						_waitOnFirstFailure = false;
						ResponseHandler.WriteLine("Press Enter to continue");
						_inputReader.ReadLine();
					}
					break;
			}
			return true;
		}

		/// <summary>
		/// Saves the contents of the buffer to a file.
		/// </summary>
		/// <param name="fileName">The file to save to.</param>
		private void Save(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				ResponseHandler.WriteLine("File name missing!");
				return;
			}
			using (TextWriter writer = FileOperationsProvider.GetFileWriter(fileName))
			{
				writer.Write(_bufferContents.ToString());
			}
			ResponseHandler.WriteLine(FileSavedMessage);
		}

		/// <summary>
		/// Loads the contents of the file and executes it.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="waitForKeypress"></param>
		private void Load(string fileName, bool waitForKeypress)
		{
			// Create a new test when a file is loaded
			CreateCustomerTest(fileName);
			if (string.IsNullOrEmpty(fileName))
			{
				ResponseHandler.WriteLine("File name missing!");
				return;
			}
			if (!FileOperationsProvider.FileExists(fileName))
			{
				ResponseHandler.WriteLine(string.Format("Unable to load file {0}", fileName));
				return;
			}
			using (TextReader reader = FileOperationsProvider.GetFileReader(fileName))
			{
				string currentDirectory = FileOperationsProvider.CurrentDirectory;
				string directory = Path.GetDirectoryName(fileName);
				if (string.IsNullOrEmpty(directory)) directory = ".";
				// Relative paths inside the test resolve against the test file's folder while it
				// runs.
				FileOperationsProvider.CurrentDirectory = FileOperationsProvider.GetFullPath(directory);
				// Loop through code snippets and execute until no more or
				// test has been aborted
				while (CheckNotExited() && ProcessCode(reader, true, waitForKeypress)) { }
				// Put the current directory back how it was.
				FileOperationsProvider.CurrentDirectory = currentDirectory;
			}
			// The summary is shown even when the test was aborted partway.
			ShowTestSummary(CurrentTest.TestPassed);
		}
	}
}
