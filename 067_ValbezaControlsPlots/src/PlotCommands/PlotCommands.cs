using Valbeza.Undo;

namespace Valbeza.Controls.Plots.PlotCommands
{
    /// <summary>
    /// An undoable change to a 2-D plot control.
    /// </summary>
    internal abstract class PlotCommands : IUndoableCommand
    {
        protected readonly PlotControl _plot;

        protected PlotCommands(PlotControl plot, string name)
        {
            _plot = plot;
            Name = name;
        }

        public string Name { get; }

        public abstract bool Do();
        public abstract void Undo();
        public abstract void Redo();

        public void Execute()
        {
            CommandBuffer.Execute(this);
        }
    }

    /// <summary>
    /// Moves a linear axis to a tick of the other axis (-1 and TickMarks are its edges), turning
    /// origin positioning on or off with it.
    /// </summary>
    internal sealed class AxisSetTickNumberCommand : IUndoableCommand
    {
        private readonly PlotGraphAxis _axis;
        private readonly int _tickNumber;
        private readonly bool _hasOriginPositioning;
        private int _oldTickNumber;
        private bool _oldHasOriginPositioning;

        public AxisSetTickNumberCommand(PlotGraphAxis axis, int tickNumber, bool hasOriginPositioning)
        {
            _axis = axis;
            _tickNumber = tickNumber;
            _hasOriginPositioning = hasOriginPositioning;
        }

        public string Name => "Move axis";

        public bool Do()
        {
            _oldTickNumber = _axis.PositionTickMark;
            _oldHasOriginPositioning = _axis.HasOriginPositioning;
            Apply(_tickNumber, _hasOriginPositioning);
            return _oldTickNumber != _tickNumber || _oldHasOriginPositioning != _hasOriginPositioning;
        }

        public void Undo()
        {
            Apply(_oldTickNumber, _oldHasOriginPositioning);
        }

        public void Redo()
        {
            Apply(_tickNumber, _hasOriginPositioning);
        }

        private void Apply(int tickNumber, bool hasOriginPositioning)
        {
            _axis.HasOriginPositioning = hasOriginPositioning;
            _axis.PositionTickMark = tickNumber;
        }

        public void Execute()
        {
            CommandBuffer.Execute(this);
        }
    }
}

namespace Valbeza.Controls.Plots
{
    /// <summary>
    /// S-expressions the plot equations compare against.
    /// </summary>
    internal static class SExpressionUtils
    {
        /// <summary>
        /// An empty slot of an equation.
        /// </summary>
        public const string PlaceholderNode = "@PLACEHOLDER";
    }

    /// <summary>
    /// Empties the last equation of a list (which is cleared instead of removed).
    /// </summary>
    internal sealed class ClearPlotEquationCommand : Valbeza.Undo.IUndoableCommand
    {
        private readonly IPlotEquation _equation;
        private string _oldSExpression;

        public ClearPlotEquationCommand(IPlotEquation equation)
        {
            _equation = equation;
        }

        public string Name => "Clear plot equation";

        public bool Do()
        {
            _oldSExpression = _equation.Expression.EquationSExpression;
            if (_oldSExpression == SExpressionUtils.PlaceholderNode)
                return false;
            _equation.Expression.EquationSExpression = SExpressionUtils.PlaceholderNode;
            _equation.Commit();
            return true;
        }

        public void Undo()
        {
            _equation.Expression.EquationSExpression = _oldSExpression;
            _equation.Commit();
        }

        public void Redo()
        {
            Do();
        }
    }
}
