/*
 * Records a plot legend's sizes at construction so a resize can be undone and redone. Do changes
 * nothing and returns true. The first Undo captures the legend's current sizes as the new state
 * before restoring the snapshot, and Redo writes those captured sizes back.
 */
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.PlotCommands
{
    internal class PlotLegendResizeCommand : IUndoableCommand
    {
        private readonly PlotLegend _plotLegend;

        private readonly double _maxWidth;
        private readonly double _minWidth;
        private readonly double _maxItemWidth;
        private readonly double _width;
        private readonly double _minHeight;

        private double _newValueMinWidth;
        private double _newValueMaxListWidth;
        private double _newValueWidth;
        private double _newValueMinHeight;
        /// <summary>
        /// A value of -1 marks that the new sizes have not been captured yet. The first Undo
        /// replaces it with the legend's actual MaxWidth.
        /// </summary>
        private double _newValueMaxWidth = -1;
        
        public PlotLegendResizeCommand(PlotLegend plotLegend)
        {
            _plotLegend = plotLegend;
            Name = "PlotLegendResizeCommand"; 
            _maxWidth = _plotLegend.MaxWidth;
            _minWidth = _plotLegend.MinWidth;
            _maxItemWidth = _plotLegend.MaxItemWidth;
            _width = _plotLegend.Width;
            _minHeight = _plotLegend.MinHeight;
        }

        public string Name {get;}

        public bool Do()
        {
            return true;
        }

        public void Undo()
        {
            // Capturing only on the first Undo keeps the sizes seen at that moment. Later Undo
            // calls therefore do not overwrite them with the restored values.
            if (_newValueMaxWidth == -1)
            {
                _newValueMaxWidth = _plotLegend.MaxWidth;
                _newValueMinWidth = _plotLegend.MinWidth;
                _newValueMaxListWidth = _plotLegend.MaxItemWidth;
                _newValueWidth = _plotLegend.Width;
                _newValueMinHeight = _plotLegend.MinHeight;
            }

            _plotLegend.MaxItemWidth = _maxItemWidth;
            _plotLegend.MaxWidth = _maxWidth;
            // The inner grid's MaxWidth is set together with the legend's own, so both limits stay
            // equal.
            _plotLegend.PlotLegendGrid.MaxWidth = _maxWidth;
            _plotLegend.Width = _width;
            _plotLegend.MinWidth = _minWidth;
            _plotLegend.MinHeight = _minHeight;
        }

        public void Redo()
        {
            _plotLegend.MaxItemWidth = _newValueMaxListWidth;
            _plotLegend.MaxWidth = _newValueMaxWidth;
            // The grid's limit is kept equal to the legend's, the same way as in Undo.
            _plotLegend.PlotLegendGrid.MaxWidth = _newValueMaxWidth;
            _plotLegend.Width = _newValueWidth;
            _plotLegend.MinWidth = _newValueMinWidth;
            _plotLegend.MinHeight = _newValueMinHeight;
        }

        public void Execute()
        {
            CommandBuffer.Execute(this);
        }
    }
}
