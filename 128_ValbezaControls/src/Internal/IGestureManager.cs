/*
 * Binds key gestures or string keys to editor commands, then runs them from key events or strings,
 * returning a bool.
 */
using System.Windows.Input;

namespace Valbeza.Controls.Internal
{
    internal interface IGestureManager
    {
        bool Execute(KeyEventArgs args);
        
        bool Execute(string c);

        void AddBinding(KeyGesture gesture, EditorCommand command);

        void AddBinding(string key, EditorCommand command);
    }

}
