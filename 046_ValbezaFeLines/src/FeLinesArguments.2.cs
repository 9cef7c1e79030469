/*
 * Command-line options for FeLines, filled in by the attribute-driven Parser in Program.Main. Each
 * public field maps to one switch. Positional arguments go to SourcePaths, and every other field
 * is a named switch that may appear at most once.
 */
using Valbeza.ThirdParty;

namespace Valbeza.FeLines
{
	public class FeLinesArguments
	{
		/// <summary>
		/// Collects all positional arguments. Program exits with code 0 at once when Batch is set
		/// and this array is empty.
		/// </summary>
		[DefaultArgument(ArgumentType.Multiple)]
		public string[] SourcePaths;

		[Argument(ArgumentType.AtMostOnce, LongName = "outputpath", DefaultValue = "FeLinesReports",
			HelpText = "Directory to write the output to. ")]
		public string OutputDirectory;

		/// <summary>
		/// The default is null, so no file name is set unless the switch is given.
		/// </summary>
		[Argument(ArgumentType.AtMostOnce, LongName = "resultfilename", DefaultValue = null,
			HelpText = "Filename for the test result file. ")]
		public string ResultFilename;

		[Argument(ArgumentType.AtMostOnce, LongName = "batch",
			HelpText =
				"Force batch mode processing, so that FeLines will exit immediately if no tests are specified on the commandline. ")]
		public bool Batch;

		/// <summary>
		/// Defaults to true, so tests share application state unless the switch turns it off.
		/// </summary>
		[Argument(ArgumentType.AtMostOnce, LongName = "fastmode", DefaultValue = true,
			HelpText =
				"Create just a new Worksheet when calling NewApp rather than create a new SpiritMainWindow; This causes tests to be dependent on application state from previous tests")]
		public bool FastMode;

		[Argument(ArgumentType.AtMostOnce, LongName = "culture",
			HelpText = "The culture to use. Use hr-HR for pseudo-localized build")]
		public string Culture;

		[Argument(ArgumentType.AtMostOnce, LongName = "abortinjuredtests", DefaultValue = false,
			HelpText = "When running in batch mode, specifying this will cause injured tests to be aborted, and not run.")]
		public bool AbortInjuredTests;

		[Argument(ArgumentType.AtMostOnce, LongName = "notimeout", ShortName = "nt", DefaultValue = false,
			HelpText = "Setting this prevents code execution from being aborted on timeout")]
		public bool NoTimeout;

		[Argument(ArgumentType.AtMostOnce, LongName = "appendresult", ShortName = "ar", DefaultValue = false,
			HelpText = "Append results to the previously created results file.")]
		public bool AppendResult;

		/// <summary>
		/// Program returns exit code 1 only when this is set and the runner reports that the
		/// acceptance tests did not all pass.
		/// </summary>
		[Argument(ArgumentType.AtMostOnce, LongName = "setunstableonfailureandreturnerror", DefaultValue = false,
			HelpText = "Return error code in case some tests have failed and mark these tests unstable in XML report.")]
		public bool SetUnstableOnFailureAndReturnError;
	}
}
