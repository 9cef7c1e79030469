/*
 * A product name string and its matching executable file name.
 */
namespace ProductInfo
{
    internal class Constants
    {
        public const string ConverterProductName = "WorksheetConverter";
        public const string ConverterExe = "WorksheetConverter.exe";
    }
}
