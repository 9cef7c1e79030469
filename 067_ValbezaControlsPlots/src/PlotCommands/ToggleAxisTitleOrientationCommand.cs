/*
 * Flips an axis title's vertical flag on its view model and restores the recorded flag on Undo.
 */
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.PlotCommands;

class ToggleAxisTitleOrientationCommand : IUndoableCommand
{
    private PlotTitle _axisTitle;
    private bool _oldValue;
    private bool _newValue;

    public ToggleAxisTitleOrientationCommand(PlotTitle axisTitle)
    {
        this._axisTitle = axisTitle;
    }

    public string Name => "Toggle Axis Title Orientation";

    public bool Do()
    {
        // If the title or its view model is missing, Do returns false and changes nothing. The old
        // value is read here on every call, so Redo flips the current flag again.
        var viewModel = _axisTitle?.ViewModel;
        if (viewModel is null)
            return false;
        _oldValue = viewModel.IsVertical;
        _newValue = !_oldValue;
        if (_newValue == _oldValue)
            return false;
        viewModel.IsVertical = _newValue;

        return true;
    }

    public void Undo()
    {
        // Undo writes nothing when the view model is gone.
        var viewModel = _axisTitle?.ViewModel;
        if (viewModel is null)
            return;
        viewModel.IsVertical = _oldValue;
    }

    public void Redo()
    {
        Do();
    }

    public void Execute()
    {
        CommandBuffer.Execute(this);
    }
}
