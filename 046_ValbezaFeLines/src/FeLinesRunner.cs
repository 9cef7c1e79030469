/*
 * Abstract base for the runners. It builds the application host, executioner and felines object
 * from a dependency factory. It exposes felines and current_test to Ruby and loads felines.rb next
 * to the assembly. Subclasses read code with GetCodeSnippet, which gathers lines until the
 * executioner accepts the text, and run it with ProcessCode, which tags it with the current line
 * number and records any returned exception on the test. Events from the current test (assertions,
 * failures, exit, display messages) are turned into console output and recorded steps. They work
 * through shared state: _testExited, _currentLineNumber and _currentCodeSnippet.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using IronRuby.Builtins;
using Microsoft.Scripting;
using Valbeza.IO;
using Valbeza.Services;
using Valbeza.TestFramework;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
    /// <summary>
    /// This class receives Ruby code and evaluates it against an Mathcad application.
    /// </summary>
    public abstract class FeLinesRunner : IFeLinesRunner
    {
        #region Fields

        public const string RubyFileFeLines = "felines.rb";
        public const string RubyCodeToCreateNewCustomerTest = "Valbeza::TestFramework::CustomerTest.new";
        public const string RubyVariableCurrentTest = "current_test";
        public const string RubyCodeToGetAttributes = "get_attributes";
        public const string FeLinesTestFileExtension = ".rbct";
        public const string FeLinesTestFilePattern = "*" + FeLinesTestFileExtension;
        public const string ReportsDirectory = "FeLinesReports";
        public const string AbortMessageFormat = "Test aborted: {0}";
        public const string SetLineNumberPrefixFormat = "SetLineNumber({0});{1}";

        public static string RubyVariableFeLines = "felines";

        public static string AssertionSuccessMessage = "Success!";
        public static string AssertionFailedMessage = "Failed!";
        public static string AssertionResultMessageFormat = "{0}: {1}";
        public static string TestRunSuccessMessage = "All Asserts Passed";
        public static string TestRunFailedMessage = "Some Asserts Failed";

        protected ICommandParser _parser = null;
        protected IFeLinesRunnerDependencyFactory _dependencyFactory = null;
        protected IApplicationHost _appHost = null;
        protected IFeLines _feLines = null;
        protected IFeLinesExecutioner _executioner;

        protected const string Prompt = "Meow> ";

        protected string _currentLine;
        /// <summary>
        /// Holds the last complete snippet returned by GetCodeSnippet. HandleAssertion reads it to
        /// find the failing line.
        /// </summary>
        protected string _currentCodeSnippet;
        protected string _outputDirectory = ".";

        protected TextReader _inputReader = null;
        protected bool _showPrompt = false;
        /// <summary>
        /// Set by an exit event or an aborted failure, and cleared by CreateCustomerTest. The batch
        /// loop stops reading while it is true.
        /// </summary>
        protected bool _testExited = false;

        /// <summary>
        /// Counts lines read from the current file across all snippets, so it holds the last line
        /// of the latest snippet. It is reset per test.
        /// </summary>
        private int _currentLineNumber = 0;
        private ICustomerTest _currentTest = null;

        #endregion

        #region Properties

        public bool FastMode { protected get; set; }

        /// <summary>
        /// False in prompt mode, so interactive output carries no line numbers.
        /// </summary>
        protected bool ShowLineNumber => !_showPrompt && _currentLineNumber != -1;

        protected void HandleTestFailed(string message)
        {
            bool testWasAborted = CurrentTest.Attributes.ContainsKey(CustomerTest.AbortedString) && _currentTest.Attributes[CustomerTest.AbortedString] == "true";
            string messageToDisplay = message;
            if (testWasAborted)
            {
                messageToDisplay = string.Format(AbortMessageFormat, message);
            }
            else if (ShowLineNumber)
            {
                messageToDisplay = $"(Line {CurrentLineNumber}) {message}";
            }

            // Only an abort ends the run of this file. A plain failure is reported and leaves the
            // flag as it is, so reading goes on unless the test has already exited.
            _testExited |= testWasAborted;
            ResponseHandler.ShowError(messageToDisplay);
        }

        /// <summary>
        /// Order matters. The host exists before the executioner and felines object that use it,
        /// and Initialize runs last because it subscribes to host events and calls the executioner.
        /// </summary>
        protected FeLinesRunner(FeLinesArguments args, IFeLinesRunnerDependencyFactory factory)
        {
            _dependencyFactory = factory;
            _outputDirectory = args.OutputDirectory;
            FastMode = args.FastMode;
            AbortInjuredTests = args.AbortInjuredTests;
            _parser = _dependencyFactory.CreateCommandParser();
            _appHost = _dependencyFactory.CreateApplicationHost();
            // The lambda reads _appHost.UiDispatcher each time the executioner asks, not once
            // here.
            _executioner = _dependencyFactory.CreateExecutioner(() => _appHost.UiDispatcher, ResponseHandler);
            _feLines = _dependencyFactory.CreateFeLines(_appHost);
            _inputReader = _dependencyFactory.GetInputReader();
            Initialize();
        }

        /// <summary>
        /// Takes ready-made parts and leaves the factory, parser and input reader null and the
        /// output directory ".".
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected FeLinesRunner(IApplicationHost appHost, IFeLinesExecutioner executioner, IFeLines feLines)
        {
            _appHost = appHost;
            _executioner = executioner;
            _feLines = feLines;
            Initialize();
        }

        protected ICustomerTest CurrentTest
        {
            get { return _currentTest; }
            // Swapping tests moves every event subscription, so handlers only ever fire for the
            // test now assigned. Null leaves nothing hooked.
            set
            {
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
        /// Resolved from the service registry on every access, not cached.
        /// </summary>
        protected IResponseHandler ResponseHandler => AppServiceRegistry.GetService<IResponseHandler>();

        protected IFileOperationsProvider FileOperationsProvider => AppServiceRegistry.GetService<IFileOperationsProvider>();

        public bool AbortInjuredTests { protected get; set; }

        private int CurrentLineNumber
        {
            // Passed to the executioner as -1 in prompt mode.
            get { return _showPrompt ? -1 : _currentLineNumber; }
        }

        protected string OutputDirectory
        {
            get { return _outputDirectory; }
            set { _outputDirectory = value; }
        }

        #endregion


        private void Initialize()
        {
            _appHost.UnhandledDispatcherExceptionHandler += UnhandledDispatcherExceptionHandler;
            _appHost.UnhandledAppExceptionHandler += UnhandledAppExceptionHandler;
            // Host messages get log details appended and are also added to the current test's
            // display text. _currentTest must be set before the host raises this.
            _appHost.ShowMessage += (msg, ex) =>
            {
                // Tell felines runner (the test) about it.
                string exinfo = LogException(ex);
                msg += exinfo;
                _currentTest.AddDisplayText(msg);

                ResponseHandler.ShowError(msg);
            };

            // Critical error and warning dialogs are answered with No. The message is recorded on
            // the test as a failed step with an exception, so a run is not held up by a dialog.
            Func<Window, string, string, MessageBoxResult> messageBoxCloser = (window, msg, title) =>
            {
                _currentTest.SetCurrentStepToFailed();
                _currentTest.ConvertCurrentActionToException(new Exception(msg));

                ResponseHandler.ShowError(msg);

                return MessageBoxResult.No;
            };

            ((IMessageBoxManager)ResponseHandler).ShowCriticalErrorMessage += messageBoxCloser;
            ((IMessageBoxManager)ResponseHandler).ShowCriticalWarningMessage += messageBoxCloser;

            // The global must be defined before felines.rb is included.
            _executioner.DefineGlobalVariable(RubyVariableFeLines, _feLines);

            // include felines extensions in file
            string executablePath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(FeLinesRunner)).Location);
            _executioner.IncludeFile(Path.Combine(executablePath, RubyFileFeLines));

            DebugTools.ReplaceAssertionWithException = true;
        }

        private void HookupEventsToCurrentTest()
        {
            CurrentTest.AssertionEvent += HandleAssertion;
            CurrentTest.ParsedAssertionEvent += HandleParsedAssertion;
            CurrentTest.RequestImageDelegate += HandleImageRequest;
            CurrentTest.TestFailed += HandleTestFailed;
            CurrentTest.ExitTestEvent += HandleExitTest;
            CurrentTest.DisplayMessageEvent += HandleDisplayMessage;
        }

        /// <summary>
        /// Error messages go through HandleTestFailed, so they get the same abort and line-number
        /// formatting as failures.
        /// </summary>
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
        /// Only sets the flag. The batch loop notices it before reading the next snippet, and the
        /// current snippet still finishes.
        /// </summary>
        private void HandleExitTest(string message = "")
        {
            _testExited = true;

            if (!string.IsNullOrEmpty(message))
            {
                ResponseHandler.ShowInfo(message);
            }
        }

        private string HandleImageRequest()
        {
            return _appHost.SerializeImageOfControlUnderTest;
        }

        /// <summary>
        /// The script scope is re-initialized before the new test, so each file starts with fresh
        /// script state. If the factory returns null, the flags and line count are left as they
        /// were.
        /// </summary>
        protected ICustomerTest CreateCustomerTest(string fileName)
        {
            _executioner.InitializeScriptScope();

            CurrentTest = _dependencyFactory.CreateCustomerTest();
            if (CurrentTest == null)
            {
                return null;
            }

            _testExited = false;
            _currentLineNumber = 0;

            CurrentTest.FileName = fileName;
            CurrentTest.Alias = Path.GetFileName(fileName);

            // Scripts reach the test object through the Ruby global current_test.
            _executioner.DefineGlobalVariable(RubyVariableCurrentTest, CurrentTest);

            return CurrentTest;
        }

        public virtual void Run()
        {
            _appHost.FastMode = FastMode;
        }

        /// <summary>
        /// On failure the actual and expected sides are worked out again by GetAssertValues. A line
        /// they cannot parse keeps "Unknown". On success both stay "Unknown" when the test records
        /// the assertion.
        /// </summary>
        protected virtual void HandleAssertion(bool equality, int lineNumber)
        {
            string codeSnippet = _currentCodeSnippet ?? string.Empty;
            string assertionLineToDisplay = FindAssertionLine(codeSnippet, lineNumber);

            string actualValue = "Unknown";
            string expectedValue = "Unknown";

            if (equality)
            {
                ResponseHandler.ShowInfo($"{AssertionSuccessMessage}: {assertionLineToDisplay}");
            }
            else
            {
                string lineNumberMessage = string.Empty;
                if (ShowLineNumber)
                {
                    lineNumberMessage = $" (Line {CurrentLineNumber})";
                }

                ResponseHandler.ShowError($"{AssertionFailedMessage}{lineNumberMessage}: {assertionLineToDisplay}");
                GetAssertValues(assertionLineToDisplay, ref actualValue, ref expectedValue);
                ResponseHandler.ShowError($"Actual: {actualValue}, Expected: {expectedValue}");
            }

            if (CurrentTest != null)
            {
                CurrentTest.ConvertCurrentActionToAssertion(assertionLineToDisplay, expectedValue, actualValue, "", equality);
            }
        }

        /// <summary>
        /// The event supplies the values itself, so nothing is evaluated again here. The line is
        /// first added as an action so that ConvertCurrentActionToAssertion changes that action. A
        /// line number of -1 leaves the line text out.
        /// </summary>
        private void HandleParsedAssertion(bool equality, string assertionLine, string actual, string expected, int lineNumber)
        {
            AddCodeSnippetToTest(assertionLine);

            if (equality)
            {
                ResponseHandler.ShowInfo($"{AssertionSuccessMessage}: {assertionLine}");
                if (CurrentTest != null)
                {
                    CurrentTest.ConvertCurrentActionToAssertion(assertionLine, "", "", "", true);
                }
            }
            else
            {
                string lineMessage = string.Empty;
                if (lineNumber != -1)
                {
                    lineMessage = $" (Line {lineNumber})";
                }
                ResponseHandler.ShowError($"{AssertionFailedMessage}{lineMessage}: {assertionLine}");
                ResponseHandler.ShowError($"Actual: {actual}, Expected: {expected}");
                if (CurrentTest != null)
                {
                    CurrentTest.ConvertCurrentActionToAssertion(assertionLine, expected, actual, "", false);
                }
            }
        }

        private void UnhookEventsFromCurrentTest()
        {
            CurrentTest.AssertionEvent -= HandleAssertion;
            CurrentTest.ParsedAssertionEvent -= HandleParsedAssertion;
            CurrentTest.RequestImageDelegate -= HandleImageRequest;
            CurrentTest.TestFailed -= HandleTestFailed;
            CurrentTest.ExitTestEvent -= HandleExitTest;
            CurrentTest.DisplayMessageEvent -= HandleDisplayMessage;
        }

        public CultureInfo Culture
        {
            set { _appHost.CurrentCulture = value; }
        }

        /// <summary>
        /// No source paths means the interactive runner. Otherwise a batch runner, which needs at
        /// least one path.
        /// </summary>
        public static IFeLinesRunner CreateRunner(FeLinesArguments args)
        {
            IFeLinesRunnerDependencyFactory factory = new FeLinesRunnerDependencyFactory();

            if (!args.SourcePaths.Any())
            {
                return new InteractiveRunner(args, factory);
            }
            return new BatchRunner(args, factory);
        }

        /// <summary>
        /// Lines build up until the trimmed text is valid code. For example "if x", "  y", "end"
        /// returns the three lines together after the third, with the count 3 higher. At end of
        /// input any incomplete lines are dropped and null is returned.
        /// </summary>
        protected string GetCodeSnippet(TextReader reader)
        {
            _currentCodeSnippet = string.Empty;
            StringBuilder builder = new StringBuilder();

            ShowPrompt();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                ++_currentLineNumber;
                builder.AppendLine(line);

                _currentLine = line;
                string trimmedCodeSnippet = builder.ToString().Trim();
                if (_executioner.IsCodeValid(trimmedCodeSnippet))
                {
                    _currentCodeSnippet = trimmedCodeSnippet;
                    return trimmedCodeSnippet;
                }

                ShowPrompt();
            }
            return null;
        }

        private void ShowPrompt()
        {
            if (_showPrompt)
            {
                ResponseHandler.Write(Prompt);
            }
        }

        /// <summary>
        /// The executioner returns an exception rather than throwing one. That exception is turned
        /// into a failed step on the current test. An InvalidProgramException raised while
        /// recording is only shown, with the line number.
        /// </summary>
        protected object ProcessCode(string codeSnippet)
        {
            object result = _executioner.ProcessCode(codeSnippet, CurrentLineNumber);
            if (result is Exception)
            {
                try
                {
                    CurrentTest.ConvertCurrentActionToException((Exception)result);
                    CurrentTest.SetCurrentStepToFailed();
                }
                catch (InvalidProgramException ex)
                {
                    ResponseHandler.ShowError($"IronRuby (line {CurrentLineNumber}): {ex.Message}");
                }
            }

            return result;
        }

        protected void AddCodeSnippetToTest(string codeSnippet)
        {
            string snippet = codeSnippet.Trim();
            if (SnippetShouldBeAddedToTest(snippet))
            {
                CurrentTest.AddCall(new Valbeza.TestFramework.Action(snippet));
            }
        }

        /// <summary>
        /// Nothing is recorded without a current test. Empty text and snippets starting with "@",
        /// "DescribeTest" or "DescribeStep" are not stored as calls.
        /// </summary>
        private bool SnippetShouldBeAddedToTest(string codeSnippet)
        {
            if (CurrentTest == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(codeSnippet)
                || codeSnippet.StartsWith("@") //ignores parts of a command
                || codeSnippet.StartsWith("DescribeTest")
                || codeSnippet.StartsWith("DescribeStep"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the output directory if needed. Then it writes the stylesheet and CSS embedded
        /// in the assembly that holds ICustomerTest beside the results.
        /// </summary>
        protected void CopyReportResources()
        {
            if (!string.IsNullOrEmpty(OutputDirectory) && !FileOperationsProvider.DirectoryExists(OutputDirectory))
            {
                FileOperationsProvider.CreateDirectory(OutputDirectory);
            }

            Valbeza.IO.EmbeddedResourceCopier.Copy(Assembly.GetAssembly(typeof(ICustomerTest)),
                ResultsXmlGenerator.XmlToHtmlStyleSheetResourceName,
                Path.Combine(OutputDirectory, "CustomerTestResultXmlToHtml.xsl"));

            Valbeza.IO.EmbeddedResourceCopier.Copy(Assembly.GetAssembly(typeof(ICustomerTest)),
                ResultsXmlGenerator.CSSResourceName,
                Path.Combine(OutputDirectory, ResultsXmlGenerator.CSSFileName));
        }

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

            _appHost.ReportMemoryUsage("on run end");
        }

        /// <summary>
        /// Marking it handled keeps dispatcher exceptions from ending the run. App-level ones are
        /// recorded and then end the process with exit code 2.
        /// </summary>
        private void UnhandledDispatcherExceptionHandler(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs arg)
        {
            arg.Handled = true;
            UnhandledExceptionCleanup(arg.Exception);
        }

        private void UnhandledAppExceptionHandler(Exception ex)
        {
            UnhandledExceptionCleanup(ex);
            Environment.Exit(2);
        }

        /// <summary>
        /// Records the exception on the current test as a failed step, so CurrentTest must not be
        /// null here.
        /// </summary>
        private void UnhandledExceptionCleanup(Exception ex)
        {
            ResponseHandler.ShowError($"An Exception occurred: {ex.Message}");
            if (ex.InnerException != null)
            {
                ResponseHandler.ShowError(ex.InnerException.Message);
            }

            string logMessage = LogException(ex);

            string catastrophicString = "Catastrophic badness. An error occurred in the app that did not happen as a direct result of a FeLines command. ";
            CurrentTest.ConvertCurrentActionToException(new Exception(catastrophicString + logMessage, ex));
            CurrentTest.SetCurrentStepToFailed();
        }

        /// <summary>
        /// Gives the log location when the logger returns one, otherwise the exception's stack
        /// trace.
        /// </summary>
        private static string LogException(Exception ex)
        {
            IExceptionLogger exceptionLogger = AppServiceRegistry.GetService<IExceptionLogger>();
            string logLocation = exceptionLogger.LogException(ex);

            if (!string.IsNullOrEmpty(logLocation))
            {
                return $"Log file is located at {logLocation}, on machine {Environment.MachineName}.";
            }
            return $"Log file was not created. StackTrace: {ex.StackTrace}";
        }

        /// <summary>
        /// Splits the line at the first comparison operator. "assert a + 1 == 5" gives actual "a +
        /// 1 ", operator "==" and expected "5". Both sides are then evaluated through ProcessCode,
        /// so an error there is also recorded as a failed step.
        /// </summary>
        private void GetAssertValues(string assertionLine, ref string actualValue, ref string expectedValue)
        {
            if (string.IsNullOrEmpty(assertionLine) || !assertionLine.ToLower().StartsWith("assert"))
            {
                return;
            }

            string operatorMatches = @"(?<operator>((==)|(!=)|(>=)|(<=)|(<)|(>))\s*)";
            string pattern = @"\s*[aA]ssert\s+(?<actual>.+?)" + operatorMatches + @"(((?<expected>.+)$))";
            Match match = Regex.Match(assertionLine.Trim(), pattern);
            if (!match.Success)
            {
                // Catch the approx call and get the decimal places to round to.
                operatorMatches = @"(?<operator>\.approx\(\s*)";
                // The approx form has an optional decimal count. "assert x.approx(3.14159, 3)"
                // gives actual "x", expected "3.14159" and decimals "3". "assert x.approx(1.5)"
                // has none, so 2 is used.
                pattern = @"\s*[aA]ssert\s+(?<actual>.+?)" + operatorMatches + @"(((?<expected>.+),\s*(?<decimals>\d+))|(?<expected>.+))\)\s*$";
                match = Regex.Match(assertionLine.Trim(), pattern);
                if (!match.Success)
                {
                    return;
                }
            }

            string actualAssertion = match.Groups["actual"].Value;
            string expectedAssertion = match.Groups["expected"].Value.Trim();
            string comparisonOperator = match.Groups["operator"].Value.Trim();

            if (comparisonOperator.Contains(".approx("))
            {
                string decimalPlaces = match.Groups["decimals"].Value;
                if (string.IsNullOrEmpty(decimalPlaces))
                {
                    decimalPlaces = "2";
                }
                // Both sides are rounded the same way before evaluation, for example
                // "(x).round_to(3)".
                actualAssertion = $"({actualAssertion}).round_to({decimalPlaces})";
                expectedAssertion = $"({expectedAssertion}).round_to({decimalPlaces})";
            }

            object actualResult = ProcessCode(actualAssertion);
            actualValue = GetDisplayValue(actualResult);

            object expectedResult = ProcessCode(expectedAssertion);
            expectedValue = GetDisplayValue(expectedResult);
        }

        /// <summary>
        /// Null shows as "Unknown". CLR arrays and Ruby arrays, the latter converted first, are
        /// formatted as lists. Exceptions show only their message.
        /// </summary>
        private static string GetDisplayValue(object objectValue)
        {
            if (objectValue == null)
            {
                return "Unknown";
            }

            var array = objectValue as Array;
            if (array != null)
            {
                return array.ToStringFormatted();
            }

            RubyArray rubyArray = objectValue as RubyArray;
            if (rubyArray != null)
            {
                return rubyArray.ToCLRArray().ToStringFormatted();
            }

            var exception = objectValue as Exception;
            if (exception != null)
            {
                return exception.Message;
            }
            return objectValue.ToString();
        }

        private static string FindAssertionLine(string snippet, int lineNumber)
        {
            // Get start position of snippet in line
            string targetLine = string.Format(SetLineNumberPrefixFormat, lineNumber, "");
            int lineNumberStart = snippet.IndexOf(targetLine);
            if (lineNumberStart < 0)
            {
                return snippet;
            }

            int indexInSnippet = snippet.IndexOf("assert", lineNumberStart, StringComparison.CurrentCultureIgnoreCase);
            // With no assert after the marker, the line is taken from just after the marker.
            if (indexInSnippet < 0)
            {
                indexInSnippet = lineNumberStart + targetLine.Length;
            }
            int lineEndIndex = snippet.IndexOf(Environment.NewLine, indexInSnippet);
            if (lineEndIndex == -1)
            {
                lineEndIndex = snippet.Length;
            }
            return snippet.Substring(indexInSnippet, lineEndIndex - indexInSnippet);
        }
    }
}
