using System;
using System.Windows.Input;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// What starts an editor command: a key gesture, or a typed text. Two gestures are equal when
    /// they are the same key with the same modifiers, or the same text.
    /// </summary>
    internal sealed class EditorGesture : IEquatable<EditorGesture>
    {
        private readonly KeyGesture _gesture;
        private readonly string _text;

        public EditorGesture(KeyGesture gesture)
        {
            _gesture = gesture;
        }

        public EditorGesture(string text)
        {
            _text = text;
        }

        public bool Matches(KeyEventArgs args)
        {
            return _gesture != null && _gesture.Matches(null, args);
        }

        public bool Matches(string text)
        {
            return _text != null && _text == text;
        }

        public bool Equals(EditorGesture other)
        {
            if (other == null)
            {
                return false;
            }
            if (_gesture != null)
            {
                return other._gesture != null && other._gesture.Key == _gesture.Key && other._gesture.Modifiers == _gesture.Modifiers;
            }
            return other._gesture == null && other._text == _text;
        }

        public override bool Equals(object obj) => Equals(obj as EditorGesture);

        public override int GetHashCode()
        {
            return _gesture != null ? ((int)_gesture.Key * 16) ^ (int)_gesture.Modifiers : (_text?.GetHashCode() ?? 0);
        }

        public override string ToString() => _gesture?.DisplayString ?? _text;
    }
}
