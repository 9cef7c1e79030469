using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Valbeza.Controls.Core;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// What the display of a math node shows of it, handed from the tree to the display.
    /// </summary>
    public interface INodeInfo
    {
        MathNode MathNode { get; }
    }

    /// <summary>
    /// The value of a number or string node.
    /// </summary>
    public class ValueNodeInfo : INodeInfo
    {
        public ValueNodeInfo(MathNode mathNode, object value)
        {
            MathNode = mathNode;
            Value = value;
        }

        public MathNode MathNode { get; }

        public object Value { get; }
    }

    /// <summary>
    /// The name of an identifier and the label it is shown with.
    /// </summary>
    public class IdentifierNodeInfo : INodeInfo
    {
        public IdentifierNodeInfo(MathNode mathNode)
        {
            MathNode = mathNode;
            Value = FormattedString.FromIdentifier(mathNode.Text);
            if (mathNode.Label != null && Enum.TryParse(mathNode.Label, true, out IdLabels label))
            {
                IdLabelForDisplay = label;
            }
        }

        public MathNode MathNode { get; }

        public FormattedString Value { get; }

        /// <summary>
        /// The label, when the identifier has one the display knows.
        /// </summary>
        public IdLabels? IdLabelForDisplay { get; }
    }

    /// <summary>
    /// The side a limit is taken from.
    /// </summary>
    public class LimitSideNodeInfo : INodeInfo
    {
        public enum LimitSide
        {
            Placeholder,
            Left,
            Right
        }

        public LimitSideNodeInfo(MathNode mathNode, LimitSide value)
        {
            MathNode = mathNode;
            Value = value;
        }

        public MathNode MathNode { get; }

        public LimitSide Value { get; }
    }

    /// <summary>
    /// Asks the equation to put the insertion point back where it was, after a control in the
    /// math took the keyboard.
    /// </summary>
    public class RequestRestoreInsertionPointEventArgs : EventArgs
    {
        public RequestRestoreInsertionPointEventArgs(object source)
        {
            Source = source;
        }

        public object Source { get; }

        /// <summary>
        /// Set by the equation that restored its insertion point.
        /// </summary>
        public bool RequestHandled { get; set; }
    }

    /// <summary>
    /// A node info through which the display asks things of the equation.
    /// </summary>
    public interface INodeInfoNotifyModel
    {
        event EventHandler<RequestRestoreInsertionPointEventArgs> RequestRestoreInsertionPoint;

        void DelegateRequestRestoreInsertionPoint(RequestRestoreInsertionPointEventArgs args);
    }

    public interface IInputControlNodeInfo : INodeInfo
    {
        InputControlTypes InputControlType { get; }

        IInputControlDataCalculatedValue Value { get; }
    }

    public interface IInputScriptableWithInputNodeInfo : INodeInfo
    {
        bool IsInputsAreaShown { get; }
    }

    public interface IComboBoxControlNodeInfo : INodeInfo
    {
        /// <summary>
        /// The control's table; setting it puts new data in the math node.
        /// </summary>
        ComboBoxInputControlData Value { get; set; }
    }

    /// <summary>
    /// The node info of an input control.
    /// </summary>
    public class InputControlNodeInfo : IInputControlNodeInfo, IInputScriptableWithInputNodeInfo, IComboBoxControlNodeInfo, INodeInfoNotifyModel
    {
        public InputControlNodeInfo(MathNode mathNode)
        {
            MathNode = mathNode;
        }

        public MathNode MathNode { get; }

        public InputControlTypes InputControlType => MathNode.InputControlData.ControlType;

        public IInputControlDataCalculatedValue Value => MathNode.InputControlData as IInputControlDataCalculatedValue;

        ComboBoxInputControlData IComboBoxControlNodeInfo.Value
        {
            get => MathNode.InputControlData as ComboBoxInputControlData;
            set => MathNode.InputControlData = value;
        }

        public bool IsInputsAreaShown => (MathNode.InputControlData as IInputScriptableControlDataWithInputs)?.IsInputsAreaShown ?? false;

        public event EventHandler<RequestRestoreInsertionPointEventArgs> RequestRestoreInsertionPoint;

        public void DelegateRequestRestoreInsertionPoint(RequestRestoreInsertionPointEventArgs args)
        {
            RequestRestoreInsertionPoint?.Invoke(this, args);
        }
    }

    /// <summary>
    /// The text of an identifier as it is shown: the name, and after a period its literal
    /// subscript, set lower.
    /// </summary>
    public class FormattedString
    {
        public FormattedString(string text, string subscript)
        {
            Text = text ?? string.Empty;
            Subscript = subscript;
        }

        /// <summary>
        /// "x.max" is x with the subscript max.
        /// </summary>
        public static FormattedString FromIdentifier(string identifier)
        {
            identifier = identifier ?? string.Empty;
            int dot = identifier.IndexOf('.');
            return dot > 0 && dot < identifier.Length - 1
                ? new FormattedString(identifier.Substring(0, dot), identifier.Substring(dot + 1))
                : new FormattedString(identifier, null);
        }

        public string Text { get; }

        public string Subscript { get; }

        public TextBlock WpfTextBlock
        {
            get
            {
                var block = new TextBlock();
                block.Inlines.Add(new Run(Text));
                if (Subscript != null)
                {
                    block.Inlines.Add(new Run(Subscript) { BaselineAlignment = BaselineAlignment.Subscript });
                }
                return block;
            }
        }

        public override string ToString()
        {
            return Subscript == null ? Text : Text + "." + Subscript;
        }
    }
}
