using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Xsl;
using Valbeza.IO;
using Valbeza.FeLines;
using Valbeza.TestFramework;
using Valbeza.ThirdParty;
using Xunit;

namespace FeLines.Tests
{
    /// <summary>
    /// FeLines batch mode (FeLines.exe [switches] scripts-or-folders) up to the application it
    /// drives: its command line, the results file BatchRunner writes through ResultsManager, and its
    /// report.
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

        // The end of a batch run: BatchRunner writes the results file through ResultsManager, then
        // CopyReportResources copies the report's XSL and CSS from Valbeza.TestFramework beside it;
        // the XSL the results file names turns it into the HTML report.
        [Fact]
        public void BatchWritesResultsFileAndReport()
        {
            var folder = Path.Combine(Path.GetTempPath(), "FeLines.Tests." + Guid.NewGuid().ToString("N"));
            var resultsFile = Path.Combine(folder, "scripts");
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
            var assembly = typeof(ICustomerTest).Assembly;
            EmbeddedResourceCopier.Copy(assembly, ResultsXmlGenerator.XmlToHtmlStyleSheetResourceName, Path.Combine(folder, ResultsXmlGenerator.XmlToHtmlStyleSheet));
            EmbeddedResourceCopier.Copy(assembly, ResultsXmlGenerator.CSSResourceName, Path.Combine(folder, ResultsXmlGenerator.CSSFileName));

            var document = new XmlDocument();
            document.Load(resultsFile + ".xml");
            var xsl = new XslCompiledTransform();
            xsl.Load(Path.Combine(folder, ResultsXmlGenerator.XmlToHtmlStyleSheet));
            var html = new StringWriter();
            xsl.Transform(document, null, html);
            var hasCss = File.Exists(Path.Combine(folder, "style.css"));
            Directory.Delete(folder, true);

            Assert.Equal("FeLines", document.SelectSingleNode("/ctest/@source").Value);
            Assert.Contains("href='CustomerTestResultXmlToHtml.xsl'", document.SelectSingleNode("processing-instruction('xml-stylesheet')").Value);
            var tests = document.SelectNodes("/ctest/test");
            Assert.Equal(2, tests.Count);
            Assert.Equal("Passed", tests[0].Attributes["result"].Value);
            Assert.Equal("Failed", tests[1].Attributes["result"].Value);
            Assert.True(hasCss);
            Assert.Contains("True.rbct: Passed</h2>", html.ToString());
            Assert.Contains("False.rbct: Failed</h2>", html.ToString());
            Assert.Contains("<code>assert x == 1</code>", html.ToString());
        }

        // A script line that exits the test, then one whose step fails: the test stays exited, so
        // the batch reads no more of the file.
        [Fact]
        public void FailureAfterExitDoesNotResumeTheTest()
        {
            var runner = FormatterServices.GetUninitializedObject(typeof(BatchRunner));
            var test = new CustomerTest();
            typeof(FeLinesRunner).GetProperty("CurrentTest", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(runner, test);
            test.ExitTest();
            // No console handler is registered (its message box types are WPF's), so printing the
            // failure throws after the runner has taken it.
            Record.Exception(() => test.DisplayMessage("cell not found", true));
            Assert.True((bool)typeof(FeLinesRunner).GetField("_testExited", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(runner));
        }

        // An assert raised by a helper: its line holds no "assert" word, so the line itself is shown.
        [Fact]
        public void AssertionLineWithoutAssertWordIsTheLineItself()
        {
            var find = typeof(FeLinesRunner).GetMethod("FindAssertionLine", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal("check_total(3)", find.Invoke(null, new object[] { "x = 1" + Environment.NewLine + "SetLineNumber(2);check_total(3)", 2 }));
        }
    }
}
