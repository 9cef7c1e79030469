/*
 * Declares the routed command that opens editing mode for input controls, owned by
 * IVisualInputControlNode and gated by the InputControlEditing functionality key. Besides display
 * text, a command name and the owner type, RoutedUICommandWithFunctionalityKey also carries that
 * key.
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
    /// Contains routed command definitions for the scripting input controls.
    /// </summary>
    public class InputScriptingControlCommands : InputControlCommands
    {

        #region ---[ Fields ]---

        /// <summary>
        /// Holds the Type of the InputControlCommands base class.
        /// </summary>
        private static readonly Type _typeOfThis = typeof(InputControlCommands);
        #endregion

        #region ---[ Editing Operations ]---

        /// <summary>
        /// Opens the editing mode for the input control editor.
        /// </summary>
        public static readonly RoutedUICommand OpenEditingMode = new RoutedUICommandWithFunctionalityKey
                                                                        ("Edit Input Controls", "EditInputControls",
                                                                         typeof(IVisualInputControlNode),
                                                                         EnumFunctionalityKey.InputControlEditing);
        #endregion
    }
    #endregion
}
