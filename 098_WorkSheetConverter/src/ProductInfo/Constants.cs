namespace ProductInfo
{
    /// <summary>
    /// ConverterProductName becomes the exception logger's SubProduct at startup.
    /// </summary>
    class Constants
    {
        /// <summary>
        /// The product name.
        /// </summary>
        public const string ConverterProductName = "WorksheetConverter";

        /// <summary>
        /// The exe name without a path.
        /// </summary>
        public const string ConverterExe = "WorksheetConverter.exe";
    }
}
