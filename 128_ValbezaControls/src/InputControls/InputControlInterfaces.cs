using System.Windows;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// What the view models of all input controls (the scriptable ones and the combo box) share:
    /// they notify the view of their changes.
    /// </summary>
    public interface IInputControlViewModelBase : System.ComponentModel.INotifyPropertyChanged
    {
    }

    /// <summary>
    /// The view model of an input control the user can resize.
    /// </summary>
    public interface IInputResizableControlViewModel : IInputControlViewModel
    {
        double Height { get; set; }

        double Width { get; set; }
    }

    /// <summary>
    /// The view model of an input control that runs a script.
    /// </summary>
    public interface IInputScriptableControlViewModel : IInputResizableControlViewModel
    {
    }

    /// <summary>
    /// A scriptable input control (button, check box, list box, radio buttons, slider, text box):
    /// the control and its view model.
    /// </summary>
    public interface IInputScriptableControl : IInputControl
    {
    }

    /// <summary>
    /// The frame that hosts a scriptable input control in the math.
    /// </summary>
    public interface IInputScriptableControlBase : IInputControl
    {
    }

    /// <summary>
    /// The model the list box's properties editor edits.
    /// </summary>
    public interface IListBoxPropertiesEditorModel : IInputControlEditorScriptableModel
    {
        bool IsSort { get; set; }

        FlowDirection FlowDirection { get; set; }
    }
}
