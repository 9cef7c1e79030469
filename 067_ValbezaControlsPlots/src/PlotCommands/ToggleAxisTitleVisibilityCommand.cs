/*
 * Flips an axis title's visibility flag. The old and new values are fixed at construction rather
 * than read when Do runs.
 */
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.PlotCommands;

class ToggleAxisTitleVisibilityCommand : IUndoableCommand
{
    private readonly PlotTitle _axisTitle;
    private readonly bool _oldValue;
    private readonly bool _newValue;

    public ToggleAxisTitleVisibilityCommand(PlotTitle axisTitle)
    {
        _axisTitle = axisTitle;
        // ViewModel is read here with no null check, so the title needs a view model at
        // construction. Do and Undo skip the write if it is null later.
        _oldValue = axisTitle.ViewModel.ShowTitle;
        _newValue = !_oldValue;
    }

    public bool Do()
    {
        if (_oldValue == _newValue)
            return false;

        if (_axisTitle.ViewModel is not null)
            _axisTitle.ViewModel.ShowTitle = _newValue;

        return true;
    }

    public void Undo()
    {
        if (_axisTitle.ViewModel is not null)
            _axisTitle.ViewModel.ShowTitle = _oldValue;
    }

    public void Redo()
    {
        Do();
    }

    public void Execute()
    {
        CommandBuffer.Execute(this);
    }

    public string Name => "Toggle Axis Title Visibility";
}
