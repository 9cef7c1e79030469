/*
 * Gathers test files from the given source paths and runs them one by one, recording each result
 * in a results document and reporting pass or fail. The constructor settles the result title and
 * XML path, either from an explicit result filename or from the first source path, then collects
 * full paths of matching files. Run creates the results document, processes each file with its own
 * directory as the working directory, and tracks overall success and acceptance success
 * separately. After the loop it shuts down the host, writes the results, shows a summary and
 * copies report resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public class BatchRunner : FeLinesRunner
    {
        /// <summary>
        /// Full paths in the order the source paths list them; the same file named twice is added
        /// twice.
        /// </summary>
        private readonly IList<string> _testfiles = new List<string>();
        private string _resultTitle;
        private string _resultFilepath;
        private readonly IResultsManager _resultsManager;
        private bool _appendResult;

        public const string TestResultSuccessFormat = "{0} Succeeded";
        public const string TestResultFailureFormat = "{0} Failed";

        public BatchRunner(FeLinesArguments args, IFeLinesRunnerDependencyFactory factory)
            : base(args, factory)
        {
            // Without a result filename, _resultTitle stays null, which tells
            // InitializeBatchRunner to take the title from the first source path.
            if (!String.IsNullOrEmpty(args.ResultFilename))
            {
                _resultTitle = args.ResultFilename;
                _resultFilepath = Path.Combine(OutputDirectory, args.ResultFilename + ".xml"); 
            }
            _resultsManager = _dependencyFactory.CreateResultsManager();
            // Must run after _resultTitle is set, because the null check on it decides whether a
            // source path names the results file.
            InitializeBatchRunner(args.SourcePaths);
            _appendResult = args.AppendResult;
        }

        private void InitializeBatchRunner(ICollection<string> args)
        {
            if (args == null || args.Count == 0)
            {
                throw new ArgumentException("Need arguments to run", "args");
            }
            // The condition is checked again for each path, but once the first path sets a
            // non-null title the rest pass false. With paths "suites/login" and "suites/cart",
            // only "login" names the results.
            args.Each(arg => GetTestFilesFromArg(arg, _resultTitle == null));
        }

        private void GetTestFilesFromArg(string arg, bool setResultFile)
        {
            if(setResultFile) SetTitleAndResultFileFromInputFile(arg);
            // A file is taken only when its extension equals FeLinesTestFileExtension; any other
            // path falls through to the directory check.
            if (FileOperationsProvider.FileExists(arg) && FileOperationsProvider.GetExtension(arg) == FeLinesTestFileExtension)
            {
                _testfiles.Add(Path.GetFullPath(arg));
            }
            else if (FileOperationsProvider.DirectoryExists(arg))

            {
                GetTestsFromDirectory(arg);
            }
            else
            {
                // A path that is neither is only reported, so the run goes on with the other
                // paths.
                ResponseHandler.WriteLine(String.Format("{0} cannot be interpreted as a test file, a directory.", arg));
            }
        }

        private void GetTestsFromDirectory(string directory)
        {
            foreach (string file in FileOperationsProvider.GetFiles(directory, FeLinesTestFilePattern))
            {
                _testfiles.Add(Path.GetFullPath(file));
            }
        }

        private void SetTitleAndResultFileFromInputFile(string inputFileOrFolder)
        {
            _resultTitle = Path.GetFileName(inputFileOrFolder);
            // A directory "suites/login" gives "login.xml" and title "login"; a file
            // "suites/login.x" gives "login.xml" but title "login.x".
            _resultFilepath = Path.Combine(OutputDirectory, 
                (Directory.Exists(inputFileOrFolder) ? 
                    Path.GetFileName(inputFileOrFolder) : 
                    Path.GetFileNameWithoutExtension(inputFileOrFolder)) + ".xml");
        }

        public static string FileProcessingMessage = "Processing file {0}";

        public override void Run()
        {
            base.Run();
            bool testSuccess = true;
            bool acceptanceTestsPassed = true;
            // Must come before the loop, since every test's result is added to this document.
            _resultsManager.CreateResultsDoc(_resultTitle, _resultFilepath, _appendResult);
            foreach (var file in _testfiles)
            {
                ProcessFile(file);
                // A failed test counts against acceptance only when its status is null, Error or
                // Failure; a failed test with any other status leaves acceptanceTestsPassed true.
                if(!CurrentTest.TestPassed && 
                    (CurrentTest.Status == null ||
                    CurrentTest.Status == Status.Error ||
                    CurrentTest.Status == Status.Failure))
                {
                    acceptanceTestsPassed = false;
                    if(ShouldSetUnstableOnAcceptanceFailure)
                    {
                        // Set before AddTestResults so the recorded result carries the attribute.
                        CurrentTest.Attributes["unstable"] = "true";
                    }
                }
                _resultsManager.AddTestResults(CurrentTest);
                // Unlike acceptanceTestsPassed, this drops to false for any failed test, whatever
                // its status.
                testSuccess &= CurrentTest.TestPassed;
                ShowTestResult();
            }
            AllAcceptanceTestsPassed = acceptanceTestsPassed;
            _appHost.Shutdown();
            _resultsManager.WriteResults();
            ShowTestSummary(testSuccess);
            CopyReportResources();
        }

        private void ShowTestResult()
        {
            if (CurrentTest.TestPassed)
            {
                ResponseHandler.ShowInfo(String.Format(TestResultSuccessFormat, CurrentTest.FileName));
            }
            else
            {
                ResponseHandler.ShowError(String.Format(TestResultFailureFormat, CurrentTest.FileName));
            }
        }

        private void ProcessFile(string fileName)
        {
            _appHost.PrepareForTesting();
            CreateCustomerTest(fileName);
            CurrentTest.AbortIfInjured = AbortInjuredTests;
            ResponseHandler.WriteLine(String.Format(FileProcessingMessage, fileName));
            // Need to set current directory before executing code so that relative directories will work.
            string currentDirectory = FileOperationsProvider.CurrentDirectory; 
            using (TextReader reader = FileOperationsProvider.GetFileReader(fileName))
            {
                string dir = Path.GetDirectoryName(fileName);
                // A bare file name has an empty directory, so "." is used to mean the current
                // directory.
                if(String.IsNullOrEmpty(dir)) dir = ".";
                FileOperationsProvider.CurrentDirectory = Path.GetFullPath(dir);
                CurrentTest.StartTimer();
                // Reads snippets until the reader returns null or CheckNotExited returns false.
                while(CheckNotExited())
                {
                    string code = GetCodeSnippet(reader);
                    if (code == null) break;
                    try
                    {
                        AddCodeSnippetToTest(code);
                        ProcessCode(code);
                    }
                    catch (Exception ex)
                    {
                        // An exception is shown and the loop carries on with the next snippet of
                        // the same file.
                        ResponseHandler.ShowError("Executioner badness: " + ex.Message);
                    }
                }
                CurrentTest.StopTimer();
                // Runs after StopTimer, so this snippet's time is not included in the test's
                // timing.
                ProcessCode(RubyCodeToGetAttributes);
            }
            // Puts back the working directory from before this file was run.
            FileOperationsProvider.CurrentDirectory = currentDirectory;
        }
    }
}
