namespace Valbeza
{
    /// <summary>
    /// What is being done with a text style: the style editor's actions (a new style, a change, an
    /// edit, a style created from the ribbon) and the style made for formatting pasted into a
    /// document.
    /// </summary>
    public enum StyleActionTypeEnum
    {
        New,
        Change,
        Edit,
        Create,
        CustomFormatDocument
    }
}
