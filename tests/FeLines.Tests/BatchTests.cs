using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using IronRuby;
using Valbeza.FeLines;
using Valbeza.TestFramework;
using Valbeza.ThirdParty;
using Xunit;

namespace FeLines.Tests
{
    /// <summary>
    /// FeLines batch mode (FeLines.exe [switches] scripts-or-folders) up to the application it
    /// drives: its command line, and the results file BatchRunner writes through ResultsManager.
    /// The runner itself answers the application's message boxes (IMessageBoxManager), whose types
    /// are WPF's, so it runs on Windows only.
    /// </summary>
    public class BatchTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "FeLines.Tests." + Guid.NewGuid().ToString("N"));

        public BatchTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static bool Parse(FeLinesArguments arguments, List<string> errors, params string[] args)
        {
            return Parser.ParseArgumentsWithUsage(args, arguments, errors.Add);
        }

        [Fact]
        public void BatchCommandLineNamesTheScriptsAndTheResultsFile()
        {
            var arguments = new FeLinesArguments();
            Assert.True(Parse(arguments, new List<string>(),
                "/batch", "/outputpath:reports", "/resultfilename:nightly", "/nt", "/ar", "scripts", "one.rbct"));

            Assert.Equal(new[] { "scripts", "one.rbct" }, arguments.SourcePaths);
            Assert.True(arguments.Batch && arguments.NoTimeout && arguments.AppendResult);
            Assert.Equal("reports", arguments.OutputDirectory);
            Assert.Equal("nightly", arguments.ResultFilename);
            // Not given: tests share one main window, and a failed test does not change the exit code.
            Assert.True(arguments.FastMode);
            Assert.False(arguments.SetUnstableOnFailureAndReturnError || arguments.AbortInjuredTests);
        }

        [Theory]
        [InlineData("/nosuchswitch")]
        [InlineData("/outputpath")]
        [InlineData("/culture:de-DE", "/culture:fr-FR")]
        public void WrongCommandLineIsRefusedWithItsErrors(params string[] args)
        {
            var errors = new List<string>();
            Assert.False(Parse(new FeLinesArguments(), errors, args));
            Assert.NotEmpty(errors);
        }

        /// <summary>
        /// A script as BatchRunner.ProcessFile records it: each line a step call, run by the script
        /// engine; a line the engine refuses fails its step with the engine's error.
        /// </summary>
        private static CustomerTest RunScript(string fileName, params string[] lines)
        {
            var engine = Ruby.CreateEngine();
            var test = new CustomerTest { FileName = fileName, Alias = Path.GetFileName(fileName) };
            test.StartTimer();
            foreach (var line in lines)
            {
                test.AddCall(new Valbeza.TestFramework.Action(line));
                var error = Record.Exception(() => engine.Execute(line, engine.CreateScope()));
                if (error != null)
                {
                    test.ConvertCurrentActionToException(error);
                    test.SetCurrentStepToFailed();
                }
            }
            test.StopTimer();
            return test;
        }

        [Fact]
        public void ResultsFileHoldsEachScriptWithItsError()
        {
            var resultsFile = Path.Combine(_folder, "reports", "scripts");
            var results = new ResultsManager();
            results.CreateResultsDoc("scripts", resultsFile);
            results.AddTestResults(RunScript("scripts/area.rbct", "app = NewApp"));
            results.AddTestResults(RunScript("scripts/units.rbct", "assert 1 == 1"));
            results.WriteResults();

            var document = new XmlDocument();
            document.Load(resultsFile + ".xml");
            var root = document.SelectSingleNode("/ctest");
            Assert.Equal("scripts", root.Attributes["title"].Value);
            Assert.Equal("FeLines", root.Attributes["source"].Value);
            var tests = document.SelectNodes("/ctest/test");
            Assert.Equal(2, tests.Count);
            Assert.Equal("area.rbct", tests[0].Attributes["alias"].Value);
            foreach (XmlNode test in tests)
            {
                Assert.Equal("Failed", test.Attributes["result"].Value);
                Assert.Contains("Ruby code was not run", test.InnerXml);
            }
        }

        [Theory]
        [InlineData(true, 2)]
        [InlineData(false, 1)]
        public void AppendResultAddsToTheEarlierRunsFile(bool appendResult, int testsInFile)
        {
            var resultsFile = Path.Combine(_folder, "run.xml");
            var first = new ResultsManager();
            first.CreateResultsDoc("run", resultsFile);
            first.AddTestResults(RunScript("a.rbct"));
            first.WriteResults();

            var second = new ResultsManager();
            second.CreateResultsDoc("run", resultsFile, appendResult);
            second.AddTestResults(RunScript("b.rbct"));
            second.WriteResults();

            var document = new XmlDocument();
            document.Load(resultsFile);
            Assert.Equal(testsInFile, document.SelectNodes("/ctest/test").Count);
        }

        [Fact]
        public void AppendingToAFileThatIsNoResultsFileStartsANewOne()
        {
            var resultsFile = Path.Combine(_folder, "broken.xml");
            File.WriteAllText(resultsFile, "not xml");

            var results = new ResultsManager();
            results.CreateResultsDoc("broken", resultsFile, true);
            results.AddTestResults(RunScript("a.rbct"));
            results.WriteResults();

            var document = new XmlDocument();
            document.Load(resultsFile);
            Assert.Equal(1, document.SelectNodes("/ctest/test").Count);
        }
    }
}
