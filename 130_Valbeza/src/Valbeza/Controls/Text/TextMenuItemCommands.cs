namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Owner of the commands of the text items of the rich-text context menu (the host's
    /// RichTextContextMenuItemsDictionary names it among its key owners); no command is read by code.
    /// </summary>
    public static class TextMenuItemCommands
    {
    }
}
