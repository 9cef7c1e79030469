using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Threading;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using IronRuby.Builtins;
using Valbeza.Controls.Core;
using Valbeza.Services;
using Valbeza.IO;
using Valbeza.Wpf;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
	/// <summary>
	/// This is the application that allows the user to run FeLines tests.
	/// </summary>
	public abstract class FeLinesRunner : IFeLinesRunner
	{
		/// <summary>
		/// The name of the Ruby file that holds the FeLines support code.
		/// </summary>
		public const string RubyFileFeLines = "felines.rb";

		/// <summary>
		/// The Ruby code that will create a new CustomerTest; this must match the class name
		/// ClassOfCustomerTest or it will not work.
		/// </summary>
		public const string RubyCodeToCreateNewCustomerTest = "Valbeza::TestFramework::CustomerTest.new";

		/// <summary>
		/// The Ruby global variable that will be defined to point to the current test.
		/// </summary>
		public const string RubyVariableCurrentTest = "current_test";

		/// <summary>
		/// The Ruby code snippet to get all attributes from a test
		/// </summary>
		public const string RubyCodeToGetAttributes = "get_attributes";

		/// <summary>
		/// The file extension for all ruby tests
		/// </summary>
		public const string FeLinesTestFileExtension = ".rbct";

		/// <summary>
		/// The file search pattern for all ruby tests
		/// </summary>
		public const string FeLinesTestFilePattern = "*.rbct";

		/// <summary>
		/// The Ruby global variable referring to the FeLines object
		/// </summary>
		public static string RubyVariableFeLines = "felines";

		/// <summary>
		/// String that gets printed when an assert is successful
		/// </summary>
		public static string AssertionSuccessMessage = "Success!";

		/// <summary>
		/// String that gets printed when an assert fails
		/// </summary>
		public static string AssertionFailedMessage = "Failed!";

		/// <summary>
		/// Message displayed when an assert is processed.
		/// </summary>
		public static string AssertionResultMessageFormat = "{0}: {1}";

		/// <summary>
		/// String that gets displayed when the test is successful.
		/// </summary>
		public static string TestRunSuccessMessage = "All Asserts Passed";

		/// <summary>
		/// String that gets displayed when the test fails.
		/// </summary>
		public static string TestRunFailedMessage = "Some Asserts Failed";

		/// <summary>
		/// The command parser that will be used to process commands.
		/// </summary>
		protected ICommandParser _parser;

		/// <summary>
		/// The name of the directory where the reports will go.
		/// </summary>
		public const string ReportsDirectory = "FeLinesReports";

		/// <summary>
		/// The message that gets printed when an exception has stopped a test.
		/// </summary>
		public const string AbortMessageFormat = "Test aborted: {0}";

		/// <summary>
		/// A format string for a prefix that is inserted before each statement in each test.
		/// </summary>
		public const string SetLineNumberPrefixFormat = "SetLineNumber({0});{1}";

		/// <summary>
		/// The prompt printed before a user types a command.
		/// </summary>
		protected const string Prompt = "Meow> ";

		/// <summary>
		/// The object that is responsible for controlling FeLines ruby lifecycle.
		/// </summary>
		protected IFeLinesRunnerDependencyFactory _dependencyFactory;

		/// <summary>
		/// A reference to Mathcad Prime.
		/// </summary>
		protected IApplicationHost _appHost;

		/// <summary>
		/// A reference to the FeLines Ruby object.
		/// </summary>
		protected IFeLines _feLines;

		/// <summary>
		/// Responsible for executing the FeLines tests.
		/// </summary>
		protected IFeLinesExecutioner _executioner;

		/// <summary>
		/// The last line that was read from the input.
		/// </summary>
		protected string _currentLine;

		/// <summary>
		/// The current code snippet from the console.
		/// </summary>
		protected string _currentCodeSnippet;

		/// <summary>
		/// Lets us to read from the input.
		/// </summary>
		protected TextReader _inputReader;

		/// <summary>
		/// If true, we should print out lines starting with Meow...
		/// </summary>
		protected bool _showPrompt;

		/// <summary>
		/// The folder that will contain the XML and HTML reports of a test run.
		/// </summary>
		protected string _outputDirectory = ".";

		/// <summary>
		/// Flag that indicates if the test has been exited (aborted or timed out)
		/// This flag will be used to prevent duplicate error messages.
		/// </summary>
		protected bool _testExited;

		/// <summary>
		/// The number of lines read so far.
		/// </summary>
		private int _currentLineNumber;

		/// <summary>
		/// The test that is currently active.
		/// </summary>
		private ICustomerTest _currentTest;

		/// <summary>
		/// If true, a timeout during a work session will abort
		/// the entire test.
		/// </summary>
		public bool FastMode { protected get; set; }

		/// <summary>
		/// Should show line number in error message
		/// </summary>
		protected bool ShowLineNumber
		{
			// Line numbers are only meaningful when reading from a file; in interactive prompt
			// mode lines are typed, so they are suppressed.
			get { return !_showPrompt && _currentLineNumber != -1; }
		}

		/// <summary>
		/// Default action when a test fails due to a work session error
		/// </summary>
		/// <param name="message">Error message</param>
		protected void HandleTestFailed(string message)
		{
			// An aborted test is reported without a line number and marks the test as exited, so
			// later failures do not print duplicate messages.
			bool abortTest = CurrentTest.Attributes.ContainsKey(CustomerTest.AbortedString) &&
				CurrentTest.Attributes[CustomerTest.AbortedString] == "true";
			string displayMessage = message;
			if (ShowLineNumber && !abortTest)
			{
				displayMessage = string.Format("(Line {0}) {1}", CurrentLineNumber, message);
			}
			// Only an abort sets the exited flag; an ordinary failure leaves the flag as it is, so
			// a running test goes on and an exited one stays exited.
			_testExited |= abortTest;
			ResponseHandler.ShowError(displayMessage);
		}

		/// <summary>
		/// The test that is currently active.
		/// </summary>
		protected ICustomerTest CurrentTest
		{
			get { return _currentTest; }
			set
			{
				// Handlers must come off the old test before the field changes, otherwise a
				// replaced test would keep calling into this runner.
				if (_currentTest != null)
				{
					UnhookEventsFromCurrentTest();
				}
				_currentTest = value;
				if (_currentTest != null)
				{
					HookupEventsToCurrentTest();
				}
			}
		}

		/// <summary>
		/// Object that we will use to display output to the console.
		/// </summary>
		protected IResponseHandler ResponseHandler
		{
			get { return AppServiceRegistry.GetService<IResponseHandler>(); }
		}

		/// <summary>
		/// If true, the entire test will abort as soon as a test is aborted.  This is
		/// used during acceptance tests.
		/// </summary>
		public bool AbortInjuredTests { protected get; set; }

		/// <summary>
		/// After an Acceptance Tests suite is run, tells whether all of its tests passed.
		/// This property can be null.
		/// </summary>
		public bool? AllAcceptanceTestsPassed { get; protected set; }

		/// <summary>
		/// Build system specific property for acceptance test results.
		/// </summary>
		public bool ShouldSetUnstableOnAcceptanceFailure { get; set; }

		/// <summary>
		/// File operations provider for the FeLines runner.
		/// </summary>
		protected IFileOperationsProvider FileOperationsProvider { get { return AppServiceRegistry.GetService<IFileOperationsProvider>(); } }

		/// <summary>
		/// When something happens that causes the line number to be less reliable as
		/// an actual line number from a file, this returns a negative number to indicate
		/// there should be no line number printed in messages.
		/// </summary>
		private int CurrentLineNumber
		{
			// Returns -1 in prompt mode so callers print no line number; for example the
			// ProcessCode error text uses this value.
			get { return _showPrompt ? -1 : _currentLineNumber; }
		}

		/// <summary>
		/// The folder that will contain the XML and HTML reports of a test run.
		/// </summary>
		protected string OutputDirectory
		{
			get { return _outputDirectory; }
			set { _outputDirectory = value; }
		}

		/// <summary>
		/// Constructs a FeLines app, optionally using the provided Ruby execution environment.
		/// </summary>
		/// <param name="args">Command-line arguments that modify the FeLines run.</param>
		/// <param name="factory">Factory for creating dependent objects.</param>
		protected FeLinesRunner(FeLinesArguments args, IFeLinesRunnerDependencyFactory factory)
		{
			_dependencyFactory = factory;
			_outputDirectory = args.OutputDirectory;
			FastMode = args.FastMode;
			AbortInjuredTests = args.AbortInjuredTests;
			_parser = _dependencyFactory.CreateCommandParser();
			_appHost = _dependencyFactory.CreateApplicationHost();
			// The dispatcher is passed as a getter so it is read from the host each time it is
			// needed rather than once here.
			_executioner = _dependencyFactory.CreateExecutioner(
				() => _appHost.UiDispatcher, ResponseHandler);
			_executioner.NoTimeout = args.NoTimeout;
			_feLines = _dependencyFactory.CreateFeLines(_appHost);
			// The FeLines object asks for the current test through this delegate, so it always
			// sees whichever test CurrentTest holds now.
			if (_feLines != null)
				_feLines.RequestCurrentCustomerTestDelegate += () => CurrentTest;
			_inputReader = _dependencyFactory.GetInputReader();
			Initialize();
		}

		/// <summary>
		/// Initializes the FeLines app.
		/// </summary>
		private void Initialize()
		{
			_appHost.UnhandledDispatcherExceptionHandler += UnhandledDispatcherExceptionHandler;
			_appHost.UnhandledAppExceptionHandler += UnhandledAppExceptionHandler;
			// These handlers use _currentTest directly, so a message raised before any test is
			// created would find it null.
			_appHost.ShowMessage += (msg, ex) =>
				{
					string log = LogException(ex);
					msg = msg + " " + log;
					_currentTest.AddDisplayText(msg);
					ResponseHandler.ShowError(msg);
				};
			// Critical dialogs are never shown; the current step is failed and No is returned so
			// an unattended run does not block on a message box.
			Func<string, MessageBoxResult> showCriticalMessage = msg =>
			{
				_currentTest.SetCurrentStepToFailed();
				_currentTest.ConvertCurrentActionToException(new Exception(msg));
				ResponseHandler.ShowError(msg);
				return MessageBoxResult.No;
			};
			// This cast requires the registered response handler to also implement
			// IMessageBoxManager.
			IMessageBoxManager messageBox = ResponseHandler;
			messageBox.ShowExceptionMessage += msg=> showCriticalMessage(msg);
			messageBox.ShowCriticalErrorMessage += (Window window, string message, string title) => showCriticalMessage(message);
			messageBox.ShowCriticalWarningMessage += (Window window, string message, string title) => showCriticalMessage(message);
			messageBox.ShowCriticalQuestionMessage += (Window window, string message, string title, MessageBoxButton buttons) => showCriticalMessage(message);
			// The FeLines global must be defined before felines.rb is included, since that script
			// may refer to it.
			_executioner.DefineGlobalVariable(RubyVariableFeLines, _feLines);
			string folder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(FeLinesRunner)).Location);
			_executioner.IncludeFile(Path.Combine(folder, RubyFileFeLines));
			// Assertions in the application are turned into exceptions so they fail the current
			// step instead of popping up dialogs.
			DebugTools.ReplaceAssertionWithException = true;
		}

		/// <summary>
		/// Hooks up events in the current test to event handlers in this class.
		/// </summary>
		private void HookupEventsToCurrentTest()
		{
			CurrentTest.AssertionEvent += HandleAssertion;
			CurrentTest.ParsedAssertionEvent += HandleParsedAssertion;
			CurrentTest.MeasuringTimeChanged += HandleMeasuringTimeChanged;
			CurrentTest.RequestApiUnderTest += HandleRequestApiUnderTest;
			CurrentTest.RequestImageDelegate += HandleImageRequest;
			CurrentTest.TestFailed += HandleTestFailed;
			CurrentTest.ExitTestEvent += HandleExitTest;
			CurrentTest.DisplayMessageEvent += HandleDisplayMessage;
		}

		/// <summary>
		/// Unhooks events in the current test from event handlers in this class.
		/// </summary>
		private void UnhookEventsFromCurrentTest()
		{
			// RequestApiUnderTest is hooked in HookupEventsToCurrentTest but is not removed here.
			CurrentTest.AssertionEvent -= HandleAssertion;
			CurrentTest.ParsedAssertionEvent -= HandleParsedAssertion;
			CurrentTest.MeasuringTimeChanged -= HandleMeasuringTimeChanged;
			CurrentTest.RequestImageDelegate -= HandleImageRequest;
			CurrentTest.TestFailed -= HandleTestFailed;
			CurrentTest.ExitTestEvent -= HandleExitTest;
			CurrentTest.DisplayMessageEvent -= HandleDisplayMessage;
		}

		/// <summary>
		/// Handler for when the mode for measuring time has changed.
		/// </summary>
		/// <param name="isMeasuring"></param>
		private void HandleMeasuringTimeChanged(bool isMeasuring)
		{
			_appHost.MeasuringTime = isMeasuring;
		}

		/// <summary>
		/// Returns the reference to the API under test.
		/// </summary>
		/// <returns></returns>
		private object HandleRequestApiUnderTest()
		{
			return ApplicationHost.ApiUnderTest;
		}

		/// <summary>
		/// Shows a message from the test. In case of an error the test will be marked as failed.
		/// </summary>
		/// <param name="message">The message to be shown</param>
		/// <param name="isError">Indicate if it is an error or warning</param>
		private void HandleDisplayMessage(string message, bool isError)
		{
			if (isError)
			{
				HandleTestFailed(message);
			}
			else
			{
				ResponseHandler.ShowInfo(message);
			}
		}

		/// <summary>
		/// Handler for when the test has been exited
		/// </summary>
		/// <param name="message">Exit message</param>
		private void HandleExitTest(string message = "")
		{
			_testExited = true;
			if (!string.IsNullOrEmpty(message))
			{
				ResponseHandler.ShowInfo(message);
			}
		}

		/// <summary>
		/// Gets a request for an image from the CustomerTest.
		/// </summary>
		/// <returns>A string containing a PNG image, encoded in base 64.</returns>
		private string HandleImageRequest()
		{
			return _appHost.SerializeImageOfControlUnderTest;
		}

		/// <summary>
		/// Runs the runner.
		/// </summary>
		public virtual void Run()
		{
			_appHost.FastMode = FastMode;
		}

		/// <summary>
		/// Creates a new CustomerTest and defines it as a global variable for execution.
		/// </summary>
		/// <returns>A reference to the new test.</returns>
		protected ICustomerTest CreateCustomerTest(string fileName)
		{
			// A fresh script scope is made before the new test is defined, so variables from the
			// previous test do not leak into it.
			_executioner.InitializeScriptScope();
			CurrentTest = _dependencyFactory.CreateCustomerTest();
			// A factory may return null; callers then get null and no test variable is defined.
			if (CurrentTest == null) return null;
			// Clearing the exited flag lets a new test run after a previous one was aborted.
			_testExited = false;
			_currentLineNumber = 0;
			CurrentTest.FileName = fileName;
			CurrentTest.Alias = Path.GetFileName(fileName);
			_executioner.DefineGlobalVariable(RubyVariableCurrentTest, CurrentTest);
			return CurrentTest;
		}

		/// <summary>
		/// Handler for when an assertion has been processed.
		/// </summary>
		/// <param name="equality">True if the assertion passed, false otherwise.</param>
		protected virtual void HandleAssertion(bool equality, int lineNumber)
		{
			// The snippet is searched for the SetLineNumber prefix of this line to isolate the
			// assert text shown to the user.
			string assertion = FindAssertionLine(_currentCodeSnippet ?? string.Empty, lineNumber);
			string actualValue = "Unknown", expectedValue = "Unknown";

			if (equality)
			{
				ResponseHandler.ShowInfo(string.Format("{0}: {1}",
					AssertionSuccessMessage, assertion));
			}
			else
			{
				string lineNumberMessage = string.Empty;
				if (ShowLineNumber)
				{
					lineNumberMessage = string.Format(" (Line {0})", CurrentLineNumber);
				}
				ResponseHandler.ShowError(string.Format("{0}{1}: {2}",
					AssertionFailedMessage, lineNumberMessage, assertion));
				// A failed assertion defaults to False/True when its values cannot be evaluated
				// again.
				actualValue = "False";
				expectedValue = "True";
				GetAssertValues(assertion, ref actualValue, ref expectedValue);
				ResponseHandler.ShowError(string.Format("Actual: {0}, Expected: {1}", actualValue, expectedValue));
			}
			if (CurrentTest != null)
			{
				CurrentTest.ConvertCurrentActionToAssertion(assertion, expectedValue, actualValue, "", equality);
			}
		}

		/// <summary>
		/// Method to get actual and expected values from parsed assertion
		/// </summary>
		/// <param name="assertionLine">Assertion line</param>
		/// <param name="actual">Actual value - reference</param>
		/// <param name="expected">Expected value - referance</param>
		private void GetAssertValues(string assertionLine,
			ref string actual, ref string expected)
		{
			// Only lines starting with assert (any case) are parsed; anything else keeps the
			// caller's default values.
			if (string.IsNullOrEmpty(assertionLine) ||
				(!assertionLine.ToLower().StartsWith("assert")))
			{
				return;
			}
			// Three-character operators come before their two-character prefixes so "===" is not
			// matched as "==" followed by "=".
			string pattern = "(?<operator>((===)|(==)|(!=)|(>=)|(<=)|(<)|(>)|(=~))\\s*)";
			string assertionPattern = "\\s*[aA]ssert\\s+(?<actual>.+?)" + pattern +
				"(((?<expected>.+)$))";
			Match m = Regex.Match(assertionLine.Trim(), assertionPattern, RegexOptions.Singleline);
			if (!m.Success)
			{
				// Falls back to the approx form, e.g. "assert x.approx(3.14159, 3)" gives actual
				// "x", expected "3.14159", decimals "3".
				pattern = @"(?<operator>\.approx\(\s*)";
				assertionPattern = @"\s*[aA]ssert\s+(?<actual>.+?)" + pattern +
					@"(((?<expected>.+),\s*(?<decimals>\d+))|(?<expected>.+))\)\s*$";
				m = Regex.Match(assertionLine.Trim(), assertionPattern);
				if (!m.Success)
				{
					return;
				}
			}
			string actualLine = m.Groups["actual"].Value;
			string expectedLine = m.Groups["expected"].Value.Trim();
			string operatorValue = m.Groups["operator"].Value.Trim();
			if (operatorValue.Contains(".approx("))
			{
				string decimals = m.Groups["decimals"].Value;
				if (string.IsNullOrEmpty(decimals))
				{
					// With no decimals given, both sides are rounded to 2 places, e.g.
					// "(x).round_to(2)".
					decimals = "2";
				}
				actualLine = string.Format("({0}).round_to({1})", actualLine, decimals);
				expectedLine = string.Format("({0}).round_to({1})", expectedLine, decimals);
			}
			// Both sides are re-evaluated in Ruby to show their values; any side effects in them
			// run a second time.
			var actualObject = ProcessCode(actualLine);
			actual = GetDisplayValue(actualObject);
			var expectedObject = ProcessCode(expectedLine);
			expected = GetDisplayValue(expectedObject);
			//reverse actual and expected if decimal value is compared to a range
			if (operatorValue == "===" && actual.Contains("..") && !expected.Contains(".."))
			{
				string temp = actual;
				actual = expected;
				expected = temp;
			}
		}

		private static string GetDisplayValue(object objectValue)
		{
			if (objectValue == null)
				return "Unknown";
			// CLR arrays are checked before Ruby arrays; Ruby arrays are converted first so both
			// format the same way.
			var array1 = objectValue as Array;
			if (array1 != null)
				return array1.ToStringFormatted();
			var array2 = objectValue as RubyArray;
			if (array2 != null)
				return array2.ToCLRArray().ToStringFormatted();
			var exception = objectValue as Exception;
			if (exception != null)
				return exception.Message;
			return objectValue.ToString();
		}

		/// <summary>
		/// Handler for when a ParsedAssertion has been processed.
		/// </summary>
		/// <param name="equality">True if the parsed assertion passed, false otherwise.</param>
		private void HandleParsedAssertion(bool equality, string assertionLine, string actual, string expected, int lineNumber)
		{
			// The step is recorded before the result is reported so the result attaches to this
			// assertion's action.
			AddCodeSnippetToTest(assertionLine);
			if (equality)
			{
				ResponseHandler.ShowInfo(string.Format("{0}: {1}",
					AssertionSuccessMessage, assertionLine));
				if (CurrentTest != null)
				{
					CurrentTest.ConvertCurrentActionToAssertion(assertionLine, "",
						"", "", true);
				}
			}
			else
			{
				string lineNumberMessage = string.Empty;
				// A line number of -1 means none is known, and it is then left out of the message.
				if (lineNumber != -1)
				{
					lineNumberMessage = string.Format(" (Line {0})", lineNumber);
				}
				ResponseHandler.ShowError(string.Format("{0}{1}: {2}",
					AssertionFailedMessage, lineNumberMessage, assertionLine));
				ResponseHandler.ShowError(string.Format("Actual: {0}, Expected: {1}",
					actual, expected));
				if (CurrentTest != null)
				{
					CurrentTest.ConvertCurrentActionToAssertion(assertionLine, expected,
						actual, "", false);
				}
			}
		}

		/// <summary>
		/// Determines from the supplied code snippet, which line of it includes the
		/// first "assert".  This is used so when an exception is thrown, the user
		/// can know which line failed.
		/// </summary>
		/// <param name="snippet">The code snippet to query.</param>
		/// <param name="lineNumber">The number of the line
		/// where the assertion occurs.</param>
		/// <returns>The first line in the snippet containing "assert".</returns>
		private static string FindAssertionLine(string snippet, int lineNumber)
		{
			string searchText = string.Format(SetLineNumberPrefixFormat, lineNumber, "");
			int pos = snippet.IndexOf(searchText);
			// If the prefix is not found, the whole snippet is shown as the assertion.
			if (pos < 0) return snippet;
			int assertStart = snippet.IndexOf("assert", pos,
				StringComparison.CurrentCultureIgnoreCase);
			// With no assert after the prefix, the line is taken from just after the prefix.
			if (assertStart < 0) assertStart = pos + searchText.Length;
			// Searches from the assert found after the prefix; if there is no line break, the rest
			// of the snippet is taken.
			int endLine = snippet.IndexOf(Environment.NewLine, assertStart);
			if (endLine == -1) endLine = snippet.Length;
			return snippet.Substring(assertStart, endLine - assertStart);
		}

		/// <summary>
		/// Reads lines from the reader until they form a complete code snippet.
		/// </summary>
		/// <param name="reader">The TextReader where we should read the code.</param>
		/// <returns>The code snippet, or null if the input has ended.</returns>
		protected string GetCodeSnippet(TextReader reader)
		{
			_currentCodeSnippet = string.Empty;
			StringBuilder buffer = new StringBuilder();
			ShowPrompt();
			string line;
			// Lines are added until the buffer parses as complete code, so a multi-line block such
			// as a loop runs as one snippet.
			while ((line = reader.ReadLine()) != null)
			{
				// Counts every physical line read, including those that join into one snippet, so
				// the count tracks the file line.
				_currentLineNumber++;
				buffer.AppendLine(line);
				_currentLine = line;
				string snippet = buffer.ToString().Trim();
				if (_executioner.IsCodeValid(snippet))
				{
					_currentCodeSnippet = snippet;
					return snippet;
				}
				ShowPrompt();
			}
			// Null means end of input; any partial snippet left in the buffer is dropped.
			return null;
		}

		/// <summary>
		/// Prints the prompt if the prompt should be shown.
		/// </summary>
		private void ShowPrompt()
		{
			if (_showPrompt)
			{
				ResponseHandler.Write(Prompt);
			}
		}

		/// <summary>
		/// Processes a code snippet and returns the result.
		/// </summary>
		/// <param name="codeSnippet">The code to process.</param>
		/// <returns>The result of the code, or null if there was no result.</returns>
		protected object ProcessCode(string codeSnippet)
		{
			object result = _executioner.ProcessCode(codeSnippet, CurrentLineNumber);
			// A Ruby error comes back as an Exception result rather than being thrown, and it
			// fails the current step.
			if (result is Exception)
			{
				try
				{
					CurrentTest.ConvertCurrentActionToException(result as Exception);
					CurrentTest.SetCurrentStepToFailed();
				}
				catch (InvalidProgramException e)
				{
					ResponseHandler.ShowError(string.Format("IronRuby (line {0}): {1}",
						CurrentLineNumber, e.Message));
				}
			}
			return result;
		}

		/// <summary>
		/// Aborts the test if too many timeouts occurred, and checks whether the test is still running.
		/// </summary>
		/// <returns>True if the test has not been exited, otherwise false</returns>
		public bool CheckNotExited()
		{
			// Too many timeouts abort the test, which sets the exited flag read just below.
			if (_executioner.AbortedOnTimeoutsCount)
			{
				CurrentTest.AbortTest("Timeouts count exceeded!");
			}
			return !_testExited;
		}

		/// <summary>
		/// Converts the code snippet to a mathcad step, and adds it to
		/// the current test.
		/// </summary>
		/// <param name="codeSnippet">The code snippet to add to the test.</param>
		protected void AddCodeSnippetToTest(string codeSnippet)
		{
			string trimmedSnippet = codeSnippet.Trim();
			if (SnippetShouldBeAddedToTest(trimmedSnippet))
			{
				ITestStepCall action = new Valbeza.TestFramework.Action(trimmedSnippet);
				CurrentTest.AddCall(action);
			}
		}

		/// <summary>
		/// Returns true if the provided code snippet should be added to the current test.
		/// </summary>
		/// <param name="codeSnippet">The code snippet that is being tested.</param>
		/// <returns>True if the snippet should be added to the test, false if not.</returns>
		private bool SnippetShouldBeAddedToTest(string codeSnippet)
		{
			if (CurrentTest == null) return false;
			// Instance variable lines and the DescribeTest and DescribeStep calls are metadata,
			// not steps, so they are not recorded.
			if (string.IsNullOrEmpty(codeSnippet) ||
				codeSnippet.StartsWith("@") ||
				codeSnippet.StartsWith("DescribeTest") ||
				codeSnippet.StartsWith("DescribeStep"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies the report resources to the report folder.
		/// </summary>
		protected void CopyReportResources()
		{
			// An empty output directory means the current directory, which is not created.
			if (!string.IsNullOrEmpty(OutputDirectory) && !FileOperationsProvider.DirectoryExists(OutputDirectory))
			{
				FileOperationsProvider.CreateDirectory(OutputDirectory);
			}
			EmbeddedResourceCopier.Copy(Assembly.GetAssembly(typeof(ICustomerTest)),
				ResultsXmlGenerator.XmlToHtmlStyleSheetResourceName,
				Path.Combine(OutputDirectory, "CustomerTestResultXmlToHtml.xsl"));
			EmbeddedResourceCopier.Copy(Assembly.GetAssembly(typeof(ICustomerTest)),
				ResultsXmlGenerator.CSSResourceName,
				Path.Combine(OutputDirectory, ResultsXmlGenerator.CSSFileName));
		}

		/// <summary>
		/// Displays the success or failure message.
		/// </summary>
		/// <param name="passed"></param>
		protected virtual void ShowTestSummary(bool passed)
		{
			if (passed)
			{
				ResponseHandler.ShowInfo(TestRunSuccessMessage);
			}
			else
			{
				ResponseHandler.ShowError(TestRunFailedMessage);
			}
		}

		/// <summary>
		/// For handling unhandled exceptions.
		/// </summary>
		/// <param name="arg"></param>
		private void UnhandledDispatcherExceptionHandler(DispatcherUnhandledExceptionEventArgs arg)
		{
			// Marking the exception handled keeps the dispatcher alive so the failure is recorded
			// and the run goes on.
			arg.Handled = true;
			UnhandledExceptionCleanup(arg.Exception);
		}

		/// <summary>
		/// For handling unhandled app exceptions
		/// </summary>
		/// <param name="ex">The exception</param>
		private void UnhandledAppExceptionHandler(Exception ex)
		{
			UnhandledExceptionCleanup(ex);
			// App-level exceptions cannot be recovered, so the process exits with code 2 after the
			// step is failed.
			Environment.Exit(2);
		}

		/// <summary>
		/// Resposonse to the handling of an unhandled exception
		/// </summary>
		/// <param name="ex"></param>
		private void UnhandledExceptionCleanup(Exception ex)
		{
			ResponseHandler.ShowError( string.Format("An exception of type {0} was thrown: {1}",
				ex.GetType(), ex.Message)) ;
			if (ex.InnerException != null)
			{
				ResponseHandler.ShowError(ex.InnerException.Message);
			}
			string log = LogException(ex);
			string msg = "Catastrophic badness. An error occurred in the app that did " +
						 "not happen as a direct result of a FeLines command. ";
			// The cleanup needs a current test; the original exception is kept as the inner
			// exception.
			CurrentTest.ConvertCurrentActionToException(new Exception(msg + log, ex));
			CurrentTest.SetCurrentStepToFailed();
		}

		/// <summary>
		/// Logs unhandled exceptions to disk.
		/// </summary>
		/// <param name="ex">The exception to log.</param>
		/// <returns>The log text</returns>
		private static string LogException(Exception ex)
		{
			string logFile = AppServiceRegistry.GetService<IExceptionLogger>().LogException(ex);
			if (!string.IsNullOrEmpty(logFile))
			{
				// The machine name is included because the log path is local to the machine that
				// ran the test.
				string hostName = Dns.GetHostName();
				return string.Format("Log file is located at {0}, on machine {1}.", logFile, hostName);
			}
			return string.Format("Log file was not created. StackTrace: {0}", ex.StackTrace);
		}

		/// <summary>
		/// Constructor for unit testing
		/// </summary>
		// This is used only for unit testing.  It is assumed the caller will take care
		// of creating a customer test.
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected FeLinesRunner(IApplicationHost appHost, IFeLinesExecutioner executioner, IFeLines feLines)
		{
			_appHost = appHost;
			_executioner = executioner;
			_feLines = feLines;
			if (_feLines != null)
				_feLines.RequestCurrentCustomerTestDelegate += () => CurrentTest;
			Initialize();
		}

		/// <summary>
		/// Sets the culture of the application under test.
		/// </summary>
		public CultureInfo Culture { set { _appHost.CurrentCulture = value; } }

		/// <summary>
		/// A factory method for making a FeLinesRunner object.
		/// </summary>
		/// <param name="args">The command-line arguments supplied by the user.</param>
		public static IFeLinesRunner CreateRunner(FeLinesArguments args)
		{
			IFeLinesRunnerDependencyFactory factory = new FeLinesRunnerDependencyFactory();
			// Any source path selects batch mode; without one the interactive console starts.
			if (args.SourcePaths.Any())
			{
				return new BatchRunner(args, factory);
			}
			return new InteractiveRunner(args, factory);
		}
	}

	/// <summary>
	/// Helpers for converting Ruby objects to CLR objects.
	/// </summary>
	public static class RubyExtensions
	{
		/// <summary>
		/// Converts a Ruby array, including nested arrays, to a CLR array; nil items are skipped.
		/// </summary>
		/// <param name="rubyArray">The Ruby array to convert.</param>
		/// <returns>The CLR array.</returns>
		public static Array ToCLRArray(this RubyArray rubyArray)
		{
			List<object> result = new List<object>();
			EnumerableExtensions.Each<object>(rubyArray, item =>
			{
				RubyArray nested = item as RubyArray;
				if (nested != null)
				{
					result.Add(ToCLRArray(nested));
					return;
				}
				if (item != null)
				{
					result.Add(item);
				}
			});
			return result.ToArray();
		}
	}
}
