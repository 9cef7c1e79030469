using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Valbeza.Controls.Core;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// The data an input control node of the math keeps: what the control shows, its script and the
    /// values it hands to the math.
    /// </summary>
    public interface IInputControlData
    {
        InputControlTypes ControlType { get; }
    }

    /// <summary>
    /// A control with a list of texts: the items of a list box, the caption of a button.
    /// </summary>
    public interface IInputControlDataWithValues : IInputControlData
    {
        int Count { get; set; }

        Collection<string> Values { get; set; }
    }

    /// <summary>
    /// A control whose script computes the value it gives the math.
    /// </summary>
    public interface IInputControlDataCalculatedValue : IInputControlDataWithValues
    {
        /// <summary>
        /// The selected item, the position of a slider, the state of a check box.
        /// </summary>
        double SelectedValueIndex { get; set; }

        /// <summary>
        /// The value the script computed for the selection (a list of values).
        /// </summary>
        object SelectedCalculatedValue { get; set; }

        InputControlEngineTypes EngineType { get; set; }

        bool IsNeedsCalculate { get; set; }

        string EngineError { get; set; }

        /// <summary>
        /// The rows and columns of the value the control outputs.
        /// </summary>
        Size OutputFieldSize { get; set; }
    }

    public interface IInputScriptableControlData : IInputControlDataCalculatedValue
    {
        /// <summary>
        /// The script, compressed.
        /// </summary>
        string Script { get; set; }

        /// <summary>
        /// The name the script knows the control by.
        /// </summary>
        string ScriptObjectControlName { get; set; }
    }

    /// <summary>
    /// A scriptable control that also takes inputs from the math.
    /// </summary>
    public interface IInputScriptableControlDataWithInputs : IInputScriptableControlData
    {
        bool IsInputsExists { get; set; }

        bool IsInputsAreaShown { get; set; }

        string InputFieldSExpression { get; set; }

        int? InputFieldSize { get; set; }

        object[] InputsResultValue { get; set; }

        bool IsNewInputResults { get; set; }

        bool HasCalculatedValue { get; }

        /// <summary>
        /// The engine's result for the control, in RL, kept until the script runs again.
        /// </summary>
        string RL { get; set; }
    }

    public interface IInputResizableControlData : IInputControlData
    {
        double Height { get; set; }

        double Width { get; set; }
    }

    public interface IListBoxScriptableControlData : IInputScriptableControlDataWithInputs, IInputResizableControlData
    {
        bool Sort { get; set; }

        FlowDirection FlowDirection { get; set; }
    }

    /// <summary>
    /// The data the scriptable controls share.
    /// </summary>
    public abstract class ScriptableControlData : IInputScriptableControlDataWithInputs
    {
        protected ScriptableControlData(InputControlTypes controlType)
        {
            ControlType = controlType;
        }

        public InputControlTypes ControlType { get; }

        public int Count { get; set; }

        public Collection<string> Values { get; set; } = new Collection<string>();

        public double SelectedValueIndex { get; set; }

        public object SelectedCalculatedValue { get; set; }

        public InputControlEngineTypes EngineType { get; set; }

        public bool IsNeedsCalculate { get; set; }

        public string EngineError { get; set; }

        public Size OutputFieldSize { get; set; } = new Size(1, 1);

        public string Script { get; set; }

        public string ScriptObjectControlName { get; set; }

        public bool IsInputsExists { get; set; }

        public bool IsInputsAreaShown { get; set; }

        public string InputFieldSExpression { get; set; }

        public int? InputFieldSize { get; set; }

        public object[] InputsResultValue { get; set; }

        public bool IsNewInputResults { get; set; }

        public bool HasCalculatedValue => SelectedCalculatedValue is System.Collections.Generic.IList<object>;

        public string RL { get; set; }
    }

    public class ListBoxScriptableControlData : ScriptableControlData, IListBoxScriptableControlData
    {
        public ListBoxScriptableControlData() : base(InputControlTypes.ListBoxScriptableControl)
        {
            SelectedValueIndex = -1;
        }

        public bool Sort { get; set; }

        public FlowDirection FlowDirection { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }
    }

    public class ButtonScriptableControlData : ScriptableControlData
    {
        public ButtonScriptableControlData() : base(InputControlTypes.ButtonScriptableControl)
        {
        }
    }

    public class CheckBoxScriptableControlData : ScriptableControlData
    {
        public CheckBoxScriptableControlData() : base(InputControlTypes.CheckBoxScriptableControl)
        {
        }

        public FlowDirection FlowDirection { get; set; }
    }

    public class RadioButtonScriptableControlData : ScriptableControlData, IInputResizableControlData
    {
        public RadioButtonScriptableControlData() : base(InputControlTypes.RadioButtonScriptableControl)
        {
        }

        public FlowDirection FlowDirection { get; set; }

        public Orientation Orientation { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }
    }

    public class TextBoxScriptableControlData : ScriptableControlData, IInputResizableControlData
    {
        public TextBoxScriptableControlData() : base(InputControlTypes.TextBoxScriptableControl)
        {
        }

        public bool AcceptsReturn { get; set; }

        public bool Border { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public bool IsReadOnly { get; set; }

        public double FontSize { get; set; } = 14.0;

        /// <summary>
        /// The colours, as brush texts ("#FF000000").
        /// </summary>
        public string Foreground { get; set; } = "#FF000000";

        public string Background { get; set; } = "#FFFFFFFF";

        public double Height { get; set; }

        public double Width { get; set; }
    }

    public class SliderScriptableControlData : ScriptableControlData, IInputResizableControlData
    {
        public SliderScriptableControlData() : base(InputControlTypes.SliderScriptableControl)
        {
            Maximum = 10;
            TickFrequency = 1;
            SmallChange = 1;
            LargeChange = 1;
        }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double TickFrequency { get; set; }

        public TickPlacement TickPlacement { get; set; }

        public double SmallChange { get; set; }

        public double LargeChange { get; set; }

        public bool ShowMinMax { get; set; }

        public bool Invert { get; set; }

        public bool IsSnapToTickEnabled { get; set; }

        public bool Border { get; set; }

        /// <summary>
        /// Milliseconds between the steps while the slider is held down.
        /// </summary>
        public int Interval { get; set; }

        public Orientation Orientation { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }
    }
}
