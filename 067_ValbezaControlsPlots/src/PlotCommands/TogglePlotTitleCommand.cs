/*
 * Flips the plot title model's ShowTitle flag and restores the recorded value on Undo.
 */
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.PlotCommands
{
    internal sealed class TogglePlotTitleCommand : IUndoableCommand
    {
        private readonly PlotControl _plot;

        private bool _oldValue;
        private bool _newValue;

        public TogglePlotTitleCommand(PlotControl plot)
        {
            _plot = plot;
        }

        public string Name => "Toggle Plot Title";

        public bool Do()
        {
            // Do needs both the plot's title element and its title model. Undo checks only the
            // model, so it still restores the flag when the title element is null.
            if (_plot?._plotTitle == null || _plot.Model?.PlotTitleModel == null)
                return false;

            // Redo calls Do, so the old value is read again here and the flag left by Undo is
            // flipped once more.
            _oldValue = _plot.Model.PlotTitleModel.ShowTitle;
            _newValue = !_oldValue;

            if (_newValue == _oldValue)
                return false;

            _plot.Model.PlotTitleModel.ShowTitle = _newValue;

            return true;
        }

        public void Undo()
        {
            if (_plot?.Model?.PlotTitleModel == null)
                return;

            _plot.Model.PlotTitleModel.ShowTitle = _oldValue;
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
}
