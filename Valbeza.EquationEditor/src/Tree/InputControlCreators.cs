using System;
using System.Collections.Generic;
using Valbeza.Controls.Core;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// Makes the data object of an input control kind.
    /// </summary>
    public static class InputControlDataCreator
    {
        /// <summary>
        /// The family of the input controls a script drives.
        /// </summary>
        public const string ScriptableControl = "ScriptableControl";

        // Each kind's data is made in a method of its own, so making one kind does not load the
        // WPF types the others hold.
        private static readonly Dictionary<InputControlTypes, Func<IInputControlData>> Constructors =
            new Dictionary<InputControlTypes, Func<IInputControlData>>
            {
                { InputControlTypes.ListBoxScriptableControl, () => new ListBoxScriptableControlData() },
                { InputControlTypes.SliderScriptableControl, () => new SliderScriptableControlData() },
                { InputControlTypes.ButtonScriptableControl, () => new ButtonScriptableControlData() },
                { InputControlTypes.TextBoxScriptableControl, () => new TextBoxScriptableControlData() },
                { InputControlTypes.CheckBoxScriptableControl, () => new CheckBoxScriptableControlData() },
                { InputControlTypes.RadioButtonScriptableControl, () => new RadioButtonScriptableControlData() },
                { InputControlTypes.ComboBoxControl, () => new ComboBoxInputControlData() }
            };

        /// <summary>
        /// New data for a control of the family and kind; null for a kind the family lacks.
        /// </summary>
        public static IInputControlData Create(string family, InputControlTypes controlType)
        {
            if (family != ScriptableControl)
            {
                return null;
            }
            return Constructors.TryGetValue(controlType, out var create) ? create() : null;
        }
    }

    /// <summary>
    /// Makes the math node of an input control.
    /// </summary>
    public static class InputControlNodeCreator
    {
        /// <summary>
        /// The node of a control of the kind with its data; its children are the inputs (the
        /// math the control's script reads), when there are any. Null without data or for
        /// <see cref="InputControlTypes.EmptyControl"/>.
        /// </summary>
        public static MathNode Create(InputControlTypes controlType, IInputControlData data, MathNode[] inputs)
        {
            if (data == null || controlType == InputControlTypes.EmptyControl)
            {
                return null;
            }
            // A table of values can be shown by another kind of control (a converted web list
            // box is shown as a list box).
            if (data is ComboBoxInputControlData table)
            {
                table.ControlType = controlType;
            }
            else if (data.ControlType != controlType)
            {
                return null;
            }
            var node = new MathNode("INPUT_CONTROL") { InputControlData = data };
            foreach (var input in inputs ?? new MathNode[0])
            {
                if (input != null)
                {
                    node.Children.Add(input);
                }
            }
            return node;
        }
    }
}
