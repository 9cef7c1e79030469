/*
 * Wraps a do and undo delegate pair as an undoable command named "UpdateTraceUnits", marked as
 * having side effects.
 */
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.Model
{
    internal class DummyChangeUnitsCommand : UndoableCommand, IUndoableCommandWithSideEffects
    {
        public DummyChangeUnitsCommand(Valbeza.DelegateFunction0<bool> doMethod,
            Valbeza.Delegate0 undoMethod)
            : base("UpdateTraceUnits", doMethod, undoMethod)
        {
        }
    }
}
