using System.Linq;
using System.Windows.Input;

namespace Valbeza.Controls
{
    /// <summary>
    /// The constants the keyboard inserts, keyed by symbol, with the key gestures the equation
    /// commands give them (<see cref="EquationCommands.InsertPi"/>, <see cref="EquationCommands.InsertInfinity"/>).
    /// </summary>
    public class VisualConstantDescriptorTable : VisualDescriptorTableBase
    {
        public static VisualConstantDescriptorTable Default { get; } = new VisualConstantDescriptorTable();

        public VisualConstantDescriptorTable()
        {
            Add("\u03C0", EquationCommands.InsertPi);
            Add("\u221E", EquationCommands.InsertInfinity);
        }

        private void Add(string symbol, RoutedCommand command)
        {
            var gesture = EquationCommands.GetCommandKeyGestures(command).FirstOrDefault();
            Add(symbol, new VisualConstantDescriptor
            {
                SymbolicRepresentation = symbol,
                Keybinding = gesture == null ? null : new SymbolKeyGesture(gesture.Key, gesture.Modifiers)
            });
        }
    }
}
