namespace Valbeza.Controls.Text
{
    /// <summary>
    /// What a hyperlink edit does; the dialog and the text name each operation differently.
    /// </summary>
    public enum LinkEditOperation
    {
        None,
        DoNothing = None,
        Insert,
        Add = Insert,
        Edit,
        Update = Edit,
        Delete,
        Remove = Delete
    }
}
