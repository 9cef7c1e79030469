using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Records the property changes an object announces until the monitor is disposed, then hands
    /// them over at once: by property name, the first old and the last new value when the change
    /// carried them (a PropertyChangedEventArgs&lt;T&gt;), else a pair of nulls.
    /// </summary>
    public sealed class PropertyChangeUpdateMonitor : IDisposable
    {
        private readonly INotifyPropertyChanged _source;
        private readonly Action<IDictionary<string, Tuple<object, object>>> _onChanges;
        private readonly Dictionary<string, Tuple<object, object>> _changes = new Dictionary<string, Tuple<object, object>>();
        private bool _disposed;

        public PropertyChangeUpdateMonitor(INotifyPropertyChanged source, Action<IDictionary<string, Tuple<object, object>>> onChanges)
        {
            _source = source;
            _onChanges = onChanges;
            _source.PropertyChanged += HandlePropertyChanged;
        }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            object oldValue = null, newValue = null;
            var type = e.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Valbeza.Wpf.PropertyChangedEventArgs<>))
            {
                oldValue = type.GetProperty("OldValue").GetValue(e);
                newValue = type.GetProperty("NewValue").GetValue(e);
            }
            Tuple<object, object> earlier;
            if (_changes.TryGetValue(e.PropertyName, out earlier) && earlier.Item1 != null)
            {
                oldValue = earlier.Item1;
            }
            _changes[e.PropertyName] = Tuple.Create(oldValue, newValue);
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            _source.PropertyChanged -= HandlePropertyChanged;
            _onChanges(_changes);
        }
    }
}
