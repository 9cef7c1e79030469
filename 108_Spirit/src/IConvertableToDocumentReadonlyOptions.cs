using Valbeza.Controls.Core;

namespace Spirit
{
    /// <summary>
    /// Read-only options made by an automation client, turned into the options a document is
    /// opened with.
    /// </summary>
    public interface IConvertableToDocumentReadonlyOptions
    {
        DocumentReadonlyOptions ConvertToDocumentReadonlyOptions();
    }

    /// <summary>
    /// The read-only options an automation client sets before opening a worksheet, by option
    /// number (the same in the three editions' WorksheetReadonlyOptionNames): 0 file location
    /// history disabled (bool), 1 the operations that generate the inputs/outputs states
    /// (WorksheetOperations flags, Save = 1), 2 requests to update inputs enabled (bool), 3 case
    /// insensitive alias comparison enabled (bool). Unset options keep the document defaults.
    /// </summary>
    public abstract class CMathcadPrimeWorksheetReadonlyOptionsBase : IConvertableToDocumentReadonlyOptions
    {
        private const int SaveOperation = 1;

        private bool _generateInputsOutputsStatesOnSave = DocumentReadonlyOptions.Default.GenerateInputsOutputsStatesOnSave;
        private bool _fileLocationHistoryEnabled = DocumentReadonlyOptions.Default.FileLocationHistoryEnabled;
        private bool _requestToUpdateInputsEnabled = DocumentReadonlyOptions.Default.RequestToUpdateInputsEnabled;
        private bool _caseInsensitiveAliasComparisonEnabled = DocumentReadonlyOptions.Default.CaseInsensitiveAliasComparisonEnabled;

        /// <summary>
        /// Returns 0 when the option was set, 1 for an unknown option or a value that does not
        /// convert to the option's type (the option then keeps its value).
        /// </summary>
        protected int SetOptionValue(int optionName, object optionValue)
        {
            try
            {
                switch (optionName)
                {
                    case 0:
                        _fileLocationHistoryEnabled = !System.Convert.ToBoolean(optionValue);
                        return 0;
                    case 1:
                        _generateInputsOutputsStatesOnSave = (System.Convert.ToUInt32(optionValue) & SaveOperation) != 0;
                        return 0;
                    case 2:
                        _requestToUpdateInputsEnabled = System.Convert.ToBoolean(optionValue);
                        return 0;
                    case 3:
                        _caseInsensitiveAliasComparisonEnabled = System.Convert.ToBoolean(optionValue);
                        return 0;
                }
            }
            catch
            {
            }

            return 1;
        }

        public DocumentReadonlyOptions ConvertToDocumentReadonlyOptions()
        {
            return new DocumentReadonlyOptions(_generateInputsOutputsStatesOnSave, _fileLocationHistoryEnabled,
                _requestToUpdateInputsEnabled, _caseInsensitiveAliasComparisonEnabled);
        }
    }
}
