/*
 * Routed commands that open and close editing of the combo box control; opening is named, owned by
 * ComboBoxControl and tied to a functionality key, while closing is a plain command.
 */
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;
using System.Windows.Input;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public static class EditableComboBoxCommands
    {
        public static readonly RoutedUICommand OpenEditingMode = new RoutedUICommandWithFunctionalityKey("Edit ComboBox Control", "EditComboBoxControl", typeof(ComboBoxControl), EnumFunctionalityKey.EditingComboBoxControl);

        public static readonly RoutedUICommand CloseEditingMode = new RoutedUICommand();
    }
}
