/*
 * Holds the converter product name and its executable file name.
 */
namespace ProductInfo
{
    class Constants
    {
        public const string ConverterProductName = "WorksheetConverter";
        public const string ConverterExe = ConverterProductName + ".exe";
    }
}
