namespace ProductInfo
{
    /// <summary>
    /// Contains constant values that might need to be shared between programs
    /// or parts of a program.
    /// </summary>
    internal class Constants
    {
        /// <summary>Converter product name</summary>
        public const string ConverterProductName = "WorksheetConverter";
        /// <summary>Exe file name for Converter wrapper</summary>
        public const string ConverterExe = "WorksheetConverter.exe";
    }
}
