/*
 * Holds the values App's startup parses from the command line, then applies as culture and full
 * source paths.
 */
using Valbeza.ThirdParty;

namespace WorkSheetConverter
{
    /// <summary>
    /// Command line arguments accepted by the converter.
    /// </summary>
    public class PrimeConverterCommandLineArguments
    {
        [DefaultArgument(ArgumentType.Multiple, HelpText = "Optional file to open")]
        public string[] SourcePaths;

        /// <summary>
        /// A culture name the system rejects only shows a message and keeps the default culture.
        /// </summary>
        [Argument(ArgumentType.AtMostOnce, ShortName = "c", LongName = "culture", HelpText = "The culture to use for localization purposes.")]
        public string Culture;
    }
}
