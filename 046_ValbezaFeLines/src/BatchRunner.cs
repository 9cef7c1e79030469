/*
 * Collects test files from the source paths and runs each one, in order, as a customer test
 * through the Ruby executioner inherited from FeLinesRunner. Construction gathers the files: a
 * path naming an existing file with the test extension is taken as is, and a directory adds every
 * file matching the test pattern. Run then opens one results document. For each file it prepares
 * the host, reads snippets until the file ends or the test exits, and adds the test's results.
 * After all files it shuts the host down, writes the results, reports the overall outcome and
 * copies the report resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Xml.XPath;
using Valbeza.Threading;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    /// <summary>
    /// This class receives Ruby code and evaluates it against an Mathcad application.
    /// </summary>
    public class BatchRunner : FeLinesRunner
    {
        public const string TestResultSuccessFormat = "{0} Succeeded";
        public const string TestResultFailureFormat = "{0} Failed";

        public static string FileProcessingMessage = "Processing file {0}";

        /// <summary>
        /// Holds full paths in the order found. There is no de-duplication, so a file named
        /// directly and also found through its directory is run twice.
        /// </summary>
        private readonly IList<string> _testfiles = new List<string>();

        private string _resultTitle = null;
        private string _resultFilepath = null;
        private readonly IResultsManager _resultsManager = null;

        public BatchRunner(FeLinesArguments args, IFeLinesRunnerDependencyFactory factory) :
            base(args, factory)
        {
            // An explicit result name wins. Otherwise the first source path names the report,
            // through GetTestFilesFromArg.
            if (!string.IsNullOrEmpty(args.ResultFilename))
            {
                _resultTitle = args.ResultFilename;
                _resultFilepath = Path.Combine(OutputDirectory, args.ResultFilename + ".xml");
            }

            _resultsManager = _dependencyFactory.CreateResultsManager();
            InitializeBatchRunner(args.SourcePaths);
        }

        private void InitializeBatchRunner(ICollection<string> args)
        {
            if (args == null || args.Count == 0)
            {
                throw new ArgumentException("Need arguments to run", "args");
            }

            // Only the first argument sets the title, because once it does, _resultTitle is no
            // longer null and later calls pass false.
            args.Each((arg) =>
            {
                GetTestFilesFromArg(arg, (_resultTitle == null));
            });
        }

        private void GetTestFilesFromArg(string arg, bool setResultFile)
        {
            if (setResultFile)
            {
                // This runs before the path is checked, so even an argument that is neither a test
                // file nor a directory names the report.
                SetTitleAndResultFileFromInputFile(arg);
            }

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
                ResponseHandler.WriteLine(string.Format("{0} cannot be interpreted as a test file, a directory.", arg));
            }
        }

        private void GetTestsFromDirectory(string directory)
        {
            foreach (string file in FileOperationsProvider.GetFiles(directory, FeLinesTestFilePattern))
            {
                _testfiles.Add(Path.GetFullPath(file));
            }
        }

        /// <summary>
        /// For example "suite/login.rbct" gives the title "login.rbct" and the path
        /// OutputDirectory/login.xml. A directory "suite" gives "suite" and suite.xml.
        /// </summary>
        private void SetTitleAndResultFileFromInputFile(string inputFile)
        {
            _resultTitle = Path.GetFileName(inputFile);
            _resultFilepath = Path.Combine(OutputDirectory,
                Path.GetFileNameWithoutExtension(inputFile) + ".xml");
        }

        public override void Run()
        {
            // The base call has to come first, because it hands FastMode to the host before any
            // file is processed.
            base.Run();

            bool passed = true;
            _resultsManager.CreateResultsDoc(_resultTitle, _resultFilepath);

            foreach (var file in _testfiles)
            {
                ProcessFile(file);
                _resultsManager.AddTestResults(CurrentTest);
                // One failed file makes the whole run fail, but the loop still goes through the
                // remaining files.
                passed &= CurrentTest.TestPassed;
                ShowTestResult();
            }

            _appHost.Shutdown();
            _resultsManager.WriteResults();
            ShowTestSummary(passed);

            CopyReportResources();
        }

        private void ShowTestResult()
        {
            if (CurrentTest.TestPassed)
            {
                ResponseHandler.ShowInfo(string.Format(TestResultSuccessFormat, CurrentTest.FileName));
            }
            else
            {
                ResponseHandler.ShowError(string.Format(TestResultFailureFormat, CurrentTest.FileName));
            }
        }

        private void ProcessFile(string fileName)
        {
            _appHost.PrepareForTesting();
            CreateCustomerTest(fileName);
            CurrentTest.AbortIfInjured = this.AbortInjuredTests;

            ResponseHandler.WriteLine(string.Format(BatchRunner.FileProcessingMessage, fileName));
            string currentDirectory = FileOperationsProvider.CurrentDirectory;
            using (TextReader reader = FileOperationsProvider.GetFileReader(fileName))
            {
                string folder = Path.GetDirectoryName(fileName);
                if (string.IsNullOrEmpty(folder))
                {
                    folder = ".";
                }
                // Relative paths inside the script resolve against the test file's own folder. A
                // bare "a.rbct" has an empty folder, which becomes ".". The previous directory is
                // put back after the file.
                FileOperationsProvider.CurrentDirectory = Path.GetFullPath(folder);

                CurrentTest.StartTimer();
                // The loop stops at end of file or when an exit or abort event sets _testExited. A
                // snippet that throws is reported and the next one is still read.
                while (!_testExited)
                {
                    string codeSnippet = GetCodeSnippet(reader);
                    if (codeSnippet == null)
                    {
                        break;
                    }

                    try
                    {
                        AddCodeSnippetToTest(codeSnippet);
                        ProcessCode(codeSnippet);
                    }
                    catch (Exception ex)
                    {
                        ResponseHandler.WriteLine(string.Format("Executioner badness: {0}", ex.Message));
                    }
                }
                CurrentTest.StopTimer();

                // get_attributes runs after the timer has stopped, so it is not counted in the
                // test's time.
                ProcessCode(RubyCodeToGetAttributes);
            }
            FileOperationsProvider.CurrentDirectory = currentDirectory;
        }
    }
}
