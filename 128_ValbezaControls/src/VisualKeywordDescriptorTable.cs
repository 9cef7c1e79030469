namespace Valbeza.Controls
{
    /// <summary>
    /// The keywords of symbolic evaluation that the palettes offer, keyed by symbol, each inserted
    /// by <see cref="EquationCommands.InsertKeyword"/> (a <see cref="VisualKeywordDescriptor"/>).
    /// The editor defines none of its own: a keyword that no entry names is inserted as it is
    /// typed.
    /// </summary>
    public class VisualKeywordDescriptorTable : VisualDescriptorTableBase
    {
        public static VisualKeywordDescriptorTable Default { get; } = new VisualKeywordDescriptorTable();
    }
}
