namespace ConverterLoader
{
    /// <summary>
    /// Possible results for Loader
    /// </summary>
    public enum ConverterResults
    {
        /// <summary>
        /// S_OK must stay 0; the other values follow in order, and ConverterResults names double as
        /// exception messages parsed back case-insensitively.
        /// </summary>
        S_OK = 0,

        S_ABORTED_BY_CLIENT,

        S_NOT_STARTED,
        S_STARTED,

        // Original or destination file name is null or empty
        E_FAIL_WORKSHEET_NAME_ERROR,

        // Input file was not found
        E_FAIL_WORKSHEET_WAS_NOT_FOUND,

        // Unable to overwrite file because it is marked read-only
        E_FAIL_DESTINATION_FILE_IS_READONLY,

        // The output file is being used by another process
        E_FAIL_DESTINATION_FILE_USED_BY_OTHER_PROCESS,

        // Mathcad Com server was not started
        E_FAIL_MATHCAD_COM_WAS_NOT_STARTED,

        // Mathcad Com server was started but Mathcad had thrown an exception
        E_FAIL_MATHCAD_COM_UNKNOWN_ERROR,

        // Exception(s) in MCDX Converter assembly.
        E_FAIL_MCDX_CONVERTER_INTERNAL_ERROR,

        // Unexpected result of conversion
        E_FAIL_UNKNOWN
    }
}
