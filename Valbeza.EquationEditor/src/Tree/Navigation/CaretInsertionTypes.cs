namespace Valbeza.EquationEditor.Tree.Navigation
{
    /// <summary>
    /// Where typed text goes at the caret of an identifier: into the name, or into its literal
    /// subscript.
    /// </summary>
    public enum CaretInsertionTypes
    {
        Normal,
        NormalInsert = Normal,
        Subscript
    }
}
