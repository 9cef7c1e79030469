using System;
using System.Collections.Generic;

namespace Valbeza.Undo
{
    /// <summary>
    /// The undo and redo stacks. Each document has its own (see <see cref="SwitchBuffer"/>).
    /// While a <see cref="CommandScope"/> is open, the commands executed go into its compound
    /// command, which becomes one undo step when the outermost scope closes.
    /// </summary>
    public static class CommandBuffer
    {
        private sealed class Buffer
        {
            public readonly List<IUndoableCommand> UndoStack = new List<IUndoableCommand>();
            public readonly Stack<IUndoableCommand> RedoStack = new Stack<IUndoableCommand>();
        }

        private static readonly Dictionary<object, Buffer> _buffers = new Dictionary<object, Buffer>();
        private static readonly object _defaultKey = new object();
        private static Buffer _current = GetBuffer(_defaultKey);
        private static readonly Stack<CompoundCommand> _scopes = new Stack<CompoundCommand>();

        // For each command whose Do is running, the number of scopes open when it started: what
        // it executes outside scopes of its own belongs to it and is not recorded apart.
        private static readonly Stack<int> _executions = new Stack<int>();

        public static bool CanUndo => _current.UndoStack.Count > 0;

        public static bool CanRedo => _current.RedoStack.Count > 0;

        /// <summary>
        /// Does the command and keeps it for undo when it changed something; returns what
        /// <see cref="IUndoableCommand.Do"/> returned.
        /// </summary>
        public static bool Execute(IUndoableCommand command)
        {
            return Execute(command, null);
        }

        /// <summary>
        /// As <see cref="Execute(IUndoableCommand)"/>, but keeps the command in
        /// <paramref name="compoundCommand"/> when one is given.
        /// </summary>
        public static bool Execute(IUndoableCommand command, CompoundCommand compoundCommand)
        {
            if (!Do(command))
            {
                return false;
            }
            if (compoundCommand != null)
            {
                compoundCommand.Add(command);
            }
            else
            {
                Record(command);
            }
            return true;
        }

        /// <summary>
        /// Does the named command made of the three actions (see
        /// <see cref="Execute(IUndoableCommand)"/>).
        /// </summary>
        public static bool Execute(string name, DelegateFunction0<bool> execute, Delegate0 undo, Delegate0 redo = null)
        {
            return Execute(new UndoableCommand(name, execute, undo, redo));
        }

        /// <summary>
        /// Does the command and joins it to the last undo step, so that both undo together.
        /// </summary>
        public static bool ExecuteAndAttach(IUndoableCommand command)
        {
            if (!Do(command))
            {
                return false;
            }
            if (_scopes.Count > 0 || _executions.Count > 0 || _current.UndoStack.Count == 0)
            {
                Record(command);
                return true;
            }
            var last = _current.UndoStack[_current.UndoStack.Count - 1];
            if (!(last is CompoundCommand compound))
            {
                compound = new CompoundCommand(last.Name);
                compound.Add(last);
                _current.UndoStack[_current.UndoStack.Count - 1] = compound;
            }
            compound.Add(command);
            _current.RedoStack.Clear();
            return true;
        }

        public static void Undo()
        {
            if (!CanUndo)
            {
                return;
            }
            var command = _current.UndoStack[_current.UndoStack.Count - 1];
            _current.UndoStack.RemoveAt(_current.UndoStack.Count - 1);
            using (EnvironmentScope.EnterUndoOrRedo())
            {
                command.Undo();
            }
            _current.RedoStack.Push(command);
        }

        public static void Redo()
        {
            if (!CanRedo)
            {
                return;
            }
            var command = _current.RedoStack.Pop();
            using (EnvironmentScope.EnterUndoOrRedo())
            {
                command.Redo();
            }
            _current.UndoStack.Add(command);
        }

        /// <summary>
        /// Makes the buffer of <paramref name="owner"/> (a document) the current one, creating
        /// it on first use.
        /// </summary>
        public static void SwitchBuffer(object owner)
        {
            _current = GetBuffer(owner ?? _defaultKey);
        }

        /// <summary>
        /// Empties the current buffer.
        /// </summary>
        public static void Reset()
        {
            _current.UndoStack.Clear();
            _current.RedoStack.Clear();
        }

        internal static void OpenScope(CompoundCommand compound)
        {
            _scopes.Push(compound);
        }

        internal static void CloseScope(CompoundCommand compound, bool record)
        {
            if (_scopes.Count == 0 || !ReferenceEquals(_scopes.Peek(), compound))
            {
                DebugTools.FailAssertion("Command scopes must close in the reverse order of opening");
                return;
            }
            _scopes.Pop();
            if (record && !compound.IsEmpty && !IsOwnedByRunningCommand())
            {
                Record(compound);
            }
        }

        private static bool Do(IUndoableCommand command)
        {
            _executions.Push(_scopes.Count);
            try
            {
                return command.Do();
            }
            finally
            {
                _executions.Pop();
            }
        }

        private static bool IsOwnedByRunningCommand()
        {
            return _executions.Count > 0 && _scopes.Count <= _executions.Peek();
        }

        private static void Record(IUndoableCommand command)
        {
            if (IsOwnedByRunningCommand())
            {
                return;
            }
            if (_scopes.Count > 0)
            {
                _scopes.Peek().Add(command);
                return;
            }
            _current.UndoStack.Add(command);
            _current.RedoStack.Clear();
        }

        private static Buffer GetBuffer(object key)
        {
            if (!_buffers.TryGetValue(key, out var buffer))
            {
                buffer = new Buffer();
                _buffers.Add(key, buffer);
            }
            return buffer;
        }
    }

    /// <summary>
    /// While open, collects the commands executed into one compound command, which becomes one
    /// undo step when the scope closes; inside a running command's Do, the command keeps it.
    /// </summary>
    public sealed class CommandScope : IDisposable
    {
        private readonly CompoundCommand _compound;
        private readonly bool _record;
        private bool _disposed;

        public CommandScope(string name) : this(name, true)
        {
        }

        /// <param name="record">When false, the commands collected are not kept for undo.</param>
        public CommandScope(string name, bool record)
        {
            _compound = new CompoundCommand(name);
            _record = record;
            CommandBuffer.OpenScope(_compound);
        }

        public CommandScope(CompoundCommand compound)
        {
            _compound = compound;
            _record = true;
            CommandBuffer.OpenScope(_compound);
        }

        public CompoundCommand Command => _compound;

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            CommandBuffer.CloseScope(_compound, _record);
        }
    }
}
