namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Owner of the keys of the spell-check items of the rich-text context menu (the host's
    /// RichTextContextMenuItemsDictionary names it among its key owners); no key is read by code.
    /// </summary>
    public static class SpellCheckMenuItemsKeys
    {
    }
}
