/*
 * Names the two outputs an item can target: a converted worksheet or an HTML file.
 */
namespace WorkSheetConverterControl
{
    public enum ConversionType {
        McdxConversion,
        HtmlConversion
    }
}
