/*
 * Names the converter product and builds its executable file name from that name.
 */
namespace ProductInfo
{
    class Constants
    {
        public const string ConverterProductName = "WorksheetConverter";
        public const string ConverterExe = ConverterProductName + ".exe";
    }
}
