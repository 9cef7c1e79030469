/*
 * Undoable command that removes a model's protection while keeping the data it removed, so Undo
 * can reapply it.
 */
using System;

using Valbeza.Undo;

namespace Valbeza.Controls.Core.Protection
{
    public class UnProtectCommand : ProtectionCommonBase, IUndoableCommand
    {
        public UnProtectCommand(IProtectableModel model, Action<string> showWarningDialogRequest)
            : base(model, showWarningDialogRequest)
        {
        }

        public bool Do()
        {
            // The snapshot must be taken before Unprotect; Undo and Redo reuse it without reading
            // the model again.
            _protectionData = _model.ProtectionData;
            Unprotect();
            return true;
        }

        public void Undo()
        {
            Protect();
        }

        public void Redo()
        {
            Unprotect();
        }

        public string Name => "Remove Control Protection";
    }
}
