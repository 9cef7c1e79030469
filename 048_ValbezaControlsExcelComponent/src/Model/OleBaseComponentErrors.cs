namespace Valbeza.Controls.ExcelComponent.Model
{

    /// <summary>
    /// An enumeration of the all possible types of errors that can occur in Ole Calculatable Wrappers
    /// </summary>
    public enum OleWrapperCustomErrorType
    {
        /// <summary>
        /// Has no custom error
        /// </summary>
        None,

        /// <summary>
        /// Custom error from OLE model calculations into calc core Engine
        /// </summary>
        Formatting,

        /// <summary>
        /// Custom error raised by Ole wrapper that incorrectly placed on a worksheet
        /// </summary>
        Placement,

        /// <summary>
        /// Some error reported by the server to the engine, which is then propagated to the client.
        /// </summary>
        Calculation
    }

    /// <summary>
    /// Specific errors for the excel custom control raised by the framework.
    /// </summary>
    public static class OleBaseComponentErrors
    {
        /// <summary>
        /// The wrapped component input must be a column vector.
        /// </summary>
        public const string WronglyPlacedInputErrorKey = "WronglyPlacedInput.Error.Key";

        /// <summary>
        /// The wrapped component output must be a row vector.
        /// </summary>
        public const string WronglyPlacedOutputErrorKey = "WronglyPlacedOutput.Error.Key";

        /// <summary>
        /// The wrapped component input must be a column vector.
        /// </summary>
        public const string WronglyFormattedInputErrorKey = "WronglyFormattedInput.Error.Key";

        /// <summary>
        /// The wrapped component output must be a row vector.
        /// </summary>
        public const string WronglyFormattedOutputErrorKey = "WronglyFormattedOutput.Error.Key";

        /// <summary>
        /// The wrapped component may not have errors in hidden area.
        /// </summary>
        public const string ErrorsInHiddenSectionErrorKey = "ErrorsInHiddenSection.Error.Key";
    }

    /// <summary>
    /// The keys of the headers for input and output sections.
    /// </summary>
    public enum OleBaseComponentHeaderKeys : uint
    {
        /// <summary>
        /// The key of the input header.
        /// </summary>
        InputHeader,

        /// <summary>
        /// The key of the output header.
        /// </summary>
         OutputHeader
    }
}
