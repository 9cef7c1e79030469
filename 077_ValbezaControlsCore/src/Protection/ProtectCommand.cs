/*
 * Undoable command that applies a fresh ProtectionData to a model, optionally running a
 * display-state toggle first. Do runs both steps inside a CommandScope over a CompoundCommand.
 * Undo removes protection and then undoes that compound, and Redo simply calls Do again.
 */
using System;

using Valbeza.Undo;

namespace Valbeza.Controls.Core.Protection
{
    public class ProtectCommand : ProtectionCommonBase, IUndoableCommand
    {
        private readonly Action                    _toggleDisplayState;
        private readonly CompoundCommand           _undoCommand        = new CompoundCommand();

        public ProtectCommand (    IProtectableModel model, ProtectionDialogState state, Action toggleDisplayState, Action<string> ShowWarningDialogRequest)
            : base (model, ShowWarningDialogRequest)
        {
            ProtectionLevel protectionLevel = ProtectionLevel.Default;
            // ProtectionLevel is combined as flags: a locked display state adds GrowShrinkBlocked
            // on top of Default, otherwise nothing is added.
            protectionLevel |= state.IsDisplayStateLocked    ? ProtectionLevel.GrowShrinkBlocked : 0;

            // The time stamp is taken once here, so every Redo reapplies the same DateTime.
            _protectionData = new ProtectionData (state.Password, DateTime.Now, state.ShowTimeStamp, protectionLevel);
            _toggleDisplayState = toggleDisplayState;
        }

        public bool Do()
        {
            using (new CommandScope(_undoCommand))
            {
                _toggleDisplayState?.Invoke();
                Protect();
            }

            return true;
        }

        public void Undo()
        {
            Unprotect();
            _undoCommand.Undo();
        }

        public void Redo ()
        {
            Do();
        }

        public string Name => "Set Control Protection";
    }
}
