/*
 * Product name and the executable name derived from it.
 */
namespace ProductInfo
{
    internal class Constants
    {
        public const string ConverterProductName = "WorksheetConverter";
        public const string ConverterExe         = ConverterProductName + ".exe";
    }
}
