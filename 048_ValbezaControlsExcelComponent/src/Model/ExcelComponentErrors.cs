namespace Valbeza.Controls.ExcelComponent.Model
{
    using System;

    /// <summary>
    /// Specific errors for the excel custom control raised by the framework.
    /// </summary>
    public static class ExcelComponentErrors
    {
        /// <summary>
        /// The key for foundation error description that is shown when a sheet does not exist.
        /// Its description should be formated passing the sheet name used
        /// </summary>
        public const string ExcelSheetNotFoundError = "excel_sheet_not_found";

        /// <summary>
        /// The key for foundation error description about an invalid address or range. Its description
        /// should be formated passing the invalid range address.
        /// </summary>
        public const string ExcelInvalidRangeError = "excel_range_address";

        /// <summary>
        /// The key for foundation error description about an unsupported type of an excel range, value or parameter.
        /// Its description should be formated passing the invalid value.
        /// </summary>
        public const string ExcelNotSupportedValueTypeError = "excel_not_supported_value_type";

        /// <summary>
        /// Error key for non-contiguous range
        /// </summary>
        public const string NonContiguousRangeError = "non_contiguous_range";

        /// <summary>
        /// Key for a COM exception raised when editing or synchronizing an excel worksheet
        /// Description should be formatted tajing the COM error number and message
        /// </summary>
        public const string COMExceptionError = "com_exception";

        /// <summary>
        /// Error key used when the required spreadsheet application version is not present; like
        /// the other keys it is a lookup key, not display text.
        /// </summary>
        public const string ExcelVersionNotInstalledError = "excel_version_not_installed";
    }

    /// <summary>
    /// Keys of the messages issued by the excel container.
    /// </summary>
    public static class ExcelContainerMessageKeys
    {
        /// <summary>
        /// When resizing the excel component, the server is restarted and restablised the last data.
        /// This will take some time to avoid that the component becomes enable.
        /// </summary>
        public const string ServerStartedOnResizeWarning = "server_was_started_warning";

        /// <summary>
        /// When is enable a worksheet to "show it as icon", if the workbook is hidden, it will be unhidden
        /// so the excel editing window will open.
        /// </summary>
        public const string ExcelWorkBookUnhiddenWarning = "excel_workbook_unhidden";

        /// <summary>
        /// When a call to Excel.Worksheet.UPdate does not have any argument (when excel editing window is closed
        /// to "sincronize edition"), Excel returns a String that we don't expect. Use this FYI message.
        /// </summary>
        public const string ExcelResultsUnexpectedOnSaveWarning = "excel_results_unexpected_on_save";
    }
}
