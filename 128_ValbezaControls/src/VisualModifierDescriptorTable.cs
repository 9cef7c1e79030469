namespace Valbeza.Controls
{
    /// <summary>
    /// The modifiers of symbolic keywords that the palettes offer, keyed by symbol, each inserted
    /// by <see cref="EquationCommands.InsertModifier"/> (a <see cref="VisualModifierDescriptor"/>).
    /// The editor defines none of its own: a modifier that no entry names is inserted as it is
    /// typed.
    /// </summary>
    public class VisualModifierDescriptorTable : VisualDescriptorTableBase
    {
        public static VisualModifierDescriptorTable Default { get; } = new VisualModifierDescriptorTable();
    }
}
