/*
 * Holds four boolean document settings that are fixed at construction, since every setter is
 * private. It also exposes one shared default instance, which is created the first time it is
 * read.
 */
namespace Valbeza.Controls.Core
{
	public class DocumentReadonlyOptions
	{
		private static DocumentReadonlyOptions? _default;

		public DocumentReadonlyOptions(bool generateInputsOutputsStatesOnSave, bool fileLocationHistoryEnabled, bool requestToUpdateInputsEnabled, bool caseInsensitiveAliasComparisonEnabled)
		{
			GenerateInputsOutputsStatesOnSave = generateInputsOutputsStatesOnSave;
			FileLocationHistoryEnabled = fileLocationHistoryEnabled;
			RequestToUpdateInputsEnabled = requestToUpdateInputsEnabled;
			CaseInsensitiveAliasComparisonEnabled = caseInsensitiveAliasComparisonEnabled;
		}

		public bool RequestToUpdateInputsEnabled { get; private set; }

		public bool FileLocationHistoryEnabled { get; private set; }

		public bool GenerateInputsOutputsStatesOnSave { get; private set; }

		public bool CaseInsensitiveAliasComparisonEnabled { get; private set; }

		public static DocumentReadonlyOptions Default
		{
			get
			{
				// Creates and caches the default on first read. File location history is on in it,
				// and the other three options are off.
				return _default ?? (_default = new DocumentReadonlyOptions(
					generateInputsOutputsStatesOnSave: false,
					fileLocationHistoryEnabled: true,
					requestToUpdateInputsEnabled: false,
					caseInsensitiveAliasComparisonEnabled: false));
			}
		}
	}
}
