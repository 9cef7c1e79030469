/*
 * Groups several undoable commands into one named undoable step that Execute hands to
 * CommandBuffer. Do runs each inner command inside a CommandScope over a new CompoundCommand and
 * keeps only the commands whose Do returned true. Undo and Redo then replay just that kept subset,
 * each inside its own CommandScope over a new CompoundCommand.
 */
using System.Collections.Generic;

namespace Valbeza.Controls.Core.IORegions
{
    using Undo;

    public class ToggleRegionsDesignationCommand : IUndoableCommand
    {
        /// <summary>
        /// Filled by Do with the commands that succeeded; it stays null until Do runs with a
        /// non-empty list, and while it is null Undo and Redo do nothing.
        /// </summary>
        private List<UndoableCommand> _commandsToUndo;

        private readonly List<UndoableCommand> _commands;

        private readonly string _name;

        public ToggleRegionsDesignationCommand(List<UndoableCommand> commands, string name)
        {
            _commands = commands;
            _name     = name;
        }

        #region IUndoableCommand

        public string Name
        {
            get { return _name; }
        }

        public bool Execute()
        {
            return CommandBuffer.Execute(this);
        }

        public bool Do()
        {
            using (new CommandScope(new CompoundCommand()))
            {
                if (_commands.IsNotEmpty())
                {
                    // FindAll calls Do on every command in list order and keeps those returning
                    // true, so commands that failed are left out of later Undo and Redo. When
                    // _commands is empty, nothing is reassigned.
                    _commandsToUndo = _commands.FindAll(cmd => cmd.Do());
                }
            }

            DebugTools.DevAssert(_commandsToUndo.IsNotEmpty());

            // Reports success only if at least one inner command succeeded.
            return _commandsToUndo.IsNotEmpty();
        }

        public void Undo()
        {
            using (new CommandScope(new CompoundCommand()))
            {
                if (_commandsToUndo != null)
                {
                    _commandsToUndo.Each(cmd => cmd.Undo());
                }
            }
        }

        public void Redo()
        {
            using (new CommandScope(new CompoundCommand()))
            {
                if (_commandsToUndo != null)
                {
                    _commandsToUndo.Each(cmd => cmd.Redo());
                }
            }
        }
        #endregion
    }
}
