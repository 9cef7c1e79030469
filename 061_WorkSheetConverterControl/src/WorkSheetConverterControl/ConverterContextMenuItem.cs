/*
 * Identifies which file or folder a context menu entry refers to.
 */
namespace WorkSheetConverterControl
{
    public enum ConverterContextMenuItem {
        ContainingFolder,
        ConvertedFile,
        HtmlFile
    }
}
