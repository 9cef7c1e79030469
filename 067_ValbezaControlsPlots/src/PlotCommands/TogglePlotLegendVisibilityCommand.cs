/*
 * Flips the legend model's ShowPlotLegend flag and restores the recorded value on Undo.
 */
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.PlotCommands
{
    internal sealed class TogglePlotLegendVisibilityCommand : IUndoableCommand
    {
        private readonly PlotControl _plot;

        private bool _oldValue;
        private bool _newValue;

        public TogglePlotLegendVisibilityCommand(PlotControl plot)
        {
            _plot = plot;
        }

        public string Name => "Toggle Plot Legend Visibility";

        public bool Do()
        {
            // With no plot, model or legend model, Do returns false without recording the old or
            // new value.
            if (_plot?.Model?.PlotLegendModel == null)
                return false;

            // Redo calls Do, so it reads the current flag again and flips it rather than writing a
            // stored value. After an Undo this gives the same result as the first Do.
            _oldValue = _plot.Model.PlotLegendModel.ShowPlotLegend;
            _newValue = !_oldValue;

            if (_newValue == _oldValue)
                return false;

            _plot.Model.PlotLegendModel.ShowPlotLegend = _newValue;

            return true;
        }

        public void Undo()
        {
            if (_plot?.Model?.PlotLegendModel == null)
                return;

            _plot.Model.PlotLegendModel.ShowPlotLegend = _oldValue;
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
