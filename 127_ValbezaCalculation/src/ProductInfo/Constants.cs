namespace ProductInfo
{
    /// <summary>
    /// Constant strings, so values are copied into any assembly that compiles against them;
    /// changing them requires rebuilding those callers.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Product name for converter.
        /// </summary>
        public const string ConverterProductName = "WorksheetConverter";

        /// <summary>
        /// Name of the converter executable
        /// </summary>
        public const string ConverterExe = "WorksheetConverter.exe";
    }
}
