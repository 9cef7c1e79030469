/*
 * Declares the routed commands for adding and removing scripting input fields and for adding a
 * scripting output field. Every command is owned by VisualInputScriptableControlNode and carries
 * the InputControlEditing functionality key. Each one is built from display text, a command name
 * and the owner type, like the base InputControlCommands set.
 */
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Internal;
using Valbeza.EquationEditor.View;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;
using System;
using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.InputControls
{
    #region ---[ InputControlCommands ]---

    /// <summary>
    /// Contains routed command definitions for the scripting input controls with inputs.
    /// </summary>
    public class InputScriptingControlWithInputCommands : InputControlCommands
    {

        #region ---[ Fields ]---

        /// <summary>
        /// Holds the Type of the InputControlCommands base class.
        /// </summary>
        private static readonly Type _typeOfThis = typeof(InputControlCommands);
        #endregion

        #region ---[ Editing Operations ]---

        /// <summary>
        /// Adds an input field to a scriptable control node.
        /// </summary>
        public static readonly RoutedUICommand AddScriptingInputField = new RoutedUICommandWithFunctionalityKey
                                                                        ("Add scripting input field", "AddScriptingInputField",
                                                                         typeof(VisualInputScriptableControlNode),
                                                                         EnumFunctionalityKey.InputControlEditing);

        /// <summary>
        /// Removes an input field, with the same owner type and functionality key as the add
        /// command.
        /// </summary>
        public static readonly RoutedUICommand RemoveScriptingInputField = new RoutedUICommandWithFunctionalityKey
                                                                        ("Remove scripting input field", "RemoveScriptingInputField",
                                                                         typeof(VisualInputScriptableControlNode),
                                                                         EnumFunctionalityKey.InputControlEditing);


        /// <summary>
        /// Adds an output field, with the same owner type and functionality key as the input field
        /// commands.
        /// </summary>
        public static readonly RoutedUICommand AddScriptingOutputField = new RoutedUICommandWithFunctionalityKey
                                                                        ("Add scripting output field", "AddScriptingOutputField",
                                                                         typeof(VisualInputScriptableControlNode),
                                                                         EnumFunctionalityKey.InputControlEditing);
        #endregion
    }
    #endregion
}
