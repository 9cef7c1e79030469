/*
 * Holds the command-line options that Program fills through Parser.ParseArgumentsWithUsage before
 * it creates a runner. Each public field is bound by the attribute on it, which sets its long
 * name, its default and its help text.
 */
using Valbeza.ThirdParty;

namespace Valbeza.FeLines
{
    public class FeLinesArguments
    {
        /// <summary>
        /// Main reads SourcePaths.Length when Batch is set. So batch mode with no source paths
        /// exits with code 0 before any service is registered.
        /// </summary>
        [DefaultArgument(ArgumentType.Multiple)]
        public string[] SourcePaths;

        [Argument(ArgumentType.AtMostOnce, LongName = "outputpath", DefaultValue = "FeLinesReports", HelpText = "Directory to write the output to. ")]
        public string OutputDirectory;

        [Argument(ArgumentType.AtMostOnce, LongName = "resultfilename", DefaultValue = null, HelpText = "Filename for the test result file. ")]
        public string ResultFilename;

        [Argument(ArgumentType.AtMostOnce, LongName = "batch", HelpText = "Force batch mode processing, so that FeLines will exit immediately if no tests are specified on the commandline. ")]
        public bool Batch;

        [Argument(ArgumentType.AtMostOnce, LongName = "fastmode", HelpText = "Create just a new Worksheet when calling NewApp rather than create a new SpiritMainWindow; This causes tests to be dependent on application state from previous tests")]
        public bool FastMode;
                
        /// <summary>
        /// Main passes a non-empty value to new CultureInfo, which throws for an unknown culture
        /// name. That exception reaches Main's catch, and the process exits with code 1.
        /// </summary>
        [Argument(ArgumentType.AtMostOnce, LongName = "culture", HelpText = "The culture to use. Use hr-HR for pseudo-localized build")]
        public string Culture;

        [Argument(ArgumentType.AtMostOnce, LongName = "abortinjuredtests", DefaultValue = false, HelpText = "When running in batch mode, specifying this will cause injured tests to be aborted, and not run.")]
        public bool AbortInjuredTests;
    }
}
