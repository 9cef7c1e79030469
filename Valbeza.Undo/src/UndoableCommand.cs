using System.Collections.Generic;
using System.Linq;

namespace Valbeza.Undo
{
    /// <summary>
    /// A change that can be undone and redone. <see cref="Do"/> makes it the first time and
    /// tells whether anything changed (only then is it kept for undo).
    /// </summary>
    public interface IUndoableCommand
    {
        string Name { get; }

        bool Do();

        void Undo();

        void Redo();
    }

    /// <summary>
    /// Marks a command whose undo and redo have effects beyond the change it names.
    /// </summary>
    public interface IUndoableCommandWithSideEffects : IUndoableCommand
    {
    }

    /// <summary>
    /// A command made of delegates whose undo and redo both run the same side effect (for
    /// example a layout update that follows the change made by <see cref="UndoableCommand.Do"/>).
    /// </summary>
    public class UndoableCommandWithSideEffects : UndoableCommand, IUndoableCommandWithSideEffects
    {
        public UndoableCommandWithSideEffects(string name, DelegateFunction0<bool> doMethod, Delegate0 sideEffect)
            : base(name, doMethod, sideEffect, sideEffect)
        {
        }
    }

    /// <summary>
    /// A command made of delegates: do, undo and (when not given, do again) redo.
    /// </summary>
    public class UndoableCommand : IUndoableCommand
    {
        private readonly DelegateFunction0<bool> _do;
        private readonly Delegate0 _undo;
        private readonly Delegate0 _redo;

        public UndoableCommand(string name, DelegateFunction0<bool> doMethod, Delegate0 undoMethod, Delegate0 redoMethod = null)
        {
            Name = name;
            _do = doMethod;
            _undo = undoMethod;
            _redo = redoMethod;
        }

        public string Name { get; }

        public virtual bool Do()
        {
            return _do();
        }

        public virtual void Undo()
        {
            _undo();
        }

        public virtual void Redo()
        {
            if (_redo != null)
            {
                _redo();
            }
            else
            {
                _do();
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Commands that undo and redo as one step: undone in reverse order, redone in order.
    /// </summary>
    public class CompoundCommand : IUndoableCommand
    {
        private readonly List<IUndoableCommand> _commands = new List<IUndoableCommand>();

        public CompoundCommand() : this("Compound")
        {
        }

        public CompoundCommand(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public IList<IUndoableCommand> Commands => _commands;

        public bool IsEmpty => _commands.Count == 0;

        public void Add(IUndoableCommand command)
        {
            _commands.Add(command);
        }

        /// <summary>
        /// The commands were done when they were added, so this only tells whether there are any.
        /// </summary>
        public bool Do()
        {
            return !IsEmpty;
        }

        public void Undo()
        {
            for (var i = _commands.Count - 1; i >= 0; i--)
            {
                _commands[i].Undo();
            }
        }

        public void Redo()
        {
            foreach (var command in _commands)
            {
                command.Redo();
            }
        }

        public override string ToString()
        {
            return Name + ": " + string.Join(", ", _commands.Select(c => c.Name));
        }
    }
}
