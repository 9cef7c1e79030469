using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// Interaction logic for ExcelComponentErrorsDictionary.xaml
    /// </summary>
    public partial class ExcelComponentErrorsDictionary : ResourceDictionary
    {
        /// <summary>
        /// Component has placed in error section for placement type excel workbook parameter of type Input
        /// </summary>
        public const String WronglyPlacedInputErrorKey = "WronglyPlacedInput.Error.Key";

        /// <summary>
        /// Component has placed in error section for placement type excel workbook parameter of type Output
        /// </summary>
        public const String WronglyPlacedOutputErrorKey = "WronglyPlacedOutput.Error.Key";

        /// <summary>
        /// Component has placed in error section for invalid placement type of excel worbook parameter of type Input
        /// </summary>
        public const String WronglyFormattedInputErrorKey = "WronglyFormattedInput.Error.Key";

        /// <summary>
        /// Component has placed in error section for invalid placement type of excel worbook parameter of type Output
        /// </summary>
        public const String WronglyFormattedOutputErrorKey = "WronglyFormattedOutput.Error.Key";

        /// <summary>
        /// Component has placed in error section for having at least one excel worbook parameter configured as hidden 
        /// </summary>
        public const String ErrorsInHiddenSectionErrorKey = "ErrorsInHiddenSection.Error.Key";

        /// <summary>
        /// Excel sheet was not found while opening excel workbook parameter.
        /// </summary>
        public const String ExcelSheetNotFoundError = "excel_sheet_not_found";

        /// <summary>
        /// Invalid range address configured for excel workbook parameter.
        /// </summary>
        public const String ExcelInvalidRangeError = "excel_range_address";

        /// <summary>
        /// Unsaported value type when saving value for excel workbook parameter.
        /// </summary>
        public const String ExcelNotSupportedValueTypeError = "excel_not_supported_value_type";

        /// <summary>
        /// Range configured for excel workbook parameter is not contiguous.
        /// </summary>
        public const String NonContiguousRangeError = "non_contiguous_range";

        /// <summary>
        /// An exception was thrown when interacting with excel using COM Exception.
        /// </summary>
        public const String COMExceptionError = "com_exception";

        /// <summary>
        /// Expected Excel version is not installed.
        /// </summary>
        public const String ExcelVersionNotInstalledError = "excel_version_not_installed";

        /// <summary>
        /// The workbook was unhidden in the process
        /// </summary>
        public const String ExcelWorkBookUnhiddenWarning = "excel_workbook_unhidden";

       /// <summary>
        /// Results are not of the right type when saving Excel outputs
       /// </summary>
        public const String ExcelResultsUnexpectedOnSaveWarning = "excel_results_unexpected_on_save";
       
        /// <summary>
        ///Warning when the server was initialized using a Resize command. 
        /// </summary>
        public const String ServerStartedOnResizeWarningKey = "server_was_started_warning";

        /// <summary>
        /// Warning when the server automation factory is busy when resizing. 
        /// </summary>
        public const String ServerBusyResizeWarningKey = "server_busy_resize_warning";

        /// <summary>
        /// Warning when the server automation factory is busy when activating. 
        /// </summary>
        public const String ServerBusyActivateWarningKey = "server_busy_activate_warning";

        /// <summary>
        /// Error upon busy server factory (when creating)
        /// </summary>
        public const String ServerBusyCreateErrorKey = "server_busy_create_error";

        /// <summary>
        /// Error upon busy server factory (when saving)
        /// </summary>
        public const String ServerBusySaveErrorKey = "server_busy_save_error";

        /// <summary>
        /// Error upon busy server factory (when copying)
        /// </summary>
        public const String ServerBusyCopyErrorKey = "server_busy_copy_error";

        /// <summary>
        /// Error on missing factory after a Connect command
        /// </summary>
        public const String ServerIncompleteCreateErrorKey = "server_not_found_error";

        /// <summary>
        /// Error when server drops from memory while rendering
        /// </summary>
        public const String OutOfMemoryRenderErrorKey = "out_of_memory_error";

        /// <summary>
        /// Default Excel component error dictionary contructor.
        /// </summary>
        public ExcelComponentErrorsDictionary()
        {
            // InitializeComponent is generated from the x:Class attribute in
            // ExcelComponentErrorsDictionary.xaml and loads that markup into this instance, so it
            // must run before any lookup. Only entries declared in that markup, or added to this
            // dictionary later, can be found.
            InitializeComponent();            
        }
    }
}
