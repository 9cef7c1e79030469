/*
 * Declares the routed commands that switch an editable combo box into and out of editing mode.
 */
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;
using System.Windows.Input;

namespace Valbeza.Controls.InputControls;

public static class EditableComboBoxCommands
{

    /// <summary>
    /// Besides its text, name and ComboBoxControl owner type, this command carries
    /// EnumFunctionalityKey.EditComboBoxControl.
    /// </summary>
    public static readonly RoutedUICommand OpenEditingMode = new RoutedUICommandWithFunctionalityKey("Edit ComboBox Control",
                                                                                                      "EditComboBoxControl",
                                                                                                      typeof(ComboBoxControl),
                                                                                                      EnumFunctionalityKey.EditComboBoxControl);

    /// <summary>
    /// Created with no text, name or owner type, unlike the open command.
    /// </summary>
    public static readonly RoutedUICommand CloseEditingMode = new RoutedUICommand();
}
