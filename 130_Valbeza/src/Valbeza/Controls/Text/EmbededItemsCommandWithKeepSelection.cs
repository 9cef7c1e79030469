using System;
using System.Windows.Documents;
using Valbeza.Undo;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// A format change of the selection of a text region (font colour, size...): the change's own
    /// undoable steps are gathered in one compound command, and the selection is put back after
    /// do, undo and redo, so the user keeps working on the same text.
    /// </summary>
    internal class EmbededItemsCommandWithKeepSelection : IUndoableCommand
    {
        readonly RichTextWithEmbeddedItem _owner;
        readonly Func<bool> _internalCommandDo;
        readonly CompoundCommand _nested = new CompoundCommand();
        int _selectionStart;
        int _selectionEnd;

        public EmbededItemsCommandWithKeepSelection(RichTextWithEmbeddedItem owner, string name, Func<bool> internalCommandDo)
        {
            _owner = owner;
            Name = name;
            _internalCommandDo = internalCommandDo;
        }

        public string Name { get; }

        public bool Do()
        {
            var start = _owner.Document.ContentStart;
            _selectionStart = start.GetOffsetToPosition(_owner.Selection.Start);
            _selectionEnd = start.GetOffsetToPosition(_owner.Selection.End);
            bool changed;
            using (new CommandScope(_nested))
            {
                changed = _internalCommandDo();
            }
            RestoreSelection();
            return changed || !_nested.IsEmpty;
        }

        public void Undo()
        {
            _nested.Undo();
            RestoreSelection();
        }

        public void Redo()
        {
            _nested.Redo();
            RestoreSelection();
        }

        void RestoreSelection()
        {
            var start = _owner.Document.ContentStart;
            var from = start.GetPositionAtOffset(_selectionStart) ?? start;
            var to = start.GetPositionAtOffset(_selectionEnd) ?? _owner.Document.ContentEnd;
            _owner.Selection.Select(from, to);
        }
    }
}
