/*
 * Keeps a list whose changes are also told by two events of its own: RangeChanging before the
 * content changes and RangeChanged after. AddRange, RemoveRange and ClearItems set _inRangeChange
 * around their underlying calls, which mutes the per-item notices. They then raise one Reset on
 * CollectionChanged and one RangeChanged naming all the items. Single edits pass through the item
 * overrides, which tell RangeChanging first, while OnCollectionChanged forwards the base notice to
 * RangeChanged. The serializable subclass stores only the count and the items by position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;

namespace Valbeza.Wpf
{
    /// <summary>
    /// A collection that tells of changes of whole ranges of items with one
    /// <see cref="RangeChanged"/> notice.
    /// </summary>
    public interface INotifyCollectionRangeChanged<out T> : IEnumerable<T>
    {
        event NotifyCollectionChangedEventHandler RangeChanged;
    }

    public interface IObservableRangeCollection<T> : IList<T>, INotifyCollectionRangeChanged<T>, INotifyCollectionChanged
    {
        void AddRange(IEnumerable<T> items);

        void RemoveRange(IEnumerable<T> items);
    }

    /// <summary>
    /// An observable collection that also adds and removes ranges of items. Every change,
    /// single or ranged, is told by <see cref="RangeChanged"/> with the items concerned; a
    /// ranged change is told to <see cref="ObservableCollection{T}.CollectionChanged"/>
    /// listeners as a reset.
    /// </summary>
    [Serializable]
    public class ObservableRangeCollection<T> : ObservableCollection<T>, IObservableRangeCollection<T>
    {
        /// <summary>
        /// Kept in non-serialized fields, so a deserialized collection starts with no handlers.
        /// </summary>
        [NonSerialized]
        private NotifyCollectionChangedEventHandler _rangeChanged;

        [NonSerialized]
        private NotifyCollectionChangedEventHandler _rangeChanging;

        /// <summary>
        /// True only inside a range step; it is cleared in finally blocks so an exception cannot
        /// leave later notices muted.
        /// </summary>
        private bool _inRangeChange;

        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> items) : base(items)
        {
        }

        public event NotifyCollectionChangedEventHandler RangeChanged
        {
            add { _rangeChanged += value; }
            remove { _rangeChanged -= value; }
        }

        /// <summary>
        /// Told before items are added, removed or moved, while the collection still has its
        /// old content.
        /// </summary>
        public event NotifyCollectionChangedEventHandler RangeChanging
        {
            add { _rangeChanging += value; }
            remove { _rangeChanging -= value; }
        }

        public void AddRange(IEnumerable<T> items)
        {
            // The source is enumerated once and the same list goes into both notices; an empty
            // range returns before any notice.
            var added = items.ToList();
            if (added.Count == 0)
            {
                return;
            }
            CheckReentrancy();
            // The start index is the count before adding: with 3 items, AddRange of [a, b] tells
            // Add of [a, b] at 3, and the items land at 3 and 4.
            var index = Count;
            OnRangeChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, index));
            _inRangeChange = true;
            try
            {
                added.ForEach(Add);
            }
            finally
            {
                _inRangeChange = false;
            }
            // If an Add throws, the items added so far stay, but neither this Reset nor
            // RangeChanged is raised.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnRangeChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, index));
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            // Items not present are dropped. An item listed twice stays twice in the notices even
            // when the collection holds it once; the second Remove then removes nothing.
            var removed = items.Where(Contains).ToList();
            if (removed.Count == 0)
            {
                return;
            }
            CheckReentrancy();
            OnRangeChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
            _inRangeChange = true;
            try
            {
                removed.ForEach(item => Remove(item));
            }
            finally
            {
                _inRangeChange = false;
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnRangeChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
        }

        /// <summary>
        /// During a range step the per-item notice is dropped. Otherwise it goes to the base and,
        /// unless it is a Reset, to RangeChanged as well; a Reset carries no items, and the range
        /// methods send their own RangeChanged that does.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_inRangeChange)
            {
                return;
            }
            base.OnCollectionChanged(e);
            if (e.Action != NotifyCollectionChangedAction.Reset)
            {
                OnRangeChanged(e);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            if (!_inRangeChange)
            {
                OnRangeChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            }
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (!_inRangeChange)
            {
                // Read before the base removes it, so the notice names the outgoing item.
                OnRangeChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, this[index], index));
            }
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            // A replacement is told beforehand as Remove of the old item then Add of the new, both
            // at the index; the base's Replace notice then reaches RangeChanged through
            // OnCollectionChanged.
            OnRangeChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, this[index], index));
            OnRangeChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            base.SetItem(index, item);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            OnRangeChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, this[oldIndex], newIndex, oldIndex));
            base.MoveItem(oldIndex, newIndex);
        }

        protected override void ClearItems()
        {
            // Copied before the base empties the list. The base's own Reset is muted by the flag
            // and raised again once the flag is cleared; even an empty collection gets that Reset,
            // but RangeChanging and RangeChanged come only when items were removed.
            var removed = this.ToList();
            if (removed.Count > 0)
            {
                OnRangeChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
            }
            _inRangeChange = true;
            try
            {
                base.ClearItems();
            }
            finally
            {
                _inRangeChange = false;
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            if (removed.Count > 0)
            {
                OnRangeChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
            }
        }

        protected virtual void OnRangeChanged(NotifyCollectionChangedEventArgs args)
        {
            _rangeChanged?.Invoke(this, args);
        }

        protected virtual void OnRangeChanging(NotifyCollectionChangedEventArgs args)
        {
            _rangeChanging?.Invoke(this, args);
        }
    }

    /// <summary>
    /// An <see cref="ObservableRangeCollection{T}"/> that serializes its items.
    /// </summary>
    [Serializable]
    public class SerializableCollection<T> : ObservableRangeCollection<T>, ISerializable
    {
        public SerializableCollection()
        {
        }

        public SerializableCollection(IEnumerable<T> items) : base(items)
        {
        }

        protected SerializableCollection(SerializationInfo info, StreamingContext context)
        {
            // Reads the items back in order under the keys GetObjectData wrote, each through Add.
            var count = info.GetInt32("count");
            for (var i = 0; i < count; i++)
            {
                Add((T)info.GetValue(i.ToString(), typeof(T)));
            }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("count", Count);
            for (var i = 0; i < Count; i++)
            {
                info.AddValue(i.ToString(), this[i], typeof(T));
            }
        }
    }
}
