using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Valbeza.ThirdParty;
using WorkSheetConverter;
using WorkSheetConverterControl;
using WorkSheetConverterControl.Model;
using Xunit;

namespace Converter.Tests
{
    // Adding worksheets to the converter's list (the Add command of WorksheetConverter.exe ends in
    // WorksheetConverterModel.AddWorksheets).
    public class WorksheetListTests : IDisposable
    {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wsc-list-" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly WorksheetConverterModel _model = new WorksheetConverterModel();

        // The model's Dispose first asks the converter (ConverterLoader, which needs WPF to load) to
        // abort; here only its request queue is closed.
        public void Dispose()
        {
            ((RequestQueue)typeof(WorksheetConverterModel).GetField("_requestQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_model)).Close(() => { });
            Directory.Delete(_folder, true);
        }

        private string Worksheet(string name, string version, double hoursOld)
        {
            var path = Path.Combine(_folder, name);
            File.WriteAllText(path, $"<worksheet version=\"{version}\"><regions /></worksheet>");
            File.SetLastWriteTime(path, DateTime.Now.AddHours(-hoursOld));
            return path;
        }

        // Each file is listed once, with its version from the file's header and as converted when
        // its output is not older than the source: a package for a worksheet, HTML for a template.
        [Fact]
        public void AddedWorksheetsAreListedOnceWithVersionAndConversionState()
        {
            var sheet = Worksheet("a.xmcd", "3.0.3", 1);
            File.WriteAllText(Path.ChangeExtension(sheet, ".mcdx"), "package");
            var template = Worksheet("b.xmct", "2.0.2", 1);
            File.WriteAllText(Path.ChangeExtension(template, ".html"), "<html />");

            var added = _model.AddWorksheets(new[] { sheet, template, sheet }).ToList();

            Assert.Equal(3, added.Count);
            Assert.Null(added[2]);
            Assert.Equal(2, _model.ItemsCollection.Count);
            Assert.True(_model.ContainsWorksheet(template));

            Assert.Equal("14/15", added[0].Version);
            Assert.Equal(ConversionType.McdxConversion, added[0].Type);
            Assert.Equal(ConverterStatus.CompleteOK, added[0].Status);
            Assert.Equal(Path.ChangeExtension(sheet, ".mcdx"), added[0].DestinationFile);

            Assert.Equal("13", added[1].Version);
            Assert.Equal(ConversionType.HtmlConversion, added[1].Type);
            Assert.Equal(ConverterStatus.CompleteOK, added[1].SaveStatus);
            Assert.Equal(ConverterStatus.None, added[1].ConversionStatus);
            Assert.Equal(Path.ChangeExtension(template, ".html"), added[1].DestinationFile);
        }

        // WorksheetConverter.exe a.xmcd b.xmcd: App keeps the files of its command line as full paths,
        // and the main window hands them to the list as the Add command hands the files it is given.
        [Fact]
        public void FilesOnTheCommandLineAreListed()
        {
            var expected = new[] { Worksheet("a.xmcd", "3.0.3", 1), Worksheet("b.xmcd", "3.0.3", 1) };
            var arguments = new PrimeConverterCommandLineArguments();
            Assert.True(Parser.ParseArgumentsWithUsage(new[] { "a.xmcd", "b.xmcd" }, arguments, error => Assert.Fail(error)));

            var current = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(_folder);
            try
            {
                _model.AddWorksheets(arguments.SourcePaths.Select(Path.GetFullPath).ToArray());
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }

            Assert.Equal(expected, _model.ItemsCollection.Select(item => item.SourceFile));
        }

        // An output older than the source's last change does not count; a template's package is a
        // .mctx; an unknown version is null.
        [Fact]
        public void OutputOlderThanSourceLeavesWorksheetUnconverted()
        {
            var template = Worksheet("c.xmct", "9.9.9", -1);
            File.WriteAllText(Path.ChangeExtension(template, ".mctx"), "package");

            var item = _model.AddWorksheet(template);

            Assert.Equal(Path.ChangeExtension(template, ".mctx"), item.DestinationFile);
            Assert.Equal(ConverterStatus.None, item.Status);
            Assert.Null(item.Version);
        }

        // A package deleted after its conversion drops the worksheet back to unconverted.
        [Fact]
        public void DeletingTheConvertedPackageResetsTheStatus()
        {
            var sheet = Worksheet("d.xmcd", "3.0.3", 1);
            var package = Path.ChangeExtension(sheet, ".mcdx");
            File.WriteAllText(package, "package");
            var item = _model.AddWorksheet(sheet);
            Assert.Equal(ConverterStatus.CompleteOK, item.ConversionStatus);

            File.Delete(package);

            var deadline = DateTime.Now.AddSeconds(10);
            while (item.ConversionStatus == ConverterStatus.CompleteOK && DateTime.Now < deadline)
            {
                System.Threading.Thread.Sleep(50);
            }
            Assert.Equal(ConverterStatus.None, item.ConversionStatus);
        }
    }
}
