/*
 * Runs a read-eval loop on the console. Each snippet from the input reader is parsed, and
 * recognized console commands such as quit, save, load, debug, abort, reset, listing constants and
 * wait-on-first-failure are handled here. Any other text is recorded in the current test, executed
 * and appended to a buffer. Save writes that buffer and Reset clears it. Load replays a file
 * through the same ProcessCode loop, with echo and optionally a pause per snippet, under the
 * file's directory. The assertion override records the latest result so the loop can pause after a
 * failure.
 */
using System;
using System.IO;
using System.Text;
using Valbeza.Services;

namespace Valbeza.FeLines
{
    public class InteractiveRunner : FeLinesRunner
    {
        public static readonly string WelcomeMessage = @"
                                        _                        
                                        \`*-.                    
                                         )  _`-.                 
                                        .  : `. .                
  Welcome to FeLines,                   : _   '  \               
  the (new) interactive                 ; *` _.   `*-._          
  console for PrimΣ                     `-.-'          `-.       
                                         ;       `       `.     
                                         :.       .        \    
                                          . \  .   :   .-'   .   
                                          '  `+.;  ;  '      :   
                                          :  '  |    ;       ;-. 
  Type Help if you need any.              ; '   : :`-:     _.`* ;
                                       .*' /  .*' ; .*`- +'  `*' 
                                       `*-*   `*-*  `*-*' 
 
";
        public const string FileSavedMessage = "File Saved.";

        /// <summary>
        /// Holds the executed code snippets, each followed by a newline. Commands are never stored
        /// here, so a saved file replays only code.
        /// </summary>
        private StringBuilder _bufferContents;

        /// <summary>
        /// This is a one-shot flag: it is cleared at the first pause, so later failures do not stop
        /// the loop again.
        /// </summary>
        private bool _waitOnFirstFailure;

        /// <summary>
        /// This reflects only the most recent assertion and stays true until another assertion
        /// passes. So a snippet without assertions that follows a failure still counts as failed.
        /// </summary>
        private bool _lastAssertFailed;

        public InteractiveRunner(FeLinesArguments args, IFeLinesRunnerDependencyFactory factory)
            : base(args, factory)
        {
            _showPrompt = true;

            InitializeInteractiveRunner();
        }

        private void InitializeInteractiveRunner()
        {
            _bufferContents = new StringBuilder();
        }

        public override void Run()
        {
            base.Run();

            // A fresh test with an empty name exists before the first snippet is read.
            CreateCustomerTest("");

            ResponseHandler.Write(WelcomeMessage);

            // The loop body is empty because each ProcessCode call does the work. It stops at end
            // of input, on Quit or Exit, or once _testExited is set.
            do
            {
            } while (!_testExited && ProcessCode(_inputReader, false, false));
            
            _appHost.ReportMemoryUsage("on exit");
        }

        protected override void HandleAssertion(bool equality, int lineNumber)
        {
            base.HandleAssertion(equality, lineNumber);
            _lastAssertFailed = !equality;
        }

        private bool ProcessCode(TextReader reader, bool echoToOutput, bool waitForKeypress)
        {
            string text = GetCodeSnippet(reader);

            // A null snippet is treated as end of input, which ends the caller's loop.
            if (text == null)
            {
                return false;
            }

            IParseResult parseResult = _parser.Parse(text);

            ConsoleCommands command = ConsoleCommands.Unknown;
            string argument = "";
            // A null parse result leaves the command Unknown, so the text runs as code.
            if (parseResult != null)
            {
                command = parseResult.GetConsoleCommand();
                argument = parseResult.Argument;
            }

            if (command != ConsoleCommands.Unknown)
            {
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
                        CurrentTest.Attributes.Add(CustomerTest.AbortedString, "true");
                        HandleTestFailed(argument);
                        CurrentTest.SetCurrentStepToFailed();
                        break;

                    case ConsoleCommands.Reset:
                        // Setting Length to 0 empties the save buffer. The screen is then cleared
                        // and a new blank test replaces the current one.
                        _bufferContents.Length = 0;

                        Console.Clear();
                        CreateCustomerTest("");
                        break;

                    case ConsoleCommands.ListConstants:
                        _feLines.ListConstantsAndEnums(argument);
                        break;

                    case ConsoleCommands.WaitOnFirstFailure:
                        // An empty argument and an unparsable one print the same usage message and
                        // leave the flag unchanged.
                        if (string.IsNullOrEmpty(argument))
                        {
                            ResponseHandler.ShowError("Usage: WaitOnFirstFailure [true|false]");
                            break;
                        }

                        // Accepts "true" or "false" in any letter case; any other text shows the
                        // usage message.
                        bool wait;
                        if (!bool.TryParse(argument, out wait))
                        {
                            ResponseHandler.ShowError("Usage: WaitOnFirstFailure [true|false]");
                            break;
                        }
                        _waitOnFirstFailure = wait;
                        break;
                }
            }
            else
            {
                // Echo is on only for Load and Debug replay. Whitespace-only lines are not echoed
                // but are still run and buffered.
                if (echoToOutput && !string.IsNullOrEmpty(text.Trim()))
                {
                    ResponseHandler.Write(text);

                    // Debug replay waits for Enter after showing each snippet; plain Load prints a
                    // blank line instead.
                    if (waitForKeypress)
                    {
                        _inputReader.ReadLine();
                    }
                    else
                    {
                        ResponseHandler.WriteLine("");
                    }
                }

                // The snippet joins the test before it runs and enters the buffer only after
                // ProcessCode(string) returns. So a snippet whose execution throws is never
                // buffered.
                AddCodeSnippetToTest(text);
                ProcessCode(text);
                _bufferContents.Append(text).Append(Environment.NewLine);

                // Debug replay already pauses after every snippet, so this single pause applies
                // only outside it.
                if (!waitForKeypress && _waitOnFirstFailure && _lastAssertFailed)
                {
                    _waitOnFirstFailure = false;

                    ResponseHandler.WriteLine("Press Enter to continue");
                    _inputReader.ReadLine();
                }
            }

            return true;
        }

        /// <summary>
        /// A relative name resolves against FileOperationsProvider's current directory. When a Save
        /// command sits inside a loaded file, that directory is the loaded file's own, because Load
        /// switched it.
        /// </summary>
        private void Save(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                ResponseHandler.WriteLine("File name missing!");
                return;
            }

            // Disposing the writer ends the write before the saved message is shown.
            using (TextWriter writer = FileOperationsProvider.GetFileWriter(fileName))
            {
                writer.Write(_bufferContents.ToString());
            }

            ResponseHandler.WriteLine(FileSavedMessage);
        }

        private void Load(string fileName, bool waitForKeypress)
        {
            // The new blank test is created before the name is checked, so even a missing or
            // absent file discards the current test.
            CreateCustomerTest("");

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
                string oldDirectory = FileOperationsProvider.CurrentDirectory;

                // For example, loading scripts\a.txt switches to the full path of scripts, while a
                // bare a.txt has an empty directory name and uses the full path of the current
                // directory.
                string dir = Path.GetDirectoryName(fileName);
                if (string.IsNullOrEmpty(dir))
                {
                    dir = ".";
                }

                FileOperationsProvider.CurrentDirectory = FileOperationsProvider.GetFullPath(dir);

                // Quit or Exit inside the file ends only this replay. The outer interactive loop
                // then carries on, because the outer ProcessCode still returns true.
                do
                {
                } while (!_testExited && ProcessCode(reader, true, waitForKeypress));

                FileOperationsProvider.CurrentDirectory = oldDirectory;
            }

            // A summary appears after every completed replay, passed or failed, but not on the
            // early returns above.
            ShowTestSummary(CurrentTest.TestPassed);
        }
    }
}
