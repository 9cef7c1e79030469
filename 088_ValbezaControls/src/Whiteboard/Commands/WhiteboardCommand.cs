using Valbeza.Undo;

namespace Valbeza.Controls.Whiteboard.Commands
{
    /// <summary>
    /// Base of the undoable whiteboard commands: it keeps the view model the command acts on and
    /// its insertion point, so undo and redo put the caret back where the command found it.
    /// </summary>
    public abstract class WhiteboardCommand : IUndoableCommand
    {
        protected readonly IWhiteboardViewModel _viewModel;
        private System.Windows.Point _insertionPoint;

        protected WhiteboardCommand(IWhiteboardViewModel viewModel, string name)
        {
            _viewModel = viewModel;
            Name = name;
        }

        protected WhiteboardViewModel ViewModel => _viewModel as WhiteboardViewModel;

        public string Name { get; }

        public virtual bool Do()
        {
            _insertionPoint = _viewModel.InsertionPoint;
            return true;
        }

        public virtual void Undo()
        {
            _viewModel.InsertionPoint = _insertionPoint;
        }

        public virtual void Redo()
        {
            Do();
        }

        /// <summary>Runs the command through the undo buffer.</summary>
        public bool Execute()
        {
            return CommandBuffer.Execute(this);
        }

        public override string ToString() => Name;
    }
}
