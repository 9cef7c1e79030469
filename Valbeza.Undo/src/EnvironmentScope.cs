using System;

namespace Valbeza.Undo
{
    /// <summary>
    /// Tells whether the code runs inside an undo or redo of the command buffer, where changes
    /// replay recorded steps and must not record new ones.
    /// </summary>
    public static class EnvironmentScope
    {
        [ThreadStatic]
        private static int _undoOrRedoDepth;

        public static bool IsCurrentlyInsideUndoOrRedo => _undoOrRedoDepth > 0;

        internal static IDisposable EnterUndoOrRedo()
        {
            _undoOrRedoDepth++;
            return new Exit();
        }

        private sealed class Exit : IDisposable
        {
            private bool _done;

            public void Dispose()
            {
                if (_done)
                    return;
                _done = true;
                _undoOrRedoDepth--;
            }
        }
    }
}
