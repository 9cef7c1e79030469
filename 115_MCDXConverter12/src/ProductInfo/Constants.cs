/*
 * Names the converter product and derives its executable file name from it.
 */
namespace ProductInfo;

internal class Constants
{
    public const string ConverterProductName = "WorksheetConverter";
    public const string ConverterExe = ConverterProductName + ".exe";
}
