using Valbeza.ThirdParty;
using WorkSheetConverter;
using Xunit;

namespace Converter.Tests
{
    // The command line of WorksheetConverter.exe as App.ConverterStartup parses it.
    public class CommandLineTests
    {
        [Fact]
        public void FilesAndCultureAreRead()
        {
            var arguments = new PrimeConverterCommandLineArguments();

            Assert.True(Parser.ParseArgumentsWithUsage(new[] { "a.xmcd", "/c:de-DE", "b.xmcd" }, arguments, error => Assert.Fail(error)));

            Assert.Equal(new[] { "a.xmcd", "b.xmcd" }, arguments.SourcePaths);
            Assert.Equal("de-DE", arguments.Culture);
        }

        // An unknown switch or a second culture is refused, with the messages the start shows.
        [Theory]
        [InlineData("/x:1")]
        [InlineData("/culture:fr-FR", "-c:de-DE")]
        public void WrongArgumentsAreRefused(params string[] commandLine)
        {
            string errors = "";

            Assert.False(Parser.ParseArgumentsWithUsage(commandLine, new PrimeConverterCommandLineArguments(), error => errors += error));
            Assert.Contains("culture", errors);
        }
    }
}
