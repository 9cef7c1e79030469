using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Valbeza.FeLines;
using Valbeza.TestFramework;
using Valbeza.ThirdParty;
using Xunit;

namespace FeLines.Tests
{
    /// <summary>
    /// FeLines batch mode (FeLines.exe [switches] scripts-or-folders) up to the application it
    /// drives: its command line, and the results file BatchRunner writes through ResultsManager.
    /// The runner itself answers the application's message boxes, whose types are WPF's, so it
    /// runs on Windows only.
    /// </summary>
    public class BatchTests
    {
        [Fact]
        public void BatchCommandLineNamesTheScriptsAndTheResultsFile()
        {
            var arguments = new FeLinesArguments();
            var errors = new List<string>();
            Assert.True(Parser.ParseArgumentsWithUsage(
                new[] { "/batch", "/outputpath:reports", "/resultfilename:nightly", "/nt", "scripts", "one.rbct" },
                arguments, errors.Add));

            Assert.Equal(new[] { "scripts", "one.rbct" }, arguments.SourcePaths);
            Assert.True(arguments.Batch && arguments.NoTimeout && arguments.FastMode);
            Assert.Equal("reports", arguments.OutputDirectory);
            Assert.Equal("nightly", arguments.ResultFilename);
            Assert.False(Parser.ParseArgumentsWithUsage(new[] { "/nosuchswitch" }, new FeLinesArguments(), errors.Add));
        }

        [Fact]
        public void ResultsFileHoldsEachScriptWithItsResult()
        {
            var resultsFile = Path.Combine(Path.GetTempPath(), "FeLines.Tests." + Guid.NewGuid().ToString("N"), "scripts");
            var results = new ResultsManager();
            results.CreateResultsDoc("scripts", resultsFile);
            foreach (var passed in new[] { true, false })
            {
                var test = new CustomerTest { FileName = passed + ".rbct", Alias = passed + ".rbct" };
                test.StartTimer();
                test.AddCall(new Valbeza.TestFramework.Action("assert x == 1"));
                if (!passed)
                {
                    test.SetCurrentStepToFailed();
                }
                test.StopTimer();
                results.AddTestResults(test);
            }
            results.WriteResults();

            var document = new XmlDocument();
            document.Load(resultsFile + ".xml");
            Directory.Delete(Path.GetDirectoryName(resultsFile), true);
            Assert.Equal("FeLines", document.SelectSingleNode("/ctest/@source").Value);
            var tests = document.SelectNodes("/ctest/test");
            Assert.Equal(2, tests.Count);
            Assert.Equal("Passed", tests[0].Attributes["result"].Value);
            Assert.Equal("Failed", tests[1].Attributes["result"].Value);
        }
    }
}
