using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Spirit;
using Spirit.Properties;
using Valbeza.ThirdParty;
using Xunit;

namespace Spirit.Tests
{
    /// <summary>
    /// The program's start (App.Main) up to the window: its command line and the settings the
    /// window reads first. The window itself needs WPF, which runs on Windows only.
    /// </summary>
    public class StartTests
    {
        private static bool Parse(PrimeCommandLineArguments arguments, List<string> errors, params string[] args)
        {
            return Parser.ParseArgumentsWithUsage(args, arguments, errors.Add);
        }

        [Fact]
        public void CommandLineNamesTheFilesToOpenAndTheCulture()
        {
            var arguments = new PrimeCommandLineArguments();
            Assert.True(Parse(arguments, new List<string>(), "-c:de-DE", "first.mcdx", "second.mctx"));

            Assert.Equal(new[] { "first.mcdx", "second.mctx" }, arguments.SourcePaths);
            Assert.Equal("de-DE", arguments.Culture);
            Assert.False(arguments.Embedding || arguments.EmbeddingObsolete || arguments.EmbeddingEngNote || arguments.EmbeddingEngNotePlus);
        }

        [Theory]
        [InlineData("-e", "Embedding")]
        [InlineData("/Embedding", "Embedding")]
        [InlineData("-o", "EmbeddingObsolete")]
        [InlineData("-n", "EmbeddingEngNote")]
        [InlineData("-p", "EmbeddingEngNotePlus")]
        public void AutomationSwitchesSelectTheComServerMode(string argument, string field)
        {
            var arguments = new PrimeCommandLineArguments();
            Assert.True(Parse(arguments, new List<string>(), argument));

            Assert.True((bool)typeof(PrimeCommandLineArguments).GetField(field).GetValue(arguments));
            Assert.Null(arguments.Culture);
        }

        [Theory]
        [InlineData("-x")]
        [InlineData("same.mcdx", "same.mcdx")]
        [InlineData("-c")]
        public void WrongCommandLineIsRefusedWithItsErrors(params string[] args)
        {
            var errors = new List<string>();
            Assert.False(Parse(new PrimeCommandLineArguments(), errors, args));
            Assert.NotEmpty(errors);
        }

        [Fact]
        public void FreshSettingsMarkWhatTheWindowStillHasToChoose()
        {
            var settings = new Settings();

            // "DEFAULT" makes the window take the user's documents folder and its template folders.
            Assert.Equal("DEFAULT", settings.CWD);
            Assert.Equal("DEFAULT", settings.MyTemplatesLocation);
            Assert.Equal("DEFAULT", settings.PathToDefaultTemplateForNewDocument);
            Assert.True(settings.UpgradeSettings);
            // No saved size: the window keeps its own.
            Assert.True(double.IsNaN(settings.WinWidth));
            Assert.Null(settings.MyMRUItems);
            Assert.True(Valbeza.EnumHelper.TryParse(settings.DisplayWarningsFilter, out Valbeza.Controls.Core.WarningsTypesToShow filter,
                new Valbeza.EnumHelper.EnumHelperSettings { IgnoreCase = true }));
            Assert.Equal(Valbeza.Controls.Core.WarningsTypesToShow.All, filter);
        }

        /// <summary>
        /// What the start loads by pack URI (App's strings, the freemium box, the colour picker's
        /// cursor, the math font, the damaged-region image, the window's dock window style) is built
        /// into the assembly it names; a XAML file is there compiled, as .baml.
        /// </summary>
        [Theory]
        [InlineData("MathcadPrime;component/ApplicationResources.xaml")]
        [InlineData("MathcadPrime;component/Freemium/PremiumBenefits.xaml")]
        [InlineData("MathcadPrime;component/Freemium/FreemiumAboutBoxAboutCategoryTitleResource.xaml")]
        [InlineData("MathcadPrime;component/Freemium/FreemiumAboutBoxHelpLinkResource.xaml")]
        [InlineData("MathcadPrime;component/images/cursors/color_picker_extended_angle.cur")]
        [InlineData("MathcadPrime;component/WorkAreaStyles/DockWindow.xaml")]
        [InlineData("Valbeza.Controls.Core;component/Fonts/mathcadunimathprime.otf")]
        [InlineData("Valbeza.Controls.Core;component/images/deserialization_failed.png")]
        public void PackUriResourcesAreBuiltIn(string uri)
        {
            var parts = uri.Split(new[] { ";component/" }, StringSplitOptions.None);
            var assembly = Assembly.Load(parts[0]);
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(parts[0] + ".g.resources")))
            {
                var name = parts[1].ToLowerInvariant().Replace(".xaml", ".baml");
                Assert.Contains(name, reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key));
            }
        }
    }
}
