/*
 * Name and executable file name of the worksheet converter product.
 */
namespace ProductInfo
{
    internal class Constants
    {
        public const string ConverterProductName = "WorksheetConverter";
        public const string ConverterExe = "WorksheetConverter.exe";
    }
}
