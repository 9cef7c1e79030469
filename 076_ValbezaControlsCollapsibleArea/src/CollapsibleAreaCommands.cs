/*
 * Wraps two toggles on a shared area model, collapsed state and border visibility, as undoable
 * commands. Do toggles, Undo toggles again and Redo reruns Do. Undo is therefore correct only if
 * the toggle is its own inverse and commands are undone in the reverse of the order they were
 * done.
 */
using Valbeza.Controls.Core;
using Valbeza.Undo;

namespace Valbeza.Controls.CollapsibleArea
{
    public class ToggleCollapseStateCommand : IUndoableCommand
    {
        public ToggleCollapseStateCommand(ICollapsibleAreaModel model)
        {
            _model = model;
            // Records the collapsed state from before Do. Undo uses it only in a debug assertion
            // that the toggle really flipped it: captured false means the model should read true
            // at undo time.
            _isCollapsedCurrent = _model.IsCollapsed;
        }

        #region IUndoableCommand Members

        public bool Do()
        {
            return _model.ToggleCollapseState();
        }

        /// <summary>
        /// Undo the command.
        /// </summary>
        public void Undo()
        {
            DebugTools.DevAssert(_model.CanToggleCollapseState && !_isCollapsedCurrent == _model.IsCollapsed);
            _model.ToggleCollapseState();
        }

        public void Redo()
        {
            Do();
        }

        #endregion

        public string Name
        {
            get
            {
                return "Toggle Collapse State";
            }
        }

        readonly ICollapsibleAreaModel _model;
        readonly bool _isCollapsedCurrent;

    }

    public class ToggleBorderCollapseStateCommand : IUndoableCommand
    {
        public ToggleBorderCollapseStateCommand(ICollapsibleAreaModel model)
        {
            this._model = model;
        }

        #region IUndoableCommand Members

        public bool Do()
        {
            return _model.ToggleBorderVisibleState();
        }

        /// <summary>
        /// Undo the command.
        /// </summary>
        public void Undo()
        {
            _model.ToggleBorderVisibleState();
        }

        public void Redo()
        {
            Do();
        }

        #endregion

        public string Name
        {
            get
            {
                return "Border Visibility Command";
            }
        }

        readonly ICollapsibleAreaModel _model;
    }
}
