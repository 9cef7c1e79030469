/*
 * String keys for messages sent to the OLE container model, covering busy or missing servers,
 * rendering, updating, activation and notebook warnings.
 */
namespace Valbeza.Controls.Core.Ole
{
    /// <summary>
    /// Message keys which can be sent to the OLE container model.
    /// </summary>
    public static class OleContainerMessageKeys
    {
        /// <summary>
        /// Busy-server keys: the suffix of each key marks whether the message is a warning or an
        /// error for the operation it names.
        /// </summary>
        public const string ServerBusyResizeWarning = "server_busy_resize_warning";
        public const string ServerBusyActivateWarning = "server_busy_activate_warning";
        public const string ServerBusyCreateError = "server_busy_create_error";
        public const string ServerBusySaveError = "server_busy_save_error";
        public const string ServerBusyCopyError = "server_busy_copy_error";
        public const string ServerIncompleteCreateError = "server_not_found_error";
        /// <summary>
        /// The key for a rendering failure caused by running out of memory.
        /// </summary>
        public const string OutOfMemoryRenderError = "out_of_memory_error";
        public const string ServerBusyCreateErrorFromFile = "server_busy_create_error_from_file";

        /// <summary>
        /// The key for a warning raised when updating an OLE object fails.
        /// </summary>
        public const string UpdateOleUpdateFailedWarning = "update_ole_update_failed_warning";

        /// <summary>
        /// Broken-link and unregistered-application warnings come in pairs, one for updating and
        /// one for activating.
        /// </summary>
        public const string UpdateOleBrokenLinkWarning = "update_ole_broken_link_warning";
        public const string UpdateOleAppNotRegisteredWarning = "update_ole_app_not_registered_warning";
        public const string ActivateOleBrokenLinkWarning = "activate_ole_broken_link_warning";
        public const string ActivateOleAppNotRegisteredWarning = "activate_ole_app_not_registered_warning";

        /// <summary>
        /// The key for activating an object whose data is missing.
        /// </summary>
        public const string ActivateOleMissingData = "activate_ole_missing_data";

        public const string EngineeringNotebookPlusWarning = "engineering_notebook_plus_warning";
        public const string EngineeringNotebookWarning = "engineering_notebook_warning";
    }
}
