/*
 * Undoable change of the plot's title position index that remembers the index it replaced, for
 * Undo.
 */
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.PlotCommands;

internal class ChangePlotTitlePositionCommand : PlotCommands
{
    private readonly int _newPositionIndex;
    private int _oldPositionIndex;

    public ChangePlotTitlePositionCommand(PlotControl plot, int newIndex) : base(plot, "Change Plot Title Position Command")
    {
        _newPositionIndex = newIndex;
    }

    public override bool Do()
    {
        // The old index is read again on each Do, including Redo. The new index is written even
        // when it equals the old one, and only the return value then reports false.
        _oldPositionIndex = _plot.PlotTitlePositionIndex;
        _plot.PlotTitlePositionIndex = _newPositionIndex;

        if (_newPositionIndex == _oldPositionIndex)
            return false;

        return true;
    }

    public override void Undo()
    {
        _plot.PlotTitlePositionIndex = _oldPositionIndex;
    }

    public override void Redo()
    {
        Do();
    }
}
