/*
 * Product name and executable file name of the worksheet converter.
 */
namespace ProductInfo
{
	internal class Constants
	{
		public const string ConverterProductName = "WorksheetConverter";
		public const string ConverterExe = "WorksheetConverter.exe";
	}
}
