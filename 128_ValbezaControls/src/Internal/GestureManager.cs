/*
 * Maps key gestures or typed strings to editor commands and runs the first match, falling back
 * along a chain of parent managers. Execute tries this manager's own bindings, invokes the first
 * command whose gesture matches and returns true; otherwise it passes the same input to the
 * parent. The chain ends at a shared NullManager that matches nothing and returns false, so a null
 * parent simply means no fallback.
 */
using System.Windows.Input;

using Valbeza.Wpf;

namespace Valbeza.Controls.Internal {
	internal class GestureManager: IGestureManager {
		readonly IGestureManager _parent;

		public GestureManager(): this(empty) {}
		readonly System.Collections.Generic.Dictionary<EditorGesture, EditorCommand>
			_frame = new System.Collections.Generic.Dictionary<EditorGesture, EditorCommand>();

		public GestureManager(IGestureManager _parent) {
			this._parent = _parent ?? empty;
		}

		public bool Execute(KeyEventArgs args) {
			// Bindings are tried in dictionary enumeration order and the first match wins, so
			// overlapping gestures should not be relied on to pick a particular command.
			foreach (System.Collections.Generic.KeyValuePair<EditorGesture,EditorCommand> binding in _frame) {
				if(binding.Key.Matches(args)) {
					binding.Value.Invoke();
					return true;
				}
			}
			return _parent.Execute(args);
		}
		public bool Execute(string c) {
			foreach(System.Collections.Generic.KeyValuePair<EditorGesture,EditorCommand> binding in _frame) {
				if(binding.Key.Matches(c)) {
					binding.Value.Invoke();
					return true;
				}
			}
			return _parent.Execute(c);
		}
		public void AddBinding(KeyGesture gesture, EditorCommand command) {
			AddBinding(new EditorGesture(gesture), command);
		}
		public void AddBinding(string key, EditorCommand command) {
			AddBinding(new EditorGesture(key), command);
		}
		public void AddBinding(EditorGesture gesture, EditorCommand command) {
			if(gesture != null && command != null) {
				// Expects each gesture to be bound once, or rebound to the same command; the
				// indexer below replaces any earlier command either way.
				DebugTools.DevAssert(!_frame.ContainsKey(gesture) || _frame[gesture] == command);
				_frame[gesture] = command;
			} else {
				DebugTools.FailAssertion("One of the following is null: gesture: {0}, command: {1}.",
                         gesture, command);
			}
		}

		class NullManager: IGestureManager {
			public bool Execute(KeyEventArgs args) { return false; }
			public bool Execute(string c) { return false; }
			public void AddBinding(KeyGesture gesture, EditorCommand command) {}
			public void AddBinding(string key, EditorCommand command) {}
		}
		static readonly NullManager empty = new NullManager();
	}
}
