/*
 * Holds the converter program's name and executable file name as constants.
 */
namespace ProductInfo
{
    internal class Constants
    {
        public const string ConverterProductName = "WorksheetConverter";
        public const string ConverterExe = "WorksheetConverter.exe";
    }
}
