/*
 * Keyword descriptor whose insert command is swapped for the modifier command.
 */
namespace Valbeza.Controls
{
    public class VisualModifierDescriptor : VisualKeywordDescriptor
    {
        public VisualModifierDescriptor() : base()
        {
            _command = EquationCommands.InsertModifier;
        }
    }
}
