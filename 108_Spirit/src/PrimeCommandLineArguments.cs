/*
 * Declares the fields a command-line parser fills from the program's arguments, each attribute
 * giving a field's switch names, default value and help text.
 */
using Valbeza.ThirdParty;

namespace Spirit {
	public class PrimeCommandLineArguments {

		[ Argument(ArgumentType.Optional,ShortName="e", LongName="Embedding", DefaultValue=false, HelpText="The application will run as a COM service.") ]
		public bool Embedding;
		/// <summary>
		/// Arguments given without a switch name land here, and several may be passed.
		/// </summary>
		[ DefaultArgument(ArgumentType.MultipleUnique, HelpText="Optional file to open") ]
		public string[] SourcePaths;

		/// <summary>
		/// Culture has no DefaultValue, so it stays null unless the switch is passed.
		/// </summary>
		[ Argument(ArgumentType.Optional,ShortName="c", LongName="culture", HelpText="The culture to use for localization purposes.") ]
		public string Culture;

		[ Argument(ArgumentType.Optional, ShortName = "o", LongName = "EmbeddingObsolete", DefaultValue = false, HelpText = "The application will run as a COM service for special COM Clients only, like Creo Analysis Features.") ]
		public bool EmbeddingObsolete;

		/// <summary>
		/// The two Engineering Notebook flags are separate switches, each defaulting to false.
		/// </summary>
		[ Argument(ArgumentType.Optional, ShortName = "n", LongName = "EmbeddingEngNote", DefaultValue = false, HelpText = "The application will run as a COM service in Engineering Notebook mode.") ]
		public bool EmbeddingEngNote;

		[ Argument(ArgumentType.Optional, ShortName = "p", LongName = "EmbeddingEngNotePlus", DefaultValue = false, HelpText = "The application will run as a COM service in Engineering Notebook Plus mode.") ]
		public bool EmbeddingEngNotePlus;

	}
}
